/*
 * Serializable snapshot of PPStartDate, NextPPEDate, NextDCDate and pay frequency, with helpers
 * for the period length, the days left and a frequency label.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.Summary
{
    [Serializable]
    public class NextPayDateInfo
    {
        public DateTime NextDCDate { get; set; }
        public DateTime NextPPEDate { get; set; }
        public PayFrequencyType PayFrequency { get; set; }
        public DateTime PPStartDate { get; set; }

        /// <summary>
        /// Counts both ends of the period: a start on day 1 and an end on day 14 give 13 + 1 = 14;
        /// time-of-day parts can cut a day off the difference.
        /// </summary>
        public int GetDaysInPeriod()
        {
            return (this.NextPPEDate.Subtract(this.PPStartDate)).Days + 1;
        }

        /// <summary>
        /// Whole days from today's midnight to NextDCDate, floored at 0, so a past date gives 0
        /// rather than a negative count.
        /// </summary>
        public int GetDaysRemaining()
        {
            return Math.Max((this.NextDCDate.Subtract(DateTime.Today)).Days, 0);
        }

        /// <summary>
        /// Unlike the TimesheetSummaryInfo mapping, an unknown value here returns an empty string
        /// instead of throwing.
        /// </summary>
        public string GetPayFrequencyDisplay()
        {
            switch (PayFrequency)
            {
                case PayFrequencyType.Weekly:
                    return "Weekly";
                case PayFrequencyType.Fortnightly:
                    return "Fortnightly";
                case PayFrequencyType.BiMonthly:
                    return "Bi-Monthly";
                case PayFrequencyType.Monthly:
                    return "Monthly";
                case PayFrequencyType.FourWeekly:
                    return "Four Weekly";
                default:
                    return string.Empty;
            }
        }

        public enum PayFrequencyType
        {
            Weekly = 1,
            Fortnightly = 2,
            BiMonthly = 3,
            Monthly = 4,
            FourWeekly = 5
        }
    }
}
