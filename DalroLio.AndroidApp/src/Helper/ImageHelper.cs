/*
 * Loads, scales, converts and saves JPEG images. Input comes either as content URIs, resolved to
 * paths or opened through the ContentResolver, or as file paths. Most decodes first read only the
 * bounds, then pick a sample size or density ratio so large images decode smaller. Output goes
 * through MakeImageFile as quality-100 JPEG, which also creates missing folders. Fixed names under
 * the documents folder name the grayscale output and the small, medium and large copies.
 * SaveImageToGallery asks the media scanner to index a saved file.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Net;
using Android.Provider;
using DalroLio.Core.BusinessLayer.Constants;
using DalroLio.Core.BusinessLayer.Model;
using System;
using System.Globalization;
using System.IO;
using Byte = System.Byte;
using ContentResolver = Android.Content.ContentResolver;
using Exception = System.Exception;
using File = Java.IO.File;
using Path = System.IO.Path;
using String = Java.Lang.String;
using Uri = Android.Net.Uri;

namespace DalroLio.AndroidApp.Helper
{
    public class ImageHelper
    {
        /// <summary>
        /// Each path is rebuilt from the documents folder on every access; ToGrayScale always
        /// writes to this one, so each call replaces the previous grayscale image.
        /// </summary>
        public static string GrayScaleImageFilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "GrayScaleImage.jpg");

        public static string SmallImagePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), SmallImageFilename);

        public static string MediumImagePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), MediumImageFilename);

        public static string LargeImagePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), LargeImageFilename);

        public const int PickImage = 1111;

        // Value must be less than 16 bit (65,536)
        public const int TakeImage = 2222;

        public const string SmallImageFilename = "smallImage.jpg";
        public const string MediumImageFilename = "mediumImage.jpg";
        public const string LargeImageFilename = "largeImage.jpg";

        public static string GetRealPathFromURI(Context context, Uri contentUri)
        {
            ICursor cursor = null;
            try
            {
                var proj = new string[] { MediaStore.Images.ImageColumns.Data };
                // Asks the content provider for the file-system path column of the URI.
                cursor = context.ContentResolver.Query(contentUri, proj, null, null, null);
                var columnIndex = cursor.GetColumnIndexOrThrow(MediaStore.Video.VideoColumns.Data);
                cursor.MoveToFirst();
                return cursor.GetString(columnIndex);
            }
            catch (Exception)
            {
                // Any failure falls back to the URI's own path part, which for a file URI is the
                // file path. This covers a missing column, an empty cursor or a null cursor.
                return contentUri.Path;
            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Close();
                }
            }
        }

        public static string GetFileSize(long fileSize)
        {
            float _fileSize = (float)Convert.ToDecimal(fileSize);
            string[] sizes = { "B", "KB", "MB", "GB" };
            int order = 0;
            // Divides by 1024 once per unit step: 1536 gives 1.5 with order 1, and 500 never
            // enters the loop.
            while (_fileSize >= 1024 && ++order < sizes.Length)
            {
                _fileSize = _fileSize / 1024;
            }
            // "0.##" keeps at most two decimals and drops trailing zeros, so 1536 becomes "1.5KB"
            // and 1024 becomes "1KB". The fixed culture keeps the decimal point the same on every
            // device.
            return _fileSize.ToString("0.##", CultureInfo.GetCultureInfo("en-NZ")) + sizes[order];
        }

        public static Bitmap CreateScaledBitmap(Context context, Uri imageUri, DalroLioConstants.ScaleType scaleType)
        {
            var options = new BitmapFactory.Options();
            // This first pass reads only width and height; the stream is then reopened because
            // this decode has consumed it.
            options.InJustDecodeBounds = true;
            using (var imageStream = context.ContentResolver.OpenInputStream(imageUri))
            {
                BitmapFactory.DecodeStream(imageStream, null, options);
            }

            float scale;
            // Large uses 0.3 and Small uses 0.7. Any other type uses 0.5.
            switch (scaleType)
            {
                case DalroLioConstants.ScaleType.Large:
                    scale = 0.3f;
                    break;

                case DalroLioConstants.ScaleType.Medium:
                    scale = 0.5f;
                    break;

                case DalroLioConstants.ScaleType.Small:
                    scale = 0.7f;
                    break;

                default:
                    scale = 0.5f;
                    break;
            }

            var scaleOptions = new BitmapFactory.Options();
            // Sampling halves the image, then the density pair scales it by InTargetDensity /
            // InDensity, which equals scale. For a 4000-pixel-wide image with Large, the densities
            // are 4000 and 1200, so about 2000 sampled pixels become about 600.
            scaleOptions.InScaled = true;
            scaleOptions.InSampleSize = 2;
            scaleOptions.InDensity = options.OutWidth;
            scaleOptions.InTargetDensity = (int)(scale * options.OutWidth);
            scaleOptions.InJustDecodeBounds = false;
            using (var imageStream = context.ContentResolver.OpenInputStream(imageUri))
            {
                return BitmapFactory.DecodeStream(imageStream, null, scaleOptions);
            }
        }

        public static int CalculateInSampleSize(BitmapFactory.Options options)
        {
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;
            int reqWidth = 1024;
            // height / width is integer division, so the target is 1024 wide and a whole multiple
            // of 1024 tall: 8000 x 4000 (height x width) gives 2048.
            int reqHeight = 1024 * (height / width);

            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = height / 2;
                int halfWidth = width / 2;

                // Doubles the sample size while both halved sides still exceed the target. For
                // 8000 x 4000 the halves are 4000 and 2000: they pass at 1 and fail at 2, so 2 is
                // returned.
                while ((halfHeight / inSampleSize) > reqHeight && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }
            return inSampleSize;
        }

        public static Bitmap DecodeBitmapFromFile(string filePath, bool hasSampleSize = true)
        {
            Bitmap bitmap;
            var options = new BitmapFactory.Options();
            // With hasSampleSize false the file decodes at full size.
            if (hasSampleSize)
            {
                options.InJustDecodeBounds = true;
                // The bounds-only decode fills OutWidth and OutHeight for CalculateInSampleSize
                // without allocating pixels.
                BitmapFactory.DecodeFile(filePath, options);
                options.InSampleSize = CalculateInSampleSize(options);
                options.InJustDecodeBounds = false;
            }
            using (var stream = new FileStream(filePath, FileMode.Open))
                bitmap = BitmapFactory.DecodeStream(stream, null, options);
            return bitmap;
        }

        public static void MakeImageFile(string path, Bitmap bitmap)
        {
            var directoryPath = Path.GetDirectoryName(path);
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
            // FileMode.Create replaces an existing file, which lets callers overwrite the file
            // they decoded from.
            using (var fs = new FileStream(path, FileMode.Create))
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, fs);
            }
        }

        public static void ToGrayScale(string path)
        {
            var bitmap = DecodeBitmapFromFile(path);
            var bitmapHeight = bitmap.Height;
            var bitmapWidth = bitmap.Width;
            // The drawing goes onto a new ARGB_8888 bitmap of the same size, so the decoded source
            // is left unchanged.
            var newBitmap = Bitmap.CreateBitmap(bitmapWidth, bitmapHeight, Bitmap.Config.Argb8888);
            var tempCanvas = new Canvas(newBitmap);
            var paint = new Paint();
            var saturationMatrix = new ColorMatrix();
            // Saturation 0 turns every pixel gray when drawn through this paint.
            saturationMatrix.SetSaturation(0.0f);
            var colorFilter = new ColorMatrixColorFilter(saturationMatrix);
            paint.SetColorFilter(colorFilter);
            tempCanvas.DrawBitmap(bitmap, 0, 0, paint);
            // The result goes to GrayScaleImageFilePath, not back to the path that was read.
            MakeImageFile(GrayScaleImageFilePath, newBitmap);
            // clear memory
            bitmap.Recycle();
            paint.Dispose();
            tempCanvas.Dispose();
        }

        public static void ResizeImageFile(Context c, string filePath)
        {
            try
            {
                BitmapFactory.Options options = new BitmapFactory.Options();
                options.InJustDecodeBounds = true;
                using (var fs = new FileStream(filePath, FileMode.Open))
                {
                    BitmapFactory.DecodeStream(fs, null, options);
                }

                int scale = 1;
                const int maxTotalPixels = 10485760;
                // Each doubling of scale divides the pixel count by four. A 6000 x 4000 image has
                // 24,000,000 pixels, above the 10 x 1024 x 1024 limit, and 6,000,000 at scale 2,
                // so it is decoded with sample size 2.
                while (options.OutWidth * options.OutHeight * (1 / Math.Pow(scale, 2)) > maxTotalPixels)
                {
                    scale *= 2;
                }

                // Images already within the limit are left untouched; otherwise the downsampled
                // bitmap overwrites the original file.
                if (scale > 1)
                {
                    options = new BitmapFactory.Options();
                    options.InSampleSize = scale;
                    options.InJustDecodeBounds = false;
                    using (var fs = new FileStream(filePath, FileMode.Open))
                    {
                        Bitmap bitmap = BitmapFactory.DecodeStream(fs, null, options);
                        MakeImageFile(filePath, bitmap);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures only reach the console, so callers cannot tell whether the file was
                // resized.
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        public static void SaveImageToGallery(Activity activity, string path)
        {
            // Sends the media scanner intent for the file URI so the gallery indexes that path;
            // nothing is copied.
            var mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
            var file = new File(path);
            var uri = Uri.FromFile(file);
            mediaScanIntent.SetData(uri);
            activity.SendBroadcast(mediaScanIntent);
        }
    }
}
