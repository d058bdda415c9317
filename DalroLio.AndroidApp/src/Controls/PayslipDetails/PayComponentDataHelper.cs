/*
 * Groups a flat list of payslip lines by category and serves them by group and child position for
 * an expandable list. The constructor makes a single pass over the input and builds three lookups
 * that every other method shares: the lines for each category, the summed amount for each
 * category, and a map from group position to category. Group positions follow the order in which
 * categories first appear. For example, lines in categories A, B, A give group 0 = A with two
 * lines and group 1 = B with one line. For a group position that was never assigned, each accessor
 * returns null, 0 or an empty string instead of throwing.
 */
using DalroLio.Core.BusinessLayer.Helper;
using DalroLio.Core.BusinessLayer.Model.Payslip;
using System.Collections.Generic;

namespace DalroLio.AndroidApp.Controls.PayslipDetails
{
    public class PayComponentDataHelper
    {
        /// <summary>
        /// Holds the lines for each category, kept in input order within that category.
        /// </summary>
        private readonly Dictionary<ComponentCategoryGroup, List<PayslipLine>> _dictionary;

        /// <summary>
        /// Running sum of ComponentAmount for each category.
        /// </summary>
        private readonly Dictionary<ComponentCategoryGroup, decimal> _groupTotal;

        /// <summary>
        /// Maps a group position (0, 1, 2, ...) to the category first seen at that position. The
        /// other two dictionaries are reached by position only through this map.
        /// </summary>
        private readonly Dictionary<int, ComponentCategoryGroup> _groupDictionary;

        public PayComponentDataHelper(IList<PayslipLine> newList)
        {
            _dictionary = new Dictionary<ComponentCategoryGroup, System.Collections.Generic.List<PayslipLine>>();
            _groupTotal = new Dictionary<ComponentCategoryGroup, decimal>();
            _groupDictionary = new Dictionary<int, ComponentCategoryGroup>();

            int count = 0;
            foreach (var data in newList)
            {
                if (!_dictionary.ContainsKey(data.Category))
                {
                    _dictionary[data.Category] = new List<PayslipLine>();
                    // A position is handed out only the first time a category is seen, so
                    // positions run without gaps from 0 and there is one for each key in
                    // _dictionary.
                    _groupDictionary[count] = data.Category;
                    count++;
                }
                _dictionary[data.Category].Add(data);
                if (!_groupTotal.ContainsKey(data.Category))
                {
                    // Seeding the total with 0 lets the addition below also work for the first
                    // line of a category.
                    _groupTotal[data.Category] = 0;
                }
                _groupTotal[data.Category] = _groupTotal[data.Category] + data.ComponentAmount;
            }
        }

        /// <summary>
        /// Equals the number of distinct categories, which is also the highest assigned position
        /// plus one. It is 0 for an empty input list.
        /// </summary>
        public int GetGroupCount()
        {
            return _dictionary.Keys.Count;
        }

        public PayslipLine GetChild(int groupPosition, int childPosition)
        {
            if (_groupDictionary.ContainsKey(groupPosition))
            {
                var type = _groupDictionary[groupPosition];
                // A child index past the end of the group's list returns null instead of throwing.
                if (_dictionary[type].Count > childPosition)
                {
                    return _dictionary[type][childPosition];
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        public int GetChildrenCount(int groupPosition)
        {
            if (_groupDictionary.ContainsKey(groupPosition))
            {
                var type = _groupDictionary[groupPosition];
                var list = _dictionary[type];
                return list.Count;
            }
            else
            {
                return 0;
            }
        }

        public string GetGroupText(int groupPosition)
        {
            if (_groupDictionary.ContainsKey(groupPosition))
            {
                var type = _groupDictionary[groupPosition];
                return type.Name;
            }
            else
            {
                return string.Empty;
            }
        }

        public decimal GetGroupTotal(int groupPosition)
        {
            if (_groupDictionary.ContainsKey(groupPosition))
            {
                var type = _groupDictionary[groupPosition];
                return _groupTotal[type];
            }
            else
            {
                return 0;
            }
        }
    }
}
