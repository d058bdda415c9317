/*
 * Pay component with an id, a name, and inactive and blankable flags; ToString returns Name, so
 * lists show it directly.
 */
namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    public class PayComponent
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsTimesheetBlankable { get; set; }

        public bool Inactive { get; set; }

        /// <summary>
        /// Sets only Name; Id stays null.
        /// </summary>
        public PayComponent(string name)
        {
            Name = name;
        }

        public PayComponent()
        {
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
