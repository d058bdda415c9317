/*
 * Holds per-user feature flags for leave, timesheets, personal details, document capture and
 * reportee details, plus the form template ids for personal and payroll details.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.Navigation
{
	[Serializable]
	public class DalroLioAccessInfo
	{
		public bool HasApproveLeave { get; set; }
		public bool HasMyLeave { get; set; }
		public int PersonalDetailsFormTemplateId { get; set; }
		public bool HasAccessToDocumentCapture { get; set; }
		public bool HasAccessToViewReporteePersonalDetails { get; set; }
		public int PayrollDetailsFormTemplatedId { get; set; }
		public bool HasAccessToNewTimesheets { get; set; }
		public bool HasApproveTimesheet { get; set; }
		public bool HasMyTimesheet { get; set; }
		public bool EnableLeaveHoursIfNoWorkPattern { get; set; }
		public bool HasAccessToPersonalDetails { get; set; }
	}
}
