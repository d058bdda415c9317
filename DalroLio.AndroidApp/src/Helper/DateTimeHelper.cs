/*
 * Extension methods that return the first and last day of a date's month, both at midnight.
 */
using System;
using DalroLio.Core.BusinessLayer;

namespace DalroLio.AndroidApp.Helper
{
    public static class DateTimeHelper
    {
        public static DateTime GetStartOfMonth(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        public static DateTime GetEndOfMonth(this DateTime date)
        {
            // The last day is the first of the next month minus one day: any day in February of a
            // leap year gives 1 March, then 29 February. The time part of the input is dropped.
            var currentMonth = new DateTime(date.Year, date.Month, 1);
            var currentMonthEnd = currentMonth.AddMonths(1);
            return currentMonthEnd.AddDays(-1);
        }
    }
}
