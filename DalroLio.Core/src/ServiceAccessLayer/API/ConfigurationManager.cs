/*
 * Reads appSettings key/value pairs from an App.config file in the working directory and caches
 * them in a shared static collection. The AppSettings getter loads the file on first use.
 * ReadSettingsFromXml can also be called directly to replace the cache from any document.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml.Linq;

namespace DalroLio.Core.ServiceAccessLayer.API
{
    public static class ConfigurationManager
    {
        private static NameValueCollection _appSettings;

        public const string AppConfigFileName = "App.config";

        public static NameValueCollection AppSettings
        {
            get
            {
                if (_appSettings != null)
                {
                    return _appSettings;
                }
                LoadConfiguration();
                return _appSettings;
            }
        }
        private static void LoadConfiguration()
        {
            // With no file the cache stays null, so AppSettings returns null and retries the load
            // on every later access.
            if (!File.Exists(AppConfigFileName))
            {
                return;
            }
            using (var fileStream = File.OpenRead(AppConfigFileName))
            {
                var doc = XDocument.Load(fileStream);
                ReadSettingsFromXml(doc);
            }
        }

        public static void ReadSettingsFromXml(XDocument doc)
        {
            _appSettings = new NameValueCollection();
            var items = doc.Element("configuration").Elements("appSettings").Elements("add");
            foreach (var element in items)
            {
                if (element.Name.LocalName == "add")
                {
                    var key = element.Attribute("key").Value;
                    var val = element.Attribute("value").Value;
                    // Set overwrites existing keys, so if two add elements share key Url with
                    // values a then b, the collection holds b.
                    _appSettings.Set(key, val);
                }
            }
        }
    }
}
