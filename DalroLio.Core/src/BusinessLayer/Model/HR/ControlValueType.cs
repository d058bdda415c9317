/*
 * Names the kinds of value a form control can hold, as display strings such as "Text" or "Bank
 * Account Number". Hyperlink has the same string here and in ControlUIType, so a bare value can't
 * show which set it came from.
 */
namespace DalroLio.Core.BusinessLayer.Model.HR
{
    public static class ControlValueType
    {
        public const string TextType = "Text";
        public const string EmailType = "Email";
        public const string DateType = "Date";
        public const string TimeType = "Time";
        public const string ListType = "List";
        public const string BooleanType = "Boolean";
        public const string HyperlinkType = "Hyperlink";
        public const string IntegerType = "Integer";
        public const string DecimalType = "Decimal";
        public const string MoneyType = "Money";
        public const string PercentageType = "Percentage";
        public const string IRDNumberType = "IRD Number";
        public const string BankAccountNumberType = "Bank Account Number";
        /// <summary>
        /// The five decimal places exist only in the label, and nothing here enforces that
        /// precision.
        /// </summary>
        public const string Rate5dpType = "Rate (5dp)";
        public const string TFNNumberType = "TFN Number";
        public const string ABNNumberType = "ABN Number";
    }
}
