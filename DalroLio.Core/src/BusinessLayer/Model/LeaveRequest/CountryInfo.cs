/*
 * Names one country with its code and whether it is the default.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.LeaveRequest
{
	[Serializable]
	public class CountryInfo
	{
		public string Name { get; set; }
		public string Code { get; set; }
		public bool Default { get; set; }
	}
}
