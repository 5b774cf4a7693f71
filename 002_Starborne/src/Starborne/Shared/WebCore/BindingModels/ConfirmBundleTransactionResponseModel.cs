/*
 * Result of a confirmed bundle transaction: the amount, the integer cost with its currency code,
 * the processing time and state, and the transaction id.
 */
namespace Starborne.Shared.WebCore.BindingModels
{
    #region Using Directives

    using System;
    using Starborne.WebCore.Common;

    #endregion Using Directives

    public class ConfirmBundleTransactionResponseModel
    {
        public Int32 Amount { get; set; }
        public Int32 Cost { get; set; }
        public String Currency { get; set; }
        public DateTime DateProcessed { get; set; }
        public TransactionState State { get; set; }
        public Int32 TransactionId { get; set; }

        /// <summary>
        /// For "EUR", Cost is divided by 100 as a double, so 1999 gives "19.99" and 2000 gives
        /// "20", formatted with the current culture's separator. Any other currency returns the
        /// integer unchanged, so 1999 gives "1999".
        /// </summary>
        public String GetCostWithDecimals()
        {
            return Currency == "EUR" ? String.Format("{0}", Cost / 100d) : String.Format("{0}", Cost);
        }
    }
}
