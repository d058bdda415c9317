/*
 * Handles smart timesheet entries through ApiRequest: reading uses GET with the entry id in the
 * path, while creating, updating and deleting all use POST, each on its own path. The path alone
 * tells the backend which write is meant, and deletion sends a DeleteModel rather than the entry
 * itself. Each result or failure comes back through callback or errorHandler.
 */
using System;

using Newtonsoft.Json;

using DalroLio.Core.BusinessLayer.Model;
using DalroLio.Core.BusinessLayer.Model.SmartTimesheet;

namespace DalroLio.Core.ServiceAccessLayer.API.SmartTimesheet
{
	public static class Timesheet
	{
		/// <summary>
		/// {0} takes the entry id; for example, id 5 gives /app/v/1/smarttimesheetentries/5.
		/// </summary>
		private const string _getSmartTimesheetEntryModelUrl      = "/app/v/1/smarttimesheetentries/{0}";
		private const string _createSmartTimesheetEntryUrl        = "/app/v/1/smarttimesheetentries";
		/// <summary>
		/// Update and delete have their own POST paths instead of using PUT and DELETE on the
		/// entries path.
		/// </summary>
		private const string _updateSmartTimesheetEntryUrl        = "/app/v/1/putsmarttimesheetentries";
		private const string _deleteSmartTimesheetEntryUrl        = "/app/v/1/deletesmarttimesheetentries";


		public static void GetSmartTimesheetEntry(int id, Action<SmartTimesheetEntryModel> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.GetAsync<SmartTimesheetEntryModel>
			(
				string.Format(_getSmartTimesheetEntryModelUrl, id),
				callback,
				errorHandler
			);
		}

		public static void CreateSmartTimesheetEntry(SmartTimesheetEntryModel entry, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.PostAsync<string>
			(
				string.Format(_createSmartTimesheetEntryUrl),
				entry,
				callback,
				errorHandler
			);
		}

		public static void UpdateSmartTimesheetEntry(SmartTimesheetEntryModel entry, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			// The body has the same model type as in create; only the path separates an update
			// from a new entry.
			ApiRequest.PostAsync<string>
			(
                string.Format(_updateSmartTimesheetEntryUrl),
				entry,
				callback,
				errorHandler
			);
		}

		public static void DeleteSmartTimesheetEntry(DeleteModel entry, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			// Sends a DeleteModel rather than a SmartTimesheetEntryModel.
			ApiRequest.PostAsync<string>
			(
                string.Format(_deleteSmartTimesheetEntryUrl),
				entry,
				callback,
				errorHandler
			);
		}
	}
}
