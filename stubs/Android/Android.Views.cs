// Stands in for the Android host: Android.Views (the view tree, inflaters, menus, windows), Android.Animation and Android.Webkit as the app uses them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Mask = 255 }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }
    public enum WindowFeatures { NoTitle = 1 }

    [Flags]
    public enum GravityFlags { CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80 }

    [Flags]
    public enum SoftInput { StateAlwaysHidden = 3, AdjustResize = 16, AdjustPan = 32 }

    [Flags]
    public enum WindowManagerFlags { ForceNotFullscreen = 2048, TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = int.MinValue }

    public interface IViewParent
    {
        IViewParent Parent { get; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class KeyEvent : Java.Lang.Object { }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action, float x, float y) { Action = action; X = x; Y = y; }
        public MotionEventActions Action { get; }
        public float X { get; }
        public float Y { get; }
    }

    public class View : Java.Lang.Object
    {
        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
        public interface IOnFocusChangeListener { void OnFocusChange(View v, bool hasFocus); }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public static class MeasureSpec
        {
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
        }

        private static readonly IBinder Token = new Binder();

        private IOnClickListener _clickListener;
        private EventHandler _click;
        private IOnTouchListener _touchListener;
        private EventHandler<TouchEventArgs> _touch;
        private bool _focused;
        private ViewPropertyAnimator _animator;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }
        protected View(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        public Context Context { get; }
        public Android.Content.Res.Resources Resources => Context.Resources;
        public int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        public virtual ViewStates Visibility { get; set; } = ViewStates.Visible;
        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IOnFocusChangeListener OnFocusChangeListener { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public Matrix Matrix { get; } = new Matrix();
        public IBinder WindowToken => Token;
        public virtual bool HasFocus => _focused;

        /// <summary>Shown when it and every parent up the tree are visible and the tree is attached to a window.</summary>
        public bool IsShown
        {
            get
            {
                for (View v = this; v != null; v = v.Parent as View)
                {
                    if (v.Visibility != ViewStates.Visible) return false;
                    if (v.Parent == null) return v is Window.DecorFrame;
                }
                return false;
            }
        }

        protected internal virtual int SuggestedMinimumHeight => 0;
        protected internal virtual int SuggestedMinimumWidth => 0;

        public event EventHandler Click
        {
            add { _clickListener = null; _click += value; Clickable = true; }
            remove { _click -= value; }
        }

        public event EventHandler<TouchEventArgs> Touch
        {
            add { _touchListener = null; _touch += value; }
            remove { _touch -= value; }
        }

        public void SetOnClickListener(IOnClickListener l) { _clickListener = l; _click = null; if (l != null) Clickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) { _touchListener = l; _touch = null; }

        public virtual bool PerformClick()
        {
            if (_clickListener != null) _clickListener.OnClick(this);
            else if (_click != null) _click(this, EventArgs.Empty);
            else return false;
            return true;
        }

        /// <summary>A touch: the touch listener first, then the view's own handling.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (_touchListener != null && Enabled && _touchListener.OnTouch(this, e)) return true;
            if (_touch != null && Enabled)
            {
                var args = new TouchEventArgs(true, e);
                _touch(this, args);
                if (args.Handled) return true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            // Any Up on an enabled clickable view performs the click here, even with no Down
            // before it. Android clicks only when the press began in the view with a Down.
            if (Enabled && Clickable && e.Action == MotionEventActions.Up) PerformClick();
            return Clickable;
        }

        public View FindViewById(int id) => id == -1 ? null : FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public View RootView
        {
            get
            {
                var v = this;
                while (v.Parent is View p) v = p;
                return v;
            }
        }

        public bool RequestFocus()
        {
            // A hidden or disabled view still takes focus here, as long as it is focusable.
            // Android refuses focus to views that are not visible or not enabled.
            if (!Focusable && !FocusableInTouchMode && !(this is EditText)) return false;
            var previous = RootView.FindFocus();
            if (previous == this) return true;
            previous?.SetFocused(false);
            SetFocused(true);
            return true;
        }

        public void ClearFocus() => SetFocused(false);

        private void SetFocused(bool focused)
        {
            if (_focused == focused) return;
            _focused = focused;
            OnFocusChangeListener?.OnFocusChange(this, focused);
        }

        public virtual View FindFocus() => _focused ? this : null;

        public bool Post(Action action) { Handler.Dispatch(action, 0, false); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Handler.Dispatch(action, delayMillis, false); return true; }

        /// <summary>
        /// Invalidate and RequestLayout do nothing in this stub, so neither OnDraw nor a new
        /// measure and layout ever follows them. Android schedules a redraw and a layout pass.
        /// </summary>
        public virtual void Invalidate() { }
        public void PostInvalidate() => Post(Invalidate);
        public void RequestLayout() { }
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); }
        public void SetBackgroundResource(int resid) { Background = resid == 0 ? null : new Drawable { ResourceId = resid }; }
        /// <summary>
        /// Gives only the view's own Left and Top, relative to its parent. Android adds every
        /// ancestor's offset and the translations to give screen coordinates.
        /// </summary>
        public void GetLocationOnScreen(int[] location) { location[0] = Left; location[1] = Top; }
        /// <summary>
        /// Always the same full frame here. Android reports the window's visible area, which
        /// shrinks while the soft keyboard is up.
        /// </summary>
        public void GetWindowVisibleDisplayFrame(Rect outRect) { outRect.Set(0, 0, 1080, 1920); }
        public ViewPropertyAnimator Animate() => _animator ??= new ViewPropertyAnimator(this);

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        /// <summary>
        /// Takes the size from each spec whatever its mode. Android's default uses the suggested
        /// minimum when the mode is Unspecified.
        /// </summary>
        protected internal virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }

        /// <summary>Places the view: its size changes as a layout pass would change it.</summary>
        public void Layout(int l, int t, int r, int b)
        {
            int oldW = Width, oldH = Height;
            Left = l; Top = t; Width = r - l; Height = b - t;
            if (oldW != Width || oldH != Height) OnSizeChanged(Width, Height, oldW, oldH);
        }

        protected internal virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected internal virtual void OnDraw(Canvas canvas) { }
        public virtual void Draw(Canvas canvas) => OnDraw(canvas);
        protected internal virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }
    }

    public class ViewGroup : View, IViewParent
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
        }

        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context) { }
        protected ViewGroup(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => _children.Count;
        public Android.Animation.LayoutTransition LayoutTransition { get; set; }

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.Parent = this;
            if (index < 0 || index > _children.Count) _children.Add(child);
            else _children.Insert(index, child);
        }

        public void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child, -1);
        }

        public virtual void RemoveView(View view)
        {
            if (_children.Remove(view)) view.Parent = null;
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in _children) child.Parent = null;
            _children.Clear();
        }

        public void BringChildToFront(View child)
        {
            if (_children.Remove(child)) _children.Add(child);
        }

        /// <summary>
        /// Never consulted here, because this ViewGroup does not pass touches to its children at
        /// all, and RequestDisallowInterceptTouchEvent ignores its argument. Android's ViewGroup
        /// dispatches touches down the tree and honours that request.
        /// </summary>
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (var child in _children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null) return found;
            }
            return null;
        }

        public override View FindFocus() => base.FindFocus() ?? _children.Select(c => c.FindFocus()).FirstOrDefault(f => f != null);
        public override bool HasFocus => FindFocus() != null;
    }

    /// <summary>Makes view trees from layout resources.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        internal LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => context is Android.App.Activity a ? a.LayoutInflater : new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => From(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>Builds the tree that layout resource declares; attached to root (and root returned) when attachToRoot.</summary>
        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Android.Content.Res.ResourceTable.Inflate(Context, resource);
            // When root is given but not attached to, the stub ignores it. Android still uses root
            // to make the inflated view's layout params.
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { Context = context; }
        public Context Context { get; }

        /// <summary>Adds the items that menu resource declares.</summary>
        public virtual void Inflate(int menuRes, IMenu menu) => Android.Content.Res.ResourceTable.InflateMenu(menuRes, menu);
    }

    public interface IMenu
    {
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        void Clear();
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsEnabled { get; }
        bool IsVisible { get; }
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetTitle(string title);
    }

    /// <summary>The items of an options, toolbar or popup menu.</summary>
    internal class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem Add(string title) => Add(0, 0, 0, title);

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            // The groupId and order arguments are dropped, and items stay in the order added.
            // Android sorts menu items by their order.
            var item = new MenuItem(itemId, title);
            Items.Add(item);
            return item;
        }

        public void Clear() => Items.Clear();
        public IMenuItem FindItem(int id) => Items.Find(i => i.ItemId == id);
        public IMenuItem GetItem(int index) => Items[index];
        public int Size() => Items.Count;
    }

    internal class MenuItem : Java.Lang.Object, IMenuItem
    {
        private string _title;

        public MenuItem(int itemId, string title) { ItemId = itemId; _title = title; }

        public int ItemId { get; }
        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(_title);
        public bool IsEnabled { get; private set; } = true;
        public bool IsVisible { get; private set; } = true;
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetTitle(string title) { _title = title; return this; }
        public override string ToString() => _title;
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// A fixed size and a density of 1 here. Android reports the device's actual display.
        /// </summary>
        public int Width => 1080;
        public int Height => 1920;

        public void GetMetrics(DisplayMetrics outMetrics)
        {
            outMetrics.WidthPixels = Width;
            outMetrics.HeightPixels = Height;
            outMetrics.Density = 1f;
        }
    }

    /// <summary>An activity's or dialog's window: the decor view that holds its content view.</summary>
    public class Window : Java.Lang.Object
    {
        internal sealed class DecorFrame : FrameLayout
        {
            public DecorFrame(Context context) : base(context) { }
        }

        public Window(Context context) { Context = context; DecorView = new DecorFrame(context); }

        public Context Context { get; }
        public View DecorView { get; }
        public View CurrentFocus => DecorView.FindFocus();

        public void SetContentView(View view)
        {
            var decor = (ViewGroup)DecorView;
            decor.RemoveAllViews();
            if (view.Parent is ViewGroup parent) parent.RemoveView(view);
            decor.AddView(view);
        }

        public View FindViewById(int id) => DecorView.FindViewById(id);
        /// <summary>
        /// Flags, features, layout, soft input mode and bar colors are all dropped here. Android
        /// applies them to the window.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags) { }
        public void ClearFlags(WindowManagerFlags flags) { }
        public bool RequestFeature(WindowFeatures featureId) => true;
        public void SetBackgroundDrawableResource(int resId) { }
        public void SetLayout(int width, int height) { }
        public void SetSoftInputMode(SoftInput mode) { }
        public void SetStatusBarColor(Color color) { }
        public void SetNavigationBarColor(Color color) { }
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View _view;
        internal ViewPropertyAnimator(View view) { _view = view; }

        public ViewPropertyAnimator SetInterpolator(Android.Animation.ITimeInterpolator interpolator) => this;
        /// <summary>
        /// Sets the value at once. Android animates toward it over the set duration, starting on a
        /// later frame.
        /// </summary>
        public ViewPropertyAnimator TranslationY(float value) { _view.TranslationY = value; return this; }
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator : Android.Animation.ITimeInterpolator { }

    public class AccelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public AccelerateInterpolator(float factor) { }
    }

    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator { }
}

