/*
 * Carries every field of a multi-factor request as a string, from app, user and device identity to
 * OTP, status, browser and IP address.
 */
namespace DalroLio.Core.BusinessLayer.Model.MFA
{
	public class MfaRequest
	{
		public string AppCode { get; set; }
		public string UserCode { get; set; }
		public string DeviceId { get; set; }
		public string DeviceCode { get; set; }
		public string DeviceModel { get; set; }
		public string OperatingSystem { get; set; }
		public string ServerKey { get; set; }
		public string Username { get; set; }
		public string OTP { get; set; }
		public string Status { get; set; }
		public string SecureAuthID { get; set; }
		public string Browser { get; set; }
		public string IPAddress { get; set; }
		public string Code { get; set; }
	}
}
