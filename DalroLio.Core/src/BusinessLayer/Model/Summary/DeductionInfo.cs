/*
 * Deduction with a name, a float amount and a fractional percentage, plus two display formatters.
 */
using System;
namespace DalroLio.Core.BusinessLayer.Model.Summary
{
    public class DeductionInfo
    {
        public String Name;
        public float Amount;
        public float Percentage;

        /// <summary>
        /// Percentage is a fraction, so 0.25 gives "25%".
        /// </summary>
        public String ToPercentageString()
        {
            return Percentage * 100 + "%";
        }

        /// <summary>
        /// Rounds to whole units with thousands separators, so 1234.6 gives "$1,235"; 0 gives just
        /// "$" because # prints no digit for zero.
        /// </summary>
        public String DisplayAmountString()
        {
            return "$" + string.Format("{0:#,###}", Amount);
        }
    }
}
