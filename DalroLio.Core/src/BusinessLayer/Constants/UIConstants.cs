/*
 * Holds the app's on-screen texts, alert messages and field limits as compile-time constants, plus
 * three helpers that build text at run time. The terms of use are built from numbered paragraph
 * constants into one HTML document for a web view. Many members are fragments or format templates
 * that callers join with numbers, names or lists, so their spacing, punctuation and placeholders
 * matter. The only run-time input is ApiRequest.BaseUrl, which GetDeclarationText reads on every
 * call, so the declaration and guest-login wording follow whatever address is set at that moment.
 * The nested ErrorMessages class holds the field validation texts and the image and password error
 * texts.
 */
using DalroLio.Core.ServiceAccessLayer.API;
using System;

namespace DalroLio.Core.BusinessLayer.Constants
{
    /// <summary>
    /// On-screen texts, alerts and field limits shared by every platform. Several strings are
    /// fragments joined with runtime values, so keep their leading and trailing spaces.
    /// </summary>
    public static class UIConstants
    {
        // Start Terms of Use
        private const string TOU_P1 = "1. By installing and using the DalroLio mobile app you agree to these terms. We may occasionally update them and, if we do, we will make every effort to let you know. Your continued use of the DalroLio app after any changes will mean that you agree to the amended terms.";
        /// <summary>
        /// Each paragraph carries its own number inside the text, so a reordering in TOU_FULL must
        /// also renumber the text itself.
        /// </summary>
        private const string TOU_P2 = "2. This app is owned and provided by Selvavan Solutions Limited (Selvavan Payroll).";
        /// <summary>
        /// The escaped double quotes keep the href attribute inside the C# literal, so the web view
        /// renders the address as a link. The link text and the href are written out twice and have
        /// to be edited together.
        /// </summary>
        private const string TOU_P3 = "3. You also agree to the Selvavan Group privacy policy as published on our website at <a href =\"https://selvavan.com/nz/en/legal/privacy-policy\">https://selvavan.com/nz/en/legal/privacy-policy</a>. We will comply with all applicable privacy laws and regulations and will take care to protect your data.";
        private const string TOU_P4 = "4. We may suspend, modify or withdraw the operation of this app or any of its functionality at any time at our discretion. This may be necessary if any threat is posed to the app or any of the systems which support it, or for maintenance. Where we can, we will give you advanced notice of any modification or suspension.";
        private const string TOU_P5 = "5. You are responsible for your device security settings and you must take every possible care to prevent unauthorised or fraudulent use of your device or this app. We recommend that you regularly change your device passcode and DalroLio app login details. You must immediately stop using this app if you become aware that your login credentials have been compromised in any way and inform your Payroll Administrator. Selvavan Payroll does not accept any liability for any information loss or any other occurrence resulting from a breach of device security. Selvavan Payroll cannot warrant the security of any information transmitted or received through this app.";
        private const string TOU_P6 = "6. Selvavan Payroll may collect and use information about your use of this app to improve its functionality. The app may send you push notifications about the content, features, services or other information. You may opt out of receiving these notifications at any time by changing the settings on your device.";
        private const string TOU_P7 = "7. Selvavan Payroll endeavours to ensure that content provided via this app is complete, accurate and up-to-date but does not give any warranty or guarantee that it is. All information displayed on the app is provided by you or your employer. If you consider that any details are incorrect, or if you have any questions, please contact your Payroll Administrator.";
        private const string TOU_P8 = "8. The DalroLio app may contain links to third party websites or services that are not controlled or provided by Selvavan Payroll. We have no control over, and do not take any responsibility for, the content, privacy policies, or practices of any third-party websites or services.";
        private const string TOU_P9 = "9. Selvavan Payroll does not accept any liability in connection with the use of the DalroLio mobile app, whether in respect of any content or the display of, or failure to display, any content, or otherwise, however it arises. Selvavan Payroll will not be liable for any indirect, consequential or special loss or damage of any nature in connection with the use of this app, whether arising in contract, tort (including negligence) or otherwise.";
        /// <summary>
        /// This is the last paragraph, and TOU_FULL puts no separator after it, so a new final
        /// paragraph needs a BR added before it.
        /// </summary>
        private const string TOU_P10 = "10. If you are an employee of a New Zealand-based customer of Selvavan Payroll, New Zealand law applies to these terms. Alternatively, if you are an employee of an Australian-based customer of Selvavan Payroll, Australian law applies to these terms. These terms set out the complete agreement between us in relation to your use of the DalroLio mobile app.";
        /// <summary>
        /// Separator between terms paragraphs. The newlines keep the raw HTML readable, and the
        /// empty br pair makes the visible paragraph break.
        /// </summary>
        private const string BR = "\n<br></br>\n";
        /// <summary>
        /// Built at compile time. Add a new paragraph here as well as declaring it, or it will
        /// never be shown.
        /// </summary>
        private const string TOU_FULL = TOU_P1 + BR + TOU_P2 + BR + TOU_P3 + BR + TOU_P4 + BR + TOU_P5 + BR + TOU_P6 + BR + TOU_P7 + BR + TOU_P8 + BR + TOU_P9 + BR + TOU_P10;
        /// <summary>
        /// An HTML fragment for a web view, not plain text. The outer font tag comes before the
        /// doctype, so the renderer has to tolerate loose markup.
        /// </summary>
        public const string TermsOfUse = "<font face='SFUIDisplay-Regular' size='2'>" +
            "<!DOCTYPE html>\n<html>\n<body>\n" +
            "<font size=\"2\" color=\"#596679\">\n" +
            TOU_FULL +
            "\n</font>" +
            "\n</body>" +
            "\n</html>";
        public const string PayDayArrivedText = "TODAY IS YOUR";
        public const string LeaveBalancesTitle = "Leave Balances";
        public const string LeaveTypePlaceHolderName = "Select Leave";
        public const string SetUpPINTitle = "Set up PIN";
        public const string ResetPINTitle = "Reset PIN";
        public const string CancelSetPin = "Cancel";
        public const string SetPINNow = "Set PIN now";
        public const string Setting = "Settings";
        /// <summary>
        /// The message states no attempt count, so changing the allowed number of attempts
        /// elsewhere does not require editing this text.
        /// </summary>
        public const string ExceedMaxPinAttempts = "You have exceeded the maximum number of PIN attempts";
        public const string ResetPINAlert = "Would you like to reset your PIN now?";
        /// <summary>
        /// Both reset buttons are upper case, unlike the title-case button labels used by other
        /// prompts.
        /// </summary>
        public const string ResetPinPositiveButton = "RESET PIN";
        public const string ResetPinNegativeButton = "DON'T RESET";
        public const string PINMustBeSetForPushDialog = "In order to receive push notifications, a PIN must first be set up.";
        public const string FirstPinSetupAlert = "Log in is faster and easier with a PIN";
        /// <summary>
        /// The escaped quotes put the app name in visible double quotes in the prompt title.
        /// </summary>
        public const string PushNotificationsPromptTitle = "\"DalroLio\" Would Like to Send You Push Notifications";
        public const string PushNotificationsPromptMessage = "Notifications may include alerts, sounds and icon badges. These can be configured in Settings";
        public const string RegisterDevicePromptTitle = "Enable Two-Factor Authentication";
        public const string RegisterDevicePromptMessage = "You are registering this device for two-factor authentication.";
        public const string RegisteringDevice = "Registering device...";
        public const string DeregisteringDevice = "Deregistering device...";
        public const string Authenticating = "Authenticating...";
        public const string DeregisterDevicePromptTitle = "Deregister Device";
        public const string DeregisterDevicePromptMessage = "You are about to deregister DalroLio as an authenticator, do you wish to continue? ";
        public const string DeviceAuthenticationFailed = "Device registration failed.";
        public const string InvalidAuthenticationCode = "The authentication code you provided is invalid. Please try again.";
        /// <summary>
        /// OKForPushNotifications and DontAllowPushNotifications are the two buttons for the push
        /// prompt above.
        /// </summary>
        public const string OKForPushNotifications = "OK";
        public const string DontAllowPushNotifications = "Don't Allow";
        public const string PinSetUpSuccessAlert = "PIN setup is successful. You can change PIN options from the Settings screen.";
        public const string PinChangeSuccessAlert = "You have successfully saved the PIN.";
        public const string LeaveTypeIsUnavailable = "This leave type is unavailable. Please contact your payroll administrator for assistance.";
        public const string ImageSaveSuccess = "Image has been saved!";
        /// <summary>
        /// The text is only a title. The actual reason comes from one of the alert messages that
        /// follow.
        /// </summary>
        public const string AlertTitle = "Oops";
        public const string LeaveTypeAlert = "Please select a leave type";
        public const string StartEndAlert = "The start date seems to be after the end date";
        public const string ApproverAlert = "Please select an approver";
        /// <summary>
        /// Shown as CommentLengthAlert + limit + TextCharacters, for example "…less than 500
        /// characters."
        /// </summary>
        public const string CommentLengthAlert = "Please enter a comment with less than ";
        /// <summary>
        /// The leading space lets this be appended directly after the number that follows
        /// CommentLengthAlert, giving "…less than 500 characters."
        /// </summary>
        public const string TextCharacters = " characters.";
        /// <summary>
        /// The balance is appended straight after the trailing space, for example "…leave balance
        /// of 12.5 days".
        /// </summary>
        public const string LeaveBalanceAlertForEmployee = "The leave request would exceed your leave balance of ";
        /// <summary>
        /// This is the manager's form of the employee fragment above. It has the same trailing
        /// space and the balance goes after it in the same way.
        /// </summary>
        public const string LeaveBalanceAlertForManager = "The leave request would exceed this employee's leave balance of ";
        /// <summary>
        /// The text matches CancelSetPin, but the two are separate constants so each screen's label
        /// can change without affecting the other.
        /// </summary>
        public const string CancelLeaveRequest = "Cancel";
        public const string OkToCreateLeaveRequest = "Ok";
        /// <summary>
        /// Three checks here cover the amount: an empty amount, empty leave days and a negative
        /// amount.
        /// </summary>
        public const string EmptyAmountTakenAlert = "Please enter a valid leave amount";
        public const string EmptyLeaveDaysAlert = "Please enter the leave days";
        public const string NegativeAmountTakenAlert = "The leave amount cannot be negative";
        public const string InvalidStartDateAlert = "Please select a valid start date";
        public const string InvalidEndDateAlert = "Please select a valid end date";
        public const string LeaveTypePickerTitle = "Leave Type";
        public const string LeaveStatusPickerTitle = "Leave Status";
        public const string LeaveReasonPickerTitle = "Leave Reason";
        public const string PayTypePickerTitle = "Pay Type";
        public const string FingerprintNotSupported = "This device does not support Fingerprint Authentication";
        /// <summary>
        /// The embedded \n starts the second sentence on its own line in the alert.
        /// </summary>
        public const string ScreenLockNotSetup = "Secure lock screen hasn't been set up.\nYou need to set up a screen lock to login with fingerprint";
        /// <summary>
        /// The menu path is plain quoted text for the user to follow, not something the code opens.
        /// </summary>
        public const string NoEnrolledFingerprint = "Go to 'Settings -> Security -> Fingerprint' and register at least one fingerprint";
        /// <summary>
        /// This is a generic required-field message with no field name in it, so it can be shown
        /// under any field.
        /// </summary>
        public const string MandatoryField = "This field is required.";
        /// <summary>
        /// The bounds are those of a 32-bit signed int, which is the range an Integer field
        /// accepts.
        /// </summary>
        public const string MaxLengthInteger = "The value of this field should between -2,147,483,648 and 2,147,483,647";
        /// <summary>
        /// The decimal, percentage and rate limits match the places allowed by the error messages
        /// below: 8, 6 and 5.
        /// </summary>
        public const string MaxLengthDecimal = "The maximum length of this field is 8 decimal characters.";
        public const string MaxLengthPercentage = "The maximum length of this field is 6 decimal characters.";
        /// <summary>
        /// The wording starts the same way as ErrorMessages.InvalidMaxLength but names a fixed
        /// limit of 5 instead of taking an appended number.
        /// </summary>
        public const string MaxLengthRate = "The maximum number of characters of this field is 5 decimal characters.";

