/*
 * Defines currency and balance-kind codes stored as bytes, and a Balance row giving one owner's
 * amount in one currency and kind, so an owner can have several rows.
 */
using System.ComponentModel.DataAnnotations;

namespace ForumTrade.Models
{
    public enum CurrencyEnum : byte
    {
        Rub = 1,
        Hour = 2,
        BitCoin = 3
    }

    public enum BalanceTypeEnum : byte
    {
        Hold = 1,
        Free = 2,
        Own = 3,
        Sys = 4,
    }

    public class Balance
    {
        public int Id { get; set; }
        /// <summary>
        /// Владелец
        /// </summary>
        public string Owner { get; set; }
        public CurrencyEnum Currency { get; set; }
        public BalanceTypeEnum Type { get; set; }
        public decimal Value { get; set; }
    }
}
