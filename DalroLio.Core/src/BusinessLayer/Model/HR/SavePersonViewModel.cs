/*
 * Adds no members to SaveViewModel; only its type differs.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.HR
{
	[Serializable]
	public class SavePersonViewModel : SaveViewModel
	{	
	}
}