        /// <summary>
        /// Character limits for text, email and hyperlink fields. 2083 is a common maximum URL
        /// length.
        /// </summary>
        public const int MaxLengthText = 255;
        /// <summary>
        /// The email limit equals MaxLengthText, but it is a separate constant so either one can
        /// change alone.
        /// </summary>
        public const int MaxLengthEmail = 255;
        public const int MaxLengthHyperlink = 2083;

        /// <summary>
        /// This is a yes/no question, so the dialog showing it needs save and continue choices.
        /// </summary>
        public const string LeaveEditProfilePageMessage = "Any unsaved changes will be lost. Would you like to save before continuing?";
        /// <summary>
        /// Saving and Processing put a space before the dots, unlike "Registering device..." and
        /// "Authenticating...".
        /// </summary>
        public const string Saving = "Saving ...";
        public const string Processing = "Processing ...";
        public const string SaveSuccessfully = "Saved successfully";
        /// <summary>
        /// The double space after the first sentence is part of the string.
        /// </summary>
        public const string ProfileNotSave = "There were validation errors when attempting to save your profile.  Please correct them and try again";
        /// <summary>
        /// This note sits beside the two password choices below, CurrentPasswordOption and
        /// EnterPasswordOption.
        /// </summary>
        public const string EmailPayslipPasswordOptions = "Your payslip will be password protected.";
        public const string CurrentPasswordOption = "Use Current Password";
        public const string EnterPasswordOption = "Enter Password";
        /// <summary>
        /// {0} is the current image size, filled in with string.Format.
        /// </summary>
        public const string NotifyImageFileSize = "The image is {0}.  You can reduce the image by scaling it to one of the sizes below.";
        public const string AttachPhoto = "Attach Photo";
        /// <summary>
        /// The 10 MB figure is written into the text. If the size limit changes wherever it is
        /// enforced, this sentence has to change with it.
        /// </summary>
        public const string NotifyGreyScaleImage = "The maximum size of photo is 10 MB. The application will auto reduce quality of this photo. Do you want to continue?";
        /// <summary>
        /// Since and Until are upper-case labels, in the same style as the group headings further
        /// down.
        /// </summary>
        public const string Since = "SINCE";
        public const string Until = "UNTIL";
        public const string ImageSavedMessage = "Image saved.";
        /// <summary>
        /// {0} is the leave type name and {1} the balance. With a missing argument, string.Format
        /// throws.
        /// </summary>
        public const string NotifySingleNegativeBalanceRequest = "The leave request would exceed this employee's {0} balance of {1}.";
        /// <summary>
        /// {0} is a list of employees built by the caller. The blank lines around it are part of
        /// the layout.
        /// </summary>
        public const string NotifyMultipleNegativeBalanceRequests = "Are you sure you want to approve all leave requests? \n\nThe following employee(s) have negative leave balance: \n\n{0}\nYou may withdraw or approve leave requests for an individual instead.";
        /// <summary>
        /// This is the plain confirmation text. NotifyMultipleNegativeBalanceRequests replaces it
        /// when some balances would go negative.
        /// </summary>
        public const string ApproveAllConfirmMessage = "Approve all leave requests?";
        public const string Approve = "Approve";
        /// <summary>
        /// The all-requests button is upper case, while the single Approve above it is title case.
        /// </summary>
        public const string ApproveAll = "APPROVE ALL";
        /// <summary>
        /// The text says "selected date range", so it fits a filter with a start and an end date.
        /// </summary>
        public const string NoLeaveRequestInSelectedDate = "There are no Leave Requests in selected date range.";
        /// <summary>
        /// ClearAllNotificationConfirmMessage pairs with the ClearAll button label below.
        /// </summary>
        public const string ClearAllNotificationConfirmMessage = "Do you want to clear all notifications?";
        public const string ClearAll = "Clear All";
        /// <summary>
        /// There is one message for each denied storage permission: reading pictures and saving
        /// images.
        /// </summary>
        public const string PermissionReadExternalNotGranted = "Permission to access Pictures folder has not been granted!";
        public const string PermissionWriteExternalNotGranted = "Permission to save images has not been granted!";
        public const string MissProfile = "Please input profile info for search!";
        /// <summary>
        /// The apostrophes here are typographic (’), not ASCII like the ones elsewhere, so the file
        /// must stay in an encoding that keeps them.
        /// </summary>
        public const string NotFoundProfile = "Reportee’s name isn’t correct. Please try again";
        /// <summary>
        /// Subject and title share a text but stay separate, so a share sheet's subject and its
        /// title can diverge.
        /// </summary>
        public const string SubjectShare = "Upcoming Leave";
        public const string TitleShare = "Upcoming Leave";
        /// <summary>
        /// Both share bodies end with a colon, so the list of leave dates is expected to follow
        /// them. The employee version says "my" and the manager version does not.
        /// </summary>
        public const string BodyShare = "Please note my upcoming leave on the following date(s):";
        public const string BodyApproveShare = "Please note upcoming leave on the following date(s):";
        public const string AssignProxySuccessMessage = "Assigning proxy successful.";
        public const string AssignProxyFailureMessage = "Assigning proxy unsuccessful. Please try again.";
        public const string TextAssigning = "Assigning...";
        public const string SubjectChangeRequestMail = "Request to change payroll setup information";
        /// <summary>
        /// There are six group headings. Each one has a matching "no setup" or no-access message in
        /// the block starting at PayrollSetupFailureMessage.
        /// </summary>
        public const string PayrollDetailsGroup = "PAYROLL DETAILS";
        public const string BankAccountDetailsGroup = "BANK ACCOUNT DETAILS";
        public const string PayrollGivingDetailsGroup = "PAYROLL GIVING DETAILS";
        public const string KiwiSaverDetailsGroup = "KIWISAVER DETAILS";
        public const string WorkPlaceGivingDetailsGroup = "WORKPLACE GIVING DETAILS";
        public const string SuperannuationDetailsGroup = "SUPERANNUATION DETAILS";
        /// <summary>
        /// The Lable names are used as they stand. The texts are the field captions shown inside
        /// the detail groups.
        /// </summary>
        public const string LableEmployeePercentage = "Employee Percentage";
        public const string LableEmployerPercentage = "Employer Percentage";
        public const string LableFundName = "Fund Name";
        public const string LableMemberNumber = "Member Number";
        public const string LablePlanNumber = "Plan Number";
        /// <summary>
        /// The caption reads "Superannuation Guarantee", not a percentage wording, even though the
        /// member name ends in Percentage.
        /// </summary>
        public const string LableGuaranteedPercentage = "Superannuation Guarantee";
        /// <summary>
        /// Country codes compared against payroll data. Australia is "OZ", not "AU".
        /// </summary>
        public const string NewZealandCountry = "NZ";
        public const string AustraliaCountry = "OZ";
        /// <summary>
        /// PayrollSetupFailureMessage covers loading as a whole. The messages after it report one
        /// empty or inaccessible group each.
        /// </summary>
        public const string PayrollSetupFailureMessage = "Loading payroll setup unsuccessful. Please try again.";
        public const string PayrollDetailsError = "You do not have access to view your payroll details.";
        public const string BankAccountDetailsError = "You have no bank account setup.";
        public const string PayrollGivingDetailsError = "You have no payroll giving setup.";
        public const string WorkplaceGivingDetailsError = "You have no workplace giving setup.";
        /// <summary>
        /// This is the only group message that talks about membership rather than a missing setup.
        /// </summary>
        public const string KiwiSaverDetailsError = "You are currently not a KiwiSaver member.";
        public const string SuperannuationDetailsError = "You have no superannuation setup.";
        /// <summary>
        /// These three messages check a timesheet entry: its pay type, its amount and a date inside
        /// the pay run range.
        /// </summary>
        public const string ErrorSelectPayType = "Please select a pay type.";
        public const string ErrorSelectAmount = "Please enter a valid timesheet amount.";
        public const string ErrorSelectDay = "Please select date within a valid pay run date range.";
        /// <summary>
        /// Default split point for the entitlement gauge, used when no value is supplied.
        /// </summary>
        public const int DefaultGaugeViewEntitlementSplitValue = 96;
        /// <summary>
        /// The title, success and failure texts go with the LoginRequestMessage helper below.
        /// </summary>
        public const string LoginRequestTitle = "Login Request";
        public const string LoginRequestSuccess = "Login request has been approved.";
        public const string LoginRequestFailed = "Failed to approve login request.";
        /// <summary>
        /// ManageDeviceHeader is shown when a device is registered and NoRegisteredDeviceHeader
        /// when none is. ManageDeviceFooter goes under the list.
        /// </summary>
        public const string ManageDeviceHeader = "You have registered DalroLio on the following device.";
        public const string NoRegisteredDeviceHeader = "You have not registered DalroLio on any devices.";
        public const string ManageDeviceFooter = "If you suspect the device has not been authorised by you, please remove it immediately.";
        /// <summary>
        /// These two are opposite action labels, most likely swapped by registration state. They
        /// match RegisterDevicePromptTitle and DeregisterDevicePromptTitle.
        /// </summary>
        public const string RegisterThisDeviceText = "Register this device";
        public const string DeregisterThisDeviceText = "Deregister this device";
        /// <summary>
        /// messageBody is passed as a format argument, so any { or } in it is kept as text.
        /// </summary>
        public static string LoginRequestMessage(string messageBody, string browser) => string.Format("{0}\n\nBrowser: {1}", messageBody, browser);


