/*
 * Opens as an empty screen: OnCreate only calls the base and sets no content view.
 */
using Android.App;
using Android.OS;
using Android.Views;
using DalroLio.Core.ServiceAccessLayer.API;

namespace DalroLio.AndroidApp
{
    [Activity(Label = "What Is DalroLio", Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class WhatIsDalroLioActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }
    }
}
