/*
 * Pay group id and name, both held as strings.
 */
namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    public class PayGroup
    {
        public string PayGroupId { get; set; }

        public string PayGroupName { get; set; }
    }
}
