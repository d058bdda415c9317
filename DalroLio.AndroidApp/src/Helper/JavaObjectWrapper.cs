/*
 * Wraps any .NET object in a serializable Java object; ToString returns the wrapped object's
 * string.
 */
using Java.Lang;
using Object = Java.Lang.Object;

namespace DalroLio.AndroidApp.Helper
{
    public class JavaObjectWrapper : Object, Java.IO.ISerializable
    {
        public System.Object Object;

        public JavaObjectWrapper(System.Object obj) => Object = obj;

        public override string ToString() => Object.ToString();
    }
}
