/*
 * Extension helpers for Android interop: one unwraps the payload of a JavaObjectWrapper, and the
 * other writes a FragmentArgument into a Bundle.
 */
using System;
using Android.OS;

namespace DalroLio.AndroidApp.Helper
{
    public static class AndroidExtensions
    {
        public static T Cast<T>(this Java.Lang.Object wrapper)
        {
            // Any other object becomes null here and throws NullReferenceException on the next
            // line; a payload that is not a T throws InvalidCastException.
            var t = wrapper as JavaObjectWrapper;
            return (T)t.Object;
        }

        public static void PutValue(this Bundle bundle, FragmentArgument argument)
        {
            var value = argument.ArgumentValue;

            // Only string and bool values are written; a value of any other type leaves the Bundle
            // unchanged.
            if (value is string)
            {
                bundle.PutString(argument.ArgumentName, value.ToString());
            }
            else if (value is bool)
            {
                bundle.PutBoolean(argument.ArgumentName, (bool)value);
            }
        }
    }
}
