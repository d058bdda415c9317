using Android.Content;
using Android.Content.PM;

namespace DalroLio.AndroidApp.Helper.Notifications
{
    /// <summary>
    /// Using the built in android intent to update the app icon number.
    /// 
    /// Many oem have their own implementity way.
    /// </summary>
    class AppBadgeHelper
    {

        /// <summary>
        /// Set the app badge number.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="count"></param>
        public static void SetBadge(Context context, int count)
        {
            // Without a launcher activity for this package, no broadcast is sent.
            var launcherClassName = GetLauncherClassName(context);

            if (launcherClassName == null)
                return;

            var intent = new Intent("android.intent.action.BADGE_COUNT_UPDATE");

            intent.PutExtra("badge_count", count);
            intent.PutExtra("badge_count_package_name", context.PackageName);
            intent.PutExtra("badge_count_class_name", launcherClassName);

            // Launchers with no receiver for this action simply drop the broadcast.
            context.SendBroadcast(intent);
        }


        /// <summary>
        /// Get launcher activity name of the app.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private static string GetLauncherClassName(Context context)
        {
            // Queries every launcher activity on the device and returns the first that belongs to
            // this package.
            var packageManager = context.PackageManager;
            var intent = new Intent("android.intent.action.MAIN");

            intent.AddCategory("android.intent.category.LAUNCHER");

            var resolveInfos = packageManager.QueryIntentActivities(intent, 0);

            foreach (var resolveInfo in resolveInfos)
            {
                var pkgName = resolveInfo.ActivityInfo.ApplicationInfo.PackageName;

                // Package names are compared ignoring case.
                if (pkgName.Equals(context.PackageName, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    var className = resolveInfo.ActivityInfo.Name;

                    return className;
                }
            }
            return null;
        }
    }
}
