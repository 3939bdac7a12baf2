/*
 * Records one user's conversion of an amount from one currency to another, keeping the source
 * value, the resulting value and the time.
 */
using System;

namespace ForumTrade.Models
{
    public class MoneyExchange
    {
        public string Id { get; set; }
        public DateTime Created { get; set; }
        public string Nickname { get; set; }
        public CurrencyEnum FromCurrency { get; set; }
        public CurrencyEnum ToCurrency { get; set; }
        public decimal FromValue { get; set; }
        public decimal ToValue { get; set; }
    }
}
