/*
 * Gives the three states of a leave request: pending, approved or withdrawn.
 */
namespace DalroLio.Core.BusinessLayer.Model.LeaveRequest
{
    public enum LeaveStatus
    {
        Pending,
        Approved,
        Withdrawn
    }
}