        /// <summary>
        /// Validation messages for HR form fields, grouped by value type.
        /// </summary>
        public static class ErrorMessages
        {
            /// <summary>
            /// The formats spelled out here describe what the validators accept, so change the two
            /// together.
            /// </summary>
            public const string InvalidBankAccountNumber = "Account numbers must be in the correct format. Enter in the format xx-xxxx-xxxxxxx-xxx (hyphens optional).";
            /// <summary>
            /// Two TFN shapes are accepted, with the first group of either two or three digits.
            /// </summary>
            public const string InvalidTFNNumber = "TFN Number must be in the correct format. Enter in the format xx-xxx-xxx or xxx-xxx-xxx (hyphens optional).";
            public const string InvalidHyperlink = "Invalid URL format. Please include http:// or https://";
            /// <summary>
            /// The 6 places match MaxLengthPercentage in the outer class.
            /// </summary>
            public const string InvalidPercentage = "Must be a percentage value and can have up to 6 decimal places, % is optional.";
            public const string InvalidIRDNumber = "IRD Number must be in the correct format. Enter in the format xxx-xxx-xxx (hyphens optional).";
            /// <summary>
            /// Rate allows 5 decimal places, matching MaxLengthRate. Money allows 2, and both
            /// accept an optional dollar sign.
            /// </summary>
            public const string InvalidRate = "Must be a monetary value and can have up to 5 decimal places, $ is optional.";
            public const string InvalidMoneyValue = "Must be a monetary value and can have up to 2 decimal places, $ is optional.";
            /// <summary>
            /// The limit is appended after the trailing space, for example "…of this field is 255".
            /// </summary>
            public const string InvalidMaxLength = "The maximum number of characters of this field is ";
            /// <summary>
            /// Only the digits 0 to 9 are named. The numeric range is reported separately by
            /// MaxLengthInteger.
            /// </summary>
            public const string InvalidInteger = "Must be an integer with characters 0 - 9";
            /// <summary>
            /// Several addresses are allowed, separated by semicolons.
            /// </summary>
            public const string InvalidEmailFormat = "This field should be an e-mail address or addresses in the format \"user@domain.topleveldomain\", separated by \";\".";
            /// <summary>
            /// This is the ABN shape: 2, 3, 3 and 3 digits, with optional hyphens, the same as the
            /// other number formats.
            /// </summary>
            public const string InvalidABNNumber = "ABN Number must be in the correct format. Enter in the format xx-xxx-xxx-xxx (hyphens optional).";
            /// <summary>
            /// The 8 places match MaxLengthDecimal in the outer class.
            /// </summary>
            public const string InvalidDecimal = "Must be a decimal value and can have up to 8 decimal places.";
            /// <summary>
            /// The image and password messages below live in ErrorMessages too, even though they
            /// are not field-format checks.
            /// </summary>
            public const string ErrorScalingImage = "There was a problem during the scaling process. Please choose another image.";
            public const string ErrorProcessingImage = "Error processing image.";
            public const string ErrorSelectingImage = "Error getting image. Please select local images on your device.";
            /// <summary>
            /// The password message goes with EnterPasswordOption, where the user types a password
            /// instead of reusing the current one.
            /// </summary>
            public const string ErrorBlankPassword = "Password field can not be blank!";
            public const string ErrorRetrieveImage = "Unable to retrieve image.";
        }

        /// <summary>
        /// The wording depends on a marker in ApiRequest.BaseUrl, so it follows the service address
        /// in use rather than a separate setting. The check is case-sensitive.
        /// </summary>
        public static string GetDeclarationText() => ApiRequest.BaseUrl.Contains("smartpayroll")
            ? "your Employee Kiosk or any other SmartPayroll"
            : "Direct Access, Employee Self Service or any other TelroVio";

        /// <summary>
        /// Reuses the declaration text so the guest login message names the same applications.
        /// </summary>
        public static string GetGuestLoginFailedText() => $"To use Guest Login for this user, you must first setup your authenticator via {GetDeclarationText()} applications.";

    }
}
