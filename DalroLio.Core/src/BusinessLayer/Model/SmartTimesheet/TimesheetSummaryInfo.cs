/*
 * Serializable base summary of a timesheet's frequency and start date, with static helpers that
 * turn DisplayFrequencyType into a label and classify it. Frequency is a plain string and this
 * code does not tie it to the enum.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.SmartTimesheet
{
    [Serializable]
    public class TimesheetSummaryInfo
    {
        public string Frequency { get; set; }

        public DateTime StartDate { get; set; }

        /// <summary>
        /// Maps each named frequency to its display text, so FourWeekly gives "Four Weekly"; any
        /// other value, such as an unset 0, throws NotSupportedException.
        /// </summary>
        public static string GetDisplayFrequencyText(DisplayFrequencyType frequencyType)
        {
            switch (frequencyType)
            {
                case DisplayFrequencyType.Daily:
                    return "Daily";

                case DisplayFrequencyType.Weekly:
                    return "Weekly";

                case DisplayFrequencyType.Fortnightly:
                    return "Fortnightly";

                case DisplayFrequencyType.Monthly:
                    return "Monthly";

                case DisplayFrequencyType.FourWeekly:
                    return "Four Weekly";

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// True for every named value except Daily; an undefined value such as 0 or 6 also returns
        /// false.
        /// </summary>
        public static bool IsWeeklyDisplayFrequency(DisplayFrequencyType frequencyType)
        {
            return frequencyType == DisplayFrequencyType.Weekly
                || frequencyType == DisplayFrequencyType.Fortnightly
                || frequencyType == DisplayFrequencyType.Monthly
                || frequencyType == DisplayFrequencyType.FourWeekly;
        }

        /// <summary>
        /// Starts at 1, so default(DisplayFrequencyType) is 0 and falls into the throwing default
        /// branch of GetDisplayFrequencyText.
        /// </summary>
        public enum DisplayFrequencyType
        {
            Daily = 1,
            Weekly = 2,
            Fortnightly = 3,
            Monthly = 4,
            FourWeekly = 5,
        }
    }
}
