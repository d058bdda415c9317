/*
 * Carries a form save: value entries, each a dId paired with its string value, plus a relevant
 * date and a finished date.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.HR
{
	[Serializable]
	public class SaveViewModel
	{
		public List<ValueModel> formValues { get; set; }
		public DateTime relevantDate { get; set; }
		public DateTime finishedDate { get; set; }
	}

	[Serializable]
	public class ValueModel
	{
		public int dId { get; set; }
		public string value { get; set; }
	}
}
