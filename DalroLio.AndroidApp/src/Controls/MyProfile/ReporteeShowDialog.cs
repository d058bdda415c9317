/*
 * Lets the user pick a reportee by typing into an autocomplete box in a dialog, and reports
 * through a callback whether the typed name matched one of the listed employees. On a match,
 * PersonId and NameReportee are filled for the caller to read after the callback. On no match the
 * callback gets false and an error dialog follows; its retry button reopens the search dialog with
 * the same callback, so one call can report false several times before true. Cancelling either
 * dialog closes it without calling the callback.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.ReporteeProfile;
using System;
using System.Collections.Generic;

namespace DalroLio.AndroidApp.Controls.MyProfile
{
    public class ReporteeShowDialog
    {
        public Activity ActivityContext { get; set; }
        public ArrayAdapter AutoAdapter { get; set; }
        public List<EmployeeReportee> ListData { get; set; }
        /// <summary>
        /// Empty until a submit matches; a later failed submit keeps the last match.
        /// </summary>
        public string PersonId { get; set; }
        public string NameReportee { get; set; }

        public ReporteeShowDialog(Activity activityContext, ArrayAdapter autoAdapter, List<EmployeeReportee> listData)
        {
            this.ActivityContext = activityContext;
            this.AutoAdapter = autoAdapter;
            this.ListData = listData;
            this.PersonId  = string.Empty;
            this.NameReportee = string.Empty;
        }

        public void ShowDialog(Action<bool> callback)
        {
            View view = ActivityContext.LayoutInflater.Inflate(Resource.Layout.reportee_search_dialog, null);
            AutoCompleteTextView autoAlert = view.FindViewById<AutoCompleteTextView>(Resource.Id.tv_reportee_search);
            autoAlert.Adapter = AutoAdapter;

            // The dialog theme is picked by platform version: DialogTheme on Lollipop and later,
            // DialogThemeCompat below.
            AlertDialog.Builder alertBuilder = Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop ? new AlertDialog.Builder(ActivityContext, Resource.Style.DialogTheme) : new AlertDialog.Builder(ActivityContext, Resource.Style.DialogThemeCompat);
            alertBuilder.SetView(view);
            alertBuilder.SetNeutralButton(Resource.String.dialog_cancel, (a, b) =>
            {
                alertBuilder.Dispose();
            });
            alertBuilder.SetPositiveButton(Resource.String.btn_submit_upload_image, (a, b) =>
            {
                // The callback gets false before the error dialog appears, and may be called again
                // if the user retries.
                if (!ValidateReportee(alertBuilder, autoAlert))
                {
                    callback(false);
                    alertBuilder.Dispose();
                    ShowErrorDialog((result) => callback(result));
                    return;
                }
                callback(true);
                alertBuilder.Dispose();
            });
            // Not cancelable, so back presses and outside taps do not dismiss it; only the buttons
            // do.
            alertBuilder.SetCancelable(false);
            alertBuilder.Show();
        }

        public bool ValidateReportee(AlertDialog.Builder builder, AutoCompleteTextView autoAlert)
        {
            var inputManager = (InputMethodManager)ActivityContext.GetSystemService(Context.InputMethodService);
            // Hides the keyboard before checking, so it is gone whether or not the name matches.
            inputManager.HideSoftInputFromWindow(autoAlert.WindowToken, HideSoftInputFlags.None);
            bool isCheck = false;
            if (Extensions.IsNotNullValue(ListData))
            {
                foreach (EmployeeReportee employee in ListData)
                {
                    // Matching ignores case and trims the typed text but not the stored name; the
                    // first employee that matches wins.
                    if (autoAlert.Text.Trim().ToLower().Equals(employee.DisplayName.ToLower()))
                    {
                        isCheck = true;
                        PersonId = employee.PersonId.ToString();
                        NameReportee = employee.DisplayName;
                        break;
                    }
                }
            }
            // Empty text or no match returns false; on a match both properties were set in the
            // loop before true is returned.
            if (string.IsNullOrEmpty(autoAlert.Text) || !isCheck)
            {
                return false;
            }
            return true;
        }

        public void ShowErrorDialog(Action<bool> callback)
        {
            View view = ActivityContext.LayoutInflater.Inflate(Resource.Layout.reportee_error_dialog, null);

            AlertDialog.Builder alertBuilder = Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop ? new AlertDialog.Builder(ActivityContext, Resource.Style.DialogTheme) : new AlertDialog.Builder(ActivityContext, Resource.Style.DialogThemeCompat);
            alertBuilder.SetView(view);
            alertBuilder.SetPositiveButton(Resource.String.btn_submit_upload_image, (a, b) =>
            {
                alertBuilder.Dispose();
                // Retry opens a fresh search dialog and passes the same callback through.
                this.ShowDialog((result) => callback(result));
            });
            alertBuilder.SetNeutralButton(Resource.String.dialog_cancel, (a, b) =>
            {
                alertBuilder.Dispose();
            });
            alertBuilder.SetCancelable(false);
            alertBuilder.Show();
        }
    }
}
