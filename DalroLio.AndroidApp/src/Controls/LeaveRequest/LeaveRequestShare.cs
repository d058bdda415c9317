/*
 * Builds a plain-text summary of leave requests for the tab selected in HomeActivity and opens the
 * system share chooser with it. The text starts with a fixed sentence, worded for the user's own
 * leave or for others' leave. The lines stored for that tab in LeavePageFragment's static
 * dictionaries follow it.
 */
using System.Collections.Generic;
using System.Text;
using Android.Content;
using DalroLio.AndroidApp.Fragments;
using Fragment = AndroidX.Fragment.App.Fragment;
namespace DalroLio.AndroidApp.Controls.LeaveRequest
{

    public class LeaveRequestShare
    {
        private Fragment _context;
        
        public LeaveRequestShare(Fragment context)
        {
            _context = context;
        }

        /// <summary>
        /// Tab positions compared with HomeActivity.CurrentTabPosition. Any other position leaves
        /// only the opening sentence in the shared text.
        /// </summary>
        private const int PENDING = 0;
        private const int APPROVED = 1;
        private const int WITHDRAWN = 2;

        public void ShareLeaveRequest(bool isMyLeave)
        {
            var shareBody = ConvertDataForShare(isMyLeave);
            HomeActivity.BackFromShare = true;   // dont reload activity, use local copy
            // A plain-text send intent wrapped in a chooser, so the user picks the receiving app.
            var sharingIntent = new Intent(Android.Content.Intent.ActionSend);
            sharingIntent.SetType("text/plain");
            sharingIntent.PutExtra(Intent.ExtraSubject, "Upcoming Leave");
            sharingIntent.PutExtra(Intent.ExtraText, shareBody);
            sharingIntent.PutExtra(Intent.ExtraTitle, "Upcoming Leave");
            _context.StartActivity(Intent.CreateChooser(sharingIntent, "Sharing Options"));
        }

        private string ConvertDataForShare(bool isMyLeave)
        {
            StringBuilder shareBodyText;
            if (isMyLeave)
            {
                shareBodyText = new StringBuilder("Please note my upcoming leave on the following date(s):" + System.Environment.NewLine);
            }
            else
            {
                shareBodyText = new StringBuilder("Please note upcoming leave on the following date(s):" + System.Environment.NewLine);
            }

            if (HomeActivity.CurrentTabPosition == PENDING)
            {
                AddDataToShareText(LeavePageFragment.PendingLeaveRequests, shareBodyText, isMyLeave);
            }
            else if (HomeActivity.CurrentTabPosition == APPROVED)
            {
                AddDataToShareText(LeavePageFragment.ApprovedLeaveRequests, shareBodyText, isMyLeave);
            }
            else if (HomeActivity.CurrentTabPosition == WITHDRAWN)
            {
                AddDataToShareText(LeavePageFragment.WithdrawnLeaveRequests, shareBodyText, isMyLeave);
            }

            return shareBodyText.ToString();
        }

        private void AddDataToShareText(Dictionary<string, List<string>> listLeaveRequestByStatus, StringBuilder shareBodyText, bool isMyLeave)
        {
            foreach (var leaveRequestByStatus in listLeaveRequestByStatus)
            {
                // For others' leave, each key is written as a heading above its entries; for own
                // leave, only the entries are written. Example: key "X" with entries "a" and "b"
                // gives lines X, a, b when isMyLeave is false, and a, b when it is true.
                if (!isMyLeave)
                {
                    shareBodyText.AppendLine(leaveRequestByStatus.Key);
                }
                foreach (var leaveRequestAndAmount in leaveRequestByStatus.Value)
                {
                    shareBodyText.AppendLine(leaveRequestAndAmount);
                }
            }
        }
    }
}
