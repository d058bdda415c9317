/*
 * Holds one day of a work pattern in days and hours. Date parses AtDate on every read using the
 * current culture and throws FormatException when it cannot.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.LeaveRequest
{
	[Serializable]
	public class WorkPatternByDay
	{
		public string AtDate {get;set;}

		public DateTime Date
		{
			get
			{
				DateTime parsedDate;
				if (DateTime.TryParse(this.AtDate, out parsedDate))
				{
					return parsedDate;
				}

				throw new FormatException("Incorrect date format");
			}
		}

		public decimal Days {get;set;}
		public decimal Hours {get;set;}
	}
}
