// Stands in for the Android host: Android.OS, Android.Util, Android.Net, Android.Database, Android.Provider,
// Android.Media, Android.Security.Keystore and the framework constants, as the app uses them.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadMediaImages = "android.permission.READ_MEDIA_IMAGES";
            public const string UseFingerprint = "android.permission.USE_FINGERPRINT";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>The framework's own resources (android.R).</summary>
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Home = 16908332;
            public const int Text1 = 16908308;
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerDropDownItem = 17367049;
            public const int SimpleDropDownItem1Line = 17367050;
        }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { IceCreamSandwichMr1 = 15, Lollipop = 21, M = 23, O = 26, Tiramisu = 33, UpsideDownCake = 34 }

    public static class Build
    {
        public static string Model { get; set; } = "Stand-in device";

        public static class VERSION
        {
            /// <summary>
            /// These defaults are fixed and settable here, whereas on Android they come from the
            /// device and cannot be changed.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.UpsideDownCake;
            public static string Release { get; set; } = "14";
        }
    }

    public interface IParcelable { }

    public interface IBinder { }

    internal sealed class Binder : Java.Lang.Object, IBinder { }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle() { }
        public Bundle(Bundle other) { if (other != null) foreach (var kv in other._values) _values[kv.Key] = kv.Value; }

        public bool ContainsKey(string key) => _values.ContainsKey(key);
        public void Remove(string key) => _values.Remove(key);
        public void PutAll(Bundle other) { foreach (var kv in other._values) _values[kv.Key] = kv.Value; }
        internal object Get(string key) => _values.TryGetValue(key, out var v) ? v : null;
        internal void Put(string key, object value) => _values[key] = value;

        private T Get<T>(string key, T defaultValue) => _values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public void PutBoolean(string key, bool value) => _values[key] = value;
        public void PutInt(string key, int value) => _values[key] = value;
        public void PutDouble(string key, double value) => _values[key] = value;
        public void PutString(string key, string value) => _values[key] = value;
        public void PutStringArray(string key, string[] value) => _values[key] = value;
        public void PutBundle(string key, Bundle value) => _values[key] = value;
        public void PutSerializable(string key, Java.IO.ISerializable value) => _values[key] = value;

        public bool GetBoolean(string key) => Get(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);
        public int GetInt(string key) => Get(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public double GetDouble(string key, double defaultValue) => Get(key, defaultValue);
        public string GetString(string key) => Get<string>(key, null);
        public string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public string[] GetStringArray(string key) => Get<string[]>(key, null);
        public Bundle GetBundle(string key) => Get<Bundle>(key, null);
        public Java.IO.ISerializable GetSerializable(string key) => Get<Java.IO.ISerializable>(key, null);
    }

    /// <summary>
    /// Queues work for the UI thread. Every post in the stand-in (Handler, Activity.RunOnUiThread,
    /// View.Post) goes through Dispatch, which hands it to Application.SynchronizationContext when one is set.
    /// </summary>
    public class Handler : Java.Lang.Object
    {
        private readonly List<CancellationTokenSource> _pending = new List<CancellationTokenSource>();

        public Handler() { }

        public bool Post(Action action) => PostDelayed(action, 0);

        public bool PostDelayed(Action action, long delayMillis)
        {
            var cts = new CancellationTokenSource();
            lock (_pending) _pending.Add(cts);
            Dispatch(() =>
            {
                lock (_pending) _pending.Remove(cts);
                if (!cts.IsCancellationRequested) action();
            }, delayMillis, false);
            return true;
        }

        /// <summary>
        /// The token is ignored and every pending post is cancelled, whereas Android removes
        /// everything only for a null token and otherwise only the callbacks tagged with that
        /// token.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token)
        {
            lock (_pending)
            {
                foreach (var cts in _pending) cts.Cancel();
                _pending.Clear();
            }
        }

        /// <summary>Runs action on the UI thread after delayMillis; inline when already there (or when there is no UI thread yet) and allowed.</summary>
        internal static void Dispatch(Action action, long delayMillis, bool inlineOnUiThread)
        {
            var ui = Android.App.Application.SynchronizationContext;
            if (delayMillis > 0)
            {
                // The UI thread counts the delayed work as pending until it is posted.
                var looper = ui as Android.App.Looper;
                looper?.Hold(1);
                Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ =>
                {
                    if (looper != null) looper.Enqueue(action);
                    else Dispatch(action, 0, true);
                    looper?.Hold(-1);
                });
            }
            else if (ui == null || (inlineOnUiThread && SynchronizationContext.Current == ui))
            {
                action();
            }
            else
            {
                ui.Post(_ => action(), null);
            }
        }
    }

    public static class Environment
    {
        public static string DirectoryDcim => "DCIM";
        public static string DirectoryPictures => "Pictures";

        /// <summary>The folder that stands for the device's shared storage.</summary>
        internal static string ExternalStorageRoot { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-storage");

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = System.IO.Path.Combine(ExternalStorageRoot, type);
            // This stub creates the folder, unlike Android, where the public directory may not
            // exist yet and the caller has to create it.
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet { }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
    }

    public static class TypedValue
    {
        /// <summary>
        /// Sp is scaled by Density just like Dip, whereas Android scales Sp by ScaledDensity, which
        /// follows the user's font size setting; for example, 10 sp at density 2 gives 20 here.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Px ? value : value * metrics.Density;
    }

    public static class Log
    {
        /// <summary>
        /// Messages are discarded and 0 is always returned, while Android writes them to the log
        /// and returns the number of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg) => 0;
        public static int Info(string tag, string msg) => 0;
        public static int Error(string tag, string msg) => 0;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        private readonly string _uri;
        private Uri(string uri) { _uri = uri; }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + System.IO.Path.GetFullPath(file.Path));

        public string Path => System.Uri.TryCreate(_uri, UriKind.Absolute, out var u) ? System.Uri.UnescapeDataString(u.AbsolutePath) : _uri;
        public override string ToString() => _uri;
        public override bool Equals(object obj) => obj is Uri u && u._uri == _uri;
        public override int GetHashCode() => _uri.GetHashCode();
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get; set; } = true;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo { get; set; } = new NetworkInfo();
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToFirst();
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        void Close();
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionSecuritySettings = "android.settings.SECURITY_SETTINGS";
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class IMediaColumns
        {
            public const string DisplayName = "_display_name";
            public const string MimeType = "mime_type";
        }

        public static class Images
        {
            public static class ImageColumns
            {
                public const string Data = "_data";
            }

            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }

        public static class Video
        {
            public static class VideoColumns
            {
                public const string Data = "_data";
            }
        }
    }
}

