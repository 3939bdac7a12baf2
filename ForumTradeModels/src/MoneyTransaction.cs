/*
 * Describes a ledger movement from one user's balance to another's, each side naming its own
 * currency, balance kind and amount, plus a reason and comment. A light variant carries the same
 * fields, and a push wrapper adds an unchecked-income count.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ForumTrade.Models
{
    public class MoneyTransaction
    {
        public int Id { get; set; }
        public string Reason { get; set; }
        public DateTime Created { get; set; }

        /// <summary>
        /// Separate From and To currency, kind and value let one record move money between balance
        /// kinds such as Free and Hold, or across currencies with different amounts.
        /// </summary>
        public string FromUser { get; set; }
        public CurrencyEnum FromCurrency { get; set; }
        public BalanceTypeEnum FromType { get; set; }
        public decimal FromValue { get; set; }

        public string ToUser { get; set; }
        public CurrencyEnum ToCurrency { get; set; }
        public BalanceTypeEnum ToType { get; set; }
        public decimal ToValue { get; set; } 

        public string Comment { get; set; }
    }

    public class MoneyTransactionLight
    {
        public int Id { get; set; }
        public string Reason { get; set; }
        public DateTime Created { get; set; }

        public string FromUser { get; set; }
        public CurrencyEnum FromCurrency { get; set; }
        public BalanceTypeEnum FromType { get; set; }
        public decimal FromValue { get; set; }

        public string ToUser { get; set; }
        public CurrencyEnum ToCurrency { get; set; }
        public BalanceTypeEnum ToType { get; set; }
        public decimal ToValue { get; set; }

        public string Comment { get; set; }
    }

    public class MoneyTxPushMessage
    {
        public MoneyTransaction Tx { get; set; }
        public int UncheckedIncome { get; set; }
    }
}