namespace Android.Views.Accessibility { internal static class NamespacePlaceholder { } }

namespace Android.Views.InputMethods
{
    public enum ImeAction { None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>Whether the soft keyboard is up.</summary>
        internal bool IsSoftInputShown { get; private set; }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { IsSoftInputShown = false; return true; }
        public bool ShowSoftInput(View view, ShowFlags flags) { IsSoftInputShown = true; return true; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { IsSoftInputShown = !IsSoftInputShown; }
    }
}

namespace Android.Animation
{
    public interface ITimeInterpolator { }

    public class LayoutTransition : Java.Lang.Object { }

    public abstract class Animator : Java.Lang.Object
    {
        public event EventHandler AnimationEnd;

        public virtual Animator SetDuration(long duration) => this;
        public virtual void Start() { }
        public void RemoveAllListeners() { AnimationEnd = null; }
        protected void OnEnd() => AnimationEnd?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>No clock drives it: Start posts one frame at the end value, then the end.</summary>
    public class ValueAnimator : Animator
    {
        public class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation) { Animation = animation; }
            public ValueAnimator Animation { get; }
        }

        private Java.Lang.Object[] _values;

        public Java.Lang.Object AnimatedValue { get; private set; }

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { _values = values.Select(v => (Java.Lang.Object)new Java.Lang.Boxed(v)).ToArray() };
        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { _values = values.Select(v => (Java.Lang.Object)new Java.Lang.Boxed(v)).ToArray() };

        public new ValueAnimator SetDuration(long duration) { base.SetDuration(duration); return this; }
        public void SetInterpolator(ITimeInterpolator value) { }

        public override void Start()
        {
            Handler.Dispatch(() =>
            {
                AnimatedValue = _values[_values.Length - 1];
                Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
                OnEnd();
            }, 0, false);
        }
    }
}

namespace Android.Webkit
{
    public class WebView : AbsoluteLayout
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        internal string Data { get; private set; }
        public int ContentHeight { get; private set; }

        /// <summary>The page loads on the next turn of the UI thread; the redraw that follows shows it.</summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Data = data;
            Handler.Dispatch(() =>
            {
                // Android measures the laid-out page. Here each line of data counts as 20 pixels,
                // so data with two newlines (three lines) gives 60.
                ContentHeight = (data ?? string.Empty).Split('\n').Length * 20;
                Invalidate();
            }, 0, false);
        }
    }
}
