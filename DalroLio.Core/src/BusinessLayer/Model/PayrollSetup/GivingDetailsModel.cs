/*
 * Serializable name and amount of one giving, both held as text.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.PayrollSetup
{
    [Serializable]
    public class GivingDetailsModel
    {
        public string Name { get; set; }
        public string Amount { get; set; }
    }
}
