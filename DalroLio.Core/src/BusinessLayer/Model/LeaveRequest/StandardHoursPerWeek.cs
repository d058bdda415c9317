/*
 * Carries a standard number of working hours per week.
 */
using System.ComponentModel.DataAnnotations;
using System;

namespace DalroLio.Core.BusinessLayer.Model.LeaveRequest
{
	[Serializable]
	public class StandardHoursPerWeek
	{
		public decimal Hours {get;set;}
	}
}
