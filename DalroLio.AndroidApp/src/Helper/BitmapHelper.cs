/*
 * Decodes bitmaps from app resources or raw bytes and shows them with rounded corners in an
 * ImageView. Bitmaps decoded from resources are memoised in a static cache keyed by resource id.
 */
using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;
using AndroidX.Core.Graphics.Drawable;
using Android.Widget;

namespace DalroLio.AndroidApp.Helper
{
    public static class BitmapHelper
    {
        /// <summary>
        /// The cache lives for the whole process and is never cleared, so every decoded resource
        /// stays in memory. The key ignores the Resources object, so the first caller's density
        /// decides the cached bitmap.
        /// </summary>
        private static Dictionary<int, Bitmap> _bitmapDictionary = new Dictionary<int, Bitmap>();

        public static Bitmap GetResource(Resources resources, int resId)
        {
            if (_bitmapDictionary.ContainsKey(resId))
            {
                return _bitmapDictionary[resId];
            }

            var bitmap = BitmapFactory.DecodeResource(resources, resId);
            _bitmapDictionary.Add(resId, bitmap);

            return bitmap;
        }

        public static Bitmap GetBitmapFromByteArray(byte[] image)
        {
            // Decodes the whole array; BitmapFactory returns null for bytes it cannot decode.
            return BitmapFactory.DecodeByteArray(image, 0, image.Length);
        }

        private static RoundedBitmapDrawable GetRoundedBitmapDrawable(Resources resources, Bitmap bitmap)
        {
            var imageDrawable = RoundedBitmapDrawableFactory.Create(resources, bitmap);
            // The radius is in pixels, not dp.
            imageDrawable.CornerRadius = 30;
            return imageDrawable;
        }

        public static void SetRoundedCornersOnImageView(Resources resources, Bitmap bitmap, ImageView imageView)
        {
            imageView.SetImageDrawable(GetRoundedBitmapDrawable(resources, bitmap));
        }
    }
}
