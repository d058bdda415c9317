using System;

namespace DalroLio.Core.BusinessLayer.Model.PayrollSetup
{
    /// <summary>
    /// Amounts and codes are strings and are shown as they are, with no parsing.
    /// </summary>
    [Serializable]
    public class AccountBankDetailsModel
    {
        /// <summary>
        /// The number of the direct credit bank account (e.g. "00-0000-0000000-00").
        /// </summary>
        public string BankAccountNumber { get; set; }

        /// <summary>
        /// The direct credit bank account code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// The direct credit amount.
        /// </summary>
        public string DcAmount { get; set; }
        
        /// <summary>
        /// True if the bank takes a lodgement as the amount left once the other direct credits have been
        /// reduced. False if the bank is at the top of the list of the employee's direct credits to be
        /// extracted.
        /// </summary>
        public bool IsDirectCreditBalance { get; set; }

        /// <summary>
        /// The payment instructions particulars.
        /// </summary>
        public string Particulars { get; set; }

        /// <summary>
        /// The payment instructions reference.
        /// </summary>
        public string Reference { get; set; }
    }
}
