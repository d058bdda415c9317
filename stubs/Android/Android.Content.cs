// Stands in for the Android host: Android.Content, Android.Content.PM and Android.Content.Res as the app uses them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags
    {
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        ClearTop = 0x04000000,
        ClearTask = 0x00008000,
    }

    public enum DialogButtonType { Neutral = -3, Negative = -2, Positive = -1 }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string KeyguardService = "keyguard";
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";
        public const string WindowService = "window";

        /// <summary>The system services, one of each for the device.</summary>
        internal static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>
        {
            [ClipboardService] = new ClipboardManager(),
            [ConnectivityService] = new Android.Net.ConnectivityManager(),
            [InputMethodService] = new Android.Views.InputMethods.InputMethodManager(),
            [KeyguardService] = new Android.App.KeyguardManager(),
            [NotificationService] = new Android.App.NotificationManager(),
            [WindowService] = new Android.Views.WindowManager(),
        };

        /// <summary>The folder that stands for the app's private storage on the device.</summary>
        internal static string DataDirectory { get; set; } = Path.Combine(Path.GetTempPath(), "android-data");

        private static readonly Resources SharedResources = new Resources();

        public virtual Context ApplicationContext => Android.App.Application.Context;
        public virtual AssetManager Assets { get; } = new AssetManager();
        public virtual Resources Resources => SharedResources;
        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();
        public virtual PackageManager PackageManager { get; } = new PackageManager();
        public virtual string PackageName => PackageManager.AppPackageName;

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            if (name == LayoutInflaterService) return Android.Views.LayoutInflater.From(this);
            return Services.TryGetValue(name, out var service) ? service : null;
        }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var path = Path.Combine(DataDirectory, "files", type ?? string.Empty);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public virtual void StartActivity(Intent intent) => Android.App.ActivityThread.StartActivity(this, intent, -1);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        /// <summary>
        /// An empty body in this stub, so no receiver ever gets the broadcast. Android delivers it
        /// to every registered receiver whose filter matches.
        /// </summary>
        public virtual void SendBroadcast(Intent intent) { }
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private Bundle _extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { ComponentType = type; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public string Package { get; set; }
        public ActivityFlags Flags { get; set; }
        /// <summary>The activity, service or receiver class that the intent names.</summary>
        internal Type ComponentType { get; set; }

        public Bundle Extras => _extras == null ? null : new Bundle(_extras);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent("android.intent.action.CHOOSER");
            chooser.PutExtra("android.intent.extra.INTENT", target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        private Intent Put(string name, object value)
        {
            (_extras ??= new Bundle()).Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, Bundle value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);
        public Intent PutExtras(Bundle extras) { (_extras ??= new Bundle()).PutAll(extras); return this; }
        public void RemoveExtra(string name) => _extras?.Remove(name);

        public string GetStringExtra(string name) => _extras?.GetString(name);
        public bool GetBooleanExtra(string name, bool defaultValue) => _extras == null ? defaultValue : _extras.GetBoolean(name, defaultValue);
        public Bundle GetBundleExtra(string name) => _extras?.GetBundle(name);

        /// <summary>
        /// The category is dropped in this stub. On Android it is added to the intent and takes
        /// part in matching intent filters.
        /// </summary>
        public Intent AddCategory(string category) => this;
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action) { Actions.Add(action); }
        public IList<string> Actions { get; } = new List<string>();
        public bool HasAction(string action) => Actions.Contains(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Exported { get; set; }
        public bool Enabled { get; set; } = true;
        public string Name { get; set; }
    }

    public interface ISharedPreferences
    {
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
    }

    /// <summary>One named preferences file; Commit/Apply publish the editor's changes to Values.</summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> Files = new Dictionary<string, SharedPreferences>();

        public readonly string Name;
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        private SharedPreferences(string name) { Name = name; }

        /// <summary>The preferences file in the device's data folder, read on first use.</summary>
        public static SharedPreferences Get(string name)
        {
            lock (Files)
            {
                if (Files.TryGetValue(name, out var prefs)) return prefs;
                Files[name] = prefs = new SharedPreferences(name);
                prefs.Load();
                return prefs;
            }
        }

        /// <summary>A new device (or process): every file is read again from the data folder. The objects
        /// stay the same, as the app may hold them in static fields.</summary>
        internal static void Reset()
        {
            lock (Files) foreach (var prefs in Files.Values) prefs.Load();
        }

        private void Load()
        {
            lock (Values)
            {
                Values.Clear();
                if (!File.Exists(Path)) return;
                foreach (var e in XDocument.Load(Path).Root.Elements())
                {
                    var value = (string)e.Attribute("value") ?? e.Value;
                    Values[(string)e.Attribute("name")] = e.Name.LocalName == "boolean" ? bool.Parse(value)
                        : e.Name.LocalName == "int" ? int.Parse(value) : (object)value;
                }
            }
        }

        private string Path => System.IO.Path.Combine(Context.DataDirectory, "shared_prefs", Name + ".xml");

        private void Save()
        {
            XElement root;
            lock (Values)
                root = new XElement("map", Values.Select(kv => kv.Value is string s
                    ? new XElement("string", new XAttribute("name", kv.Key), s)
                    : new XElement(kv.Value is bool ? "boolean" : "int", new XAttribute("name", kv.Key), new XAttribute("value", kv.Value.ToString().ToLowerInvariant()))));
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
            root.Save(Path);
        }

        private T Read<T>(string key, T defValue)
        {
            // A stored value of another type gives defValue here, where Android throws a
            // ClassCastException. A missing key gives defValue in both.
            lock (Values) return Values.TryGetValue(key, out var v) && v is T t ? t : defValue;
        }

        public bool Contains(string key) { lock (Values) return Values.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public string GetString(string key, string defValue) => Read(key, defValue);

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences _prefs;
            private readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
            private readonly HashSet<string> _removed = new HashSet<string>();
            private bool _clear;

            public Editor(SharedPreferences prefs) { _prefs = prefs; }

            private ISharedPreferencesEditor Put(string key, object value) { _changes[key] = value; return this; }
            public ISharedPreferencesEditor Clear() { _clear = true; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) { _removed.Add(key); return this; }

            public bool Commit()
            {
                lock (_prefs.Values)
                {
                    if (_clear) _prefs.Values.Clear();
                    foreach (var key in _removed) _prefs.Values.Remove(key);
                    foreach (var kv in _changes)
                    {
                        if (kv.Value == null) _prefs.Values.Remove(kv.Key);
                        else _prefs.Values[kv.Key] = kv.Value;
                    }
                }
                _changes.Clear();
                _removed.Clear();
                _clear = false;
                _prefs.Save();
                // Always true in this stub, where a failed write makes Save throw. On Android
                // commit returns false when the write to storage fails.
                return true;
            }
        }
    }

    public class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public void Put(string key, string value) => Values[key] = value;
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>Content URIs backed by files on the device, as the device's providers (camera, gallery, media store) hand them out.</summary>
        internal static readonly Dictionary<string, string> Files = new Dictionary<string, string>();

        private static string PathOf(Android.Net.Uri uri)
        {
            lock (Files) if (Files.TryGetValue(uri.ToString(), out var path)) return path;
            return uri.Path;
        }

        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(PathOf(uri));

        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            var path = PathOf(uri);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return File.Create(path);
        }

        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            values.Values.TryGetValue(Android.Provider.MediaStore.IMediaColumns.DisplayName, out var name);
            var uri = Android.Net.Uri.Parse(url + "/" + Guid.NewGuid().ToString("N"));
            var path = Path.Combine(Android.OS.Environment.ExternalStorageRoot, "media", name ?? Guid.NewGuid().ToString("N"));
            lock (Files) Files[uri.ToString()] = path;
            return uri;
        }

        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) =>
            new Cursor(projection, PathOf(uri));

        private sealed class Cursor : Java.Lang.Object, Android.Database.ICursor
        {
            private readonly string[] _columns;
            private readonly string _path;
            public Cursor(string[] columns, string path) { _columns = columns; _path = path; }
            /// <summary>
            /// Always true in this stub, even when nothing matches. Android returns false for an
            /// empty cursor.
            /// </summary>
            public bool MoveToFirst() => true;
            /// <summary>
            /// An unknown column gives index 0 in this stub instead of the IllegalArgumentException
            /// Android throws, and GetString returns the file path for every column.
            /// </summary>
            public int GetColumnIndexOrThrow(string columnName) => Math.Max(0, Array.IndexOf(_columns, columnName));
            public string GetString(int columnIndex) => _path;
            public void Close() { }
        }
    }

    public class ClipData : Java.Lang.Object
    {
        private readonly List<Item> _items = new List<Item>();
        public ClipData(string text) { _items.Add(new Item(text)); }
        public Item GetItemAt(int index) => _items[index];

        public class Item : Java.Lang.Object
        {
            public Item(string text) { Text = text; }
            public string Text { get; }
        }
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
        public bool HasPrimaryClip => PrimaryClip != null;
        public string Text
        {
            get => PrimaryClip?.GetItemAt(0).Text;
            set => PrimaryClip = value == null ? null : new ClipData(value);
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    public enum ScreenOrientation { Unspecified = -1, Portrait = 1 }

    [Flags]
    public enum ConfigChanges { KeyboardHidden = 0x20, Orientation = 0x80, ScreenSize = 0x400 }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string Name { get; set; }
        public string PackageName { get; set; }
        public ApplicationInfo ApplicationInfo { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>The installed app's package name and version (the manifest's).</summary>
        internal static string AppPackageName { get; set; } = "com.selvavan.dalrolio";
        internal static string AppVersionName { get; set; } = "1.0";
        internal static string AppLabel { get; set; }

        /// <summary>The device's mail app, the other app that answers a mail (message/rfc822) send.</summary>
        private static readonly ResolveInfo MailApp = new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = "com.android.email", Name = "com.android.email.activity.ComposeActivityEmail" } };

        /// <summary>
        /// Any package name is answered with the app's own version here. Android throws
        /// NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) =>
            new PackageInfo { PackageName = packageName, VersionName = AppVersionName };

        /// <summary>
        /// Only a send of type message/rfc822 resolves, to one fixed mail activity. Android returns
        /// every installed activity whose filters match the intent.
        /// </summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, int flags) =>
            intent.Action == Intent.ActionSend && intent.Type == "message/rfc822" ? new List<ResolveInfo> { MailApp } : new List<ResolveInfo>();
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object { }

    public class AssetManager : Java.Lang.Object
    {
        /// <summary>The folder the app's Assets are copied to.</summary>
        internal static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");

        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Root, fileName));
    }

    public class Resources : Java.Lang.Object
    {
        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        /// <summary>Resource values by id (strings, string arrays, integers, booleans, colours as ARGB ints).</summary>
        internal static readonly Dictionary<int, object> Values = new Dictionary<int, object>();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        private static T Get<T>(int id)
        {
            lock (Values) if (Values.TryGetValue(id, out var v) && v is T t) return t;
            throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        public string GetString(int id) => Get<string>(id);
        public string[] GetStringArray(int id) => Get<string[]>(id);
        public int GetInteger(int id) => Get<int>(id);
        public bool GetBoolean(int id) => Get<bool>(id);
        public Android.Graphics.Color GetColor(int id) => new Android.Graphics.Color(Get<int>(id));
    }
}
