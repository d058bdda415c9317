/*
 * Text field row that reports its contents when editing ends, either through the keyboard's Done
 * action or when the field loses focus. Both paths pass the trimmed text as the value and as the
 * display value. The model's ControlType adapts the field: "Hyperlink" turns web addresses into
 * links, and "Text Area" makes it a multi-line box that scrolls inside its parent. Every text
 * change also fires the optional onTextChange action, and a tap on the row moves focus into the
 * field.
 */
using Android.Text;
using Android.Text.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using DalroLio.AndroidApp.Controls.MyProfile;
using DalroLio.Core.BusinessLayer.Model.HR;
using System;
using Xamarin.Android.Net;
using DalroLio.AndroidApp.CustomControls;
using Android.Graphics.Drawables;
using Android.Graphics;
using AndroidX.Core.Content;
using AndroidX.AppCompat.App;
using Android.Content;
using Android.Runtime;
using Android.Views.InputMethods;

namespace DalroLio.AndroidApp.Controls.MyProfile
{
    class MyProfileInputTextItem : MyProfileBaseItem,
                                   View.IOnFocusChangeListener,
                                   TextView.IOnEditorActionListener,
                                   View.IOnTouchListener
    {
        private LinearLayout _itemErrorLayout;
        private TextView _itemErrorText;

        /// <summary>
        /// Optional action, invoked with no arguments on every text change, whatever the change
        /// was.
        /// </summary>
        private Action _onTextChange;

        public LinearLayout ErrorLayout { get { return _itemErrorLayout; } }
        public TextView ErrorText { get { return _itemErrorText; } }

        public MyProfileInputTextItem(Context context, ControlViewModel controlViewModel, OnFinishInput callback, Action onTextChange) : base(context, controlViewModel, callback)
        {
            _onTextChange = onTextChange;
        }

        public override void InitView()
        {
            base.InitView();

            _itemErrorLayout = FindViewById<LinearLayout>(Resource.Id.controlsMyProfileInputTextField_linear_error);
            _itemErrorText = FindViewById<TextView>(Resource.Id.controlsMyProfileInputTextField_txt_error);

            // ControlType is compared ignoring case, so "text area" counts too; any other type
            // keeps the plain single field.
            if (_controlViewModel.ControlType.Equals("Hyperlink", StringComparison.InvariantCultureIgnoreCase))
            {
                EditTextValue.AutoLinkMask = MatchOptions.WebUrls;
                EditTextValue.LinksClickable = true;
            }
            else if (_controlViewModel.ControlType.Equals("Text Area", StringComparison.InvariantCultureIgnoreCase))
            {
                EditTextValue.InputType = global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextFlagMultiLine;
                EditTextValue.SetLines(5);
                EditTextValue.SetMaxLines(20);
                EditTextValue.Gravity = GravityFlags.Top;
                EditTextValue.ImeOptions = 0;
                EditTextValue.SetSingleLine(false);
                // Caps the visible height at five line heights, so longer text scrolls inside the
                // box instead of making the row taller.
                EditTextValue.SetMaxHeight(EditTextValue.LineHeight * 5); // Limit the textbox height to 5

                // Only text areas get the touch listener, because only they scroll internally.
                EditTextValue.SetOnTouchListener(this);
            }

            EditTextValue.OnFocusChangeListener = this;
            EditTextValue.SetOnEditorActionListener(this);
            EditTextValue.TextChanged += EditTextValue_TextChanged;
        }

        private void EditTextValue_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            _onTextChange?.Invoke();
        }

        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            if (actionId == ImeAction.Done)
                _finishInputCallback?.Invoke(this, EditTextValue.Text.Trim(), EditTextValue.Text.Trim(), _controlViewModel);

            // Returning false leaves the action unconsumed, so the editor's default handling still
            // runs after the callback.
            return false;
        }

        protected override void OnCreateLayout()
        {
            Inflate(_context, Resource.Layout.controls_my_profile_input_text_field_item, this);
        }

        public override void OnClickListener(MyProfileBaseItem view, OnFinishInput callback)
        {
            EditTextValue.RequestFocus();
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
            if (!hasFocus)
                _finishInputCallback?.Invoke(this, EditTextValue.Text.Trim(), EditTextValue.Text.Trim(), _controlViewModel, true);
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            if (v.Id == EditTextValue.Id)
            {
                // While a finger is on the text area, the parent may not take over the gesture, so
                // vertical drags scroll the text. On Up the parent gets its interception back.
                v.Parent.RequestDisallowInterceptTouchEvent(true);

                if ((e.Action & MotionEventActions.Mask) == MotionEventActions.Up)
                    v.Parent.RequestDisallowInterceptTouchEvent(false);
            }

            // Returning false lets the edit text still handle the touch itself, for cursor
            // placement and scrolling.
            return false;
        }

        protected override View ViewToBeDisabled()
        {
            return EditTextValue;
        }
    }
}
