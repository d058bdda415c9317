/*
 * Describes an employee who can be chosen as a proxy. ToString joins first and last name with one
 * space, so the object displays as a full name.
 */
using System.Text;

namespace DalroLio.Core.BusinessLayer.Model.AssignProxy
{
	public class EmployeeAssignProxy
	{
		public string EmployeeCode { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public int PersonId { get; set; }

		public override string ToString()
    	{        
        	StringBuilder result = new StringBuilder(this.FirstName);
			result.Append(" ");
			result.Append(this.LastName);

			return result.ToString();
    	}
	}
}
