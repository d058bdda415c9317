/*
 * Loads fonts bundled in the app's assets as Typeface objects, with one static accessor per font
 * that passes a fixed asset path to a shared private loader.
 */
using Android.Content.Res;
using Android.Graphics;

namespace DalroLio.AndroidApp.Helper
{
    /// <summary>
    /// Each call makes a new Typeface from the asset with no caching. A wrong path throws at
    /// runtime.
    /// </summary>
    public class FontHelper
    {
        /// <summary>
        /// Asset paths are relative to the assets root, so each font file must sit in the assets
        /// fonts folder under exactly this name.
        /// </summary>
        public static Typeface MontserratRegular(AssetManager assets) =>
            GetTypeface(assets, "fonts/Montserrat-Regular.ttf");

        public static Typeface MontserratLight(AssetManager assets) =>
            GetTypeface(assets, "fonts/Montserrat-Light.ttf");

        public static Typeface MontserratBold(AssetManager assets) =>
            GetTypeface(assets, "fonts/Montserrat-Bold.ttf");

        public static Typeface MontserratSemiBold(AssetManager assets) =>
            GetTypeface(assets, "fonts/Montserrat-SemiBold.ttf");

        public static Typeface RobotoRegular(AssetManager assets) =>
            GetTypeface(assets, "fonts/Roboto-Regular.ttf");

        public static Typeface RobotoMedium(AssetManager assets) =>
            GetTypeface(assets, "fonts/Roboto-Medium.ttf");

        public static Typeface RobotoLight(AssetManager assets) =>
            GetTypeface(assets, "fonts/Roboto-Light.ttf");

        /// <summary>
        /// This is the only font stored as .otf rather than .ttf, so its path keeps that extension.
        /// </summary>
        public static Typeface HaloHandletter(AssetManager assets) =>
            GetTypeface(assets, "fonts/HaloHandletter.otf");

        /// <summary>
        /// All eight public accessors pass through this one loader.
        /// </summary>
        private static Typeface GetTypeface(AssetManager assets, string path)
        {
            return Typeface.CreateFromAsset(assets, path);
        }
    }
}
