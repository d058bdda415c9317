using System;
using System.Collections.Generic;
using System.Linq;
using DalroLio.Core.BusinessLayer.Model;
using DalroLio.Core.BusinessLayer.Model.Summary;

namespace DalroLio.Core.BusinessLayer
{

    /// <summary>
    /// Builds the holiday list shown to the user. The list is sorted by date, every holiday is
    /// flagged as past, nearest, this year or a future year, and a header row is added whenever the
    /// year changes.
    /// </summary>
    public class PublicHolidayHelper
    {
        private const string HolidayDateFormat = "dddd d{0} MMMM yyyy";

        IList<PublicHolidayInfo> _publicHolidays;

        /// <summary>
        /// LIST OF PUBLIC HOLIDAYS ORDERED BY DATE
        /// </summary>
        public IList<PublicHolidayInfo> PublicHolidays
        {
            get
            {
                return _publicHolidays;
            }
            set
            {
                // The value passed in is never kept. A new list is built and the original items
                // are changed in place.
                SetupList(value);
            }
        }

        public int NearestUpcomingEventIndex { get; set; }

        public PublicHolidayHelper()
        {

        }

        private void SetupList(IList<PublicHolidayInfo> publicHolidays)
        {
            // -1 stays when every holiday is in the past. The index points to the first holiday
            // today or later, and it is an index into the sorted input, not into PublicHolidays,
            // which also holds headers.
            NearestUpcomingEventIndex = -1;
            _publicHolidays = new List<PublicHolidayInfo>();
            // A null value throws here. An empty list leaves PublicHolidays empty.
            if (publicHolidays.Count == 0)
            {
                return;
            }
            List<PublicHolidayInfo> sortList = publicHolidays.OrderBy(x => x.AtDate).ToList();

            var currentIndex = 0;

            // The year of the earliest holiday starts the count, so no header is added before the
            // first group.
            var prevYear = Convert.ToDateTime(sortList[0].AtDate).Year;

            var currentYear = DateTime.Today.Year;

            var today = DateTime.Today;

            foreach (var publicHoliday in sortList)
            {
                publicHoliday.Date = Convert.ToDateTime(publicHoliday.AtDate);

                if (publicHoliday.Date < today)
                {
                    publicHoliday.IsPassed = true;
                }
                else
                {
                    if (NearestUpcomingEventIndex == -1)
                    {
                        NearestUpcomingEventIndex = currentIndex;

                        publicHoliday.IsClosestEvent = true;
                    }
                    else
                    {
                        // Every holiday on the same date as the nearest one is also marked
                        // closest.
                        if (sortList[NearestUpcomingEventIndex].Date.Date == publicHoliday.Date.Date)
                        {
                            publicHoliday.IsClosestEvent = true;
                        }
                    }
                }
                currentIndex = currentIndex + 1;

                if (publicHoliday.Date.Year == currentYear)
                {
                    publicHoliday.IsInCurrentYear = true;
                }
                else if (publicHoliday.Date.Year > currentYear)
                {
                    publicHoliday.IsInFutureYear = true;
                }

                // create group header item
                if (prevYear != publicHoliday.Date.Year)
                {
                    var strHeader = string.Empty;
                    // Headers for years more than one away from the current year show the number of
                    // the year on the far side from the current year. Example in 2024: the change
                    // from 2019 to 2022 shows "2019", and the change from 2025 to 2026 shows "2026".
                    if (prevYear < currentYear - 1)
                    {
                        strHeader = prevYear.ToString();
                    }
                    else if (publicHoliday.Date.Year > currentYear + 1)
                    {
                        strHeader = publicHoliday.Date.Year.ToString();
                    }
                    else if (prevYear == currentYear - 1)
                    {
                        strHeader = "LAST YEAR";
                    }
                    else
                    {
                        strHeader = "NEXT YEAR";
                    }
                    prevYear = publicHoliday.Date.Year;
                    _publicHolidays.Add(new PublicHolidayInfo
                    {
                        SeparateItem = true,
                        FormattedDate = strHeader
                    });
                }

                // The number of days either way from today, without a sign, e.g. both 3 days ago
                // and 3 days ahead show "3".
                publicHoliday.DayCounter = Math.Abs((publicHoliday.Date - DateTime.Today).Days).ToString();

                // For example, 1 Jan 2024 shows as "MONDAY 1ST JANUARY 2024".
                publicHoliday.FormattedDate = string.Format(publicHoliday.Date.ToString(HolidayDateFormat), publicHoliday.Date.Day.GetDaySuffix()).ToUpper();

                _publicHolidays.Add(publicHoliday);
            }
        }
    }
}
