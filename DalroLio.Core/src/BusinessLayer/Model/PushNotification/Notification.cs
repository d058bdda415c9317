/*
 * Serializable push notification with id, title, message, date, read state and type, plus an
 * open-ended Data dictionary for extra values.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.PushNotification
{
    [Serializable]
    public class Notification
    {
        public int Id { get; set; }

        public string Message { get; set; }
        
        public DateTime NotificationDate { get; set; }
        
        public bool Read { get; set; }
        
        public string Title { get; set; }
        
        public PushNotificationType Type { get; set; }
        
        public IDictionary<string, object> Data { get; set; }
    }
}
