/*
 * Exposes the push-notification endpoints as static methods that hand a relative path, an optional
 * body and the caller's callback and errorHandler to ApiRequest. Results reach the caller only
 * through callback or errorHandler, since every method returns void. Apart from the URL constants,
 * no state is shared, so the calls can be made in any order.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

using DalroLio.Core.BusinessLayer.Model.PushNotification;
using DalroLio.Core.BusinessLayer;
using DalroLio.Core.BusinessLayer.Model;
using DalroLio.Core.Environment;

namespace DalroLio.Core.ServiceAccessLayer.API
{
	public class PushNotification
	{
		#region api url

		private const string _deletedeviceregistrationURL = "/app/v/1/deletedeviceregistration";
		private const string _deviceregistrationURL = "/app/v/1/deviceregistration";
		private const string _notificationsURL = "/app/v/1/notifications";
		/// <summary>
		/// {0} takes the notification id; for example, id 42 gives /app/v/1/notifications/42.
		/// </summary>
		private const string _notificationURL = "/app/v/1/notifications/{0}";

		#endregion api url

		public static void CreateOrUpdateDeviceRegistration(PushDeviceRegistration registration, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			// string.Format with no arguments returns the pattern unchanged, because it has no
			// placeholders.
			ApiRequest.PostAsync<string>
			(
				string.Format(_deviceregistrationURL),
				registration,
				callback,
				errorHandler
			);
		}

		public static void DeleteDeviceRegistration(DeleteModel entry, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			// Removal is sent as a POST with the DeleteModel as its body, not as an HTTP DELETE.
			ApiRequest.PostAsync<string>
			(
				string.Format(_deletedeviceregistrationURL),
				entry,
				callback,
				errorHandler
			);
		}

		public static void GetNotifications(Action<IList<Notification>> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.GetAsync<IList<Notification>>
			(
				_notificationsURL,
				callback,
				errorHandler
			);
		}

		/// <summary>
		/// Sends a PUT to the same collection path that GetNotifications reads, with no body, so
		/// only the verb picks the action.
		/// </summary>
		public static void UpdateNotifications(Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.PutAsync<string>
			(
				_notificationsURL,
				callback,
				errorHandler
			);
		}

		/// <summary>
		/// Sends a DELETE to the collection path, which covers every notification rather than a
		/// single id.
		/// </summary>
		public static void DeleteNotifications(Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.DeleteAsync<string>
			(
				_notificationsURL,
				callback,
				errorHandler
			);
		}

		/// <summary>
		/// Sends a PUT to a single notification's path, built from id.
		/// </summary>
		public static void UpdateNotification(int id, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.PutAsync<string>
			(
				string.Format(_notificationURL, id),
				callback,
				errorHandler
			);
		}

		public static void DeleteNotification(int id, Action<string> callback, Func<Exception, string, bool> errorHandler)
		{
			ApiRequest.DeleteAsync<string>
			(
				string.Format(_notificationURL, id),
				callback,
				errorHandler
			);
		}
	}
}
