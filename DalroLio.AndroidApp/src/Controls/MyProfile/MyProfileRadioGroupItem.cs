/*
 * Shows a profile field's options as a vertical list of radio buttons and reports the chosen
 * option's stored value through the finish-input callback. ValueText reads the display texts and
 * the selected index from the view model. InitView must run after it, because it builds one button
 * per display text and checks the selected one. OnCheckedChanged maps a checked button's text back
 * to its value. The _initialized flag is shared between setup and the listener, so checking the
 * starting button raises no callback.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Java.Lang;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.HR;
using Console = System.Console;
using View = Android.Views.View;

namespace DalroLio.AndroidApp.Controls.MyProfile
{
    #region Custom Radio group layout
    internal class MyProfileRadioGroupItem : MyProfileBaseItem, RadioGroup.IOnCheckedChangeListener
    {
        #region Variables
        /// <summary>
        /// Display texts of the options, in option order; a button's position here is also its view
        /// id.
        /// </summary>
        string[] _choiceItems;
        int _checkedItemIndex;
        bool _initialized;
        #endregion

        #region Properties
        RadioGroup _itemRadioGroup;
        public RadioGroup RadioGroup => _itemRadioGroup;
        #endregion

        #region Constructors
        public MyProfileRadioGroupItem(Context context, ControlViewModel model, OnFinishInput callback)
            : base(context, model, callback)
        {
        }
        #endregion

        #region View Setup
        public override void InitView()
        {
            // Set Base View Value
            base.InitView();

            _itemRadioGroup = FindViewById<RadioGroup>(Resource.Id.rg_item);

            // Set Radio Group
            RadioGroup.Visibility = ViewStates.Visible;
            RadioGroup.Orientation = Orientation.Vertical;

            for (int i = 0; i < _choiceItems.Count(); i++)
            {
                var button = new RadioButton(_context);
                button.Text = _choiceItems[i];
                // Ids are the indices 0 to n-1, which is how the starting selection and later
                // check events find their buttons.
                button.Id = i;
                button.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                button.Background = ContextCompat.GetDrawable(_context, Resource.Drawable.rg_button_bg);

                RadioGroup.AddView(button);
            }

            // The listener is attached before the starting button is checked, but _initialized is
            // still false here, so that check does not call back.
            RadioGroup.SetOnCheckedChangeListener(this);

            // If the selected index matches no button id, for example -1 or an index past the last
            // option, nothing is found and no button starts checked.
            RadioButton? selectedButton = RadioGroup.FindViewById<RadioButton>(_checkedItemIndex);

            if (selectedButton is not null)
            {
                selectedButton.Checked = true;
            }

            _initialized = true;
        }

        protected override void ValueText()
        {
            // Where(option => true) keeps every option, so button i shows the display text of
            // option i.
            _choiceItems = _controlViewModel.Config.ComboOptions.Where(option => true).Select(option => option[ControlConfig.DisplayValueIndex]).ToArray();

            _checkedItemIndex = _controlViewModel.IndexOfSelectedValue();
        }

        protected override void OnCreateLayout()
        {
            // Inflate Layout Custom Expandable List View
            Inflate(_context, Resource.Layout.personal_details_layout_item_group_radio, this);
        }

        public void OnCheckedChanged(RadioGroup? group, int checkedId)
        {
            // Handle Radio Button is Checked Event
            if (_initialized)
            {
                RadioButton? button = RadioGroup.FindViewById<RadioButton>(checkedId);

                // Only the newly checked button reports. Its value is taken from the first option
                // whose display text equals the button text, or is an empty string when none does,
                // and it is passed as both value and display value.
                if (button.Checked)
                {
                    // Get Value
                    var selectedItem = button.Text;

                    // Get Key
                    var newValue = _controlViewModel.Config.ComboOptions.Where(innerList => innerList[ControlConfig.DisplayValueIndex] == selectedItem).Select(innerList => innerList[ControlConfig.ValueIndex]).FirstOrDefault() ?? string.Empty;

                    _finishInputCallback?.Invoke(this, newValue, newValue, _controlViewModel, false);
                }
            }
        }
        #endregion
        protected override View ViewToBeDisabled()
        {
            // Looks the group up here as well, since this can be called before InitView has stored
            // it.
            if (RadioGroup is null) {
                _itemRadioGroup = FindViewById<RadioGroup>(Resource.Id.rg_item);
            }
            
            return RadioGroup;
        }
    }
    #endregion
}
