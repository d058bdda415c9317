/*
 * Holds the widgets of one leave request row, plus the group position and request the row
 * currently shows. It derives from Java.Lang.Object so it can be stored as the row view's Tag.
 * Recycled rows then skip lookups, and click handlers read the row's current data.
 */
using Android.Widget;
using Android.Views;
using Java.Lang;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;

namespace DalroLio.AndroidApp.Controls.LeaveRequest
{
    public class LeaveRequestViewHolder : Object
    {
        public LinearLayout LeaveRequestLineLayout { get; set; }

        public CheckBox CheckBox { get; set; }

        public TextView LeaveRequestDate { get; set; }

        public TextView LeaveRequestLeaveType { get; set; }

        public TextView LeaveRequestEmployeeName { get; set; }

        public TextView LeaveRequestLeaveAmount { get; set; }

        public int GroupPosition { get; set; }

        public LeaveRequestInfo ChildObject { get; set; }

        public ImageView NegativeWarning { get; set; }

        public ImageView Attachment { get; set; }

        public View ViewSelectApproveLeave { get; set; }
    }
}
