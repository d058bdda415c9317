/*
 * Shows a profile field's options in a drop-down and reports the chosen option's stored value
 * through the finish-input callback. ValueText fills the list of display texts and the selected
 * index from the view model. InitView then adds a blank first entry when the field has no value,
 * binds the list to the spinner and selects the starting index before listening. OnItemSelected
 * turns the selected text back into a value by matching display texts against the configured
 * options.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.HR;
using Console = System.Console;
using View = Android.Views.View;

namespace DalroLio.AndroidApp.Controls.MyProfile
{
    #region Custom Combo box layout

    /// <summary> 
    /// Description: A custom Expandable List View Item. 
    /// </summary>
    internal class MyProfileSpinnerItem : MyProfileBaseItem, AdapterView.IOnItemSelectedListener
    {
        #region Variables
        /// <summary>
        /// Display texts fed to the adapter; this list may gain a leading empty entry in InitView,
        /// which shifts every option down by one position.
        /// </summary>
        List<string> _itemList;
        int _checkedItemIndex;
        bool _initialized;
        #endregion

        #region Properties
        Spinner _itemSpinner;
        public Spinner Spinner => _itemSpinner;
        #endregion

        #region Constructors
        public MyProfileSpinnerItem(Context context, ControlViewModel controlViewModel, OnFinishInput callback)
            : base(context, controlViewModel, callback)
        {
        }
        #endregion

        #region View Setup
        public override void InitView()
        {
            // Set Base View Value
            base.InitView();

            // Set ComboBox
            _itemSpinner = FindViewById<Spinner>(Resource.Id.spn_item);

            if (string.IsNullOrEmpty(_controlViewModel.Value))
            {
                // Lets an empty field show a blank row; choosing that row later matches no option,
                // so it reports an empty value.
                _itemList.Insert(0, string.Empty);
            }

            ArrayAdapter<string> adapter = new ArrayAdapter<string>(_context, Resource.Layout.personal_details_global_text, _itemList);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Spinner.Adapter = adapter;
            Spinner.SetPadding(0, Spinner.PaddingTop, 0, Spinner.PaddingBottom);
            // Passing false selects without animation; the listener is attached only afterwards.
            Spinner.SetSelection(_checkedItemIndex, false);
            Spinner.OnItemSelectedListener = this;

            _initialized = true;
        }

        protected override void ValueText()
        {
            _itemList = _controlViewModel.Config.ComboOptions.Where(option => true).Select(option => option[ControlConfig.DisplayValueIndex]).ToList();

            _checkedItemIndex = _controlViewModel.IndexOfSelectedValue();
        }

        protected override void OnCreateLayout()
        {
            // Inflate Layout Custom Expandable List View
            Inflate(_context, Resource.Layout.personal_details_layout_item_group_spinner, this);
        }

        public void OnItemSelected(AdapterView? parent, View? view, int position, long id)
        {
            // _initialized is set at the end of InitView, so callbacks arriving before setup
            // completes are ignored.
            if (_initialized)
            {
                var selectedItem = Spinner.SelectedItem.ToString();

                // Takes the value of the first option whose display text equals the selected text,
                // or an empty string when none matches; a text shared by two options yields the
                // first option's value.
                var newValue = _controlViewModel.Config.ComboOptions.Where(innerList => innerList[ControlConfig.DisplayValueIndex] == selectedItem).Select(innerList => innerList[ControlConfig.ValueIndex]).FirstOrDefault() ?? string.Empty;

                _finishInputCallback?.Invoke(this, newValue, newValue, _controlViewModel, false);
            }
        }

        /// <summary>
        /// Clearing the selection leaves the field's value as it is.
        /// </summary>
        public void OnNothingSelected(AdapterView? parent)
        {
            return;
        }
        #endregion
        protected override View ViewToBeDisabled()
        {
            // The spinner may be needed before InitView has stored it, so it is looked up on
            // demand.
            if (Spinner is null) {
                _itemSpinner = FindViewById<Spinner>(Resource.Id.spn_item);
            }
            
            return Spinner;
        }
    }
    #endregion
}
