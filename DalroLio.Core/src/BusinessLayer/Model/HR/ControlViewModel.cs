/*
 * Describes one form control: its type, bound data source id, label, value, width and flags for
 * mandatory, read-only and summary display.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.HR
{
	[Serializable]
	public class ControlViewModel
	{
		public ControlConfig Config { get; set; }
		/// <summary>
		/// Child controls use this same type, so controls can nest to any depth.
		/// </summary>
		public IList<ControlViewModel> Controls { get; set; }
		public string ControlType { get; set; }
		public int DatasourceId { get; set; }
		public bool HasFutureValues { get; set; }
		public string Label { get; set; }
		public bool Mandatory { get; set; }
		public bool ReadOnly { get; set; }
		public bool Summary { get; set; }
		public string Value { get; set; }
		public string ValueType { get; set; }
		public bool ForceIsDirty { get; set; }
		public byte Width { get; set; }
	}
}
