/*
 * One employee's leave requests, with the employee's id, code and name and a flag marking them as
 * a proxy reportee.
 */
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.Summary
{
    public class LeaveRequestData
    {
        public int EmployeeId { get; set; }

        public string EmployeeCode { get; set; }

        public string EmployeeName { get; set; }

        public bool IsProxyReportee { get; set; }

        public IList<LeaveRequestInfo> LeaveRequests { get; set; }


    }
}
