/*
 * Serializable annual leave balance and entitlement in a unit, plus the balance in an alternative
 * unit for display.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.Summary
{
    [Serializable]
    public class AnnualLeaveInfo
    {
        public decimal Balance { get; set; }

        public DateTime EffectiveDate { get; set; }
        
        public decimal Entitlement { get; set; }

        public string Unit { get; set; }

        public decimal BalanceInAlternativeUnit { get; set; }

        public string AlternativeUnit { get; set; }

        /// <summary>
        /// Gives text like "(1,234.50 Days)" under an English culture only when Unit is exactly
        /// "Weeks", the alternative balance is non-zero and AlternativeUnit is non-empty; otherwise
        /// it gives an empty string. A null Unit throws.
        /// </summary>
        public string GetBalanceInAlternativeUnitText()
        {
            if (Unit.Equals("Weeks") && BalanceInAlternativeUnit != decimal.Zero && !AlternativeUnit.Equals(string.Empty))
            {
                return string.Format("({0} {1})", BalanceInAlternativeUnit.ToString("#,##0.00"), AlternativeUnit);
            }

            return string.Empty;
        }
    }
}
