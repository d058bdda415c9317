/*
 * Serializable job cost box within a level hierarchy; ParentId links it to a box on the level
 * above and may be null.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.SmartTimesheet
{
    [Serializable]
    public class JobCostBox
    {
        public string Code { get; set; }
        
        public int CostBoxLevel { get; set; }

        public int Id { get; set; }

        public string Name { get; set; }

        public int? ParentId { get; set; }

    }
}
