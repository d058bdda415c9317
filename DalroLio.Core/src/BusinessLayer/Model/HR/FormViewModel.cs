/*
 * Describes one form instance: its controls, template, owner, attached documents and what the
 * current user may do with it. Those rights come from both the document flags and the Permissions
 * object.
 */
using System.Collections.Generic;
using System;
using DalroLio.Core.BusinessLayer.Model.Documents;

namespace DalroLio.Core.BusinessLayer.Model.HR
{
	[Serializable]
	public class FormViewModel
	{
		public IList<ControlViewModel> Controls { get; set; }
		public int FormId { get; set; }
		public string Name { get; set; }
		public string OwnerName { get; set; }
		public int PersonId { get; set; }
		public int TemplateId { get; set; }
        public IList<DocumentModel> Documents { get; set; }
        public bool DocumentViewable { get; set; }
        public bool DocumentEditable { get; set; }
        public PermissionModel Permissions { get; set; }
		public bool OwnedByCurrentUser { get; set; }
		public bool CreatedByCurrentUser { get; set; }
	}
}
