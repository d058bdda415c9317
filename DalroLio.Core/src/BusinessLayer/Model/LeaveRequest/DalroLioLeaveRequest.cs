/*
 * Models a leave request as the app edits it, combining the request fields with employee details
 * and local-only attachment and projection state. Create builds one from a LeaveRequestInfo plus
 * employee data, ConvertToLeaveRequestInfo goes back the other way, Copy duplicates one, and
 * NewLeaveRequest starts an unsaved one. Every conversion assigns references, so the leave type
 * summary and reason objects are shared rather than cloned.
 */
using System;
using System.ComponentModel.DataAnnotations;
using DalroLio.Core.BusinessLayer.Constants;
using DalroLio.Core.BusinessLayer.Model.LeaveBalance;
using DalroLio.Core.BusinessLayer.Model.Summary;
using Newtonsoft.Json;
using System.IO;

namespace DalroLio.Core.BusinessLayer.Model.LeaveRequest
{
	[Serializable]
	public class DalroLioLeaveRequest
	{
		public decimal AmountTaken { get; set; }
		public string Comment { get; set; }
		public int EmployeeId { get; set; }
		public string EmployeeName { get; set; }
		public DateTime EndDate { get; set; }
		public int Id { get; set; }
		public decimal LeaveDays { get; set; }
		public LeaveReason LeaveReason { get; set; }
		public LeaveTypeSummary LeaveTypeSummary { get; set; }
		public DateTime StartDate { get; set; }
		public string Status { get; set; }
		public string Unit { get; set; }
		public bool HasRemovedDocument { get; set; }
		public bool HasLeaveDocument { get; set; }
		public int DocumentId { get; set; }
		/// <summary>
		/// Json.NET skips the four members marked JsonIgnore, so the attachment file, its error
		/// text and the projected balance never appear in serialized JSON.
		/// </summary>
		[JsonIgnore]
		public FileInfo AttachmentFileInfo { get; set; }
		[JsonIgnore]
		public string AttachmentErrorMessage { get; set; }
		[JsonIgnore]
		public decimal ProjectedLeaveBalance { get; set; }
		[JsonIgnore]
		public bool HasProjectedLeaveBalance {get; set; }

		/// <summary>
		/// Leaves out EmployeeId, EmployeeName, the attachment members and the projected balance. A
		/// round trip back through Create therefore brings the projection back only if the info
		/// already carries it.
		/// </summary>
		public LeaveRequestInfo ConvertToLeaveRequestInfo()
		{
			return new LeaveRequestInfo() {
				Id = this.Id, 
				LeaveTypeSummary = this.LeaveTypeSummary, 
				StartDate = this.StartDate, 
				EndDate = this.EndDate, 
				AmountTaken = this.AmountTaken, 
				LeaveDays = this.LeaveDays, 
				Comment = this.Comment, 
				Status = this.Status, 
				Unit = this.Unit, 
				LeaveReason = this.LeaveReason, 
                HasLeaveDocument = this.HasLeaveDocument, 
                HasRemovedDocument = this.HasRemovedDocument, 
                DocumentId = this.DocumentId
			};
		}

		/// <summary>
		/// Makes a shallow copy that keeps the employee fields but leaves AttachmentFileInfo,
		/// AttachmentErrorMessage and both projected balance members at their defaults.
		/// </summary>
		public DalroLioLeaveRequest Copy()
		{
			return new DalroLioLeaveRequest()
            {
				Id = this.Id,
				LeaveTypeSummary = this.LeaveTypeSummary,
				StartDate = this.StartDate,
				EndDate = this.EndDate,
				AmountTaken = this.AmountTaken,
				LeaveDays = this.LeaveDays,
				Comment = this.Comment,
				Status = this.Status,
				Unit = this.Unit,
				LeaveReason = this.LeaveReason,
                HasLeaveDocument = this.HasLeaveDocument,
                HasRemovedDocument = this.HasRemovedDocument,
                DocumentId = this.DocumentId,
				EmployeeId = this.EmployeeId,
				EmployeeName = this.EmployeeName
			};
		}

		/// <summary>
		/// Delegates to the leave type summary, so it throws while LeaveTypeSummary is null, as it
		/// is after NewLeaveRequest() is called with no argument.
		/// </summary>
		public string GetBalanceDisplayText()
		{
			return this.LeaveTypeSummary.GetBalanceDisplayText();
		}

		/// <summary>
		/// Reads only EmployeeName and EmployeeId from leaveRequestData; every other field,
		/// including the projected balance, comes from leaveRequestInfo.
		/// </summary>
		public static DalroLioLeaveRequest Create(LeaveRequestInfo leaveRequestInfo, LeaveRequestData leaveRequestData)
		{
			return new DalroLioLeaveRequest
			{
				Id = leaveRequestInfo.Id,					
				LeaveTypeSummary = leaveRequestInfo.LeaveTypeSummary,
				StartDate = leaveRequestInfo.StartDate,
				EndDate = leaveRequestInfo.EndDate,
				AmountTaken = leaveRequestInfo.AmountTaken,
				LeaveDays = leaveRequestInfo.LeaveDays,
				Comment = leaveRequestInfo.Comment,
				Status = leaveRequestInfo.Status,
				Unit = leaveRequestInfo.Unit,
				LeaveReason = leaveRequestInfo.LeaveReason,
                HasLeaveDocument = leaveRequestInfo.HasLeaveDocument,
                HasRemovedDocument = leaveRequestInfo.HasRemovedDocument,
                DocumentId = leaveRequestInfo.DocumentId,
				EmployeeName = leaveRequestData.EmployeeName,
				EmployeeId = leaveRequestData.EmployeeId,
				ProjectedLeaveBalance = leaveRequestInfo.ProjectedLeaveBalance,
				HasProjectedLeaveBalance = leaveRequestInfo.HasProjectedLeaveBalance
			};
		}

		/// <summary>
		/// Id zero marks the request as unsaved. Both dates start at today, Status is the name of
		/// the Pending enum value, and the amounts stay zero.
		/// </summary>
		public static DalroLioLeaveRequest NewLeaveRequest(LeaveTypeSummary leaveType = null)
		{
			return new DalroLioLeaveRequest {
					Id = DalroLioConstants.NewLeaveRequestId, 					
					Comment = string.Empty,
					StartDate = DateTime.Today,
					EndDate = DateTime.Today,
					LeaveTypeSummary = leaveType,
					Status = LeaveStatus.Pending.ToString(),
				};
		}
	}
}
