/*
 * Subclasses the AndroidX drawer toggle so that drawer callbacks reach subscribers as .NET events.
 * Each override packs the callback's arguments into an ActionBarDrawerEventArgs and raises its
 * event before it calls the base method. Handlers therefore run before the toggle updates its own
 * indicator.
 */
using System;
using Android.App;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;

namespace DalroLio.AndroidApp
{
    /// <summary>
    /// Drawer toggle that raises the drawer callbacks as events with ActionBarDrawerEventArgs.
    /// The drawer image is not used; the toggle draws its own indicator.
    /// </summary>
    public class MyActionBarDrawerToggle : AndroidX.AppCompat.App.ActionBarDrawerToggle
    {
        public event EventHandler<ActionBarDrawerEventArgs> DrawerClosed;
        public event EventHandler<ActionBarDrawerEventArgs> DrawerOpened;
        public event EventHandler<ActionBarDrawerEventArgs> DrawerSlide;
        public event EventHandler<ActionBarDrawerEventArgs> DrawerStateChanged;

        /// <summary>
        /// The toolbar goes to the base, which draws the indicator on it. The two ids are string
        /// resources that describe the open and close actions.
        /// </summary>
        public MyActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, int drawerImageRes, Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
            : base(activity, drawerLayout, toolbar, openDrawerContentDescRes, closeDrawerContentDescRes)
        {
        }

        public override void OnDrawerClosed(View drawerView)
        {
            DrawerClosed?.Invoke(this, new ActionBarDrawerEventArgs { DrawerView = drawerView });
            base.OnDrawerClosed(drawerView);
        }

        public override void OnDrawerOpened(View drawerView)
        {
            DrawerOpened?.Invoke(this, new ActionBarDrawerEventArgs { DrawerView = drawerView });
            base.OnDrawerOpened(drawerView);
        }

        public override void OnDrawerSlide(View drawerView, float slideOffset)
        {
            // This fires at each step of a drag or settle, with slideOffset running from 0
            // (closed) to 1 (open), so handlers should stay light.
            DrawerSlide?.Invoke(this, new ActionBarDrawerEventArgs { DrawerView = drawerView, SlideOffset = slideOffset });
            base.OnDrawerSlide(drawerView, slideOffset);
        }

        public override void OnDrawerStateChanged(int newState)
        {
            // A state change carries no view, so only NewState is set: DrawerLayout's idle,
            // dragging or settling state.
            DrawerStateChanged?.Invoke(this, new ActionBarDrawerEventArgs { NewState = newState });
            base.OnDrawerStateChanged(newState);
        }
    }
}
