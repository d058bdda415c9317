/*
 * Carries one analytics event as a category, an action and a free-text label.
 */
namespace DalroLio.Core.BusinessLayer.GoogleAnalytics
{
    public class GAEvent
    {
        public GAEventCategory Category { get; set; }

        public GAEventAction Action { get; set; }

        public string Label { get; set; }
    }
}
