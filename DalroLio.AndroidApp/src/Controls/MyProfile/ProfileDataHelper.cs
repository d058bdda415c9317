/*
 * Turns a flat list of form controls into groups and children for a two-level list. Only entries
 * of type Group with a non-null Controls list are kept. Each kept group gets the next position in
 * order, and its children are stored under its Name. Lookups go from position to group to the
 * child list by name, and unknown positions give null, zero or an empty string instead of
 * throwing.
 */
using DalroLio.Core.BusinessLayer.Model.PersonalDetails;
using System.Collections.Generic;

namespace DalroLio.AndroidApp.Controls.MyProfile
{
    // Process a single list of control and build a dictionary of parent - children
    public class ProfileDataHelper
    {
        /// <summary>
        /// Children by group name; groups with the same Name append into one shared list.
        /// </summary>
        private readonly IDictionary<string, List<FormControlViewModel>> _dictionary;
        /// <summary>
        /// Maps group position, counted only over kept groups, to the group control.
        /// </summary>
        private readonly IDictionary<int, FormControlViewModel> _groupDictionary;

        public ProfileDataHelper(IList<FormControlViewModel> newList)
        {
            _dictionary = new Dictionary<string, List<FormControlViewModel>>();
            _groupDictionary = new Dictionary<int, FormControlViewModel>();
            var groupCount = 0;

            foreach (var controller in newList)
            {
                if (controller.Type.Equals(FormControlViewModel.ControlType.Group) && controller.Controls is not null)
                {
                    if (!_dictionary.ContainsKey(controller.Name))
                    {
                        _dictionary[controller.Name] = new List<FormControlViewModel>();
                    }

                    foreach (var child in controller.Controls)
                        _dictionary[controller.Name].Add(child);

                    _groupDictionary[groupCount] = controller;
                    groupCount++;
                }
            }
        }

        public int GetGroupCount()
        {
            // Counts distinct group names, so it equals the number of positions only when every
            // kept group has its own Name.
            return _dictionary.Keys.Count;
        }

        public FormControlViewModel GetChild(int groupPosition, int childPosition)
        {
            if (_groupDictionary.ContainsKey(groupPosition))
            {
                var group = _groupDictionary[groupPosition];
                var children = _dictionary[group.Name];

                if (children.Count > childPosition)
                {
                    return children[childPosition];
                }
            }

            // Returned for unknown group positions and for child positions past the end of the
            // child list.
            return null;
        }

        public int GetChildrenCount(int groupPosition)
        {
            if (_groupDictionary.ContainsKey(groupPosition))
            {
                var group = _groupDictionary[groupPosition];
                var children = _dictionary[group.Name];

                return children.Count;
            }

            // Unknown group positions count as having no children.
            return 0;
        }

        public string GetGroupText(int position)
        {
            if (_groupDictionary.ContainsKey(position))
            {
                var group = _groupDictionary[position];
                return group.Name;
            }

            return string.Empty;
        }
    }
}
