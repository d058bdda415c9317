/*
 * Builds fixed number formats with two decimals, a dot as the decimal separator and commas
 * grouping digits in threes, whatever the device culture.
 */
using System.Globalization;

namespace DalroLio.Core.BusinessLayer.Helper
{
    public class FormatHelper
    {
        public const string LeaveRequestDateFormat = "dd MMM yyyy";

        /// <summary>
        /// Returns a new instance on each call, so a caller may change it freely. With the C
        /// specifier, -1234.5 renders as -$1,234.50, because negative pattern 1 puts the minus sign
        /// before the symbol.
        /// </summary>
        public static NumberFormatInfo GetMoneyFormat()
        {
            return new NumberFormatInfo
            {
                CurrencyDecimalDigits = 2,
                CurrencyDecimalSeparator = ".",
                CurrencyGroupSeparator = ",",
                CurrencyGroupSizes = new[] { 3 },
                CurrencySymbol = "$",
                CurrencyNegativePattern = 1
            };
        }

        /// <summary>
        /// Uses the same grouping as GetMoneyFormat but no symbol; with the N specifier, -1234.5
        /// renders as -1,234.50.
        /// </summary>
        public static NumberFormatInfo GetDecimalFormat()
        {
            return new NumberFormatInfo
            {
                NumberDecimalDigits = 2,
                NumberDecimalSeparator = ".",
                NumberGroupSeparator = ",",
                NumberGroupSizes = new[] { 3 },
                NumberNegativePattern = 1
            };
        }
    }
}
