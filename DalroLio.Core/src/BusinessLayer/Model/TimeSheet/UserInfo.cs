/*
 * Serializable user context holding company and employee codes and ids, the person id, the
 * username, role names and a manager flag.
 */
using System;
using System.Collections.Generic;

namespace DalroLio.Core.BusinessLayer.Model.TimeSheet
{
    [Serializable]
    public class UserInfo
    {
        public string CompanyCode { get; set; }
        
        public int CompanyId { get; set; }

        public string EmployeeCode { get; set; }
        
        public int EmployeeId { get; set; }
        
        public bool IsManager { get; set; }

        public int PersonId { get; set; }

        public IList<string> Roles { get; set; }
        
        public string Username { get; set; }
    }
}
