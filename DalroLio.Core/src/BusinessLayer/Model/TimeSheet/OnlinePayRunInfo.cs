/*
 * Serializable pay run summary for a pay group and period, with lock, manual and status details
 * and two ready-made display strings.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    [Serializable]
    public class OnlinePayRunInfo
    {
        public bool Checked;
        public DateTime PeriodStartDate { get; set; }
        public string PayGroupId { get; set; }
        public string Id { get; set; }
        public bool IsManual { get; set; }
        public bool Locked { get; set; }
        public string PayGroup { get; set; }

        public string PayPeriodId { get; set; }

        public DateTime PeriodEndDate { get; set; }
        public string Status { get; set; }
        public bool UseNewTimesheet { get; set; }
        public string Company { get; set; }

        public OnlinePayRunInfo()
        {
            Checked = false;
        }

        /// <summary>
        /// Shows "PE", then the end date as day without a leading zero, short month and four-digit
        /// year, then the run Id; month names follow the current culture.
        /// </summary>
        public string FormattedPpe
        {
            get
            {
                return $"PE {PeriodEndDate.ToString("d MMM yyyy")}, Pay Run {Id}";
            }
        }

        /// <summary>
        /// Puts a fixed prefix before PayGroup; a null PayGroup gives "Pay Group: " alone.
        /// </summary>
        public string FormattedPayGroup
        {
            get
            {
                return $"Pay Group: {PayGroup}";
            }
        }
    }
}
