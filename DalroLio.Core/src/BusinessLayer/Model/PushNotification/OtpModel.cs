/*
 * Holds an OTP string together with a Browser string.
 */
namespace DalroLio.Core.BusinessLayer.Model.PushNotification
{
    public class OtpModel
    {
        public string OTP { get; set; }

        public string Browser { get; set; }
    }
}
