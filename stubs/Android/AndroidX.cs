// Stands in for the Android host: the AndroidX libraries (AppCompat, Core, DrawerLayout, Fragment, LocalBroadcastManager, ViewPager) as the app uses them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.App
{
    public class ActionBar : Java.Lang.Object
    {
        /// <summary>
        /// Height is fixed at 56 in this stub, whereas AppCompat's ActionBar reports the bar's
        /// actual height in pixels, which depends on the device and the theme.
        /// </summary>
        public int Height => 56;
        public bool IsShowing { get; private set; } = true;
        public string Title { get; set; }
        public void Hide() { IsShowing = false; }
        public void Show() { IsShowing = true; }
        /// <summary>
        /// This stub ignores the call, while AppCompat shows or hides the up arrow on the home
        /// button.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
    }

    public static class AppCompatDelegate
    {
        public static bool CompatVectorFromResourcesEnabled { get; set; }
    }

    public class AppCompatActivity : global::AndroidX.Fragment.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }
        internal AndroidX.AppCompat.Widget.Toolbar SupportToolbar { get; private set; }

        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            SupportToolbar = toolbar;
            SupportActionBar = toolbar == null ? null : new ActionBar();
        }

        public void SupportInvalidateOptionsMenu() => InvalidateOptionsMenu();
    }

    public class AlertDialog : global::Android.App.AlertDialog
    {
        public AlertDialog(Context context) : base(context) { }
        public AlertDialog(Context context, int themeResId) : base(context, themeResId) { }

        public new class Builder : Java.Lang.Object
        {
            private readonly global::Android.App.AlertDialog.Builder _builder;

            public Builder(Context context) : this(context, 0) { }
            public Builder(Context context, int themeResId) { _builder = new global::Android.App.AlertDialog.Builder(context, themeResId); Theme = themeResId; }

            private int Theme { get; }
            public Context Context => _builder.Context;

            public Builder SetTitle(string title) { _builder.SetTitle(title); return this; }
            public Builder SetTitle(int titleId) { _builder.SetTitle(titleId); return this; }
            public Builder SetMessage(string message) { _builder.SetMessage(message); return this; }
            public Builder SetMessage(int messageId) { _builder.SetMessage(messageId); return this; }
            public Builder SetView(View view) { _builder.SetView(view); return this; }
            public Builder SetCancelable(bool cancelable) { _builder.SetCancelable(cancelable); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _builder.SetPositiveButton(text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { _builder.SetPositiveButton(textId, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _builder.SetNegativeButton(text, handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { _builder.SetNegativeButton(textId, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _builder.SetNeutralButton(text, handler); return this; }
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) { _builder.SetNeutralButton(textId, handler); return this; }
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { _builder.SetSingleChoiceItems(items, checkedItem, handler); return this; }

            public AlertDialog Create() => _builder.Setup(new AlertDialog(Context, Theme));

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    /// <summary>Ties the drawer to the toolbar's home button and passes the drawer's events on.</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, global::AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        private readonly global::AndroidX.DrawerLayout.Widget.DrawerLayout _drawerLayout;

        /// <summary>
        /// This stub keeps only the drawer layout and ignores the activity, the toolbar and the
        /// description strings. With AppCompat, the toolbar's navigation button toggles the drawer
        /// through this object. Here only OnOptionsItemSelected toggles it.
        /// </summary>
        public ActionBarDrawerToggle(global::Android.App.Activity activity, global::AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, AndroidX.AppCompat.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            _drawerLayout = drawerLayout;
        }

        /// <summary>
        /// This stub leaves SyncState empty, while AppCompat updates the indicator icon to match
        /// whether the drawer is open.
        /// </summary>
        public void SyncState() { }
        public void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig) { }

        public bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item == null || item.ItemId != global::Android.Resource.Id.Home) return false;
            if (_drawerLayout.IsDrawerOpen(global::AndroidX.Core.View.GravityCompat.Start)) _drawerLayout.CloseDrawer(global::AndroidX.Core.View.GravityCompat.Start);
            else _drawerLayout.OpenDrawer(global::AndroidX.Core.View.GravityCompat.Start);
            return true;
        }

        public virtual void OnDrawerOpened(View drawerView) { }
        public virtual void OnDrawerClosed(View drawerView) { }
        public virtual void OnDrawerSlide(View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public interface IOnMenuItemClickListener
        {
            bool OnMenuItemClick(IMenuItem item);
        }

        public class NavigationClickEventArgs : EventArgs { }

        private IOnMenuItemClickListener _menuItemClickListener;

        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IMenu Menu { get; } = new global::Android.Views.Menu();
        public string Title { get; set; }
        public global::Android.Graphics.Drawables.Drawable NavigationIcon { get; set; }

        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);
        public void SetNavigationIcon(int resId) { NavigationIcon = new global::Android.Graphics.Drawables.Drawable { ResourceId = resId }; }
        public void SetTitleTextColor(global::Android.Graphics.Color color) { }
        public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener) { _menuItemClickListener = listener; }

        /// <summary>A tap on one of the toolbar's menu items.</summary>
        internal bool PerformMenuItemClick(IMenuItem item) => _menuItemClickListener?.OnMenuItemClick(item) ?? false;

        /// <summary>A tap on the navigation (home) button.</summary>
        internal void PerformNavigationClick() => NavigationClick?.Invoke(this, new NavigationClickEventArgs());
    }

    public class PopupMenu : Java.Lang.Object
    {
        public interface IOnMenuItemClickListener
        {
            bool OnMenuItemClick(IMenuItem item);
        }

        /// <summary>The popup menu on the screen, if any.</summary>
        internal static PopupMenu Shown;

        private IOnMenuItemClickListener _listener;

        public PopupMenu(Context context, View anchor) { Context = context; MenuInflater = new MenuInflater(context); }

        public Context Context { get; }
        public IMenu Menu { get; } = new global::Android.Views.Menu();
        public MenuInflater MenuInflater { get; }

        public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener) { _listener = listener; }
        public void Show() { Shown = this; }
        public void Dismiss() { if (Shown == this) Shown = null; }

        /// <summary>A tap on one of the popup's items: the popup closes, then the listener hears of it.</summary>
        internal bool PerformItemClick(IMenuItem item)
        {
            Dismiss();
            return _listener?.OnMenuItemClick(item) ?? false;
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>Every permission is granted; the answer comes back as Android posts it.</summary>
        public static void RequestPermissions(global::Android.App.Activity activity, string[] permissions, int requestCode) =>
            Handler.Dispatch(() => activity.OnRequestPermissionsResult(requestCode, permissions,
                permissions.Select(_ => global::Android.Content.PM.Permission.Granted).ToArray()), 0, false);
    }

    public static class NotificationCompat
    {
        public class Style : Java.Lang.Object { }

        public class BigTextStyle : Style
        {
            public string Text { get; private set; }
            public BigTextStyle BigText(string text) { Text = text; return this; }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly global::Android.App.Notification _notification = new global::Android.App.Notification();

            public Builder(Context context) { }
            public Builder(Context context, string channelId) { }

            public Builder SetChannelId(string channelId) => this;
            public Builder SetContentTitle(string title) { _notification.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { _notification.ContentText = text; return this; }
            public Builder SetContentIntent(global::Android.App.PendingIntent intent) { _notification.ContentIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _notification.AutoCancel = autoCancel; return this; }
            public Builder AddAction(int icon, string title, global::Android.App.PendingIntent intent) { _notification.Actions.Add((title, intent)); return this; }
            /// <summary>
            /// This stub drops the small icon, the colour, the sound and the style, and it also
            /// ignores the contexts and the channel id. NotificationCompat puts all of them on the
            /// notification it builds.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetSound(global::Android.Net.Uri sound) => this;
            public Builder SetStyle(Style style) => this;
            public global::Android.App.Notification Build() => _notification;
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
        /// <summary>
        /// The id is never looked up in this stub, so any id gives a new drawable. ContextCompat
        /// throws Resources.NotFoundException for an id that does not exist.
        /// </summary>
        public static global::Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => new global::Android.Graphics.Drawables.Drawable { ResourceId = id };
    }

    public static class PermissionChecker
    {
        /// <summary>
        /// This stub returns 0, which is PermissionChecker's PERMISSION_GRANTED, for every
        /// permission. The real check looks at what the app has actually been granted.
        /// </summary>
        public static int CheckSelfPermission(Context context, string permission) => 0;
    }

    public class FileProvider : Java.Lang.Object
    {
        /// <summary>A content URI for the file, readable through the ContentResolver.</summary>
        public static global::Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var uri = global::Android.Net.Uri.Parse("content://" + authority + "/files/" + System.IO.Path.GetFileName(file.Path));
            lock (ContentResolver.Files) ContentResolver.Files[uri.ToString()] = file.Path;
            return uri;
        }
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        public static global::Android.Graphics.Drawables.Drawable GetDrawable(global::Android.Content.Res.Resources res, int id, Java.Lang.Object theme) =>
            new global::Android.Graphics.Drawables.Drawable { ResourceId = id };
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    public class RoundedBitmapDrawable : global::Android.Graphics.Drawables.BitmapDrawable
    {
        internal RoundedBitmapDrawable(global::Android.Graphics.Bitmap bitmap) : base(bitmap) { }
        public float CornerRadius { get; set; }
    }

    public static class RoundedBitmapDrawableFactory
    {
        public static RoundedBitmapDrawable Create(global::Android.Content.Res.Resources res, global::Android.Graphics.Bitmap bitmap) => new RoundedBitmapDrawable(bitmap);
    }
}

namespace AndroidX.Core.OS
{
    public class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }
        public void Cancel() { IsCanceled = true; }
    }
}

namespace AndroidX.Core.Hardware.Fingerprint
{
    using AndroidX.Core.OS;

    public class FingerprintManagerCompat : Java.Lang.Object
    {
        public class CryptoObject : Java.Lang.Object
        {
            public CryptoObject(Javax.Crypto.Cipher cipher) { Cipher = cipher; }
            public Javax.Crypto.Cipher Cipher { get; }
        }

        public class AuthenticationResult : Java.Lang.Object
        {
            internal AuthenticationResult(CryptoObject crypto) { CryptoObject = crypto; }
            public CryptoObject CryptoObject { get; }
        }

        public abstract class AuthenticationCallback : Java.Lang.Object
        {
            public virtual void OnAuthenticationError(int errMsgId, Java.Lang.ICharSequence errString) { }
            public virtual void OnAuthenticationFailed() { }
            public virtual void OnAuthenticationHelp(int helpMsgId, Java.Lang.ICharSequence helpString) { }
            public virtual void OnAuthenticationSucceeded(AuthenticationResult result) { }
        }

        /// <summary>The device's fingerprint sensor.</summary>
        internal static bool HardwareDetected { get; set; } = true;
        internal static bool FingerprintsEnrolled { get; set; } = true;

        /// <summary>The prompt waiting for a finger, if any: the crypto object, the callback and its cancel signal.</summary>
        internal static (CryptoObject Crypto, AuthenticationCallback Callback, CancellationSignal Cancel)? Pending;

        public static FingerprintManagerCompat From(Context context) => new FingerprintManagerCompat();

        public bool IsHardwareDetected => HardwareDetected;
        public bool HasEnrolledFingerprints => FingerprintsEnrolled;

        /// <summary>
        /// No sensor listens in this stub. The request is only stored in Pending, and the flags and
        /// the handler are ignored, whereas FingerprintManagerCompat starts listening for a finger.
        /// </summary>
        public void Authenticate(CryptoObject crypto, int flags, CancellationSignal cancel, AuthenticationCallback callback, Handler handler) =>
            Pending = (crypto, callback, cancel ?? new CancellationSignal());
    }
}

namespace AndroidX.Core.View
{
    public static class GravityCompat
    {
        public const int Start = 8388611;
    }

    public static class ViewCompat
    {
        public static void SetElevation(global::Android.Views.View view, float elevation) { }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public interface IDrawerListener
        {
            void OnDrawerClosed(global::Android.Views.View drawerView);
            void OnDrawerOpened(global::Android.Views.View drawerView);
            void OnDrawerSlide(global::Android.Views.View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }

        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;
        public const int StateIdle = 0;
        public const int StateSettling = 2;

        private readonly List<IDrawerListener> _listeners = new List<IDrawerListener>();
        private bool _open;

        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>The drawer: the child after the main content.</summary>
        private global::Android.Views.View Drawer => GetChildAt(ChildCount - 1);

        public void AddDrawerListener(IDrawerListener listener) => _listeners.Add(listener);
        /// <summary>
        /// In this stub, only the locked-closed mode does anything, and all it does is close the
        /// drawer. DrawerLayout also keeps the mode and stops the user from swiping the drawer
        /// open.
        /// </summary>
        public void SetDrawerLockMode(int lockMode) { if (lockMode == LockModeLockedClosed) CloseDrawers(); }
        public void SetScrimColor(global::Android.Graphics.Color color) { }

        /// <summary>
        /// The gravity or view is ignored because this stub tracks a single drawer.
        /// </summary>
        public bool IsDrawerOpen(int gravity) => _open;
        public bool IsDrawerOpen(global::Android.Views.View drawer) => _open;
        public void OpenDrawer(int gravity) => Move(true);
        public void CloseDrawer(int gravity) => Move(false);
        public void CloseDrawers() => Move(false);

        /// <summary>
        /// This stub runs the whole move synchronously in one pass, with a single slide offset of 1
        /// or 0. DrawerLayout animates the drawer and reports many slide offsets along the way.
        /// </summary>
        private void Move(bool open)
        {
            if (_open == open) return;
            _open = open;
            var drawer = Drawer;
            foreach (var l in _listeners.ToList())
            {
                l.OnDrawerStateChanged(StateSettling);
                l.OnDrawerSlide(drawer, open ? 1f : 0f);
                if (open) l.OnDrawerOpened(drawer); else l.OnDrawerClosed(drawer);
                l.OnDrawerStateChanged(StateIdle);
            }
        }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : global::Android.App.Activity
    {
        private FragmentManager _supportFragmentManager;

        public FragmentManager SupportFragmentManager => _supportFragmentManager ??= new FragmentManager(this, null);

        protected internal virtual void OnResumeFragments() { }
    }

    public class Fragment : Java.Lang.Object
    {
        private global::Android.Views.LayoutInflater _inflater;
        private FragmentManager _childFragmentManager;

        /// <summary>A fragment of the class that Java.Lang.Class.FromType named, with its arguments.</summary>
        public static Fragment Instantiate(Context context, string fname, Bundle args)
        {
            var fragment = (Fragment)Activator.CreateInstance(Type.GetType(fname, true));
            fragment.Arguments = args;
            return fragment;
        }

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public Bundle Arguments { get; set; }
        /// <summary>The manager that holds this fragment.</summary>
        public FragmentManager FragmentManager { get; internal set; }
        public FragmentManager ChildFragmentManager => _childFragmentManager ??= new FragmentManager(Activity, this);
        public global::Android.Views.View View { get; internal set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public bool HasOptionsMenu { get; set; }
        public bool IsAdded => Activity != null;
        public global::Android.Content.Res.Resources Resources => Activity.Resources;
        public global::Android.Views.LayoutInflater LayoutInflater => _inflater ??= new global::Android.Views.LayoutInflater(Activity);

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [global::Android.Runtime.GeneratedEnum] global::Android.Content.PM.Permission[] grantResults) { }

        /// <summary>
        /// This stub always returns false, while Fragment answers from whether the user has already
        /// turned the permission down.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        /// <summary>Every permission is granted; the answer comes back as Android posts it.</summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            Handler.Dispatch(() => OnRequestPermissionsResult(requestCode, permissions,
                permissions.Select(_ => global::Android.Content.PM.Permission.Granted).ToArray()), 0, false);

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        /// <summary>The result comes back to this fragment, as FragmentActivity routes it.</summary>
        public void StartActivityForResult(Intent intent, int requestCode) => global::Android.App.ActivityThread.StartActivity(Activity, intent, requestCode, this);
    }

    public class DialogFragment : Fragment, IDialogInterface
    {
        public const int StyleNormal = 0;

        public global::Android.App.Dialog Dialog { get; internal set; }
        public bool Cancelable { get; set; } = true;
        public int Style { get; private set; }
        public int Theme { get; private set; }

        public virtual global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new global::Android.App.Dialog(Activity, Theme);
        public virtual void OnDismiss(IDialogInterface dialog) { }
        public void SetStyle(int style, int theme) { Style = style; Theme = theme; }

        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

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

        void IDialogInterface.Cancel() => Dismiss();
    }

    /// <summary>The fragments of an activity (or of a parent fragment); Commit applies a transaction's steps in order.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity Activity;
        internal readonly Fragment ParentFragment;
        internal readonly List<Fragment> Added = new List<Fragment>();

        internal FragmentManager(FragmentActivity activity, Fragment parent) { Activity = activity; ParentFragment = parent; }

        public IList<Fragment> Fragments => Added.ToList();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentById(int id) => Added.LastOrDefault(f => f.Id == id);
        public Fragment FindFragmentByTag(string tag) => Added.LastOrDefault(f => f.Tag == tag);

        /// <summary>Adds the fragment and brings it up to the activity's state: its view goes into the
        /// container view, a dialog fragment's into its dialog, which shows.</summary>
        internal void Add(int containerViewId, Fragment fragment, string tag, ViewGroup container = null)
        {
            fragment.Id = containerViewId;
            fragment.Tag = tag;
            fragment.Activity = Activity;
            fragment.FragmentManager = this;
            Added.Add(fragment);
            fragment.OnAttach(Activity);
            fragment.OnCreate(null);
            var dialog = fragment as DialogFragment;
            if (dialog != null)
            {
                dialog.Dialog = dialog.OnCreateDialog(null);
                dialog.Dialog.SetCancelable(dialog.Cancelable);
                dialog.Dialog.DismissEvent += (s, e) => { Remove(dialog); dialog.OnDismiss(dialog); };
            }
            container ??= containerViewId == 0 ? null
                : (ParentFragment?.View?.FindViewById(containerViewId) ?? Activity.FindViewById(containerViewId)) as ViewGroup;
            fragment.View = fragment.OnCreateView(fragment.LayoutInflater, container, null);
            if (fragment.View != null)
            {
                if (dialog != null) dialog.Dialog.SetContentView(fragment.View);
                else if (fragment.View.Parent == null) container?.AddView(fragment.View);
            }
            if (!Activity.Started) return;
            fragment.OnStart();
            dialog?.Dialog.Show();
            if (Activity.Resumed) fragment.OnResume();
        }

        internal void Remove(Fragment fragment)
        {
            if (!Added.Remove(fragment)) return;
            // Its child fragments go down with it.
            foreach (var child in fragment.ChildFragmentManager.Added.ToList()) fragment.ChildFragmentManager.Remove(child);
            if (Activity.Resumed) fragment.OnPause();
            if (Activity.Started) fragment.OnStop();
            (fragment as DialogFragment)?.Dialog?.Dismiss();
            (fragment.View?.Parent as ViewGroup)?.RemoveView(fragment.View);
            fragment.Activity = null;
            fragment.View = null;
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        private readonly List<Action> _steps = new List<Action>();

        internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

        private FragmentTransaction Step(Action step) { _steps.Add(step); return this; }

        public FragmentTransaction Add(Fragment fragment, string tag) => Step(() => _manager.Add(0, fragment, tag));
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Step(() => _manager.Add(containerViewId, fragment, tag));
        public FragmentTransaction Remove(Fragment fragment) => Step(() => _manager.Remove(fragment));
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Step(() =>
        {
            foreach (var old in _manager.Added.Where(f => f.Id == containerViewId).ToList()) _manager.Remove(old);
            _manager.Add(containerViewId, fragment, tag);
        });

        /// <summary>
        /// This stub always returns 0. The real Commit returns a negative number unless the
        /// transaction was added to the back stack.
        /// </summary>
        public int Commit()
        {
            var steps = new List<Action>(_steps);
            _steps.Clear();
            Handler.Dispatch(() => steps.ForEach(step => step()), 0, false);
            return 0;
        }
    }

    public abstract class FragmentPagerAdapter : global::AndroidX.ViewPager.Widget.PagerAdapter
    {
        protected FragmentPagerAdapter(FragmentManager fm) { FragmentManager = fm; }
        internal FragmentManager FragmentManager { get; }
        public abstract Fragment GetItem(int position);
    }

    public abstract class FragmentStatePagerAdapter : global::AndroidX.ViewPager.Widget.PagerAdapter
    {
        protected FragmentStatePagerAdapter(FragmentManager fm) { FragmentManager = fm; }
        internal FragmentManager FragmentManager { get; }
        public abstract Fragment GetItem(int position);
    }
}

namespace AndroidX.LocalBroadcastManager.Content
{
    /// <summary>Broadcasts inside the app: SendBroadcast posts each matching receiver's OnReceive.</summary>
    public class LocalBroadcastManager : Java.Lang.Object
    {
        private static readonly LocalBroadcastManager Instance = new LocalBroadcastManager();
        private readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> _receivers = new List<(BroadcastReceiver, IntentFilter)>();

        public static LocalBroadcastManager GetInstance(Context context) => Instance;

        /// <summary>A fresh device has no receivers registered.</summary>
        internal static void Reset() { lock (Instance._receivers) Instance._receivers.Clear(); }

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { lock (_receivers) _receivers.Add((receiver, filter)); }
        public void UnregisterReceiver(BroadcastReceiver receiver) { lock (_receivers) _receivers.RemoveAll(r => r.Receiver == receiver); }

        public bool SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> matching;
            // This stub matches only the action. LocalBroadcastManager also checks the intent's
            // data type, scheme and categories against the filter.
            lock (_receivers) matching = _receivers.Where(r => r.Filter.HasAction(intent.Action)).Select(r => r.Receiver).ToList();
            foreach (var receiver in matching)
                Handler.Dispatch(() => receiver.OnReceive(global::Android.App.Application.Context, intent), 0, false);
            return matching.Count > 0;
        }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        internal event Action DataSetChanged;

        public abstract int Count { get; }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public void NotifyDataSetChanged() => DataSetChanged?.Invoke();
    }

    public class ViewPager : ViewGroup
    {
        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        private readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        private int _currentItem;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        private PagerAdapter _adapter;

        /// <summary>The fragments made for the pages, by position.</summary>
        internal readonly Dictionary<int, global::AndroidX.Fragment.App.Fragment> Pages = new Dictionary<int, global::AndroidX.Fragment.App.Fragment>();

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null) _adapter.DataSetChanged -= RequestPages;
                foreach (var page in Pages.Values) page.FragmentManager?.Remove(page);
                Pages.Clear();
                _adapter = value;
                if (value != null) value.DataSetChanged += RequestPages;
                RequestPages();
            }
        }

        public int OffscreenPageLimit { get; set; } = 1;

        public int CurrentItem
        {
            get => _currentItem;
            set
            {
                // This stub does not bound the value to the adapter's range. ViewPager clamps it
                // to 0 through Count - 1, so with 3 pages a request for item 7 becomes item 2.
                if (_currentItem == value) return;
                _currentItem = value;
                foreach (var l in _listeners.ToList()) l.OnPageSelected(value);
                RequestPages();
            }
        }

        /// <summary>The current page and its neighbours get their fragments: at once (committed now, as
        /// ViewPager does) once the pager is on the screen, else on its first layout pass.</summary>
        private void RequestPages()
        {
            if (RootView is Window.DecorFrame) Populate();
            else Handler.Dispatch(Populate, 0, false);
        }

        private void Populate()
        {
            var (manager, getItem) = _adapter switch
            {
                global::AndroidX.Fragment.App.FragmentPagerAdapter a => (a.FragmentManager, (Func<int, global::AndroidX.Fragment.App.Fragment>)a.GetItem),
                global::AndroidX.Fragment.App.FragmentStatePagerAdapter s => (s.FragmentManager, s.GetItem),
                _ => (null, null)
            };
            if (manager == null) return;
            for (int i = Math.Max(0, _currentItem - OffscreenPageLimit); i <= Math.Min(_adapter.Count - 1, _currentItem + OffscreenPageLimit); i++)
            {
                if (Pages.ContainsKey(i)) continue;
                var page = Pages[i] = getItem(i);
                if (!manager.Added.Contains(page)) manager.Add(Id, page, "android:switcher:" + Id + ":" + i, this);
            }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);
    }
}
