/*
 * Serializable daily timesheet payload with entries per day and pay component, leave for the same
 * days, stored value ids to delete, and sets of inactive pay components and costings.
 * DailyTimesheetInfo holds one entry, and its JsonIgnore members live only in memory, not in
 * Json.NET output.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    [Serializable]
    public class DailyTimesheet
    {
        /// <summary>
        /// These are public fields, not properties; Json.NET still reads and writes them, and they
        /// stay null unless set.
        /// </summary>
        public HashSet<string> InactivePayComponents;
        public HashSet<string> InactiveCostings;

        public IList<DailyTimesheetInfo> EmployeeDailyTimesheetValues { get; set; }

        public EmployeeTimesheetDeleteModel EmployeeTimesheetValueIdsToDelete { get; set; }

        public bool IsEditable { get; set; }

        public IList<Leave> Leave { get; set; }

        public bool IsSalaried { get; set; }

        /// <summary>
        /// Stores the given references as passed, while IsEditable and IsSalaried stay false and
        /// both HashSets stay null.
        /// </summary>
        public DailyTimesheet(IList<DailyTimesheetInfo> employeeDailyTimesheetValues, IList<Leave> leave, EmployeeTimesheetDeleteModel employeeTimesheetValueIdsToDelete)
        {
            EmployeeDailyTimesheetValues = employeeDailyTimesheetValues;
            Leave = leave;
            EmployeeTimesheetValueIdsToDelete = employeeTimesheetValueIdsToDelete;
        }

        /// <summary>
        /// The empty constructor lets a serializer build the object first and fill its members
        /// afterwards.
        /// </summary>
        public DailyTimesheet()
        {
        }
    }

    [Serializable]
    public class DailyTimesheetInfo
    {
        public string ApprovedBy { get; set; }

        public DateTime ApprovedDate { get; set; }

        public string Comments { get; set; }

        public DateTime Day { get; set; }

        public int EmployeeId { get; set; }

        public string HomeCostBoxId { get; set; }

        /// <summary>
        /// Id and the cost box and pay component ids are strings here, unlike the integer ids in
        /// EmployeeTimesheetDeleteModel.
        /// </summary>
        public string Id { get; set; }

        public string JobCostBoxId { get; set; }

        public string PayComponentId { get; set; }

        public string Status { get; set; }

        public bool SubmittedValueChanged { get; set; }

        public decimal Value { get; set; }

        public string PayComponentName { get; set; }

        public string CostingName { get; set; }

        public bool InactiveCosting { get; set; }

        public bool IsEditable { get; set; }

        public bool HasTimeEntry { get; set; }

        /// <summary>
        /// This member and the three after it are skipped whenever Json.NET writes or reads the
        /// entry.
        /// </summary>
        [JsonIgnore]
        public string HomeCostBoxDisplayName { get; set; }

        [JsonIgnore]
        public PayComponent PayComponentData { get; set; }

        [JsonIgnore]
        public bool CheckTypeTimesheet { get; set; }

        [JsonIgnore]
        public bool CheckHidden { get; set; }

        /// <summary>
        /// Sets only the day, value, pay component and check flag; every other member keeps its
        /// default.
        /// </summary>
        public DailyTimesheetInfo(DateTime day, decimal value, PayComponent payComponentData, bool checkTypeTimesheet)
        {
            Day = day;
            Value = value;
            PayComponentData = payComponentData;
            CheckTypeTimesheet = checkTypeTimesheet;
        }

        public DailyTimesheetInfo() { }
    }
}
