using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalroLio.AndroidApp.Helper
{
    public static class WorkPatternHelper
    {
        /// <summary>
        /// Calculates the work pattern amount (hours and days).  Returns false if no work pattern is provided.
        /// </summary>
        /// <param name="workPatternsByDay">The work patterns by day.</param>
        /// <param name="hours">The hours.</param>
        /// <param name="days">The days.</param>
        /// <returns></returns>
        public static bool CalculateWorkPatternAmount(DateTime startDate, DateTime endDate, IList<WorkPatternByDay> workPatternsByDay, out decimal hours, out decimal days)
        {
            if (workPatternsByDay == null)
            {
                hours = 0;
                days = 0;
                return false;
            }

            // AtDate is parsed with the current culture. Both bounds are inclusive and compared
            // including time of day.
            var workPatterns = workPatternsByDay.Where(wp =>
            {
                var date = DateTime.Parse(wp.AtDate);
                return startDate <= date && date <= endDate;
            }).ToList();
            // For example, days 1–3 at 7.5 hours and 1 day each give 22.5 hours and 3 days. An
            // empty match gives zeros and still returns true.
            hours = workPatterns.Sum(x => x.Hours);
            days = workPatterns.Sum(x => x.Days);
            return true;
        }

        public static bool HasWorkPattern(DateTime startDate, DateTime endDate, IList<WorkPatternByDay> workPatternsByDay)
        {
            // Uses Date rather than AtDate. A null list throws ArgumentNullException.
            return workPatternsByDay.Any(x => startDate <= x.Date && x.Date <= endDate);
        }
    }
}
