/*
 * Holds a leave balance with its unit and an effective date kept as text.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.LeaveBalance
{
	[Serializable]
	public class AccruedLeave
	{
		public string EffectiveDate { get; set; }
		public decimal LeaveBalance { get; set; }
		public string Unit { get; set; }
	}
}
