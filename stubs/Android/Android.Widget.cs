// Stands in for the Android host: Android.Widget (layouts, text, buttons, lists, spinners, adapters, toasts) as the app uses it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum ToastLength { Short = 0, Long = 1 }
    public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FrameLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }

        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }

        public Orientation Orientation { get; set; }
    }

    public class RelativeLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }

        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Does nothing here. Android scrolls the view to the point with an animation.
        /// </summary>
        public void SmoothScrollTo(int x, int y) { }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TextView : View
    {
        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public interface IOnEditorActionListener
        {
            bool OnEditorAction(TextView v, [Android.Runtime.GeneratedEnum] ImeAction actionId, KeyEvent e);
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        private ICharSequence _text = new Java.Lang.String(string.Empty);
        private IOnEditorActionListener _editorActionListener;
        private EventHandler<EditorActionEventArgs> _editorAction;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected TextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction
        {
            add { _editorActionListener = null; _editorAction += value; }
            remove { _editorAction -= value; }
        }

        public string Text
        {
            get => _text.ToString();
            set => TextFormatted = new Java.Lang.String(value);
        }

        /// <summary>The text with its spans; setting it raises TextChanged.</summary>
        public ICharSequence TextFormatted
        {
            get => _text;
            set
            {
                var before = _text.Length();
                _text = value ?? new Java.Lang.String(string.Empty);
                TextChanged?.Invoke(this, new TextChangedEventArgs(_text, 0, before, _text.Length()));
            }
        }

        public string Hint { get; set; }
        public Typeface Typeface { get; set; }
        public TypefaceStyle TypefaceStyle { get; private set; }
        public GravityFlags Gravity { get; set; }
        public ImeAction ImeOptions { get; set; }
        public InputTypes InputType { get; set; }
        /// <summary>
        /// Fixed here. Android derives it from the font and text size.
        /// </summary>
        public int LineHeight => 20;
        public bool LinksClickable { get; set; }
        public Android.Text.Util.MatchOptions AutoLinkMask { get; set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }

        public void SetText(string text) => Text = text;
        public void SetText(int resid) => Text = Context.GetString(resid);
        public void SetText(ICharSequence text, BufferType type) => TextFormatted = text;
        /// <summary>
        /// These setters drop their arguments here. Android applies the color, line limits, height
        /// limit, single-line mode and compound drawables.
        /// </summary>
        public void SetTextColor(Color color) { }
        public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; TypefaceStyle = style; }
        public void SetLines(int lines) { }
        public void SetMaxLines(int maxLines) { }
        public void SetMaxHeight(int maxPixels) { }
        public void SetSingleLine(bool singleLine) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom) { }

        public void SetOnEditorActionListener(IOnEditorActionListener l) { _editorActionListener = l; _editorAction = null; }

        /// <summary>The keyboard's action key (Done, Search...) pressed while this view has the focus.</summary>
        public void OnEditorAction(ImeAction actionId)
        {
            // If no listener handles the action, nothing more happens here. Android then applies
            // its default, moving focus on Next and hiding the keyboard on Done.
            if (_editorActionListener != null && _editorActionListener.OnEditorAction(this, actionId, null)) return;
            _editorAction?.Invoke(this, new EditorActionEventArgs(true, actionId, null));
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Focusable = true; }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Focusable = true; }
        protected EditText(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { Focusable = true; }

        /// <summary>
        /// Does nothing here. Android selects the whole text.
        /// </summary>
        public void SelectAll() { }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IListAdapter Adapter { get; set; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CompoundButton : Button
    {
        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        private bool _checked;
        private IOnCheckedChangeListener _listener;
        private EventHandler<CheckedChangeEventArgs> _checkedChange;

        public CompoundButton(Context context) : base(context) { Clickable = true; }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange
        {
            add { _listener = null; _checkedChange += value; }
            remove { _checkedChange -= value; }
        }

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) { _listener = l; _checkedChange = null; }

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                if (Parent is RadioGroup group) group.OnChildChecked(this);
                if (_listener != null) _listener.OnCheckedChanged(this, value);
                else _checkedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            // Returns true even when no click listener exists. Android's CompoundButton returns
            // whatever the base performClick returned.
            base.PerformClick();
            return true;
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>A radio button is checked by a tap and unchecked only by its group.</summary>
        public override void Toggle() { if (!Checked) Checked = true; }
    }

    public class RadioGroup : LinearLayout
    {
        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(RadioGroup group, int checkedId);
        }

        private IOnCheckedChangeListener _listener;

        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) { _listener = l; }

        internal void OnChildChecked(CompoundButton button)
        {
            if (!button.Checked) return;
            for (int i = 0; i < ChildCount; i++)
                if (GetChildAt(i) is CompoundButton other && other != button) other.Checked = false;
            _listener?.OnCheckedChanged(this, button.Id);
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Drawable Drawable { get; private set; }
        internal Android.Net.Uri ImageUri { get; private set; }

        public void SetImageBitmap(Bitmap bm) { Drawable = bm == null ? null : new BitmapDrawable(bm); }
        public void SetImageDrawable(Drawable drawable) { Drawable = drawable; }
        public void SetImageResource(int resId) { Drawable = new Drawable { ResourceId = resId }; }
        /// <summary>
        /// Only stores the URI and leaves Drawable as it was. Android loads the image into the
        /// view.
        /// </summary>
        public void SetImageURI(Android.Net.Uri uri) { ImageUri = uri; }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class DatePicker : FrameLayout
    {
        public interface IOnDateChangedListener
        {
            void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth);
        }

        private IOnDateChangedListener _listener;

        public DatePicker(Context context) : base(context) { var now = System.DateTime.Today; Year = now.Year; Month = now.Month - 1; DayOfMonth = now.Day; }
        public DatePicker(Context context, IAttributeSet attrs) : this(context) { }

        public int Year { get; private set; }
        /// <summary>0 for January, as in Java.</summary>
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        public System.DateTime DateTime => new System.DateTime(Year, Month + 1, DayOfMonth);
        /// <summary>
        /// Stored but not enforced, so Init and UpdateDate accept dates outside them. Android keeps
        /// the date within the range.
        /// </summary>
        public long MinDate { get; set; }
        public long MaxDate { get; set; }

        public void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener listener)
        {
            _listener = listener;
            Year = year; Month = monthOfYear; DayOfMonth = dayOfMonth;
        }

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year; Month = month; DayOfMonth = dayOfMonth;
            _listener?.OnDateChanged(this, year, month, dayOfMonth);
        }
    }

    public class TabHost : FrameLayout
    {
        public class TabSpec : Java.Lang.Object
        {
            internal TabSpec(string tag) { Tag = tag; }
            public string Tag { get; }
            internal string Indicator { get; private set; }
            internal int ContentId { get; private set; }
            public TabSpec SetIndicator(string label) { Indicator = label; return this; }
            public TabSpec SetContent(int viewId) { ContentId = viewId; return this; }
        }

        internal readonly List<TabSpec> Tabs = new List<TabSpec>();

        public TabHost(Context context) : base(context) { }
        public TabHost(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int CurrentTab { get; private set; } = -1;

        public void Setup() { }
        public TabSpec NewTabSpec(string tag) => new TabSpec(tag);

        /// <summary>Adds the tab with its indicator, which shows the tab when tapped.</summary>
        public void AddTab(TabSpec tabSpec)
        {
            Tabs.Add(tabSpec);
            var index = Tabs.Count - 1;
            var indicator = new TextView(Context) { Text = tabSpec.Indicator };
            indicator.Click += (sender, e) => SetCurrentTab(index);
            AddView(indicator, index);
            if (CurrentTab < 0) CurrentTab = 0;
            ShowTab(CurrentTab);
        }

        public void SetCurrentTab(int index)
        {
            CurrentTab = index;
            ShowTab(index);
        }

        private void ShowTab(int index)
        {
            for (int i = 0; i < Tabs.Count; i++)
            {
                var content = FindViewById(Tabs[i].ContentId);
                if (content != null) content.Visibility = i == index ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }

    public class Toast : Java.Lang.Object
    {
        /// <summary>The toasts shown, newest last.</summary>
        internal static readonly List<Toast> Shown = new List<Toast>();

        private Toast(Context context, string text) { Context = context; Text = text; }

        public Context Context { get; }
        public string Text { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context, context.GetString(resId));

        /// <summary>
        /// Gravity is dropped and the duration is ignored, and Show only records the toast. Android
        /// puts it on screen for the chosen length.
        /// </summary>
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public void Show() { lock (Shown) Shown.Add(this); }
    }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public interface IFilterable
    {
        Filter Filter { get; }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        /// <summary>Raised by NotifyDataSetChanged; the list views showing the adapter rebuild on it.</summary>
        internal event Action DataSetChanged;

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        public virtual bool HasStableIds => false;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;

        public void NotifyDataSetChanged() => DataSetChanged?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => ArrayAdapter.ToJava(this[position]);
    }

    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        private readonly List<object> _objects;
        private readonly int _resource;
        private readonly int _fieldId;

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0, new List<object>()) { }
        public ArrayAdapter(Context context, int resource, IList objects) : this(context, resource, 0, objects) { }
        public ArrayAdapter(Context context, int resource, Java.Lang.Object[] objects) : this(context, resource, 0, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            Context = context;
            _resource = resource;
            DropDownViewResource = resource;
            _fieldId = textViewResourceId;
            _objects = objects.Cast<object>().ToList();
        }

        public Context Context { get; }
        internal int DropDownViewResource { get; private set; }
        /// <summary>
        /// No filter here. Android's ArrayAdapter supplies one that keeps the items whose text
        /// starts with the constraint, or has a word that does.
        /// </summary>
        public virtual Filter Filter => null;
        public override int Count => _objects.Count;
        internal object RawItem(int position) => _objects[position];

        public override Java.Lang.Object GetItem(int position) => ToJava(_objects[position]);
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent) => ItemView(position, convertView, parent, _resource);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => ItemView(position, convertView, parent, DropDownViewResource);

        private View ItemView(int position, View convertView, ViewGroup parent, int resource)
        {
            var view = convertView ?? LayoutInflater.From(Context).Inflate(resource, parent, false);
            // A view that is not a TextView, or that lacks the field, is left without text here.
            // Android's ArrayAdapter throws in both cases.
            var text = _fieldId == 0 ? view as TextView : view.FindViewById<TextView>(_fieldId);
            if (text != null) text.Text = GetItem(position)?.ToString();
            return view;
        }

        public void SetDropDownViewResource(int resource) { DropDownViewResource = resource; }
        public void Add(Java.Lang.Object item) { _objects.Add(item); NotifyDataSetChanged(); }
        public void Clear() { _objects.Clear(); NotifyDataSetChanged(); }

        internal static Java.Lang.Object ToJava(object item) =>
            item as Java.Lang.Object ?? (item is string s ? new Java.Lang.String(s) : item == null ? null : new Java.Lang.Boxed(item));
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, 0, (IList)objects.ToList()) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, 0, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, (IList)objects.ToList()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, textViewResourceId, objects) { }

        public new T GetItem(int position) => (T)RawItem(position);
    }

    public interface IExpandableListAdapter
    {
        int GroupCount { get; }
        int GetChildrenCount(int groupPosition);
        Java.Lang.Object GetGroup(int groupPosition);
        Java.Lang.Object GetChild(int groupPosition, int childPosition);
        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
    }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        internal event Action DataSetChanged;

        public abstract int GroupCount { get; }
        public abstract int GetChildrenCount(int groupPosition);
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public virtual Java.Lang.Object GetChild(int groupPosition, int childPosition) => null;
        public abstract long GetGroupId(int groupPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract bool HasStableIds { get; }
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
        public virtual bool AreAllItemsEnabled() => true;

        public void NotifyDataSetChanged() => DataSetChanged?.Invoke();
    }

    public abstract class AdapterView : ViewGroup
    {
        public interface IOnItemSelectedListener
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        private IOnItemSelectedListener _selectedListener;
        private EventHandler<ItemSelectedEventArgs> _itemSelected;

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The adapter shown, whatever its kind.</summary>
        internal abstract IAdapter RawAdapter { get; }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected
        {
            add { _selectedListener = null; _itemSelected += value; }
            remove { _itemSelected -= value; }
        }

        public IOnItemSelectedListener OnItemSelectedListener
        {
            get => _selectedListener;
            set { _selectedListener = value; _itemSelected = null; }
        }

        private bool _layoutPending;

        /// <summary>Watches the adapter shown and lays the items out again when its data change.</summary>
        internal void Watch(object old, object now)
        {
            if (old is BaseAdapter a) a.DataSetChanged -= RequestItems;
            if (old is BaseExpandableListAdapter e) e.DataSetChanged -= RequestItems;
            if (now is BaseAdapter b) b.DataSetChanged += RequestItems;
            if (now is BaseExpandableListAdapter f) f.DataSetChanged += RequestItems;
            RequestItems();
        }

        /// <summary>Builds the item views on the next turn of the UI thread, as a layout pass would.</summary>
        internal void RequestItems()
        {
            if (_layoutPending) return;
            _layoutPending = true;
            Handler.Dispatch(() =>
            {
                _layoutPending = false;
                RemoveAllViews();
                LayoutItems();
            }, 0, false);
        }

        /// <summary>The item views from the adapter's GetView, as the list's children.</summary>
        internal virtual void LayoutItems()
        {
            // Builds a view for every item and never passes a view to reuse. Android's lists build
            // only the rows on screen and recycle rows scrolled off as convertView.
            for (int i = 0; i < Count; i++) AddItem(RawAdapter.GetView(i, null, this));
        }

        internal void AddItem(View item)
        {
            (item.Parent as ViewGroup)?.RemoveView(item);
            AddView(item);
        }

        public int Count => RawAdapter?.Count ?? 0;
        public int SelectedItemPosition { get; private set; } = -1;
        public Java.Lang.Object SelectedItem => SelectedItemPosition < 0 || SelectedItemPosition >= Count ? null : GetItemAtPosition(SelectedItemPosition);

        public Java.Lang.Object GetItemAtPosition(int position) => RawAdapter?.GetItem(position);

        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        /// <summary>The position last reported to the listener; a new adapter reports afresh.</summary>
        internal int Reported = -1;

        /// <summary>Selects position; a change is reported to the listener (posted, as Android does during layout:
        /// once, for the position then selected, if it differs from the one last reported).</summary>
        internal void SelectItem(int position, bool notify)
        {
            if (position == SelectedItemPosition) return;
            SelectedItemPosition = position;
            if (this is Spinner) RequestItems();
            if (!notify) return;
            Handler.Dispatch(() =>
            {
                if (SelectedItemPosition == Reported) return;
                position = Reported = SelectedItemPosition;
                if (position < 0) _selectedListener?.OnNothingSelected(this);
                else if (_selectedListener != null) _selectedListener.OnItemSelected(this, null, position, position);
                else _itemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, position));
            }, 0, false);
        }
    }

    public abstract class AbsListView : AdapterView
    {
        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; }
            public AbsListView View { get; }
            public ScrollState ScrollState { get; }
        }

        private readonly HashSet<int> _checked = new HashSet<int>();

        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        public void ClearChoices() => _checked.Clear();
        internal bool IsItemChecked(int position) => _checked.Contains(position);

        /// <summary>Lists choose one row at a time (the app's lists are single-choice).</summary>
        public void SetItemChecked(int position, bool value)
        {
            if (value) _checked.Clear();
            if (value) _checked.Add(position);
            else _checked.Remove(position);
        }

        internal void OnScrollStateChanged(ScrollState state) => ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(this, state));
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        private IListAdapter _adapter;

        public virtual IListAdapter Adapter
        {
            get => _adapter;
            set { Watch(_adapter, value); _adapter = value; }
        }

        internal override IAdapter RawAdapter => Adapter;
        public Drawable Divider { get; set; }
        public int DividerHeight { get; set; } = 1;
        public void SetSelection(int position) => SelectItem(position, false);
    }

    public class ExpandableListView : ListView
    {
        public interface IOnGroupExpandListener { void OnGroupExpand(int groupPosition); }
        public interface IOnGroupCollapseListener { void OnGroupCollapse(int groupPosition); }

        private readonly HashSet<int> _expanded = new HashSet<int>();
        private IOnGroupExpandListener _expandListener;
        private IOnGroupCollapseListener _collapseListener;

        public ExpandableListView(Context context) : base(context) { }
        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IExpandableListAdapter ExpandableListAdapter { get; private set; }

        public void SetAdapter(IExpandableListAdapter adapter)
        {
            Watch(ExpandableListAdapter, adapter);
            ExpandableListAdapter = adapter;
            _expanded.Clear();
        }

        /// <summary>The group rows, each followed by its child rows while expanded; Groups maps a group row to its position.</summary>
        internal readonly Dictionary<View, int> Groups = new Dictionary<View, int>();

        internal override void LayoutItems()
        {
            Groups.Clear();
            var adapter = ExpandableListAdapter;
            for (int g = 0; adapter != null && g < adapter.GroupCount; g++)
            {
                var row = adapter.GetGroupView(g, IsGroupExpanded(g), null, this);
                AddItem(row);
                Groups[row] = g;
                if (!IsGroupExpanded(g)) continue;
                var children = adapter.GetChildrenCount(g);
                for (int c = 0; c < children; c++) AddItem(adapter.GetChildView(g, c, c == children - 1, null, this));
            }
        }
        public void SetOnGroupExpandListener(IOnGroupExpandListener l) { _expandListener = l; }
        public void SetOnGroupCollapseListener(IOnGroupCollapseListener l) { _collapseListener = l; }
        public bool IsGroupExpanded(int groupPosition) => _expanded.Contains(groupPosition);

        public bool ExpandGroup(int groupPosition)
        {
            if (!_expanded.Add(groupPosition)) return false;
            _expandListener?.OnGroupExpand(groupPosition);
            RequestItems();
            return true;
        }

        public bool CollapseGroup(int groupPosition)
        {
            if (!_expanded.Remove(groupPosition)) return false;
            _collapseListener?.OnGroupCollapse(groupPosition);
            RequestItems();
            return true;
        }
    }

    public abstract class AbsSpinner : AdapterView
    {
        protected AbsSpinner(Context context) : base(context) { }
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Spinner : AbsSpinner
    {
        private ISpinnerAdapter _adapter;

        // A spinner takes taps, as Android's does.
        public Spinner(Context context) : base(context) { Clickable = true; }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }

        /// <summary>Setting an adapter selects its first item, reported as Android reports it on the next layout.</summary>
        public ISpinnerAdapter Adapter
        {
            get => _adapter;
            set
            {
                Watch(_adapter, value);
                _adapter = value;
                Reported = -1;
                SelectItem(-1, false);
                if (value != null && value.Count > 0) SelectItem(0, true);
            }
        }

        /// <summary>A spinner shows the selected item's view only.</summary>
        internal override void LayoutItems()
        {
            if (SelectedItemPosition >= 0 && SelectedItemPosition < Count) AddItem(_adapter.GetView(SelectedItemPosition, null, this));
        }

        internal override IAdapter RawAdapter => _adapter;

        public void SetSelection(int position) => SelectItem(position, true);
        public void SetSelection(int position, bool animate) => SelectItem(position, true);
    }

    public abstract class Filter : Java.Lang.Object
    {
        public class FilterResults : Java.Lang.Object
        {
            public int Count { get; set; }
            public Java.Lang.Object Values { get; set; }
        }

        protected internal abstract FilterResults PerformFiltering(ICharSequence constraint);
        protected internal abstract void PublishResults(ICharSequence constraint, FilterResults results);

        public void InvokeFilter(string constraint) => InvokeFilter(new Java.Lang.String(constraint));

        public void InvokeFilter(ICharSequence constraint)
        {
            // PerformFiltering runs at once on the calling thread here. Android runs it on a
            // worker thread and posts only PublishResults to the UI thread.
            var results = PerformFiltering(constraint);
            Handler.Dispatch(() => PublishResults(constraint, results), 0, false);
        }
    }
}
