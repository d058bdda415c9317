/*
 * JSON template for notifications: the data object's message, type and id have no setters and
 * always serialise to fixed placeholder strings.
 */
using Newtonsoft.Json;
using System;

namespace DalroLio.AndroidApp.Helper.Notifications
{
    [Serializable]
    public class TemplateModel
    {
        [JsonProperty("data")]
        public DataModel Data { get; set; }
    }

    [Serializable]
    public class DataModel
    {
        [JsonProperty("message")]
        public string Message { get { return "$(message)"; } }

        [JsonProperty("type")]
        public string Type { get { return "$(type)"; } }

        [JsonProperty("id")]
        public string Id { get { return "#(id)"; } }
    }

}
