/*
 * Builds the smart timesheet summary and submission requests, each keyed by a start date written
 * as dd-MM-yyyy and the integer value of a DisplayFrequencyType. The weekly summary checks the
 * frequency before sending anything, the daily summary always sends Daily, and submission passes
 * the frequency through unchecked.
 */
using System;

using Newtonsoft.Json;

using DalroLio.Core.BusinessLayer.Model.SmartTimesheet;

namespace DalroLio.Core.ServiceAccessLayer.API.SmartTimesheet
{
	public static class Summary
	{
		/// <summary>
		/// Both URLs share one shape: {0} is the start date, with two-digit day and month, and {1}
		/// is the numeric frequency.
		/// </summary>
		private const string _summaryInfoUrl             = "/app/v/1/smarttimesheetsummaryinfos?startdate={0}&frequency={1}";
		private const string _timesheetSubmissionUrl     = "/app/v/1/smarttimesheetentrysubmissions?startdate={0}&frequency={1}";

		public static void GetWeeklyTimesheetSummary(DateTime startTime, TimesheetSummaryInfo.DisplayFrequencyType frequencyType, Action<WeeklyTimesheetSummaryInfo> callback, Func<Exception, string, bool> errorHandler)
		{
			// A non-weekly frequency never reaches the network; it goes straight to errorHandler
			// instead.
			if (TimesheetSummaryInfo.IsWeeklyDisplayFrequency(frequencyType))
			{

				ApiRequest.GetAsync<WeeklyTimesheetSummaryInfo>
				(
					string.Format(_summaryInfoUrl, startTime.ToString("dd-MM-yyyy"), (int)frequencyType),
					callback,
					errorHandler
				);
			}
			else
			{
				// The handler is called at once with an empty Exception and a message. Its bool
				// result is ignored, and callback does not run.
				errorHandler(new Exception(), "Incorrect DisplayFrequencyType for getting Weekly Timesheet Summary");
			}
		}

		public static void GetDailyTimesheetSummary(DateTime startTime, Action<DailyTimesheetSummaryInfo> callback, Func<Exception, string, bool> errorHandler)
		{
			// Reuses the summary URL with the frequency fixed to Daily, so the result deserialises
			// as DailyTimesheetSummaryInfo.
			ApiRequest.GetAsync<DailyTimesheetSummaryInfo>
			(
				string.Format(_summaryInfoUrl, startTime.ToString("dd-MM-yyyy"), (int)TimesheetSummaryInfo.DisplayFrequencyType.Daily),
				callback,
				errorHandler
			);
		}

		public static void SubmitSmartTimesheets(DateTime startTime, TimesheetSummaryInfo.DisplayFrequencyType frequencyType, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			// The date and frequency travel in the query string; the body is an empty string.
			ApiRequest.PostAsync<string>
			(
				string.Format(_timesheetSubmissionUrl, startTime.ToString("dd-MM-yyyy"), (int)frequencyType),
				string.Empty,
				callback,
				errorHandler
			);
		}
	}
}
