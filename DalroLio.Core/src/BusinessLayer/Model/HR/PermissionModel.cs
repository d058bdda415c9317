/*
 * Holds four flags saying whether an item may be viewed, edited, locked or deleted.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.HR
{
	[Serializable]
	public class PermissionModel
	{
		public bool Deletable { get; set; }
		public bool Editable { get; set; }
		public bool Lockable { get; set; }
		public bool Viewable { get; set; }
	}
}
