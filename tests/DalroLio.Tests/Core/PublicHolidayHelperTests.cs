/*
 * Checks that assigning PublicHolidays makes PublicHolidayHelper sort the holidays by date, flag
 * the past ones and the closest upcoming ones, fill in day counters and formatted dates, and
 * insert header items at year changes. Header items have SeparateItem set, so the tests filter
 * them in or out depending on what they check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.Summary;
using Xunit;

namespace DalroLio.Tests.Core
{
    public class PublicHolidayHelperTests
    {
        private static PublicHolidayInfo Holiday(string name, DateTime date)
        {
            // Dates are handed over as yyyy-MM-dd strings, as the helper parses them.
            return new PublicHolidayInfo { Name = name, AtDate = date.ToString("yyyy-MM-dd") };
        }

        [Fact]
        public void PublicHolidays_SortsAndFlagsHolidaysAroundToday()
        {
            var today = DateTime.Today;
            var helper = new PublicHolidayHelper
            {
                PublicHolidays = new List<PublicHolidayInfo>
                {
                    Holiday("Next1", today.AddDays(10)), Holiday("First", new DateTime(2024, 1, 1)),
                    Holiday("Later", today.AddDays(40)), Holiday("Past", today.AddDays(-3)), Holiday("Next2", today.AddDays(10))
                }
            };

            var days = helper.PublicHolidays.Where(h => !h.SeparateItem).ToDictionary(h => h.Name);
            // Holidays are sorted by date, and the two on the same day keep their input order.
            Assert.Equal(new[] { "First", "Past", "Next1", "Next2", "Later" }, days.Keys);
            Assert.Equal(2, helper.NearestUpcomingEventIndex);
            Assert.True(days["Past"].IsPassed && !days["Past"].IsClosestEvent);
            // Every holiday on the nearest upcoming date is flagged as closest, not only the first
            // of them.
            Assert.True(days["Next1"].IsClosestEvent && days["Next2"].IsClosestEvent && !days["Next1"].IsPassed);
            Assert.False(days["Later"].IsClosestEvent);
            // DayCounter is the distance in days without a sign, so a holiday three days past
            // shows "3".
            Assert.Equal("3", days["Past"].DayCounter);
            Assert.Equal("10", days["Next1"].DayCounter);
            // The formatted date is upper case: weekday, day with its ordinal suffix, month and
            // year.
            Assert.Equal("MONDAY 1ST JANUARY 2024", days["First"].FormattedDate);
        }

        [Fact]
        public void PublicHolidays_AllPastLeavesNoNearestEvent()
        {
            var helper = new PublicHolidayHelper { PublicHolidays = new List<PublicHolidayInfo> { Holiday("Past", DateTime.Today.AddDays(-1)) } };

            // When every holiday has passed, there is no nearest index (-1) and no holiday is
            // flagged.
            Assert.Equal(-1, helper.NearestUpcomingEventIndex);
            Assert.False(helper.PublicHolidays.Single().IsClosestEvent);
        }

        // Offsets are years from this year; "Y+n" in the expectation is this year plus n.
        [Theory]
        [InlineData(new[] { -1, 0, 1, 2 }, "LAST YEAR,NEXT YEAR,Y+2")]
        [InlineData(new[] { -4, -2, 0 }, "Y-4,Y-2")]
        public void PublicHolidays_AddsAHeaderAtEachYearChange(int[] yearOffsets, string expected)
        {
            // Last year's header reads "LAST YEAR" and next year's "NEXT YEAR", other years show
            // the number, and the current year gets no header.
            var year = DateTime.Today.Year;
            var helper = new PublicHolidayHelper { PublicHolidays = yearOffsets.Select(o => Holiday("h", new DateTime(year + o, 1, 1))).ToList() };

            var headers = helper.PublicHolidays.Where(h => h.SeparateItem).Select(h => h.FormattedDate);
            // "Y+2" turns into this year plus 2 and "Y-4" into this year minus 4, because
            // int.Parse accepts the sign.
            var expectedHeaders = expected.Split(',').Select(t => t.StartsWith("Y") ? (year + int.Parse(t.Substring(1))).ToString() : t);
            Assert.Equal(expectedHeaders, headers);
        }

        [Theory]
        [InlineData(2, "nd")]
        [InlineData(23, "rd")]
        [InlineData(11, "th")]
        public void GetDaySuffix_GivesOrdinalSuffix(int day, string suffix)
        {
            // 11 takes "th" even though it ends in 1, while 2 and 23 take "nd" and "rd".
            Assert.Equal(suffix, day.GetDaySuffix(true));
        }
    }
}
