/*
 * Requests the leave summary and the next pay date for today's local date, which fills the {0}
 * path segment as dd-MM-yyyy, and hands the deserialised result to callback or the failure to
 * errorHandler.
 */
using System;
using Newtonsoft.Json;

using DalroLio.Core.BusinessLayer.Model.Summary;
using DalroLio.Core.Environment;
using DalroLio.Core.BusinessLayer;

namespace DalroLio.Core.ServiceAccessLayer.API
{
	public static class Summary
	{
		#region consts

		private const string _nextPayDateInfoURL = "/app/v/1/relevantdate/{0}/nextpaydate.json";
		/// <summary>
		/// {1} is 1 when allLeaveTypes is true and 0 otherwise, so a true flag gives
		/// /showAllLeaveTypes/1/ in the path.
		/// </summary>
		private const string _summaryInfoURL = "/app/v/1/relevantdate/{0}/showAllLeaveTypes/{1}/summary.json";
		#endregion consts

		public static void GetSummaryInfo(bool allLeaveTypes, Action<SummaryInfo> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.GetAsync<SummaryInfo>
			(
				string.Format(_summaryInfoURL, DateTime.Today.ToString("dd-MM-yyyy"), allLeaveTypes ? 1 : 0),
				callback,
				errorHandler
			);
		}

		public static void GetNextPayDateInfo(Action<NextPayDateInfo> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.GetAsync<NextPayDateInfo>
			(
				string.Format(_nextPayDateInfoURL, DateTime.Today.ToString("dd-MM-yyyy")),
				callback,
				errorHandler
			);
		}
	}
}
