/*
 * Pairs a user name with a time-based token.
 */
namespace DalroLio.Core.BusinessLayer.Model.MFA
{
	public class AuthOfflineCode
	{
		public string UserName { get; set; }
		public string TimeBasedToken { get; set; }
	}
}
