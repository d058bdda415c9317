/*
 * Builds the editable profile screen as a stack of collapsible sections and tracks what the user
 * changes. The constructor adds one section per group from the helper. Each section holds one
 * field view per child control, nested groups become inner sections, and the control type decides
 * which item class is created. Every field reports through DisplayAndUpdateModel, which validates
 * where needed, records changed values in SaveViewModel keyed by data source id, keeps the list of
 * fields showing errors, and raises OnDataChange. OnSaveButtonPressed then answers from that error
 * list whether saving may go ahead.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using DalroLio.AndroidApp.CustomControls;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.HR;
using DalroLio.Core.BusinessLayer.Model.PersonalDetails;
using System;
using System.Collections.Generic;

namespace DalroLio.AndroidApp.Controls.MyProfile
{
    internal class ProfileExpandableLayout
    {
        /// <summary>
        /// Event data whose HasChange is computed once, when the object is made, from the function
        /// passed in.
        /// </summary>
        public class OnProfileDataChangeEvent : EventArgs {
            public bool HasChange { get; private set; }

            public OnProfileDataChangeEvent(Func<bool> hasChange) {
                HasChange = hasChange();
            }
        }
        public delegate void OnDataChangeEventHandler(object sender, OnProfileDataChangeEvent e);
        public event OnDataChangeEventHandler OnDataChange;

        #region Variables
        /// <summary>
        /// View type codes returned by GetChildType and switched on in GetCorrectChildView.
        /// </summary>
        const int INPUT_TEXT_ITEM = 0;
        const int COMBOBOX_ITEM = 1;
        const int CHECKBOX_ITEM = 2;
        const int RADIO_GROUP_ITEM = 3;
        const int DATE_PICKER_ITEM = 4;
        const int TIME_PICKER_ITEM = 5;
        const int GROUP_ITEM = 6;
        EditProfileDataHelper _helper;
        ViewGroup _rootView;
        ScrollView _scrollView;
        Context _context;
        /// <summary>
        /// Input text items that currently show a validation error; a non-empty list makes
        /// OnSaveButtonPressed report false.
        /// </summary>
        IList<MyProfileBaseItem> _listErrorField = new List<MyProfileBaseItem>();
        /// <summary>
        /// Holds one ValueModel per changed data source id; formValues stays null until the first
        /// change.
        /// </summary>
        private SaveViewModel _saveViewModel = new();

        public SaveViewModel SaveViewModel {
            get { return _saveViewModel; }
            set { _saveViewModel = value; }
        }
        #endregion
        public ProfileExpandableLayout(Context context, EditProfileDataHelper helper, ViewGroup rootView, ScrollView scrollView)
        {
            _helper = helper;
            _rootView = rootView;
            _scrollView = scrollView;
            _context = context;

            InitializeLayout();
        }

        #region Control Layout Setup

        void InitializeLayout()
        {
            // With no groups, nothing is added to the root view.
            if (_helper.GetGroupCount() > 0)
            {
                foreach (var data in _helper.GetAllGroup())
                {
                    var view = CreateExpandableLayout(data);

                    _rootView.AddView(view);


                }
            }
        }


        /// <summary>
        /// A field control with null Controls is returned as a plain field view, without the
        /// collapsible wrapper; a group with null Controls is an empty collapsible wrapper.
        /// </summary>
        View CreateExpandableLayout(ControlViewModel groupControl, bool isInsideAnotherGroup = false)
        {
            var expandableLayout = new ExpandableLayout(_context, groupControl.Label);
            // Leaves 30 pixels of bottom padding under each section's content.
            expandableLayout.ContentLayout.SetPadding(0, 0, 0, 30);

            if (groupControl.Controls != null)
            {
                foreach (var data in groupControl.Controls)
                {
                    var view = GetCorrectChildView(data);

                    expandableLayout.ContentLayout.AddView(view);
                }
            }
            else if (GetChildType(groupControl) != GROUP_ITEM)
                return GetCorrectChildView(groupControl);


            // Nested sections drop their divider line and, after expanding, reset the outer
            // container's height.
            if (isInsideAnotherGroup)
            {
                expandableLayout.RemoveLine();
                expandableLayout.OnExpandingAnimationEndEvent += GroupOnExpandingAnimationEndEvent;
            }

            return expandableLayout;
        }

        void GroupOnExpandingAnimationEndEvent(object sender, ExpandableLayout.OnAnimationEndEvent e)
        {
           
            var expandableLayout = sender as ExpandableLayout;
            if (expandableLayout is null)
            {
                return;
            }

            var parent = expandableLayout.Parent as ViewGroup;
            if (parent is null)
            {
                return;
            }

            // Makes the containing view wrap its content, so the outer section grows to fit the
            // expanded inner one.
            parent.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            parent.RequestLayout();
        }

        int GetChildType(ControlViewModel data)
        {
            switch (data.ControlType)
            {
                case "Text Field":
                case "Text Area":
                    return INPUT_TEXT_ITEM;
                case "Combobox":
                    return COMBOBOX_ITEM;
                case "Checkbox":
                    return CHECKBOX_ITEM;
                case "Date Picker":
                    return DATE_PICKER_ITEM;
                case "Radio Group":
                    // A radio group with more than three options is shown as a drop-down: 4
                    // options give COMBOBOX_ITEM, while 3 or fewer, or missing options, give
                    // RADIO_GROUP_ITEM.
                    return data.Config?.ComboOptions != null && data.Config.ComboOptions.Count > 3 ? COMBOBOX_ITEM : RADIO_GROUP_ITEM;
                case "Time Picker":
                    return TIME_PICKER_ITEM;
                case "Group":
                    return GROUP_ITEM;
                default:
                    // Unknown control types fall back to a text input.
                    return INPUT_TEXT_ITEM;
            }
        }

        View GetCorrectChildView(ControlViewModel data)
        {
            MyProfileBaseItem item = null;
            switch (GetChildType(data))
            {
                case INPUT_TEXT_ITEM:
                    // Text inputs also get OnTextChange, which marks the form as changed while
                    // typing.
                    item = new MyProfileInputTextItem(_context, data, DisplayAndUpdateModel, OnTextChange);
                    break;
                case COMBOBOX_ITEM:
                    item = new MyProfileSpinnerItem(_context, data, DisplayAndUpdateModel);
                    break;
                case RADIO_GROUP_ITEM:
                    item = new MyProfileRadioGroupItem(_context, data, DisplayAndUpdateModel);
                    break;
                case DATE_PICKER_ITEM:
                    item = new MyProfileDatePickerItem(_context, data, DisplayAndUpdateModel);
                    break;
                case TIME_PICKER_ITEM:
                    item = new MyProfileTimePickerItem(_context, data, DisplayAndUpdateModel);
                    break;
                case CHECKBOX_ITEM:
                    item = new MyProfileToggleItem(_context, data, DisplayAndUpdateModel);
                    break;
                case GROUP_ITEM:
                    // Nested groups return a section view directly and skip InitView, which
                    // applies only to field items.
                    return CreateExpandableLayout(data, true);
                default:
                    break;
            }
            item.InitView();
            return item;
        }

        void OnTextChange()
        {
            if (OnDataChange == null)
            {
                return;
            }

            // Reports a change unconditionally, whether or not any value has been recorded.
            OnProfileDataChangeEvent eventArg = new OnProfileDataChangeEvent(() => { return true; });
            OnDataChange(this, eventArg);

        }

        void DisplayAndUpdateModel(MyProfileBaseItem clickedView, string newValue, string newDisplayValue, ControlViewModel model, bool isFocusEvent)
        {
            // Just display
            // Checkbox, Combobox, Radio groups
            if (model.ControlType.Equals("Checkbox", StringComparison.InvariantCultureIgnoreCase)
                || model.ControlType.Equals("Combobox", StringComparison.InvariantCultureIgnoreCase)
                || model.ControlType.Equals("Radio Group", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateViewMode(model, newValue);
            }
            else
            {
                // Update value with validation
                // Date time picker
                Action<string> handleErrorValidation = (message) =>
                {
                    if (clickedView is MyProfileInputTextItem)
                    {
                        MyProfileInputTextItem child = clickedView as MyProfileInputTextItem;
                        child.ErrorLayout.Visibility = ViewStates.Visible;
                        child.ErrorText.Text = message;

                        var parent = clickedView.Parent as ViewGroup;
                        // Resizing the parent to wrap content keeps the newly shown error line
                        // from being cut off inside its section.
                        parent.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        parent.RequestLayout();

                        if (isFocusEvent)
                        {
                            // Scroll View
                            _scrollView.Post(() => _scrollView.SmoothScrollTo(0, clickedView.Top));
                        }

                        if (!_listErrorField.Contains(clickedView))
                            _listErrorField.Add(clickedView);
                    }
                };

                // A value that fails validation is not written to the model, and the field stays
                // in _listErrorField until a valid value arrives.
                if (newValue.IsCorrectControlValue(model.ValueType, model.Mandatory, handleErrorValidation))
                {
                    // Hide error
                    if (clickedView is MyProfileInputTextItem)
                    {
                        MyProfileInputTextItem child = clickedView as MyProfileInputTextItem;
                        child.ErrorLayout.Visibility = ViewStates.Gone;

                        if (_listErrorField.Contains(clickedView)) {
                            _listErrorField.Remove(clickedView);
                        }
                    }

                    // Update model
                    if (UpdateViewMode(model, newValue))
                        clickedView.EditTextValue.Text = newDisplayValue;
                }
            }

            if (OnDataChange == null)
            {
                return;
            }

            // HasChange is read now, after this update has been recorded.
            OnDataChange(this, new OnProfileDataChangeEvent(HasChange));
        }

        /// <summary>
        /// Records a value only when it differs from the model's current one. For example, with
        /// Value "A" and newValue "B", the entry for DatasourceId is added or updated to "B", Value
        /// becomes "B", and it returns true; with newValue "A" it returns false and changes
        /// nothing.
        /// </summary>
        private bool UpdateViewMode(ControlViewModel controlViewModel, string newValue) {
            if (controlViewModel.Value != newValue) {
                if (_saveViewModel.formValues is null) {
                    _saveViewModel.formValues = new List<ValueModel>();
                }
                var model = _saveViewModel.formValues.Find(ele => ele.dId == controlViewModel.DatasourceId);
                if (model is null) {
                    model = new ValueModel();
                    model.dId = controlViewModel.DatasourceId;
                    _saveViewModel.formValues.Add(model);
                }
                model.value = newValue;
                controlViewModel.Value = newValue;
                return true;
            }
            return false;
        }

        public bool HasChange() {
            if (_saveViewModel.formValues == null) {
                return false;
            }
            // Entries are added or overwritten but never removed, so a field set back to its first
            // value still counts as a change.
            return _saveViewModel.formValues.Count > 0;
        }

        public void OnSaveButtonPressed(Action<bool> callback) {
            // The callback gets false while any field is in the error list and true otherwise, and
            // it runs before this method returns.
            if (_listErrorField.Count > 0) {
                callback(false);
            }
            else {
                callback(true);
            }
        }
        #endregion
    }
}
