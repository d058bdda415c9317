/*
 * Shows a yes/no profile field as a switch instead of a text box and reports every change as the
 * lowercase string "true" or "false" through the finish-input callback. InitView reads the
 * starting state from the view model before attaching the listener. Tapping the row flips the
 * switch, which in turn fires the listener.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using DalroLio.Core.BusinessLayer.Model.HR;
using Console = System.Console;

namespace DalroLio.AndroidApp.Controls.MyProfile
{
    #region Custom Checkbox layout

    /// <summary> 
    /// Description: A custom Expandable List View Item. 
    /// </summary>
    internal class MyProfileToggleItem : MyProfileBaseItem, CompoundButton.IOnCheckedChangeListener
    {
        #region Constructors
        public MyProfileToggleItem(Context context, ControlViewModel model, OnFinishInput callback)
            : base(context, model, callback)
        {
        }
        #endregion

        #region View Setup
        public override void InitView()
        {
            // Set Base View Value
            base.InitView();

            // Set View Visibility
            Switch.Visibility = ViewStates.Visible;
            EditTextValue.Visibility = ViewStates.Gone;

            // A value that is not a boolean string, including null or empty, leaves isChecked
            // false, so the switch starts off.
            bool.TryParse(_controlViewModel.Value, out bool isChecked);

            // Set Value
            Switch.Checked = isChecked;

            // Attached after the starting state is set, so that assignment does not report a
            // change.
            Switch.SetOnCheckedChangeListener(this);
        }

        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            // bool.ToString gives "True" or "False"; lowering it gives the form the view model
            // stores.
            _finishInputCallback?.Invoke(this, isChecked.ToString().ToLower(), isChecked.ToString().ToLower(), _controlViewModel, false);

        }

        public override void OnClickListener(MyProfileBaseItem view, OnFinishInput callback)
        {
            // Flipping the switch raises OnCheckedChanged, which does the reporting.
            Switch.Checked = !Switch.Checked;
        }

        protected override void OnCreateLayout()
        {
            // Inflate Layout Custom Expandable List View
            Inflate(_context, Resource.Layout.personal_details_layout_item_group, this);
        }
        #endregion
        protected override Android.Views.View ViewToBeDisabled()
        {
            return Switch;
        }
    }
    #endregion
}
