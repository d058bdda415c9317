/*
 * Serializable superannuation fund name, guaranteed percentage, member number and plan number, all
 * held as strings.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.PayrollSetup
{
	[Serializable]
	public class SuperannuationDetailsModel
	{
		public string FundName { get; set; }

		public string GuaranteedPercentage { get; set; }

		public string MemberNumber { get; set; }

		public string PlanNumber { get; set; }
	}
}
