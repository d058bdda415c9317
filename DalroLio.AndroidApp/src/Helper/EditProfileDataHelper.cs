/*
 * Prepares a profile form for a two-level grouped list. The constructor removes every "Rich Text"
 * and "Hyperlink" control from the groups, recursing into nested groups, and it changes the
 * FormViewModel's own lists in place. It then numbers the top-level groups from 0 in list order.
 * Every lookup goes through that map, so a group position is one of these indices and a child
 * position indexes that group's Controls list.
 */
using System.Collections.Generic;
using System.Linq;
using DalroLio.Core.BusinessLayer.Model.HR;

namespace DalroLio.AndroidApp.Helper
{
    public class EditProfileDataHelper
    {
        private IList<ControlViewModel> _profileData;

        /// <summary>
        /// Keys run consecutively from 0 in form order.
        /// </summary>
        protected Dictionary<int, ControlViewModel> _groupSectionMap = new Dictionary<int, ControlViewModel>();

        public EditProfileDataHelper(FormViewModel newList)
        {
            _profileData = newList.Controls;
            foreach (var group in _profileData)
            {
                // Filtering runs before indexing, so child counts and child positions already
                // exclude the removed controls.
                RemoveControls(group);
            }
            var i = 0;
            foreach (var group in _profileData)
            {
                _groupSectionMap.Add(i, group);
                i++;
            }
        }
        private void RemoveControls(ControlViewModel groupControl)
        {
            if (groupControl.Controls == null || groupControl.Controls.Count == 0)
            {
                return;
            }

            for (int i = 0; i < groupControl.Controls.Count; i++)
            {
                var childControl = groupControl.Controls[i];
                if (childControl.ControlType == "Group")
                {
                    // Nested groups are kept; only their contents are filtered.
                    RemoveControls(childControl);
                }
                else if (childControl.ControlType == "Rich Text" || childControl.ControlType == "Hyperlink")
                {
                    // Stepping i back after RemoveAt stops the next item from being skipped. With
                    // [Rich Text, Hyperlink, Text], removing index 0 shifts Hyperlink to index 0,
                    // and i returns to 0 so Hyperlink is checked and removed too.
                    groupControl.Controls.RemoveAt(i);
                    i--;
                }
            }
        }
        public IList<ControlViewModel> GetAllGroup()
        {
            return _groupSectionMap.Select(x => x.Value).ToList();
        }
        public int GetGroupCount()
        {
            return _groupSectionMap.Keys.Count;
        }
        public ControlViewModel GetChild(int groupPosition, int childPosition)
        {
            if (_groupSectionMap.ContainsKey(groupPosition))
            {
                var controls = _groupSectionMap[groupPosition].Controls;
                if (controls.Count > childPosition)
                {
                    return controls[childPosition];
                }
            }
            // Returns null for an unknown group or a child index past the end of the list.
            return null;
        }

        public string GetGroupText(int groupPosition)
        {
            // Unlike GetChild, this throws KeyNotFoundException for an unknown position, as does
            // GetChildrenCount.
            return _groupSectionMap[groupPosition].Label;
        }
        public int GetChildrenCount(int groupPosition)
        {
            return _groupSectionMap[groupPosition].Controls.Count;
        }
        public int GetGroupOfChild(ControlViewModel item)
        {
            // Matches on the Label of direct children only and returns the first group that holds
            // that label. When nothing matches, FirstOrDefault yields 0, which looks the same as a
            // match in group 0.
            var grouIndex = _groupSectionMap.SelectMany(groupControl => groupControl.Value.Controls,
                                              (groupControl, childControl) => new { groupControl, childControl })
                                  .Where(group => group.childControl.Label == item.Label).Select(group => group.groupControl.Key)
                                  .FirstOrDefault();
            return grouIndex;
        }
    }
}
