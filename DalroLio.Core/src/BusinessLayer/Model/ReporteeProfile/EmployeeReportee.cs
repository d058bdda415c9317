/*
 * Reportee shown by DisplayName and identified by PersonId; the constructor sets only those two,
 * so the dates stay DateTime.MinValue and Terminated stays false until set.
 */
using System;
namespace DalroLio.Core.BusinessLayer.Model.ReporteeProfile
{
    public class EmployeeReportee
    {
        public EmployeeReportee(string displayName, int personId)
        {
            this.DisplayName = displayName;
            this.PersonId = personId;
        }

        public string DisplayName { get; set; }

        public string Code { get; set; }

        public int PersonId { get; set; }

        public int EmployeeId { get; set; }

        public bool Terminated { get; set; }

        public DateTime TerminationDate { get; set; }

        public DateTime DateOfBirth { get; set; }

        /// <summary>
        /// Returns DisplayName, so list controls and string formatting show the person's name.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
