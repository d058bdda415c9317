/*
 * Holds flags saying whether two-factor setup is required and which parts of it the user has
 * completed.
 */
namespace DalroLio.Core.BusinessLayer.Model.MFA
{
	public class AuthSetup
	{
		public bool Requires2FA { get; set; }
		public bool HasRegisteredDevice { get; set; }
		public bool IsSetupRequired { get; set; }
		public bool IsFirstSetup { get; set; }
		public bool HasSetupSecurityQuestions { get; set; }
		public bool HasSetupAuthenticator { get; set; }
		public bool IsEmployee { get; set; }
	}
}
