/*
 * Tree node: each item holds its own Children list plus codes, names, level, parent id and
 * inactive and leaf flags. ToString returns DisplayName, so anything that renders items through
 * ToString shows that name. Children is not created by the class and stays null until set.
 */
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    public class ChildrenModel
    {
        public IList<ChildrenModel> Children { get; set; }

        public string Code { get; set; }

        public string DisplayName { get; set; }

        public int Id { get; set; }

        public int LevelId { get; set; }

        public string LevelName { get; set; }

        public string Name { get; set; }

        public int ParentId { get; set; }

        public bool Inactive { get; set; }

        public bool IsLeafCostBox { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
