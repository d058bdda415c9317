/*
 * Holds the fields of one leave request, including payment status and the projected and future
 * balances. It derives display text and a projected remaining balance from them.
 */
using System;
using DalroLio.Core.BusinessLayer.Model.LeaveBalance;

namespace DalroLio.Core.BusinessLayer.Model.LeaveRequest
{
	[Serializable]
	public class LeaveRequestInfo
	{
		public decimal AmountTaken {get;set;}
		public string Comment {get;set;}
		public int DocumentId { get; set; }
		public DateTime EndDate {get;set;}
		public decimal FutureLeaveBalance {get;set;}
		public string FutureLeaveBalanceAsAtDate {get;set;}
		public bool HasLeaveDocument { get; set; }
		public bool HasProjectedLeaveBalance {get;set;}
		public bool HasRemovedDocument { get; set; }
		public int Id {get;set;}
		public bool IsProxyRequest {get;set;}
		public decimal LeaveDays {get;set;}
		public LeaveReason LeaveReason { get; set; }
		public LeaveTypeSummary LeaveTypeSummary {get;set;}
		public string PaymentStatus {get;set;}
		public decimal ProjectedLeaveBalance {get;set;}
		public DateTime StartDate {get;set;}
		public string Status {get;set;}
		public string Unit {get;set;}

		public string GetBalanceDisplayText()
		{
			return this.LeaveTypeSummary.GetBalanceDisplayText();
		}

		/// <summary>
		/// Formats with comma grouping and two decimals, so 1234.5 in Hours gives "1,234.50 Hours".
		/// </summary>
		public string GetProjectedBalanceDisplayText()
		{
			return string.Format("{0} {1}", this.ProjectedLeaveBalance.ToString("#,##0.00"), this.Unit);
		}

		/// <summary>
		/// When Unit is Days and LeaveDays differs from AmountTaken, it subtracts LeaveDays: a
		/// balance of 10 with LeaveDays 3 and AmountTaken 22.5 gives 7. Any other unit, or equal
		/// values, subtracts AmountTaken instead. A null Unit throws.
		/// </summary>
		public decimal GetProjectedBalanceReducedByLeaveTaken()
		{
			if (this.Unit.Equals("Days") && this.LeaveDays != this.AmountTaken)
			{
				return this.ProjectedLeaveBalance - this.LeaveDays;
			}
			return this.ProjectedLeaveBalance - this.AmountTaken;
		}
	}
}
