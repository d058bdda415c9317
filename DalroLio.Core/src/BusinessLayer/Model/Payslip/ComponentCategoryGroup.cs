/*
 * Serializable payslip category that is compared by Name alone, with three ready-made groups for
 * deductions, gross pay and net pay.
 */
using System;

namespace DalroLio.Core.BusinessLayer.Model.Payslip
{
    [Serializable]
    public class ComponentCategoryGroup
    {
        /// <summary>
        /// Each read builds a new instance, so compare groups with Equals: Deductions == Deductions
        /// is a reference check and gives false.
        /// </summary>
        public static ComponentCategoryGroup Deductions
        {
            get
            {
                return new ComponentCategoryGroup { Name = "Deductions" };
            }
        }

        public static ComponentCategoryGroup GrossPay
        {
            get
            {
                return new ComponentCategoryGroup { Name = "Gross Pay" };
            }
        }

        public static ComponentCategoryGroup NetPay
        {
            get
            {
                return new ComponentCategoryGroup { Name = "Net Pay" };
            }
        }

        public string Name { get; set; }

        /// <summary>
        /// Two groups are equal when their names match exactly, as a case-sensitive ordinal
        /// compare; a null Name on this instance throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ComponentCategoryGroup)
            {
                ComponentCategoryGroup cat = obj as ComponentCategoryGroup;

                return this.Name.Equals(cat.Name);
            }

            return false;
        }

        /// <summary>
        /// Hashes Name only, in step with Equals, so equal groups work as dictionary keys or in
        /// grouping.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }
    }
}
