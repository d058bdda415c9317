/*
 * Serializable timesheet grid for reportees, made of column Headers and one Row per employee. Each
 * Row carries the employee and company codes, cost box, status, standard hours, comments and
 * unsubmitted daily values, plus leave and Pgcp cells that each point back to a Header.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    [Serializable]
    public class ReporteeTimesheet
    {
        public IList<Header> Headers { get; set; }

        public IList<Row> Rows { get; set; }
    }

    /// <summary>
    /// Describes one column by its name and type, with flags for hidden, inactive or deleted,
    /// ordinary hours, blank handling and exclusion from days paid.
    /// </summary>
    public class Header
    {
        public bool ExcludeAsDaysPaidForEssDailyTimesheet { get; set; }
        
        public bool InactiveOrDeleted { get; set; }
        
        public bool IsHidden { get; set; }

        public bool IsOnlineDefault { get; set; }

        public bool IsOrdinaryHours { get; set; }

        public bool IsTimesheetBlankable { get; set; }
        
        public string Name { get; set; }
        
        public string Type { get; set; }
        
        public bool ZeroOnBlank { get; set; }
    }

    public class Row
    {
        public string Comments { get; set; }

        public string CompanyCode { get; set; }

        public string CostBox { get; set; }

        public bool InactiveCostBox { get; set; }

        public string EmployeeCode { get; set; }

        public int EmployeeId { get; set; }

        public Leaveinfo LeaveInfo { get; set; }

        public string Name { get; set; }

        public string PaySetup { get; set; }

        public Pgcpinfo PgcpInfo { get; set; }

        /// <summary>
        /// Status is a raw int; nothing here maps it to a named value.
        /// </summary>
        public int Status { get; set; }

        public float StandardHours { get; set; }

        public bool DeniedTimesheetAccess { get; set; }

        public IList<DailyTimesheetInfo> UnsubmittedTimesheetValues { get; set; }

        /// <summary>
        /// ManagerName and ProxyName are typed object, so their runtime type depends on what the
        /// deserializer produces.
        /// </summary>
        public object ManagerName { get; set; }

        public object ProxyName { get; set; }
    }

    /// <summary>
    /// Cells and DisplayCosting are typed object, so their content type depends on the data
    /// deserialized.
    /// </summary>
    public class Costboxinfo
    {
        public object[] CostBoxCells { get; set; }
        
        public object DisplayCosting { get; set; }
    }

    public class Leaveinfo
    {
        public IList<Leavecell> LeaveCells { get; set; }
    }

    /// <summary>
    /// Leavecell serves both leave and Pgcp cells; each holds its cell text, its date as a string
    /// and the column Header it belongs to.
    /// </summary>
    public class Leavecell
    {
        public string Data { get; set; }
        public string Date { get; set; }
        public Header Header { get; set; }
    }

    public class Pgcpinfo
    {
        public IList<Leavecell> PGCPCells { get; set; }
    }
}
