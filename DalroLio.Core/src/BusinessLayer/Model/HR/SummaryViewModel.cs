/*
 * Lists the forms for one template, with flags for whether the user may create them and which form
 * lists they may view.
 */
using System.Collections.Generic;
using DalroLio.Core.BusinessLayer.Model.HR;

namespace DalroLio.Core.BusinessLayer.Model.HR
{
	public class SummaryViewModel
	{
		public IList<FormViewModel> Forms { get; set; }
		public bool Creatable { get; set; }
		public bool CreatableForAnyone { get; set; }
		public bool CanViewMyForms { get; set; }
		public bool CanViewCreatedForms { get; set; }
		public string TemplateName { get; set; }
	}
}
