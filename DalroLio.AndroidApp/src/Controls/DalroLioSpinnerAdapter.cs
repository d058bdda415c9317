/*
 * Array adapter that keeps the array it was built with, so callers can read every item back
 * through GetItems.
 */
using System;

using Android.Content;
using Android.Views;
using Android.Widget;

namespace DalroLio.AndroidApp.Controls
{
    public class DalroLioSpinnerAdapter : ArrayAdapter
    {
        Java.Lang.Object[] items;

        public DalroLioSpinnerAdapter(Context context, int resource, Java.Lang.Object[] objects)
            : base(context, resource, objects)
        {
            items = objects;
        }

        /// <summary>
        /// Returns the same array reference passed to the constructor.
        /// </summary>
        public Java.Lang.Object[] GetItems()
        {
            return items;
        }
    }
}
