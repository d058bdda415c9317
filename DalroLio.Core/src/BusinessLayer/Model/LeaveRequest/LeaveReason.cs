/*
 * Holds one selectable leave reason with a decimal value; ToString returns the name for display.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.LeaveRequest
{
	[Serializable]
	public class LeaveReason
	{
		public string Name { get; set; }
		public decimal Value { get; set; }

		public override string ToString()
		{
			return this.Name;
		}
	}
}
