/*
 * Serializable level of job cost boxes plus the id of the selected box; JobCostBoxHelper sets that
 * id to -1 to clear the choice.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.SmartTimesheet
{
    [Serializable]
    public class JobCostBoxLevel
    {
        public int Id { get; set; }

        public IList<JobCostBox> JobCostBoxes { get; set; }

        public string Name { get; set; }

        public int? SelectedJobCostBoxId { get; set; }
    }
}
