/*
 * Base row for a profile form field, pairing a title, an editable value and a switch with a
 * ControlViewModel that supplies the label, the value and the mandatory and read-only flags. A
 * subclass inflates its layout in OnCreateLayout, and InitView then looks up the shared views by
 * id and fills them. The layout must therefore contain those ids; any that are missing come back
 * null. Taps on the row, or on an edit text made clickable by DisableEditText, end in the virtual
 * OnClickListener. Subclasses override it to start their own input and report the result through
 * the OnFinishInput callback.
 */
using Android.Content;
using Android.Graphics;
using Android.Text.Style;
using Android.Text;
using Android.Views;
using Android.Widget;
using DalroLio.AndroidApp.Controls.MyProfile;
using DalroLio.AndroidApp.CustomControls;
using static DalroLio.Core.BusinessLayer.Extensions;
using DalroLio.Core.BusinessLayer.Model.HR;
using static DalroLio.AndroidApp.Controls.MyProfile.MyProfileBaseItem;
using Android.Text.Method;

namespace DalroLio.AndroidApp.Controls.MyProfile
{
    public abstract class MyProfileBaseItem : RelativeLayout, View.IOnClickListener
    {
        private DalroLioMediumTextView _itemTextTitle;
        private DalroLioRegularEditText _itemTextValue;
        private Switch _itemSwitch;

        public DalroLioMediumTextView TextViewTitle { get { return _itemTextTitle; } }
        public DalroLioRegularEditText EditTextValue { get { return _itemTextValue; } }
        public Switch Switch { get { return _itemSwitch; } }

        protected Context _context;
        protected ControlViewModel _controlViewModel;
        protected OnFinishInput _finishInputCallback;

        /// <summary>
        /// Signature for a finished edit: newValue is what gets stored, newDisplayValue is what is
        /// shown, and isFocusEvent marks calls raised because the field lost focus.
        /// </summary>
        public delegate void OnFinishInput(MyProfileBaseItem clickedView, string newValue, string newDisplayValue, ControlViewModel model, bool isFocusEvent = false);

        protected abstract View ViewToBeDisabled();

        protected abstract void OnCreateLayout();

        public MyProfileBaseItem(Context context, ControlViewModel model, OnFinishInput callback) : base(context)
        {
            _context = context;
            _controlViewModel = model;
            _finishInputCallback = callback;
        }

        public virtual void InitView()
        {
            // Must run first, because the FindViewById calls below search the views that this call
            // inflates into the row.
            OnCreateLayout();

            _itemTextTitle = FindViewById<DalroLioMediumTextView>(Resource.Id.controlsMyProfileBase_txt_title);
            _itemTextValue = FindViewById<DalroLioRegularEditText>(Resource.Id.controlsMyProfileBase_txt_value);
            _itemSwitch = FindViewById<Switch>(Resource.Id.controlsMyProfileToggle_switch_toggle);

            ShowDrawable();
            TitleText();
            ValueText();
            SetReadonly();

            this.SetOnClickListener(this);
        }

        private void SetReadonly() 
        {
            // Either the field's own ReadOnly flag or the static ReadOnly on
            // ProfileReporteeActivity locks the view that the subclass names. The view loses both
            // its enabled state and its focusability.
            if (_controlViewModel.ReadOnly || ProfileReporteeActivity.ReadOnly)
            {
                var view = ViewToBeDisabled();
                view.Enabled = false;
                view.Focusable = false;
                view.FocusableInTouchMode = false;
            }
        }

        /// <summary>
        /// Turns the value field into a tap target: it can no longer take focus, so no keyboard
        /// opens, and taps go to OnClick instead.
        /// </summary>
        protected void DisableEditText()
        {
            EditTextValue.Focusable = false;
            EditTextValue.Clickable = true;

            EditTextValue.SetOnClickListener(this);
        }

        public virtual void OnClickListener(MyProfileBaseItem view, OnFinishInput callback)
        { }

        protected virtual void ShowDrawable()
        { }

        protected void TitleText()
        {
            if (_controlViewModel.Mandatory)
            {
                string valueTitle = _controlViewModel.Label + "*";
                SpannableString spannableString = new SpannableString(valueTitle);
                // For the label "Phone" the text becomes "Phone*" and the span covers index 5 to
                // 6, so only the asterisk is red.
                spannableString.SetSpan(new ForegroundColorSpan(Color.Red), valueTitle.Length - 1, valueTitle.Length, SpanTypes.ExclusiveExclusive);
                TextViewTitle.SetText(spannableString, TextView.BufferType.Spannable);
            }
            else
                TextViewTitle.Text = _controlViewModel.Label;
        }

        protected virtual void ValueText()
        {
            if (EditTextValue != null)
                EditTextValue.Text = _controlViewModel.Value;
        }

        public void OnClick(View v)
        {
            // A tap on a child view, such as the edit text from DisableEditText, is re-raised as a
            // click on this row. That calls OnClick again with the row itself, which passes this
            // check and reaches OnClickListener.
            if (!v.GetType().IsSubclassOf(typeof(MyProfileBaseItem)))
            {
                PerformClick();
                return;
            }

            OnClickListener(v as MyProfileBaseItem, _finishInputCallback);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            MyProfileBaseItem p = obj as MyProfileBaseItem;
            if (p == null) return false;

            // Two rows compare equal, and hash alike, whenever their labels match; the rest of the
            // model is ignored.
            return (p._controlViewModel.Label == _controlViewModel.Label);
        }

        public override int GetHashCode()
        {
            return _controlViewModel.Label.GetHashCode();
        }
    }
}
