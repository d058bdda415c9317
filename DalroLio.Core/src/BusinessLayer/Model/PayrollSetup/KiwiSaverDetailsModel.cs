/*
 * Serializable KiwiSaver membership flag with employee and employer percentages, both held as
 * strings.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.PayrollSetup
{
    [Serializable]
    public class KiwiSaverDetailsModel
    {
        public string EmployeePercentage { get; set; }

        public string EmployerPercentage { get; set; }

        public bool IsKiwiSaverMember { get; set; }
    }
}
