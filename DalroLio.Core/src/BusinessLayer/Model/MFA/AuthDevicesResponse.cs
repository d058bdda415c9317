/*
 * Describes one registered device; the registration time arrives as a Unix timestamp stored in a
 * long.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.MFA
{
	public class AuthDevicesResponse
	{
		public string DeviceModel { get; set; }
		public string OperatingSystem { get; set; }
		public Guid SecureAuthId { get; set; }
		public long RegisteredDateUnixTimeStamp { get; set; }
	}
}
