using System.Collections.Generic;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility
{
    /// <summary>
    /// Gives the symbol written before a price for a currency code, such as "€" for "EUR".
    /// </summary>
    public static class CurrencyCodeMapper
    {
        private static readonly Dictionary<string, string> SymbolsByCode = new Dictionary<string, string>
        {
            { "EUR", "€" },
            { "USD", "$" },
            { "GBP", "£" },
            { "JPY", "¥" },
            { "CNY", "¥" },
            { "KRW", "₩" },
            { "RUB", "₽" },
            { "INR", "₹" },
            { "SEK", "kr " },
            { "NOK", "kr " },
            { "DKK", "kr " }
        };

        /// <summary>
        /// A code without a symbol of its own is written out with a space after it, e.g. "CHF ".
        /// </summary>
        public static string GetSymbol(string currencyCode)
        {
            if (string.IsNullOrEmpty(currencyCode))
                return string.Empty;

            string symbol;
            return SymbolsByCode.TryGetValue(currencyCode.ToUpperInvariant(), out symbol) ? symbol : currencyCode + " ";
        }
    }
}
