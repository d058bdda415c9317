/*
 * Holds one document's metadata and flags, as listed on a form. The start and end dates stay as
 * unparsed strings, so callers must parse them themselves.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.Documents
{
	[Serializable]
	public class DocumentModel
	{
		public string Comments { get; set; }
		public string EndDate { get; set; }
		public string FileName { get; set; }
		public int FileSize { get; set; }
		public int Id { get; set; }
		public bool LeaveDocument { get; set; }
		public bool ReadOnly { get; set; }
		public string StartDate { get; set; }
		public string Tags { get; set; }
		public string TemplateName { get; set; }
	}
}
