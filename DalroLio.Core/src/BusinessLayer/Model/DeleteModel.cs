/*
 * Carries an application type, an integer id and a byte-array version for a delete.
 */
namespace DalroLio.Core.BusinessLayer.Model
{
    public class DeleteModel
    {
        public string ApplicationType { get; set; }
        public int Id { get; set; }
        public byte[] Version { get; set; }
    }
}