namespace Android.Media
{
    public enum RingtoneType { Notification = 2 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/notification_sound");
    }
}

namespace Android.Media.Session
{
    public sealed class MediaSession : Java.Lang.Object { }
}

// Namespaces that the app only names in a using.
namespace Android.Hardware.Biometrics { internal static class NamespacePlaceholder { } }
namespace Android.Hardware.Fingerprints { internal static class NamespacePlaceholder { } }
namespace Android.Preferences { internal static class NamespacePlaceholder { } }

namespace Android.Security.Keystore
{
    [Flags]
    public enum KeyStorePurpose { Encrypt = 1, Decrypt = 2 }

    public static class KeyProperties
    {
        public const string BlockModeCbc = "CBC";
        public const string EncryptionPaddingPkcs7 = "PKCS7Padding";
    }

    public class KeyPermanentlyInvalidatedException : Java.Lang.Exception { }

    public sealed class KeyGenParameterSpec : Java.Lang.Object
    {
        internal string KeystoreAlias { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly KeyGenParameterSpec _spec = new KeyGenParameterSpec();
            /// <summary>
            /// The purposes and the block mode, padding and authentication settings are all
            /// ignored, so only the alias is kept, and Build hands back the same spec each time,
            /// whereas Android records every setting.
            /// </summary>
            public Builder(string keystoreAlias, KeyStorePurpose purposes) { _spec.KeystoreAlias = keystoreAlias; }
            public Builder SetBlockModes(params string[] blockModes) => this;
            public Builder SetEncryptionPaddings(params string[] paddings) => this;
            public Builder SetUserAuthenticationRequired(bool required) => this;
            public KeyGenParameterSpec Build() => _spec;
        }
    }
}
