/*
 * Holds the app's fixed values: leave type ids, attachment file names and size cap, unit and
 * display strings, date and label formats, an image scale enum, costing delimiters, warning texts,
 * and the texts and store identifiers for the update prompt. Every member is static or const, so
 * nothing here keeps state between calls.
 */
namespace DalroLio.Core.BusinessLayer.Constants
{
    public static class DalroLioConstants
	{
		/// <summary>
		/// Annual leave matches either of two type ids, so a check must test whether an id is in
		/// this array rather than compare it with one id; the sick leave array works the same way.
		/// </summary>
		public static readonly int[] AnnualLeaveTypeIds = new[] { 1, 183 };
		public static readonly int[] SickLeaveTypeIds = new[] { 2, 184 };
		public const string ImageFileName = "SelvavanLeaveRequestAttachment.jpg";
		public const string GrayScaleFileName = "GrayScaleImage.jpg";
		/// <summary>
		/// The value is 10 × 1024 × 1024 bytes, held as a long so it compares directly with file
		/// lengths.
		/// </summary>
		public const long ImageMaxSize = 10485760L; //10MB
		public const string AnnualLeaveTypeName = "Annual Leave";
		public const string Days = "Days";
		public const string Hours = "Hours";
		public const string Weeks = "Weeks";
		/// <summary>
		/// An id of zero marks a leave request that has not been saved yet, as NewLeaveRequest sets
		/// it.
		/// </summary>
		public const int NewLeaveRequestId = 0;
		/// <summary>
		/// The {0} and {1} placeholders take the start and end text; FromToDateFormat below prints
		/// the day without a leading zero, the abbreviated month name and a four-digit year.
		/// </summary>
		public const string FromToDateString = "From {0} to {1}";
		public const string FromToDateFormat = "d MMM yyyy";
		public const string FormatSelectPayRun = "PE {0}, Pay Run {1}";
		public const string FormatSelectPayGroup = "Pay Group: {0}";
		public const string DateTimeFormat = "dd/MMM/yyyy h:mm tt";
		public const string DMYDateFormat = "d/M/yyyy";

	    public enum ScaleType
	    {
	        Small,
	        Medium,
	        Large,
	        Original
	    }

        public static class Costing
        {
            /// <summary>
            /// Either delimiter can be passed to MessageHelper.GetCostingLeafName to cut a long
            /// cost box name down to its last level.
            /// </summary>
            public const string CostBoxNameArrowDelimiter = "->";
            public const string CostBoxNameChevronDelimiter = ">>";
        }

        public static class Messages
        {
            public const string RemoveTypeOfPay = "Please remove this entry as the pay type is not available.";
            public const string RemoveCosting = "Please remove this entry as the costing is not available.";
            public const string ReporteesTypeOfPayUnavailable = "The following type of pay(s) are not available at the moment. Please ask your reportee(s) to remove the row(s) and save/submit:";
            public const string ReporteeTypeOfPayUnavailable = "The following type of pay(s) are not available at the moment. Please ask your reportee to remove the row(s) and save/submit:";
            public const string TypeOfPayUnavailable = "The following type of pay(s) are not available at the moment. Please remove the row(s) and save/submit:";          
            public const string CostBoxUnavailable = "The following costing(s) are not available at the moment. Please remove/edit the row(s) and save/submit:";
            public const string ReporteeCostBoxUnavailable = "The following costing(s) are not available at the moment. Please ask your reportee(s) to remove/edit the row(s) and save/submit:"; 
        }

        public static class VersionNotification
        {
            /// <summary>
            /// Info.plist key for the app's short version string, a dotted number of the kind
            /// DalroLioVersionHelper.IsUpdateAvailable compares segment by segment.
            /// </summary>
            public const string NSBundleKey = "CFBundleShortVersionString";
            public const string Title = "New Version Available";
            public const string Text = "Your DalroLio version is not up to date. We strongly advise updating as these updates bring new features and fixes.";
            public const string AppleStoreButtonText = "Open Apple Store";
            public const string PlayStoreButtonText = "Open Play Store";
            public const string CancelButtonText = "Cancel";

            public const int DalroLioITunesId = 898099279;

            public const string PlayStoreURI = "market://details?id=com.selvavan.dalrolio";
        }
    }
}
