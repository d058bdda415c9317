/*
 * Describes one navigation page with a path, a title and nested child pages.
 */
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.HR
{
	public class PageViewModel
	{		
		public IList<PageViewModel> ChildPages { get; set; }
		public string Path { get; set; }
 	    public string Title { get; set; }
	}
}
