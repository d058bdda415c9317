/*
 * Walks a costing tree depth first and collects its active leaf cost boxes into a flat list.
 */
using System.Collections.Generic;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;

namespace DalroLio.Core.BusinessLayer.Helper
{
    public static class CostingHelper
    {
        /// <summary>
        /// Returns true when the subtree holds at least one active leaf cost box. Nodes with
        /// children are only descended into, never added, and childless nodes that are not leaf
        /// cost boxes are dropped. Matches are appended to filteredList in tree order, so pass an
        /// empty list to get only this tree's leaves.
        /// </summary>
        public static bool FlattenAndFilterInactive(IList<ChildrenModel> listChildrenModel,
            ref IList<ChildrenModel> filteredList)
        {
            var anyActive = false;
            foreach (var childrenModel in listChildrenModel)
            {
                if (childrenModel.Children != null && childrenModel.Children.Count > 0)
                {
                    if (FlattenAndFilterInactive(childrenModel.Children, ref filteredList))
                        anyActive = true;
                }
                else
                {
                    if (childrenModel.IsLeafCostBox)
                    {
                        anyActive = anyActive || !childrenModel.Inactive;
                        if (!childrenModel.Inactive)
                            filteredList.Add(childrenModel);
                    }
                }
            }

            return anyActive;
        }
    }
}
