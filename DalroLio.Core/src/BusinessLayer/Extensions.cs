/*
 * Gathers extension methods that turn leave, country, form-control, date and number values into
 * display text, and that check typed input against patterns. The date and time formatters share
 * the format constants at the top, and several of them treat DateTime.MinValue as "no value"
 * through IsNullDateTime, returning null instead of text. Form validation runs from IsValidate
 * into IsCorrectControlValue, which picks a check by the control's type name and calls the regex
 * predicates further down, reporting at most one message through an optional callback. The
 * pay-date formatters get day suffixes from GetDaySuffix and fill them into DateFormatWithSuffix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DalroLio.Core.BusinessLayer.Constants;
using DalroLio.Core.BusinessLayer.Model.HR;
using DalroLio.Core.BusinessLayer.Model.LeaveRequest;
using DalroLio.Core.BusinessLayer.Model.LeaveBalance;
using DalroLio.Core.BusinessLayer.Model.PushNotification;
using System.Text.RegularExpressions;

namespace DalroLio.Core.BusinessLayer
{
    public static class Extensions
    {
        /// <summary>
        /// Two-digit day and month and a four-digit year joined by hyphens; ToDateStringForSubmit
        /// applies it.
        /// </summary>
        public const string DateFormatForSubmit = "dd-MM-yyyy";
   
        public const string DateTimeSqlFormat = "yyyy-MM-dd";

        /// <summary>
        /// The slashes are the culture's date separator placeholder, so with the current culture
        /// they may print as another character; FormatPayPacketTypeDate parses it with the
        /// invariant culture, where they are literal slashes.
        /// </summary>
        public const string DateFormatDefault = "dd/MMM/yyyy";

        /// <summary>
        /// No leading zero on the day; the slashes follow the culture's date separator as in
        /// DateFormatDefault.
        /// </summary>
        public const string DateFormatForNotification = "d/MMM/yyyy";

        /// <summary>
        /// Hour without leading zero plus a designator; ToTimeString applies it with the invariant
        /// culture so the designator is AM or PM.
        /// </summary>
        public const string TimeFormatDefault = "h:mm tt";

        public const string DateFormat = "ddd, d MMM yy";

        /// <summary>
        /// {0} is no date specifier, so DateTime.ToString copies it literally and a later
        /// string.Format puts the day suffix there: day 5 becomes "5{0} Mar ..." and then "5th Mar
        /// ...".
        /// </summary>
        public const string DateFormatWithSuffix = "d{0} MMM yyyy";


        public const string DateFormatShare = "dddd, d MMM yy";

        public const string DateFormatBirthday = "dd MMM yyyy";

        #region "Leave"

        public static LeaveTypeSummary GetSickLeave(this IList<LeaveTypeSummary> leaveTypeSummaries)
        {
            // Returns the first summary whose LeaveTypeId is one of the sick leave ids, or null
            // when none matches; a null list is not caught here, and the LINQ call throws.
            return leaveTypeSummaries.FirstOrDefault(x => DalroLioConstants.SickLeaveTypeIds.Contains(x.LeaveTypeId));
        }

        public static bool HasAnnualLeave(this IList<LeaveTypeSummary> leaveTypeSummaries)
        {
            // A null list counts as having no annual leave.
            if (leaveTypeSummaries == null)
            {
                return false;
            }
            return leaveTypeSummaries.Any(x => DalroLioConstants.AnnualLeaveTypeIds.Contains(x.LeaveTypeId));
        }

        public static string GetLeaveAmountDisplayText(this LeaveRequestInfo leaveRequest)
        {
            // Requests whose Unit is exactly "Days" (case-sensitive) show LeaveDays; any other
            // unit shows AmountTaken.
            decimal leaveAmount = leaveRequest.Unit == "Days" ? leaveRequest.LeaveDays : leaveRequest.AmountTaken;
            // When the amount is exactly 1 every lowercase s is dropped from the unit, so 1 gives
            // "1 Day" and 1.5 gives "1.5 Days"; #,##0.## keeps up to two decimals and groups
            // thousands with the current culture's separators.
            return string.Format("{0} {1}", leaveAmount.ToString("#,##0.##"), leaveAmount == 1 ? leaveRequest.Unit.Replace("s", "") : leaveRequest.Unit);
        }

        public static string GetLeaveDateDisplayText(this LeaveRequestInfo leaveRequest)
        {
            // Only calendar days are compared, so a request that starts and ends on the same day
            // shows one date even when the times differ; otherwise the text is "start - end" in
            // DateFormat.
            return string.Format("{0}{1}", leaveRequest.StartDate.ToString(DateFormat), !leaveRequest.StartDate.Date.Equals(leaveRequest.EndDate.Date) ? " - " + leaveRequest.EndDate.ToString(DateFormat) : string.Empty);
        }

        public static string GetLeaveDateShare(this LeaveRequestInfo leaveRequest)
        {
            // The result always begins with " - " so it can be appended to other text, and adds "
            // to " plus the end date only when that falls on another day.
            return string.Format("{0}{1}{2}", " - ", leaveRequest.StartDate.ToString(DateFormatShare),
                 !leaveRequest.StartDate.Date.Equals(leaveRequest.EndDate.Date) ? " to " + leaveRequest.EndDate.ToString(DateFormatShare) : string.Empty);
        }

        #endregion

        #region "Leave Request"

        public static bool IsNewLeaveRequest(this DalroLioLeaveRequest leaveRequest)
        {
            // A request counts as new only while its Id still equals
            // DalroLioConstants.NewLeaveRequestId.
            return leaveRequest.Id == DalroLioConstants.NewLeaveRequestId;
        }

        public static int GetSelectedCountryIndex(this IList<CountryInfo> listCountry)
        {
            // The as cast needs the list to be a List<CountryInfo> at run time; for any other
            // IList it gives null and the call throws. Returns -1 when no country has Default set.
            return (listCountry as List<CountryInfo>).FindIndex(countryInfo => countryInfo.Default);
        }

        public static CountryInfo GetSelectedCountryItem(this IList<CountryInfo> listCountry)
        {
            // Same cast rule; returns null when no country is Default.
            return (listCountry as List<CountryInfo>).Find(countryInfo => countryInfo.Default);
        }

        /// <summary>
        /// Clears Default on the first country that has it, then sets it on the item at
        /// selectedIndex. If no country is Default, Find gives null and the call throws before
        /// anything is set.
        /// </summary>
        public static void SetSelectedCountryIndex(this IList<CountryInfo> listCountry, int selectedIndex)
        {
            (listCountry as List<CountryInfo>).Find(countryInfo => countryInfo.Default).Default = false;
            listCountry[selectedIndex].Default = true;
        }

        public static int GetSelectedCountryIndex(this IList<CountryInfo> listCountry, string selectedCountryName)
        {
            // The name match is exact and case-sensitive. With no match FirstOrDefault gives null,
            // and IndexOf(null) gives -1 as long as the list holds no null item.
            return listCountry.IndexOf(listCountry.Where(x => x.Name == selectedCountryName).FirstOrDefault());
        }

        #endregion

        #region "Dynamic Data Entries Validation"

        public static bool IsValidate(this ControlViewModel controlView, Action<string> errorHandler = null)
        {
            // Passes the control's own Value, ValueType and Mandatory flag; a null Value makes
            // IsCorrectControlValue throw when it reads Length.
            return IsCorrectControlValue(controlView.Value, controlView.ValueType, controlView.Mandatory, errorHandler);
        }

        public static int IndexOfSelectedValue(this ControlViewModel controlViewModel)
        {
            // Missing options or an empty value give 0, the same result as a match on the first
            // option.
            if (controlViewModel.Config == null || controlViewModel.Config.ComboOptions == null || string.IsNullOrEmpty(controlViewModel.Value))
            {
                return 0;
            }
            // Each option is indexed by ControlConfig.ValueIndex to get its stored value; the
            // comparison is exact, and -1 comes back when no option holds the current value.
            return Array.FindIndex(controlViewModel.Config.ComboOptions.ToArray(), w => w[ControlConfig.ValueIndex] == controlViewModel.Value);
        }

        public static string DisplayText(this ControlViewModel controlViewModel)
        {
            // Only controls of type "List" are translated to display text; every other type shows
            // its raw Value.
            if (controlViewModel.ValueType != null && controlViewModel.ValueType == "List")
            {
                if (controlViewModel.Config != null && controlViewModel.Config.ComboOptions != null)
                {
                    // Returns the DisplayValueIndex entry of the first option whose value matches,
                    // or null when none does.
                    return controlViewModel.Config.ComboOptions.Where(op => op[ControlConfig.ValueIndex] == controlViewModel.Value).Select(it => it[ControlConfig.DisplayValueIndex]).FirstOrDefault();
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return controlViewModel.Value;
            }
        }

        #endregion


        #region "null value"

        public static bool IsNotNullValue(this object value)
        {
            return !IsNullValue(value);
        }


        /// <summary>
        /// DateTime.MinValue and decimal.MinValue stand for an unset value alongside null; every
        /// other value, including zero or an empty string, counts as set.
        /// </summary>
        public static bool IsNullValue(this object value)
        {
            if(value == null)
            {
                return true;
            }
            if (value is DateTime)
            {
                return IsNullDateTime((DateTime)value);
            }
            else if (value is decimal)
            {
                return (decimal)value == decimal.MinValue;
            }
            return false;
        }

        public static bool IsNullDateTime(this DateTime value)
        {
            // Only the exact minimum counts; a date one tick later is treated as set.
            return value == DateTime.MinValue;
        }


        #endregion

        #region "DATE"

        public static string ToDateStringForSubmit(this DateTime input)
        {
            // Gives null for DateTime.MinValue, like every formatter that goes through
            // ToDateString.
            return input.ToDateString(DateFormatForSubmit);
        }

        public static string ToDateTimeSqlFormat(this DateTime input)
        {
            return input.ToDateString(DateTimeSqlFormat);
        }

        public static string ToDateString(this DateTime input, string format = null)
        {
            if (IsNullDateTime(input))
            {
                return null;
            }
            // A null format falls back to DateFormatDefault. No format provider is passed, so
            // month names and the / separator follow the current culture.
            var strFormat = format == null ? DateFormatDefault : format;
            return input.ToString(strFormat);
        }

        public static string ToTimeString(this DateTime input, string format = null)
        {
            if (IsNullDateTime(input))
            {
                return null;
            }
            var strFormat = format == null ? TimeFormatDefault : format;
            // The invariant culture keeps the designator as AM or PM whatever the device culture;
            // 14:05 gives "2:05 PM".
            return input.ToString(strFormat, CultureInfo.InvariantCulture);
        }

        public static string ToBirthdayString(this DateTime input)
        {
            return input.ToDateString(DateFormatBirthday);
        }

        public static string ToLeaveRequestDateString(this DateTime input)
        {
            // Formats with DateFormat directly, with no MinValue check, so it never returns null.
            return input.ToString(DateFormat);
        }

        public static string ToNotificationDayString(this DateTime input)
        {
            return input.ToDateString(DateFormatForNotification);
        } 

        #endregion

        #region "Number"

        public static string ToFileSizeString(this long fileLength)
        {
            float len = fileLength;
            string[] SizeSuffixes = { " B", " KB", " MB", " GB" };
            var order = 0;
            // Divides by 1024 while the value is at least 1024 and a larger unit remains: 1536
            // becomes 1.5 and reads "1.5 KB". Anything beyond GB stays in GB, so the number can
            // exceed 1024 there, and negative lengths skip the loop and print in B.
            while (len >= 1024 && order < SizeSuffixes.Length - 1) {
                order++;
                len = len / 1024;
            }
            // The en-NZ culture fixes the decimal point as "."; 0.## shows at most two decimals
            // and no grouping.
            return len.ToString("0.##", CultureInfo.GetCultureInfo("en-NZ")) + SizeSuffixes[order];
        }

        #endregion

        #region "string"

        public static bool ToBool(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            var str = input.ToLower();
            // Only "false" and "0", in any letter case, mean false; any other non-empty text, such
            // as "no", counts as true.
            if ("false" == str || "0" == str)
            {
                return false;
            }
            return true;
        }

        public static DateTime? ToTime(this string input, string format = null)
        {
            if (input == null)
            {
                return null;
            }
            try
            {
                IFormatProvider culture = new CultureInfo("en-NZ", true);
                // en-NZ reads numeric dates day first, so "4/3" with a year is read as 4 March;
                // AssumeLocal treats text without an offset as local time.
                return DateTime.Parse(input, culture, DateTimeStyles.AssumeLocal);
            }
            catch (FormatException e)
            {
                // Unparseable text is written to the console and turned into null instead of an
                // exception.
                Console.WriteLine(e.Message);
            }
            return null;
        }

        public static DateTime? ToDateTime(this string input)
        {
            // The IsDate pre-check is loose, so text that passes it and still is no date gives null.
            if (input != null && input.IsDate())
            {
                IFormatProvider culture = new CultureInfo("en-NZ", true);
                // Same day-first en-NZ parsing as ToTime, but through TryParse, so failures give
                // null without logging.
                if (DateTime.TryParse(input, culture, DateTimeStyles.AssumeLocal, out var date))
                    return date;
            }
            return null;
        }

        public static string ToBirthdayString(this string input)
        {
            // Null or empty input gives an empty string, not null.
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            var dateTime = ToDateTime(input);
            if (dateTime != null)
            {
                return dateTime?.ToString(DateFormatBirthday);
            }
            // Text that cannot be read as a date comes back unchanged, so callers get either the
            // formatted date or their own input.
            return input;
        }

        public static string ToBirthdaySubmitString(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            var dateTime = ToDateTime(input);
            if (dateTime != null)
            {
                // Same flow as ToBirthdayString(string), but writes DateFormatDefault, whose
                // slashes follow the current culture's separator.
                return dateTime.Value.ToString(DateFormatDefault);
            }
            return input;
        }

        public static int ToInt(this string input)
        {
            // Null and non-integer text such as "12.5" give 0; "-7" gives -7.
            if (input != null && input.IsInteger())
            {
                return int.Parse(input);
            }
            return 0;
        }

        public static bool IsCorrectControlValue(this string input, string type, bool isMandatory = false, Action<string> errorHandler = null)
        {
            var maxLength = 0;

            // A missing type is validated as Text.
            if (string.IsNullOrEmpty(type))
            {
                type = "Text";
            }
            // An empty value is checked only against isMandatory and skips every type rule, so an
            // optional empty field always passes. A null input throws here.
            if (input.Length == 0)
            {
                if (isMandatory)
                {
                    if (errorHandler != null)
                    {
                        errorHandler("This field is required.");
                    }
                    return false;
                }
                return true;
            }
            // Type names compare without regard to case. Each branch reports one message through
            // errorHandler, when one is given, and returns false; a type that matches no branch is
            // accepted.
            if (type.Equals("Text", StringComparison.InvariantCultureIgnoreCase))
            {
                // Text only has a length cap.
                maxLength = UIConstants.MaxLengthText;
                if (input.Length > maxLength)
                {
                    if (errorHandler != null)
                    {
                        errorHandler("The maximum number of characters of this field is " + maxLength);
                    }
                    return false;
                }
            }
            else if (type.Equals("Hyperlink", StringComparison.InvariantCultureIgnoreCase))
            {
                // Length is checked before the pattern, so an over-long URL gets the length
                // message even when it would also fail IsHyperlink.
                maxLength = UIConstants.MaxLengthHyperlink;
                if (input.Length > maxLength)
                {
                    if (errorHandler != null)
                    {
                        errorHandler("The maximum number of characters of this field is " + maxLength);
                    }
                    return false;
                }
                if (input.IsHyperlink())
                {
                    return true;
                }
                else
                {
                    if (errorHandler != null)
                    {
                        errorHandler("Invalid URL format. Please include http:// or https://");
                    }
                    return false;
                }
            }
            else if (type.Equals("Email", StringComparison.InvariantCultureIgnoreCase))
            {
                maxLength = UIConstants.MaxLengthEmail;
                if (input.Length > maxLength)
                {
                    if (errorHandler != null)
                    {
                        errorHandler("The maximum number of characters of this field is " + maxLength);
                    }
                    return false;
                }
                if (input.IsEmail())
                {
                    return true;
                }
                else
                {
                    if (errorHandler != null)
                    {
                        errorHandler("This field should be an e-mail address or addresses in the format \"user@domain.topleveldomain\", separated by \";\".");
                    }
                    return false;
                }

            }
            else if (type.Equals("Integer", StringComparison.InvariantCultureIgnoreCase))
            {
                if (input.IsInteger())
                {
                    int tmpInt;
                    // IsInteger allows any number of digits, so TryParse separates shape from
                    // range: "3000000000" passes the pattern but fails here and gets the range
                    // message.
                    if (!int.TryParse(input, out tmpInt))
                    {
                        if (errorHandler != null)
                        {
                            errorHandler("The value of this field should between -2,147,483,648 and 2,147,483,647");
                        }
                        return false;
                    }
                    return true;
                }
                else
                {
                    if (errorHandler != null)
                    {
                        errorHandler("Must be an integer with characters 0 - 9");
                    }
                    return false;
                }
            }
            else if (type.Equals("Decimal", StringComparison.InvariantCultureIgnoreCase))
            {
                if (input.IsDecimal())
                {
                    return true;
                }
                else
                {
                    // The length message is chosen when the text after the first "." runs past 8
                    // characters, e.g. "1.123456789" with 9; other failures, such as "abc" or
                    // ".5", get the general message.
                    if (input.Contains('.') && input.Split('.')[1].Length > 8)
                    {
                        if (errorHandler != null)
                        {
                            errorHandler("The maximum length of this field is 8 decimal characters.");
                        }
                    }
                    else
                    {
                        if (errorHandler != null)
                        {
                            errorHandler("Must be a decimal value and can have up to 8 decimal places.");
                        }
                    }
                    return false;
                }
            }
            else if (type.Equals("Money", StringComparison.InvariantCultureIgnoreCase))
            {

                if (input.IsMoney())
                {
                    return true;
                }
                else
                {
                    if (errorHandler != null)
                    {
                        errorHandler("Must be a monetary value and can have up to 2 decimal places, $ is optional.");
                    }
                    return false;
                }
            }
            else if (type.Equals("Percentage", StringComparison.InvariantCultureIgnoreCase))
            {
                if (input.IsPercentage())
                {
                    return true;
                }
                else
                {
                    // Same choice with a 6-character limit after the first ".": "1.1234567" gets
                    // the length message.
                    if (input.Contains('.') && input.Split('.')[1].Length > 6)
                    {
                        if (errorHandler != null)
                        {
                            errorHandler("The maximum length of this field is 6 decimal characters.");
                        }
                    }
                    else
                    {
                        if (errorHandler != null)
                        {
                            errorHandler("Must be a percentage value and can have up to 6 decimal places, % is optional.");
                        }
                    }
                    return false;
                }
            }
            else if (type.Equals("IRD Number", StringComparison.InvariantCultureIgnoreCase))
            {
                // IRD numbers get a fixed cap of 255 characters before the pattern check.
                maxLength = 255;
                if (input.Length > maxLength)
                {
                    if (errorHandler != null)
                    {
                        errorHandler("The maximum number of characters of this field is " + maxLength);
                    }
                    return false;
                }
                if (input.IsIRDNumber())
                {
                    return true;
                }
                else
                {
                    if (errorHandler != null)
                    {
                        errorHandler("IRD Number must be in the correct format. Enter in the format xxx-xxx-xxx (hyphens optional).");
                    }
                    return false;
                }
            }
            else if (type.Equals("Bank Account Number", StringComparison.InvariantCultureIgnoreCase))
            {
                if (input.IsBankAccountNumber())
                {
                    return true;
                }
                else
                {
                    if (errorHandler != null)
                    {
                        errorHandler("Account numbers must be in the correct format. Enter in the format xx-xxxx-xxxxxxx-xxx (hyphens optional).");
                    }
                    return false;
                }
            }
            else if (type.Equals("Rate (5dp)", StringComparison.InvariantCultureIgnoreCase))
            {

                if (input.IsRate())
                {
                    return true;
                }
                else
                {
                    // Same choice as Decimal, with a 5-character limit after the first ".".
                    if (input.Contains('.') && input.Split('.')[1].Length > 5)
                    {
                        if (errorHandler != null)
                        {
                            errorHandler("The maximum number of characters of this field is 5 decimal characters.");
                        }
                    }
                    else
                    {
                        if (errorHandler != null)
                        {
                            errorHandler("Must be a monetary value and can have up to 5 decimal places, $ is optional.");
                        }
                    }
                    return false;
                }
            }
            else if (type.Equals("TFN Number", StringComparison.InvariantCultureIgnoreCase))
            {
                if (input.IsTFNNumber())
                {
                    return true;
                }
                else
                {
                    if (errorHandler != null)
                    {
                        errorHandler("TFN Number must be in the correct format. Enter in the format xx-xxx-xxx or xxx-xxx-xxx (hyphens optional).");
                    }
                    return false;
                }
            }
            else if (type.Equals("ABN Number", StringComparison.InvariantCultureIgnoreCase))
            {
                if (input.IsABNNumber())
                {
                    return true;
                }
                else
                {
                    if (errorHandler != null)
                    {
                        errorHandler("ABN Number must be in the correct format. Enter in the format xx-xxx-xxx-xxx (hyphens optional).");
                    }
                    return false;
                }
            }
            return true;
        }

        public static bool IsDate(this string dateString)
        {
            return Regex.IsMatch(dateString, @"^(([0-9])|([0-2][0-9])|([3][0-1]))([ +])|\/|([ +])(Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec|(([0-9])|([0-1][0-2])|([1][2])))([ +])|\/|([ +])(\d{2}$|\d{4}$)");
        }

        public static bool IsBankAccountNumber(this string input)
        {
            // The \2 back-reference makes every later separator repeat the first one, so hyphens
            // are all present or all absent: "12-3456-1234567-123" passes, "12-34561234567123"
            // fails.
            var result = Regex.IsMatch(input, @"^(\d{2})(\-?)(\d{4})(\2)(\d{7})(\2)(\d{2,3})$");
            if (!result)
            {
                // Second shape: 3-4-8-4 digits under the same separator rule.
                result = Regex.IsMatch(input, @"^(\d{3})(\-?)(\d{4})(\2)(\d{8})(\2)(\d{4})$");
            }
            if (!result)
            {
                // Last shape: two 3-digit groups, each optionally followed by one hyphen, comma,
                // whitespace or asterisk, then 6 to 9 digits.
                result = Regex.IsMatch(input, @"^([\d]{3}[-,\s*]?){2}([\d]{6,9})$");
            }
            return result;
        }

        public static bool IsInteger(this string input)
        {
            // Optional sign and at least one digit, with no limit on length.
            return Regex.IsMatch(input, @"^(?:\+|\-)?(?:\d+)$");
        }

        public static bool IsDecimal(this string input)
        {
            // Needs a digit before any decimal point and 1 to 8 digits after it, so ".5" and "5."
            // both fail.
            return Regex.IsMatch(input, @"^(?:\+|\-)?(?:\d+)(?:\.\d{1,8})?$");
        }

        public static bool IsRate(this string input)
        {
            // Allows a sign, an optional $, commas between digits with groups of any length, and
            // up to 5 decimals: "$1,234.56789" passes here but fails IsMoney.
            return Regex.IsMatch(input, @"^((?:\+|\-)?(?:\$)?(?:\d+|\d+(?:\,\d*)*)(?:\.\d{1,5})?)$");
        }

        public static bool IsMoney(this string input)
        {
            // Same shape as IsRate, limited to 2 decimals.
            return Regex.IsMatch(input, @"^((?:\+|\-)?(?:\$)?(?:\d+|\d+(?:\,\d*)*)(?:\.\d{1,2})?)$");
        }

        public static bool IsPercentage(this string input)
        {
            // No $, up to 6 decimals and an optional trailing %.
            return Regex.IsMatch(input, @"^((?:\+|\-)?(?:\d+|\d+(?:\,\d*)*)(?:\.\d{1,6})?(?:\%)?)$");
        }

        public static bool IsIRDNumber(this string input)
        {
            // 2 or 3 digits, then two 3-digit groups, with hyphens in both gaps or neither:
            // "123-456-789" and "12345678" both pass.
            return Regex.IsMatch(input, @"^(\d{2,3})(\-?)(\d{3})(\2)(\d{3})$");
        }

        public static bool IsTFNNumber(this string input)
        {
            // Same pattern as IsIRDNumber.
            return Regex.IsMatch(input, @"^(\d{2,3})(\-?)(\d{3})(\2)(\d{3})$");
        }

        public static bool IsABNNumber(this string input)
        {
            // 2 digits followed by three 3-digit groups, 11 digits in all, separators consistent.
            return Regex.IsMatch(input, @"^(\d{2})(\-?)(\d{3})(\2)(\d{3})(\2)(\d{3})$");
        }

        public static bool IsEmail(this string input)
        {
            // Matches one address: a local part of letters, digits, _, - and ., then either dotted
            // domain labels or a bracketed dotted-number prefix, ending in letters or 1 to 3
            // digits with an optional closing bracket.
            return Regex.IsMatch(input, @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]+|[0-9]{1,3})(\]?)$");
        }

        public static bool IsHyperlink(this string input)
        {
            // There are no ^ or $ anchors, so the input passes when any part of it looks like
            // dotted labels ending in a 2 or 3 character word, such as "x.com" inside longer text.
            return Regex.IsMatch(input, @"(([\-\w]+\.)+\w{2,3}(\/[%\-\w]+(\.\w{2,})?)*(([\w\-\.\?\\\/+@&#;`~=%!]*)(\.\w{2,})?)*\/?)");
        }

        public static bool IsFileName(this string input)
        {
            // Anchored shape of a one- or two-digit day, a month as a three-letter English name or
            // a number, and a 2- or 4-digit year, split by literal slashes.
            return Regex.IsMatch(input, @"^(([0-9])|([0-2][0-9])|([3][0-1]))\/(Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec|(([0-9])|([0-1][0-2])|([1][2])))\/(\d{2}$|\d{4}$)");
        }

        #endregion

        #region "Notification & Header interface"
        public static string ToDateNotificationString(this Notification notification)
        {
            var currentDate = DateTime.Now;
            // Compares local calendar days only, so a notification from earlier today shows
            // "Today" and one from yesterday shows its date in DateFormatForNotification.
            if (currentDate.Date == notification.NotificationDate.Date)
            {
                return "Today";
            }
            return notification.NotificationDate.ToNotificationDayString();
        }

        public static string ToPayrollSummaryDateTimeString(this DateTime dateTime)
        {
            var suffix = dateTime.Day.GetDaySuffix(true);
            // Uses the lowercase suffix, so day 1 gives "From 1st Mar" followed by the year.
            return "From " + string.Format(dateTime.ToString(DateFormatWithSuffix), suffix);
        }

        public static string ToPayDayDateTimeString(this DateTime dateTime)
        {
            var suffix = dateTime.Day.GetDaySuffix();
            // The whole result is upper-cased, month included: day 22 in an English culture gives
            // "PAY DAY 22ND MAR" followed by the year.
            return "PAY DAY " + string.Format(dateTime.ToString(DateFormatWithSuffix), suffix).ToUpper();
        }

        public static string ToPEDateTimeString(this DateTime dateTime)
        {
            var suffix = dateTime.Day.GetDaySuffix(true);
            return string.Format(dateTime.ToString(DateFormatWithSuffix), suffix);
        }

        public static string FormatPayPacketTypeDate(this string payPacketTypeText)
        {
            // Looks for the first whole-word run of a two-digit day, a three-letter month and a
            // four-digit year separated by slashes.
            var dateMatch = Regex.Match(payPacketTypeText, @"\b\d{2}/[A-Za-z]{3}/\d{4}\b");
            // Parsing with the invariant culture makes the slashes literal and the month names
            // English, so text like "05/Foo/..." matches the pattern but fails here and is
            // returned unchanged.
            if (dateMatch.Success && DateTime.TryParseExact(dateMatch.Value,
                DateFormatDefault, CultureInfo.InvariantCulture, DateTimeStyles.None, out var formatedDate))
            {
                var formatedDateString = formatedDate.ToPEDateTimeString();
                // Replace swaps every occurrence of the matched text, not only the first, for the
                // "5th Mar ..." form.
                return payPacketTypeText.Replace(dateMatch.Value, formatedDateString);
            }
            return payPacketTypeText;
        }

        public static string GetDaySuffix(this int day, bool lowerCase = false)
        {
            // 11, 12 and 13 fall through to the default and get "th", as does any number outside 1
            // to 31; lowerCase picks the letter case.
            switch (day)
            {
                case 1:
                case 21:
                case 31:
                    {
                        if (!lowerCase)
                        {
                            return "ST";
                        }
                        return "st";
                    }
                case 2:
                case 22:
                    {
                        if (!lowerCase)
                        {
                            return "ND";
                        }
                        return "nd";
                    }
                case 3:
                case 23:
                    {
                        if (!lowerCase)
                        {
                            return "RD";
                        }
                        return "rd";
                    }
                default:
                    {
                        if (!lowerCase)
                        {
                            return "TH";
                        }
                        return "th";
                    }
            }
        }
        #endregion



        public static T ToEnum<T>(this string enumString)
        {
            // Enum.Parse matches names case-sensitively and also accepts numeric strings; an
            // unknown name, or a T that is not an enum, throws ArgumentException.
            return (T)Enum.Parse(typeof(T), enumString);
        }

        public static IEnumerable<T> NullSafe<T>(this IEnumerable<T> e)
        {
            // Lets callers enumerate a sequence that may be null without checking it first.
            return e ?? Enumerable.Empty<T>();
        }
    }
}
