/*
 * Event data for drawer events: the drawer view, its slide offset and its new state.
 */
using Android.Runtime;
using Android.Views;
using System;

namespace DalroLio.AndroidApp
{
    public class ActionBarDrawerEventArgs : EventArgs
    {
        public View DrawerView { get; set; }

        public float SlideOffset { get; set; }

        public int NewState { get; set; }
    }
}
