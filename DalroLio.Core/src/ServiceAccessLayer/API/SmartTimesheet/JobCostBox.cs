/*
 * Fetches the job cost box levels as a list through ApiRequest.GetAsync, handing the result to
 * callback and any failure to errorHandler.
 */
using System;
using System.Collections.Generic;
using DalroLio.Core.BusinessLayer.Model.SmartTimesheet;

namespace DalroLio.Core.ServiceAccessLayer.API.SmartTimesheet
{
	public static class JobCostBox
	{
		private const string _getJobCostBoxesUrl = "/app/v/1/jobcostboxes ";

		public static void GetJobCostBoxes(Action<IList<JobCostBoxLevel>> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.GetAsync<IList<JobCostBoxLevel>>
			(
				string.Format(_getJobCostBoxesUrl),
				callback,
				errorHandler
			);
		}
	}
}
