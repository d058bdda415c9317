/*
 * Runs the string extension IsCorrectControlValue over a table of inputs, control types and
 * mandatory flags, and checks both the true or false it returns and the one message it passes to
 * the callback. The table covers the required-field rule, the 255-character limit, and the format
 * and precision rules for each named type.
 */
using DalroLio.Core.BusinessLayer;
using Xunit;

namespace DalroLio.Tests.Core
{
    public class ControlValueTests
    {
        /// <summary>
        /// The length limit applies even when the type is null, as one table case shows.
        /// </summary>
        private const string Max255 = "The maximum number of characters of this field is 255";

        // input, type, mandatory, valid, the one message reported (null when none)
        public static TheoryData<string, string, bool, bool, string> Cases => new TheoryData<string, string, bool, bool, string>
        {
            { "", "Email", true, false, "This field is required." },
            { "", "Email", false, true, null },
            { new string('a', 256), null, false, false, Max255 },
            { new string('a', 255), "Text", false, true, null },
            { "www.example.co.nz/page", "Hyperlink", false, true, null },
            { "no link", "Hyperlink", false, false, "Invalid URL format. Please include http:// or https://" },
            { "jo@example.co.nz", "email", false, true, null },
            { "jo@example.com;al@example.com", "Email", false, false, "This field should be an e-mail address or addresses in the format \"user@domain.topleveldomain\", separated by \";\"." },
            { "-2147483648", "Integer", false, true, null },
            { "2147483648", "Integer", false, false, "The value of this field should between -2,147,483,648 and 2,147,483,647" },
            { "12a", "Integer", false, false, "Must be an integer with characters 0 - 9" },
            { "-1.12345678", "Decimal", false, true, null },
            { "1.123456789", "Decimal", false, false, "The maximum length of this field is 8 decimal characters." },
            { "1,5", "Decimal", false, false, "Must be a decimal value and can have up to 8 decimal places." },
            { "-$1,234.50", "Money", false, true, null },
            { "1.234", "Money", false, false, "Must be a monetary value and can have up to 2 decimal places, $ is optional." },
            { "12.123456%", "Percentage", false, true, null },
            { "1.1234567", "Percentage", false, false, "The maximum length of this field is 6 decimal characters." },
            { "12x", "Percentage", false, false, "Must be a percentage value and can have up to 6 decimal places, % is optional." },
            { "12345678", "IRD Number", false, true, null },
            { "123-456789", "IRD Number", false, false, "IRD Number must be in the correct format. Enter in the format xxx-xxx-xxx (hyphens optional)." },
            { "12-3456-1234567-00", "Bank Account Number", false, true, null },
            { "123-4567-12345678-1234", "Bank Account Number", false, true, null },
            { "123 456 123456", "Bank Account Number", false, true, null },
            { "12-34561234567-00", "Bank Account Number", false, false, "Account numbers must be in the correct format. Enter in the format xx-xxxx-xxxxxxx-xxx (hyphens optional)." },
            { "$1.12345", "Rate (5dp)", false, true, null },
            { "1.123456", "Rate (5dp)", false, false, "The maximum number of characters of this field is 5 decimal characters." },
            { "1.2.3", "Rate (5dp)", false, false, "Must be a monetary value and can have up to 5 decimal places, $ is optional." },
            { "12-345-678", "TFN Number", false, true, null },
            { "1234-567", "TFN Number", false, false, "TFN Number must be in the correct format. Enter in the format xx-xxx-xxx or xxx-xxx-xxx (hyphens optional)." },
            { "12-345-678-901", "ABN Number", false, true, null },
            { "12-345678-901", "ABN Number", false, false, "ABN Number must be in the correct format. Enter in the format xx-xxx-xxx-xxx (hyphens optional)." },
            { "anything", "Boolean", false, true, null },
        };

        /// <summary>
        /// Worked boundaries from the table: "-2147483648" is int.MinValue and passes, while
        /// "2147483648" is one past int.MaxValue and gets the range message. Decimal allows 8
        /// places, so "-1.12345678" passes and "1.123456789" gets the length message. Money allows
        /// a leading minus, a "$" and thousands commas but only 2 places. Rate (5dp) allows 5
        /// places and Percentage allows 6. Bank accounts pass in the 2-4-7-2 and 3-4-8-4 groupings,
        /// with hyphens or spaces. An empty value fails only when it is mandatory.
        /// </summary>
        [Theory]
        [MemberData(nameof(Cases))]
        public void IsCorrectControlValue_ChecksValueByType(string input, string type, bool mandatory, bool valid, string message)
        {
            // Stays null when the callback is never called; each call overwrites it, so only the
            // last message reported is checked.
            string reported = null;

            Assert.Equal(valid, input.IsCorrectControlValue(type, mandatory, m => reported = m));
            Assert.Equal(message, reported);
        }
    }
}
