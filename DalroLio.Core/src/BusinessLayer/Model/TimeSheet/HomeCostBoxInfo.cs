/*
 * Serializable home cost box with an integer id and a display name.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    [Serializable]
    public class HomeCostBoxInfo
    {
        public string DisplayName { get; set; }

        public int Id { get; set; }
    }
}
