// Stands in for the Android host: Android.App (activities, application, dialogs, fragments, notifications) as the app uses it.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
    public enum NotificationImportance { Default = 3, High = 4 }
    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x08000000, Immutable = 0x04000000 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool Exported { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    public class Application : ContextWrapper
    {
        private static Application _instance;

        public Application() { _instance = this; }
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : this() { }

        /// <summary>The application's context (the Application object once the runtime has created it).</summary>
        public static Context Context => _instance ??= new Application();

        /// <summary>The UI thread's context; Handler, RunOnUiThread and View.Post queue to it when set.</summary>
        public static SynchronizationContext SynchronizationContext { get; set; }

        public virtual void OnCreate() { }
    }

    public class Service : ContextWrapper { }

    public class ContextThemeWrapper : ContextWrapper { }

    public class Activity : ContextThemeWrapper
    {
        private LayoutInflater _inflater;
        private FragmentManager _fragmentManager;

        public Activity() { Window = new Window(this); }

        /// <summary>The intent that started the activity, with its extras.</summary>
        public virtual Intent Intent { get; set; } = new Intent();
        public Application Application => Application.Context as Application;
        public Window Window { get; }
        public IWindowManager WindowManager => (IWindowManager)Context.Services[WindowService];
        public LayoutInflater LayoutInflater => _inflater ??= new LayoutInflater(this);
        public FragmentManager FragmentManager => _fragmentManager ??= new FragmentManager(this);
        public View CurrentFocus => Window.CurrentFocus;
        public string Title { get; set; }
        public bool IsFinishing { get; private set; }
        internal Result ResultCode { get; private set; } = Result.Canceled;
        internal Intent ResultData { get; private set; }
        /// <summary>Where the activity stands in the device's activity stack.</summary>
        internal Activity Caller;
        internal int RequestCode = -1;
        internal bool Started, Resumed;

        public void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.Inflate(layoutResID, null));
        public void SetContentView(View view) => Window.SetContentView(view);
        public View FindViewById(int id) => Window.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public void RunOnUiThread(Action action) => Handler.Dispatch(action, 0, true);
        public void SetResult(Result resultCode) => SetResult(resultCode, null);
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            ActivityThread.Finish(this);
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityThread.StartActivity(this, intent, requestCode);
        /// <summary>
        /// An empty body in this stub. On Android it marks the options menu as changed, so the menu
        /// is created and prepared again before it next shows.
        /// </summary>
        public virtual void InvalidateOptionsMenu() { }

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        protected internal virtual void OnRestart() { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnPause() { }
        protected internal virtual void OnStop() { }
        protected internal virtual void OnNewIntent(Intent intent) { }
        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() { Finish(); }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        /// <summary>The dialogs shown on the screen, topmost last.</summary>
        internal static readonly List<Dialog> Shown = new List<Dialog>();

        public Dialog(Context context) : this(context, 0) { }
        public Dialog(Context context, int themeResId) { Context = context; Window = new Window(context); }

        public Context Context { get; }
        public Window Window { get; }
        public string Title { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public bool IsShowing { get; private set; }

        public event EventHandler DismissEvent;

        public void SetContentView(View view) => Window.SetContentView(view);
        public View FindViewById(int id) => Window.FindViewById(id);
        /// <summary>
        /// Always true in this stub. On Android it returns false for a feature the window does not
        /// support, and throws when called after content has been added.
        /// </summary>
        public bool RequestWindowFeature(int featureId) => true;
        public void SetCancelable(bool flag) { Cancelable = flag; }
        /// <summary>
        /// The flag is ignored in this stub. On Android it decides whether a touch outside the
        /// dialog's window cancels the dialog.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public virtual void SetTitle(string title) { Title = title; }

        public virtual void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            lock (Shown) Shown.Add(this);
        }

        public void Hide()
        {
            IsShowing = false;
            lock (Shown) Shown.Remove(this);
        }

        /// <summary>
        /// Cancel only dismisses in this stub. On Android it also fires the dialog's cancel
        /// listener before the dismiss listener.
        /// </summary>
        public void Cancel() => Dismiss();

        public virtual void Dismiss()
        {
            bool wasShown;
            lock (Shown) wasShown = Shown.Remove(this);
            IsShowing = false;
            if (wasShown) DismissEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    public class AlertDialog : Dialog
    {
        internal sealed class DialogButton
        {
            public string Text;
            public EventHandler<DialogClickEventArgs> Handler;
            public IDialogInterfaceOnClickListener Listener;
        }

        internal readonly Dictionary<DialogButtonType, DialogButton> Buttons = new Dictionary<DialogButtonType, DialogButton>();
        internal string[] Items;
        internal int CheckedItem = -1;
        internal IListAdapter Adapter;
        internal EventHandler<DialogClickEventArgs> ItemHandler;
        internal IDialogInterfaceOnClickListener ItemListener;

        public AlertDialog(Context context) : base(context) { }
        public AlertDialog(Context context, int themeResId) : base(context, themeResId) { }

        public string Message { get; private set; }
        public View View { get; private set; }

        public void SetMessage(string message) { Message = message; }
        public void SetView(View view) { View = view; }

        /// <summary>The dialog's own view goes into its window when it shows.</summary>
        public override void Show()
        {
            if (View != null && View.Parent == null) Window.SetContentView(View);
            base.Show();
        }

        /// <summary>A tap on one of the dialog's buttons: its handler, then the dialog closes.</summary>
        internal void PerformButton(DialogButtonType which)
        {
            var button = Buttons[which];
            button.Handler?.Invoke(this, new DialogClickEventArgs((int)which));
            button.Listener?.OnClick(this, (int)which);
            Dismiss();
        }

        /// <summary>A tap on one of the dialog's list items: a plain list closes, a single-choice list keeps the dialog open.</summary>
        internal void PerformItem(int position)
        {
            CheckedItem = position;
            ItemHandler?.Invoke(this, new DialogClickEventArgs(position));
            ItemListener?.OnClick(this, position);
            if (Items == null) Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private readonly int _theme;
            private readonly List<Action<AlertDialog>> _setup = new List<Action<AlertDialog>>();
            private bool _cancelable = true;

            public Builder(Context context) : this(context, 0) { }
            public Builder(Context context, int themeResId) { _context = context; _theme = themeResId; }

            public Context Context => _context;

            private Builder Add(Action<AlertDialog> step) { _setup.Add(step); return this; }
            private Builder Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler) =>
                Add(d => d.Buttons[which] = new DialogButton { Text = text, Handler = handler });

            public Builder SetTitle(string title) => Add(d => d.SetTitle(title));
            public Builder SetTitle(int titleId) => Add(d => d.SetTitle(_context.GetString(titleId)));
            public Builder SetMessage(string message) => Add(d => d.SetMessage(message));
            public Builder SetMessage(int messageId) => Add(d => d.SetMessage(_context.GetString(messageId)));
            public Builder SetView(View view) => Add(d => d.SetView(view));
            public Builder SetCancelable(bool cancelable) { _cancelable = cancelable; return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, _context.GetString(textId), handler);
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) =>
                Add(d => d.Buttons[DialogButtonType.Positive] = new DialogButton { Text = text, Listener = listener });
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) =>
                Add(d => d.Buttons[DialogButtonType.Negative] = new DialogButton { Text = text, Listener = listener });
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, _context.GetString(textId), handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler);
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, _context.GetString(textId), handler);

            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) =>
                Add(d => { d.Items = items; d.CheckedItem = checkedItem; d.ItemHandler = handler; });
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, IDialogInterfaceOnClickListener listener) =>
                Add(d => { d.Items = items; d.CheckedItem = checkedItem; d.ItemListener = listener; });
            public Builder SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler) =>
                Add(d => { d.Adapter = adapter; d.ItemHandler = handler; });

            public AlertDialog Create() => Setup(new AlertDialog(_context, _theme));

            internal T Setup<T>(T dialog) where T : AlertDialog
            {
                foreach (var step in _setup) step(dialog);
                dialog.SetCancelable(_cancelable);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public ProgressDialog(Context context, int theme) : base(context, theme) { }

        public bool Indeterminate { get; set; }
        /// <summary>
        /// The style is ignored in this stub. On Android it chooses between a spinning indicator
        /// and a horizontal progress bar.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }
    }

    public class DatePickerDialog : AlertDialog, DatePicker.IOnDateChangedListener
    {
        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth)
            {
                View = view; Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth;
            }

            public DatePicker View { get; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }

        private readonly EventHandler<DateSetEventArgs> _callBack;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
            : this(context, 0, callBack, year, monthOfYear, dayOfMonth) { }

        public DatePickerDialog(Context context, int theme, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
            : base(context, theme)
        {
            _callBack = callBack;
            DatePicker = new DatePicker(context);
            DatePicker.Init(year, monthOfYear, dayOfMonth, this);
            SetView(DatePicker);
            // Fixed English button texts in this stub. Android takes them from its localised
            // system strings.
            Buttons[DialogButtonType.Positive] = new DialogButton { Text = "OK", Handler = (s, e) => OnDateSet() };
            Buttons[DialogButtonType.Negative] = new DialogButton { Text = "Cancel" };
        }

        public DatePicker DatePicker { get; }

        public virtual void OnDateChanged(DatePicker view, int year, int month, int dayOfMonth) { }

        public void UpdateDate(int year, int month, int dayOfMonth) => DatePicker.UpdateDate(year, month, dayOfMonth);

        private void OnDateSet() =>
            _callBack?.Invoke(DatePicker, new DateSetEventArgs(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
    }

    public class TimePickerDialog : AlertDialog
    {
        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }

        private readonly EventHandler<TimeSetEventArgs> _callBack;

        /// <summary>
        /// is24HourView is ignored and no picker view is set in this stub, so the time changes only
        /// through UpdateTime. On Android the dialog shows a TimePicker in 12- or 24-hour form, and
        /// OK reports what the user picked.
        /// </summary>
        public TimePickerDialog(Context context, int theme, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView)
            : base(context, theme)
        {
            _callBack = callBack;
            HourOfDay = hourOfDay;
            Minute = minute;
            Buttons[DialogButtonType.Positive] = new DialogButton { Text = "OK", Handler = (s, e) => _callBack?.Invoke(this, new TimeSetEventArgs(HourOfDay, Minute)) };
            Buttons[DialogButtonType.Negative] = new DialogButton { Text = "Cancel" };
        }

        public int HourOfDay { get; private set; }
        public int Minute { get; private set; }
        public void UpdateTime(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public Bundle Arguments { get; set; }
        public FragmentManager FragmentManager { get; internal set; }
        public View View { get; internal set; }
        public string Tag { get; internal set; }
        public bool IsAdded => Activity != null;

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; internal set; }
        public bool Cancelable { get; set; } = true;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public int Show(FragmentTransaction transaction, string tag)
        {
            transaction.Add(this, tag);
            return transaction.Commit();
        }

        public virtual void Dismiss()
        {
            Dialog?.Dismiss();
            FragmentManager?.BeginTransaction().Remove(this).Commit();
        }
    }

    /// <summary>The activity's (framework) fragments; a committed transaction runs on the next turn of the UI thread.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Activity;
        internal readonly List<Fragment> Fragments = new List<Fragment>();

        internal FragmentManager(Activity activity) { Activity = activity; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) => Fragments.Find(f => f.Tag == tag);

        /// <summary>Adds the fragment and brings it up to the activity's state; a dialog fragment shows its dialog.</summary>
        internal void Add(Fragment fragment, string tag)
        {
            fragment.Tag = tag;
            fragment.Activity = Activity;
            fragment.FragmentManager = this;
            Fragments.Add(fragment);
            fragment.OnCreate(null);
            var dialog = fragment as DialogFragment;
            if (dialog != null)
            {
                dialog.Dialog = dialog.OnCreateDialog(null);
                dialog.Dialog.SetCancelable(dialog.Cancelable);
                dialog.Dialog.DismissEvent += (s, e) => Remove(dialog);
            }
            fragment.View = fragment.OnCreateView(Activity.LayoutInflater, null, null);
            if (dialog != null && fragment.View != null) dialog.Dialog.SetContentView(fragment.View);
            if (!Activity.Started) return;
            fragment.OnStart();
            dialog?.Dialog.Show();
            if (Activity.Resumed) fragment.OnResume();
        }

        internal void Remove(Fragment fragment)
        {
            if (!Fragments.Remove(fragment)) return;
            if (Activity.Resumed) fragment.OnPause();
            if (Activity.Started) fragment.OnStop();
            (fragment as DialogFragment)?.Dialog?.Dismiss();
            fragment.Activity = null;
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        private readonly List<Action> _steps = new List<Action>();

        internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

        public FragmentTransaction Add(Fragment fragment, string tag) { _steps.Add(() => _manager.Add(fragment, tag)); return this; }
        public FragmentTransaction Remove(Fragment fragment) { _steps.Add(() => _manager.Remove(fragment)); return this; }

        public int Commit()
        {
            var steps = new List<Action>(_steps);
            _steps.Clear();
            Handler.Dispatch(() => steps.ForEach(step => step()), 0, false);
            // Always 0 in this stub. On Android commit returns the back-stack entry id, or a
            // negative number when the transaction was not added to the back stack.
            return 0;
        }
    }

    public class Notification : Java.Lang.Object
    {
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public IList<(string Title, PendingIntent Intent)> Actions { get; } = new List<(string, PendingIntent)>();
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// Name and importance are dropped in this stub. On Android the channel keeps them, and
        /// they control how its notifications are shown and how they interrupt the user.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; }
        public string Id { get; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>The notifications posted and not cancelled, by id.</summary>
        internal readonly Dictionary<int, Notification> Active = new Dictionary<int, Notification>();

        /// <summary>
        /// A no-op in this stub. On devices with notification channels, Android does not show a
        /// notification posted to a channel that was never created.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { }
        public void Notify(int id, Notification notification) { lock (Active) Active[id] = notification; }
        public void Cancel(int id) { lock (Active) Active.Remove(id); }
    }

    public class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Context context, Intent intent, bool broadcast) { Context = context; Intent = intent; IsBroadcast = broadcast; }

        public Context Context { get; }
        public Intent Intent { get; }
        internal bool IsBroadcast { get; }

        /// <summary>
        /// requestCode and flags are ignored in this stub, so every call makes a new object. On
        /// Android, equal intents with the same request code share one PendingIntent, and
        /// UpdateCurrent replaces its extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent, false);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent, true);
    }

    public class KeyguardManager : Java.Lang.Object { }
}
