/*
 * Shows a modal dialog where the user picks a proxy employee in an auto-complete field, and
 * reports the outcome through a callback. Pressing OK checks the typed text against the proxy
 * list. On a match, PersonId and DisplayName are stored on this object. Otherwise an error dialog
 * opens whose retry button reopens the picker, so the two dialogs can alternate until the user
 * cancels or enters a valid name. The callback can be invoked more than once for a single call.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Views.InputMethods;
using System;
using System.Collections.Generic;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.AssignProxy;

namespace DalroLio.AndroidApp.Controls.LeaveRequest
{
    public class AssignProxyShowDialog
    {
        public Activity ActivityContext { get; set; }

        public ArrayAdapter AutoAdapter { get; set; }

        public List<EmployeeAssignProxy> ListAssignProxy { get; set; }

        public string PersonId { get; set; }

        public string DisplayName { get; set; }

        public bool AssignProxySuccess { get; set; }

        public AssignProxyShowDialog(Activity activityContext, ArrayAdapter autoAdapter, List<EmployeeAssignProxy> listData)
        {
            ActivityContext = activityContext;
            AutoAdapter = autoAdapter;
            ListAssignProxy = listData;
            PersonId = string.Empty;
            DisplayName = string.Empty;
            AssignProxySuccess = false;
        }
        public void ShowDialogAssign(Action<bool> callback)
        {
            var view = ActivityContext.LayoutInflater.Inflate(Resource.Layout.assign_proxy_constrains_dialog, null);
            var autoAlert = view.FindViewById<AutoCompleteTextView>(Resource.Id.autoAlert);
            autoAlert.Adapter = AutoAdapter;
            AlertDialog.Builder alertBuilder;

            // Devices below Lollipop get a different dialog style resource.
            alertBuilder = Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.Lollipop
                    ? new AlertDialog.Builder(ActivityContext, Resource.Style.AlertDialogStyle)
                    : new AlertDialog.Builder(ActivityContext, Resource.Style.AlertDialogStyleV5);

            alertBuilder.SetView(view);
            // Cancel reports true, the same value a successful OK reports.
            alertBuilder.SetNeutralButton(Resource.String.Cancel, (a, b) =>
            {
                callback.Invoke(true);
                alertBuilder.Dispose();
            });
            alertBuilder.SetPositiveButton(Resource.String.ok, (a, b) =>
            {
                // On a failed match, false is reported first; the error dialog then forwards
                // whatever its own buttons report.
                if (!ValidateAssignProxy(alertBuilder, autoAlert))
                {
                    callback.Invoke(false);
                    alertBuilder.Dispose();
                    ShowErrorAssignDialog((result) =>
                    {
                        callback.Invoke(result);
                    });
                }
                else
                {
                    callback.Invoke(true);
                    AssignProxySuccess = false;
                    alertBuilder.Dispose();
                }
            });
            // Not cancelable, so the dialog can only be left through one of its buttons.
            alertBuilder.SetCancelable(false);
            alertBuilder.Show();
        }  
        /// <summary>
        /// Hides the keyboard, then compares the trimmed, lower-cased input with each proxy's
        /// ToString, also lower-cased. The first equal entry sets AssignProxySuccess, PersonId and
        /// DisplayName. Example: input " ABC " matches an entry whose ToString is "abc". Returns
        /// false for empty text or no match; on no match the three properties keep their earlier
        /// values.
        /// </summary>
        public bool ValidateAssignProxy(AlertDialog.Builder builder, AutoCompleteTextView autoAlert)
        {
            var inputMethodManager = (InputMethodManager)ActivityContext.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(autoAlert.WindowToken, HideSoftInputFlags.None);
            var isSelectItem = false;
            // A list that fails IsNotNullValue is skipped, leaving isSelectItem false, so
            // validation fails.
            if (ListAssignProxy.IsNotNullValue())
            {
                foreach (var item in ListAssignProxy)
                {
                    if (autoAlert.Text.Trim().ToLower().Equals(item.ToString().ToLower()))
                    {
                        isSelectItem = true;
                        AssignProxySuccess = true;
                        PersonId = item.PersonId.ToString();
                        DisplayName = item.ToString();
                        break;
                    }
                }
            }
            if (string.IsNullOrEmpty(autoAlert.Text) || !isSelectItem)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Offers Retrieve, which reopens the picker and forwards its results to the same callback,
        /// or Cancel, which reports true and clears AssignProxySuccess.
        /// </summary>
        public void ShowErrorAssignDialog(Action<bool> callback)
        {
            var view = ActivityContext.LayoutInflater.Inflate(Resource.Layout.error_assign_proxy_dialog, null);

            AlertDialog.Builder alertBuilder;

            alertBuilder = Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.Lollipop
                    ? new AlertDialog.Builder(ActivityContext, Resource.Style.AlertDialogStyle)
                    : new AlertDialog.Builder(ActivityContext, Resource.Style.AlertDialogStyleV5);

            alertBuilder.SetView(view);
            alertBuilder.SetPositiveButton(Resource.String.Retrieve, (a, b) =>
            {
                alertBuilder.Dispose();
                ShowDialogAssign((result) =>
                {
                    callback.Invoke(result);
                });
            });

            alertBuilder.SetNeutralButton(Resource.String.Cancel, (a, b) =>
            {
                callback.Invoke(true);
                AssignProxySuccess = false;
                alertBuilder.Dispose();
            });

            alertBuilder.SetCancelable(false);
            alertBuilder.Show();
        }
    }
}
