/*
 * Paged list of monetary transactions along with the search string used. Each transaction
 * implements ICurrencyCodeAndIntegerBasedCost, so GetCostWithDecimals can format its integer Cost.
 */
using System;
using System.Collections.Generic;
using Starborne.Shared.WebCore.Utilities;
using Starborne.WebCore.Common;

namespace Starborne.Shared.WebCore.Models.Response
{
    public class MonetaryTransactionsResponseModel
    {
        public List<MonetaryTransactionResponseModel> Transactions { get; set; }
        public string SearchString { get; set; }
        public int Page { get; set; }
        public int ItemsPerPage { get; set; }
        /// <summary>
        /// Page and LastPage are plain numbers with no range check here.
        /// </summary>
        public int LastPage { get; set; }
    }

    public class MonetaryTransactionResponseModel : ICurrencyCodeAndIntegerBasedCost
    {
        public DateTime DateCreated { get; set; }
        public int Id { get; set; }
        public TransactionState State { get; set; }
        public DateTime? DateProcessed { get; set; }
        public int? OfferId { get; set; }
        public int Amount { get; set; }
        public int Cost { get; set; }
        public string Currency { get; set; }
        public Guid PlayerId { get; set; }
        public string PlayerEmail { get; set; }

        public string ToUrlParameters()
        {
            // Fields are inserted as they are. For example, Cost 1999, Currency EUR and Id 7 give
            // paymentAmount=1999&currencyCode=EUR&shopperEmail=…&merchantReference=7.
            return $"paymentAmount={Cost}&currencyCode={Currency}&shopperEmail={PlayerEmail}&merchantReference={Id}";
        }
    }
}
