/*
 * Serializable recursive form description in which each control has a name, a text value and a
 * ControlType, and may nest child controls in Controls.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.PersonalDetails
{
	[Serializable]
	public class FormControlViewModel
	{
		public IList<FormControlViewModel> Controls { get; set; }
		public string Name { get; set; }

		public ControlType Type { get; set; }

		public string Value { get; set; }

		public enum ControlType
		{
			Text = 0,
			Group = 1,
			Check = 2
		}
	}
}
