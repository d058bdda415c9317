/*
 * Summarises one leave type's balance, entitlement and units; ToString returns the name, so
 * pickers can list it directly.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.LeaveBalance
{
	[Serializable]
	public class LeaveTypeSummary
	{
		public decimal Balance {get;set;}
		public decimal Entitlement {get;set;}
		public bool IsDefault {get;set;}
		public int LeaveTypeId {get;set;}
		public string Name {get;set;}
		public bool ShowBalance {get;set;}
		public string Unit {get;set;}
		public decimal BalanceInAlternativeUnit {get;set;}
		public string AlternativeUnit {get;set;}
		public decimal AnnualLeaveTimePerWeek {get;set;}

		/// <summary>
		/// The alternative-unit part appears only when Unit is exactly "Weeks", the alternative
		/// balance is non-zero and AlternativeUnit is non-empty. Otherwise, for example, 1234.5 in
		/// Days gives "1,234.50 Days " with a trailing space. A null Unit throws.
		/// </summary>
		public string GetBalanceDisplayText(bool hasLineBreak = false)
		{
			var alternativeUnitString = string.Empty;
			if (this.Unit.Equals("Weeks") && this.BalanceInAlternativeUnit != 0M && !AlternativeUnit.Equals(string.Empty))
			{
				alternativeUnitString = string.Format("{0}({1} {2})", hasLineBreak ? "" : "\n", this.BalanceInAlternativeUnit.ToString("#,##0.00"), this.AlternativeUnit);
			}

			return string.Format("{0} {1} {2}", Balance.ToString("#,##0.00"), this.Unit, alternativeUnitString);
		}

		public override string ToString()
		{
			return this.Name;
		}
	}
}
