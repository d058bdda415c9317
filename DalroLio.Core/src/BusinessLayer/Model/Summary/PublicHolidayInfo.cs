using Newtonsoft.Json;

using System;

namespace DalroLio.Core.BusinessLayer.Model.Summary
{
    /// <summary>
    /// Only AtDate, Name and the three flags come from JSON. Everything marked JsonIgnore is worked
    /// out after loading.
    /// </summary>
    [Serializable]
    public class PublicHolidayInfo
    {
        public string AtDate { get; set; }

        public string Name { get; set; }

        public bool Transferred { get; set; }

        public bool Custom { get; set; }

        public bool Regional { get; set; }

        [JsonIgnore]
        public bool IsPassed { get; set; }

        [JsonIgnore]
        public bool IsInCurrentYear { get; set; }

        [JsonIgnore]
        public bool IsClosestEvent { get; set; }

        [JsonIgnore]
        public bool IsInFutureYear { get; set; }

        [JsonIgnore]
        public string DayCounter { get; set; }

        /// <summary>
        /// Date is separate from the AtDate string and is not parsed from it in this class.
        /// </summary>
        [JsonIgnore]
        public DateTime Date { get; set; }

        [JsonIgnore]
        public string FormattedDate { get; set; }

        /// <summary>
        /// Separate item is used to indicate whether an item (in this case a public holiday)
        /// should be rendered as a un-related.
        /// </summary>
        [JsonIgnore]
        public bool SeparateItem { get; set; }
    }
}
