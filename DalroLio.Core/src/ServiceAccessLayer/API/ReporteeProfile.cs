/*
 * Fetches a manager's reportee list for a template and target, and delivers the deserialised list
 * to callback or the failure to errorHandler.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using DalroLio.Core.BusinessLayer.Model.ReporteeProfile;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.Environment;

namespace DalroLio.Core.ServiceAccessLayer.API
{
	public class ReporteeProfile
	{
		#region api url

		/// <summary>
		/// The query puts target first, so the Format call passes reporteeTarget before templateId.
		/// For example, templateId 7 and target 2 give ?target=2&amp;templateid=7.
		/// </summary>
		private const string API_GET_REPORTEES = "/app/v/1/reporteelist?target={0}&templateid={1}";
		#endregion

		// Method to get the list of reportees for a manager from the backend API
		public static void GetListEmployeeReportee(int templateId, int reporteeTarget, Action<IList<EmployeeReportee>> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.GetAsync<IList<EmployeeReportee>>
			(
				string.Format(API_GET_REPORTEES, reporteeTarget, templateId),
				callback,
				errorHandler
			);
		}
	}
}
