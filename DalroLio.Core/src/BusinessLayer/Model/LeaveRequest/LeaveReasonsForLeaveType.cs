/*
 * Groups the leave reasons available for one leave type id.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.LeaveRequest
{
	[Serializable]
	public class LeaveReasonsForLeaveType
	{
		public IList<LeaveReason> LeaveReasons {get;set;}
		public int LeaveTypeId {get;set;}
	}
}
