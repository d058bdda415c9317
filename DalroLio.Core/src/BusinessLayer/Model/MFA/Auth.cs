/*
 * Builds a device registration record whose DeviceCode is derived from the device id and a token,
 * with a null token treated as empty.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DalroLio.Core.BusinessLayer.Model.MFA
{
	public class Auth
	{
		public string DeviceModel { get; set; }
		public string OperatingSystem { get; set; }
		public string UserCode { get; set; }
		public string DeviceId { get; set; }
		public string DeviceCode { get; set; }

		public Auth() { }

		public Auth(string deviceModel, string operatingSystem, string userCode, string deviceId, string token)
		{
			DeviceModel = deviceModel;
			OperatingSystem = operatingSystem;
			UserCode = userCode;
			DeviceId = deviceId;
			DeviceCode = GetDeviceCode(deviceId, token ?? string.Empty);
		}

		/// <summary>
		/// Hashes the UTF-8 bytes of token followed by deviceId with SHA-1 and returns the 20-byte
		/// digest as a 28-character Base64 string, so the same pair always gives the same code.
		/// </summary>
		public static string GetDeviceCode(string deviceId, string token)
		{
			var sha1Manager = new SHA1CryptoServiceProvider();
			var deviceCodeFrom = token + deviceId;
			var bytes = Encoding.UTF8.GetBytes(deviceCodeFrom);
			var hash = sha1Manager.ComputeHash(bytes);
			sha1Manager.Clear();
			return Convert.ToBase64String(hash);
		}
	}
}
