// Stands in for the Android host: Java.*, Javax.* and Android.Runtime as the app uses them.
using System;
using System.Collections.Generic;

namespace Java.Lang
{
    public interface ICharSequence : IDisposable
    {
        int Length();
    }

    public class Object : IDisposable
    {
        public Object() { }
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

        /// <summary>
        /// Always zero, as no Java object stands behind it; Xamarin.Android returns the wrapped
        /// object's JNI reference.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Boxed(value);
        public static implicit operator Object(string[] value) => value == null ? null : new Boxed(value);
        public static implicit operator Object(Object[] value) => value == null ? null : new Boxed(value);

        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => Convert.ToInt32(Boxed.Unbox(value));
        public static explicit operator float(Object value) => Convert.ToSingle(Boxed.Unbox(value));
    }

    /// <summary>A .NET value carried as a Java object (Integer, Float, Boolean, arrays).</summary>
    internal sealed class Boxed : Object
    {
        public readonly object Value;
        public Boxed(object value) { Value = value; }
        public static object Unbox(Object o) => o is Boxed b ? b.Value : o?.ToString();
        public override string ToString() => Value?.ToString();
        public override bool Equals(object obj) => obj is Boxed b && Equals(Value, b.Value);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;
        public String() : this(string.Empty) { }
        public String(string value) { _value = value ?? string.Empty; }
        public int Length() => _value.Length;
        public override string ToString() => _value;
        public override bool Equals(object obj) => obj is String s && s._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    public sealed class Class : Object
    {
        public Type Type { get; }
        private Class(Type type) { Type = type; }
        public static Class FromType(Type type) => new Class(type);
        public string Name => Type.AssemblyQualifiedName;
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception cause) : base(message, cause) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, Throwable cause) : base(message, cause) { }
        public Exception(Throwable cause) : base(cause?.ToString(), cause) { }
    }

    public class IllegalStateException : Exception
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public static class Math
    {
        public static float Abs(float value) => System.Math.Abs(value);
        public static int Round(float value) => (int)System.Math.Floor(value + 0.5f);
    }
}

// Namespaces that the app only names in a using.
namespace Java.Lang.Reflect { internal static class NamespacePlaceholder { } }
namespace Java.Interop { internal static class NamespacePlaceholder { } }

namespace Java.IO
{
    public interface ISerializable { }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        /// <summary>
        /// Path.Combine keeps only child when it is rooted and uses the platform separator, whereas
        /// java.io.File joins new File("/a", "/b") to /a/b.
        /// </summary>
        public File(File parent, string child) { Path = System.IO.Path.Combine(parent.Path, child); }

        public static string Separator => "/";
        public string Path { get; }
        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;
        public override string ToString() => Path;
    }
}

namespace Java.Util
{
    public class Date : Java.Lang.Object
    {
        /// <summary>Java's deprecated Date(year - 1900, month 0-11, day).</summary>
        public Date(int year, int month, int day)
        {
            Time = new DateTimeOffset(new DateTime(year + 1900, 1, 1).AddMonths(month).AddDays(day - 1)).ToUnixTimeMilliseconds();
        }

        public long Time { get; }
    }
}

namespace Java.Security
{
    public interface IKey { }

    internal sealed class SecretKey : Java.Lang.Object, IKey
    {
        public readonly byte[] Bytes = Guid.NewGuid().ToByteArray();
    }

    public class KeyStore : Java.Lang.Object
    {
        /// <summary>
        /// One process-wide dictionary shared by every KeyStore and emptied on exit, unlike the
        /// Android keystore, which keeps keys across launches; Load and the password do nothing
        /// here.
        /// </summary>
        internal static readonly Dictionary<string, IKey> Keys = new Dictionary<string, IKey>();

        public static KeyStore GetInstance(string type) => new KeyStore();
        public void Load(Java.Lang.Object param) { }
        public IKey GetKey(string alias, char[] password)
        {
            lock (Keys) return Keys.TryGetValue(alias, out var key) ? key : null;
        }
    }

    public class KeyStoreException : Java.Lang.Exception { }
    public class NoSuchAlgorithmException : Java.Lang.Exception { }
    public class NoSuchProviderException : Java.Lang.Exception { }
    public class UnrecoverableKeyException : Java.Lang.Exception { }
    public class InvalidKeyException : Java.Lang.Exception { }
    public class InvalidAlgorithmParameterException : Java.Lang.Exception { }
}

namespace Java.Security.Cert
{
    public class CertificateException : Java.Lang.Exception { }
}

namespace Javax.Crypto
{
    using Java.Security;

    public enum CipherMode { EncryptMode = 1, DecryptMode = 2 }

    public class NoSuchPaddingException : Java.Lang.Exception { }

    public class Cipher : Java.Lang.Object
    {
        public static Cipher GetInstance(string transformation) => new Cipher();

        /// <summary>
        /// Only rejects a null key; the mode and key prepare nothing.
        /// </summary>
        public void Init(CipherMode mode, IKey key)
        {
            if (key == null) throw new InvalidKeyException();
        }
    }

    public class KeyGenerator : Java.Lang.Object
    {
        private Android.Security.Keystore.KeyGenParameterSpec _spec;

        public static KeyGenerator GetInstance(string algorithm, string provider) => new KeyGenerator();
        public void Init(Android.Security.Keystore.KeyGenParameterSpec spec) { _spec = spec; }

        /// <summary>
        /// Sixteen random bytes whatever key size the spec asks for, unlike Android Keystore, which
        /// honours it.
        /// </summary>
        public IKey GenerateKey()
        {
            var key = new SecretKey();
            lock (KeyStore.Keys) KeyStore.Keys[_spec.KeystoreAlias] = key;
            return key;
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class Extensions
    {
        /// <summary>
        /// A plain .NET cast, throwing InvalidCastException on a mismatch, where Xamarin.Android
        /// casts the underlying Java object.
        /// </summary>
        public static T JavaCast<T>(this Java.Lang.Object instance) where T : class => (T)(object)instance;
    }
}
