/*
 * Serializable push registration for a device, holding its handle, name, platform, application
 * type and an integer installation id.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.PushNotification
{
    [Serializable]
    public class PushDeviceRegistration
    {
        public string ApplicationType { get; set; }

        public string DeviceName { get; set; }

        public string Handle { get; set; }

        public int InstallationId { get; set; }

        public string Platform { get; set; }
    }
}
