/*
 * A full-screen viewer for a leave document image. It hides the action bar while shown and
 * restores it on stop. OnResume picks the source from the arguments: a document id is downloaded
 * on a background task into _bitmap, a local path is shown directly, and anything else removes the
 * fragment. The save button checks the storage write permission on API levels from M up to before
 * Tiramisu, and OnRequestPermissionsResult retries the save once it is granted. Saving writes
 * either the downloaded bitmap or the local file, then removes the fragment.
 */
using System;
using System.IO;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Java.IO;
using DalroLio.AndroidApp.Helper;
using DalroLio.Core.ServiceAccessLayer.API;
using Bitmap = Android.Graphics.Bitmap;
using Build = Android.OS.Build;
using File = Java.IO.File;
using System.Threading.Tasks;

namespace DalroLio.AndroidApp.Fragments
{
    public class ViewImageFragment : BaseFragment
    {
        /// <summary>
        /// Argument keys; exactly one of them selects the image source.
        /// </summary>
        public const string KeyDocumentId = "KeyDocumentId";
        public const string KeyImagePath = "KeyImagePath";
        /// <summary>
        /// The {0} placeholder takes DateTime.Now.Ticks, giving each save a distinct name.
        /// </summary>
        private const string DocumentFileName = "DocumentFile_{0}.jpg";

        private ImageView _imageView;
        private Bitmap _bitmap;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // RemoveMenuOnStop shows the bar again.
            DalroLioSupportActionBar.Visibility = ViewStates.Gone;
            var view = inflater.Inflate(Resource.Layout.ViewLeaveActivityDataFragment, container, false);

            var closeImageButton = view.FindViewById<RelativeLayout>(Resource.Id.close_image_button);
            closeImageButton.Click += (sender, e) => SelfDestroy();

            _imageView = view.FindViewById<ImageView>(Resource.Id.image_view);
            SetUpSaveImageButton(view);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // The document id is checked first, so when both keys are present the download wins.
            if (Arguments.ContainsKey(KeyDocumentId))
                DownloadImage();
            else if (Arguments.ContainsKey(KeyImagePath))
                ShowLocalImage();
            else
            {
                SelfDestroy();
                ShowToastMessage("Unable to retrieve image.");
            }
                
        }

        public void SelfDestroy()
        {            
            Activity.SupportFragmentManager.BeginTransaction().Remove(this).Commit();
        }

        private void ShowLocalImage()
        {
            try
            {
                var file = new File(Arguments.GetString(KeyImagePath));
                var uri = Android.Net.Uri.FromFile(file);
                _imageView.SetImageURI(uri);
            }
            catch
            {
                SelfDestroy();
                ShowToastMessage("Unable to retrieve image.");
            }
        }

        private void DownloadImage()
        {
            ShowProgressDialog("Loading data...");
            // The network call and decoding run off the UI thread, and Result blocks that
            // background thread until each step completes.
            Task.Factory.StartNew(() =>
            {                
                var documentIntId = Arguments.GetInt(KeyDocumentId);
                var response = Leave.DownloadLeaveRequestDocument(documentIntId, HandleException);
                var result = response.Result.Content.ReadAsByteArrayAsync();
                _bitmap = BitmapFactory.DecodeByteArray(result.Result, 0, result.Result.Length);
                    
            }).ContinueWith(task => Activity.RunOnUiThread(() =>
            {
                // Runs after the task whether or not it succeeded. A null bitmap leaves the view
                // empty, but the progress dialog is still hidden.
                if (_bitmap != null)
                {
                    _imageView.SetImageBitmap(_bitmap);
                }
                HideProgressDialog();

            }));
        }
       
        private void SetUpSaveImageButton(View v)
        {
            var saveImageButton = v.FindViewById<ImageView>(Resource.Id.save_image_button);
            saveImageButton.Visibility = ViewStates.Visible;
            saveImageButton.Click += (a, b)=>
            {
                // Outside this API range the save runs with no permission check.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M && Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
                {
                    if (PermissionChecker.CheckSelfPermission(Activity, Android.Manifest.Permission.WriteExternalStorage) != 0)//If permission NOT granted
                    {
                        // This is the request code that OnRequestPermissionsResult checks before
                        // retrying the save.
                        RequestPermissions(new[] { Android.Manifest.Permission.WriteExternalStorage }, AndroidConstants.RequestPermissionWriteExternal);
                        return;
                    }
                }
                OnSaveButtonClicked();
            };
        }

        private void OnSaveButtonClicked()
        {
            // Only the download sets _bitmap, so a non-null value means a downloaded image;
            // otherwise the local file at KeyImagePath is saved.
            if (_bitmap != null)
            {
                SaveImageToGallery(_bitmap);
                return;
            }
            string filepath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim) + File.Separator + string.Format(DocumentFileName, DateTime.Now.Ticks);
            string filename = string.Format(DocumentFileName, DateTime.Now.Ticks);
            // Creates a MediaStore image entry with a display name and the JPEG type, then copies
            // the local file's bytes into that entry's output stream.
            var values = new ContentValues();
            values.Put(MediaStore.IMediaColumns.DisplayName, filename);
            values.Put(MediaStore.IMediaColumns.MimeType, "image/jpeg");
            var externalUri = MediaStore.Images.Media.ExternalContentUri;
            var resolver = Activity.ContentResolver;
            var insertedUri = resolver.Insert(externalUri, values);

            using (System.IO.Stream outputStream = resolver.OpenOutputStream(insertedUri))
            {
                using (var fs = new System.IO.FileStream(Arguments.GetString(KeyImagePath), System.IO.FileMode.Open))
                {
                    fs.CopyTo(outputStream);
                }
            }


            ImageHelper.SaveImageToGallery(Activity, filepath);
            SelfDestroy();
            ShowToastMessage("Image saved.");

        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Retries only for this request code with the first result granted; any other outcome
            // shows the alert.
            if (requestCode == AndroidConstants.RequestPermissionWriteExternal && grantResults != null && grantResults.Length > 0 && grantResults[0] == Permission.Granted)//Permission granted
            {
                OnSaveButtonClicked();
                return;
            }
            ShowAlertDialog("Permission to save images has not been granted!");

        }

        protected override void RemoveMenuOnStop()
        {
            // Undoes the hiding done in OnCreateView.
            DalroLioSupportActionBar.Visibility = ViewStates.Visible;
        }
        
        private void SaveImageToGallery(Bitmap bitmap)
        {
            // Saving happens from a background task; the bitmap is recycled afterwards on the UI
            // thread, once the ImageView no longer shows it.
            string filepath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures) + "/" + string.Format(DocumentFileName, DateTime.Now.Ticks);

            // MakeImageFile writes the bitmap to filepath on a background task, and the gallery
            // registration follows in the continuation.
            Task.Factory.StartNew(() => ImageHelper.MakeImageFile(filepath, bitmap)).ContinueWith(task =>
            {
                ImageHelper.SaveImageToGallery(Activity, filepath);

                // The ImageView lets go of the bitmap before it is recycled, and fragment removal
                // and the toast must run on the UI thread.
                Activity.RunOnUiThread(() =>
                {
                    _imageView.SetImageBitmap(null);
                    bitmap.Recycle();
                    bitmap.Dispose();
                    SelfDestroy();
                    ShowToastMessage("Image saved.");
                });

            });
        }
    }
}
