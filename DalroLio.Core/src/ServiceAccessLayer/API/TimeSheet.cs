/*
 * Maps pay-run daily-timesheet operations onto backend endpoints. Reads go through GetAsync with
 * ids in the query string, and most writes go through PostAsync with the pay-run id in the path
 * and a model as the body. The type argument given to ApiRequest decides what callback receives,
 * which is why one config URL serves two methods. No state is kept between calls; results and
 * failures arrive only through callback and errorHandler.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model.TimeSheet;
using DalroLio.Core.Environment;

namespace DalroLio.Core.ServiceAccessLayer.API
{
	public class TimeSheet
	{
		#region api url

		private const string API_GET_INFO_USER = "/app/v/1/user?username={0}";
		/// <summary>
		/// The employee and manager pay-run lists differ only in their last path segment; both fix
		/// showall=false.
		/// </summary>
		private const string API_GET_EMPLOYEE_ONLINE_PAY_RUNS = "/app/v/1/onlinepayruns/employee?showall=false";
		private const string API_GET_MANAGER_ONLINE_PAY_RUNS = "/app/v/1/onlinepayruns/manager?showall=false";
		/// <summary>
		/// {0} is the pay-run id and {1} the employee code; for example, 12 and "E7" give
		/// ?payrunid=12&amp;employeecode=E7.
		/// </summary>
		private const string API_GET_DAILY_EMPLOYEE_TIMESHEETS = "/app/v/1/dailytimesheet?payrunid={0}&employeecode={1}";
		private const string API_GET_TIMESHEET_CONFIG = "/app/v/1/timesheetconfig?payrunid={0}";
		/// <summary>
		/// SaveTimeSheet and DeleteTimeSheet share this path; only the body type they post tells
		/// them apart.
		/// </summary>
		private const string API_SAVE_TIMESHEET = "/app/v/1/payrun/{0}/dailytimesheet";
		private const string API_SUBMIT_ALL_TIMESHEET = "/app/v/1/payrun/{0}/submitDailytimesheet";
		private const string API_APPROVE_TIMESHEET = "/app/v/1/payrun/{0}/approvedailytimesheet";
		private const string API_REPORTEE_TIMESHEET_SUMMARY = "/app/v/1/reporteetimesheetsummary?payrunid={0}&companycode={1}";
		/// <summary>
		/// Unlike the other pay-run writes, this path has no placeholder; the pay-run id travels in
		/// the body.
		/// </summary>
		private const string API_NOTIFY_EMPLOYEES_TIMESHEET = "/app/v/1/notifyemployees";
		/// <summary>
		/// relevantDate is built with Extensions.ToDateStringForSubmit (dd-MM-yyyy, as the summary
		/// calls write it).
		/// </summary>
		private const string API_GET_HOME_COSTBOX = "/app/v/1/employee/{0}/homecostbox?relevantDate={1}";
		#endregion api url

		//Method to get the current home cost box for the given employee
		public static void GetHomeCostBoxForEmployee(string employeeId, Action<HomeCostBoxInfo> callback, Func<Exception, string, bool> errorHandler)
		{
			// relevantDate is today's local date, written by ToDateStringForSubmit, so the home
			// cost box returned can change at midnight.
			ApiRequest.GetAsync<HomeCostBoxInfo>
			(
				string.Format(API_GET_HOME_COSTBOX, employeeId, BusinessLayer.Extensions.ToDateStringForSubmit(DateTime.Today)),
				callback,
				errorHandler
			);
		}
		public static void GetUserInfo(string userName, Action<UserInfo> callback, Func<Exception, string, bool> errorHandler)
		{
			// userName.ToString() throws a NullReferenceException on a null name before any
			// request is made.
			ApiRequest.GetAsync<UserInfo>
			(
				string.Format(API_GET_INFO_USER, userName.ToString()),
				callback,
				errorHandler
			);
		}

		public static void GetEmployeeOnlinePayRuns(Action<IList<OnlinePayRunInfo>> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.GetAsync<IList<OnlinePayRunInfo>>
			(
				API_GET_EMPLOYEE_ONLINE_PAY_RUNS,
				callback,
				errorHandler
			);
		}

		public static void GetManagerOnlinePayRuns(Action<IList<OnlinePayRunInfo>> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.GetAsync<IList<OnlinePayRunInfo>>
			(
				API_GET_MANAGER_ONLINE_PAY_RUNS,
				callback,
				errorHandler
			);
		}

		public static void GetDailyEmployeeTimesheet(int payrunId, string employeeCode, Action<DailyTimesheet> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.GetAsync<DailyTimesheet>
			(
				string.Format(API_GET_DAILY_EMPLOYEE_TIMESHEETS, payrunId.ToString(), employeeCode),
				callback,
				errorHandler
			);
		}

		public static void GetTimeSheetConfig(int payrunId, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			// Asks for the config as a string, so callback gets the payload without mapping it to
			// a type.
			ApiRequest.GetAsync<string>
			(
				string.Format(API_GET_TIMESHEET_CONFIG, payrunId.ToString()),
				callback,
				errorHandler
			);
		}

		public static void GetTimeSheetConfigObject(int payrunId, Action<TimesheetConfig> callback, Func<Exception, string, bool> errorHandler)
		{
			// Same URL as GetTimeSheetConfig, but the response deserialises into TimesheetConfig.
			ApiRequest.GetAsync<TimesheetConfig>
			(
				string.Format(API_GET_TIMESHEET_CONFIG, payrunId.ToString()),
				callback,
				errorHandler
			);
		}

		public static void SaveTimeSheet(int payrunId, DailyTimesheet dailyTimesheetInfo, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.PostAsync<string>
			(
				string.Format(API_SAVE_TIMESHEET, payrunId.ToString()),
				dailyTimesheetInfo,
				callback,
				errorHandler
			);
		}

		public static void DeleteTimeSheet(int payrunId, EmployeeTimesheetDeleteModel employeeTimesheetValueIdsToDelete, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			// Posts to the save path with an EmployeeTimesheetDeleteModel body, so that endpoint
			// has to accept both body shapes.
			ApiRequest.PostAsync<string>
			(
				string.Format(API_SAVE_TIMESHEET, payrunId.ToString()),
				employeeTimesheetValueIdsToDelete,
				callback,
				errorHandler
			);
		}

		public static void SubmitAllTimeSheet(int payrunId, SubmitTimesheetModel submitTimesheetModel, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.PostAsync<string>
			(
				string.Format(API_SUBMIT_ALL_TIMESHEET, payrunId.ToString()),
				submitTimesheetModel,
				callback,
				errorHandler
			);
		}

		public static void ApproveTimesheet(int payrunId, ApproveTimesheetModel approveTimesheetModel, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			// The approval model goes to the pay-run's approve path; the pay-run id sits in the
			// URL as well as anywhere the model holds it.
			ApiRequest.PostAsync<string>
			(
				string.Format(API_APPROVE_TIMESHEET, payrunId.ToString()),
				approveTimesheetModel,
				callback,
				errorHandler
			);
		}

		public static void NotifyEmployeesTimesheet(int payrunId, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			// The bare payrunId is posted as the body to a fixed URL.
			ApiRequest.PostAsync<string>
			(
				API_NOTIFY_EMPLOYEES_TIMESHEET,
				payrunId,
				callback,
				errorHandler
			);
		}

		public static void GetReporteeTimesheetSummary(int payrunId, string companyCode, Action<ReporteeTimesheet> callback, Func<Exception, string, bool> errorHandler)
		{
			// For example, payrunId 12 and company code "C1" give ?payrunid=12&companycode=C1.
			ApiRequest.GetAsync<ReporteeTimesheet>
			(
				string.Format(API_REPORTEE_TIMESHEET_SUMMARY, payrunId.ToString(), companyCode),
				callback,
				errorHandler
			);
		}
	}
}
