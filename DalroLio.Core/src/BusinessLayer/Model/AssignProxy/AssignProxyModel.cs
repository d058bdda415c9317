/*
 * Carries a proxy assignment: the proxy's person id and the start and end dates of the period.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.AssignProxy
{
	[Serializable]
	public class AssignProxyModel
	{
		public AssignProxyModel(DateTime StartDate, DateTime EndDate, int PersonId)
		{
			startDate = StartDate;
			endDate = EndDate;
			proxyPersonId = PersonId;
		}

		public DateTime startDate { get; set; }

		public DateTime endDate { get; set; }
		public int proxyPersonId { get; set; }
	}
}
