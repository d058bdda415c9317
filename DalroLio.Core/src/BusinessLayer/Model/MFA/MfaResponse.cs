/*
 * Carries a multi-factor call's result flag with any OTP, tokens, code and image string.
 */
namespace DalroLio.Core.BusinessLayer.Model.MFA
{
	public class MfaResponse
	{
		public bool Result { get; set; }
		public string OTP { get; set; }
		public string Token { get; set; }
		public string Code { get; set; }
		public string Image { get; set; }
		public string MfaToken { get; set; }
	}
}
