/*
 * Formats a cost as text. For EUR, Cost is divided by 100, so 1999 gives 19.99 using the current
 * culture's separator. Any other currency returns only its code.
 */
namespace Starborne.Shared.WebCore.Utilities
{
    public static class XCostAndCurrencyItems
    {
        public static string GetCostWithDecimals(this ICurrencyCodeAndIntegerBasedCost item)
        {
            switch (item.Currency)
            {
                case "EUR":
                    return $"{item.Cost/100.0}";
                default:
                    return $"{item.Currency}";
            }
        }
    }
}
