/*
 * Builds the text for warnings about unavailable items and cuts costing names down to their last
 * level.
 */
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Helper
{
    public static class MessageHelper
    {
        /// <summary>
        /// Each entry becomes its key, " - ", then its set joined by commas, and the entries are
        /// also joined by commas in the dictionary's enumeration order. So {A: {x}, B: {y}} gives
        /// "A - x, B - y", and an empty dictionary gives an empty string.
        /// </summary>
        public static string CreateInactiveWarningMessage(Dictionary<string, HashSet<string>> strings)
        {
            IList<string> _strings = new List<string>();
            foreach (var k in strings)
                _strings.Add(k.Key + " - " + string.Join(", ", k.Value));
            return string.Join(", ", _strings);
        }

        /// <summary>
        /// Cuts at the last occurrence of the delimiter and trims, so "A -&gt; B -&gt; C" with
        /// "-&gt;" gives "C" and true. Without the delimiter, shortName is null and the result is
        /// false.
        /// </summary>
        public static bool GetCostingLeafName(string longName, string delimiter, out string shortName)
        {
            var parentSeparatorIndex = longName.LastIndexOf(delimiter);
            if (parentSeparatorIndex != -1)
            {
                shortName = longName.Substring(parentSeparatorIndex + delimiter.Length).Trim();
                return true;
            }

            shortName = null;
            return false;
        }
    }
}
