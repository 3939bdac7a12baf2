/*
 * Groups peer-to-peer payout types: account kinds, a user's payout account with masking and
 * cleanup helpers, exchange order fields, and the list of account kinds on the stop list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ForumTrade.Models
{
    public static class P2P
    {
        public enum AccountTypeEnum : byte
        {
            Qiwi = 1,
            Card = 2
        }

        public class P2PAccount
        {
            public int Id { get; set; }
            public string OwnerNickname { get; set; }
            public CurrencyEnum Currency { get; set; }
            public AccountTypeEnum Type { get; set; }
            /// <summary>
            /// Тут может быть: +7999123123, +79991231231, 88122928 и т.д. смотря от типа
            /// </summary>
            public string AccountNumber { get; set; }
            public string RecipientName { get; set; }
            public bool Deleted { get; set; }

            /// <summary>
            /// Shows the kind label and the last four characters of the trimmed number, e.g. Qiwi
            /// "+79991231231" gives "🥝Qiwi : ****1231"; a number shorter than four characters is
            /// shown whole.
            /// </summary>
            public override string ToString()
            {
                return TypeToEmojiString(Type) + " : ****" +
                       new string(AccountNumber.Trim().Reverse().Take(4).Reverse().ToArray());
            }

            /// <summary>
            /// Overwrites AccountNumber with its masked form, so the full number is gone from this
            /// object afterwards.
            /// </summary>
            public void ProtectAccountNumber()
            {
                AccountNumber = GetCutAccountNumber();
            }
            /// <summary>
            /// Builds three asterisks plus the last four trimmed characters, e.g. "1234 5678" gives
            /// "***5678".
            /// </summary>
            public string GetCutAccountNumber()
            {
                return "***" +
                       new string(AccountNumber.Trim().Reverse().Take(4).Reverse().ToArray());
            }

            /// <summary>
            /// Any value other than Qiwi or Card returns an empty string.
            /// </summary>
            public static string TypeToEmojiString(AccountTypeEnum accountType)
            {
                if (accountType == AccountTypeEnum.Qiwi)
                {
                    return "🥝Qiwi";
                }
                else if (accountType == AccountTypeEnum.Card)
                {
                    return "💳Card";
                }

                return "";
            }

            /// <summary>
            /// Чистит счет для чистого репорта или поиска тинькова. Убирает только пробелы, что на всякий случай лежат в счете.
            /// </summary>
            /// <returns></returns>
            public string GetClearAccountNumber()
            {
                // Every type is trimmed at the ends, but only cards also lose inner spaces, so "
                // 1234 5678 " becomes "12345678" for a card and "1234 5678" for Qiwi.
                string accountValueCleared = AccountNumber.Trim();

                if (Type == AccountTypeEnum.Card)
                {
                    accountValueCleared = accountValueCleared.Replace(" ", "");
                }

                return accountValueCleared;
            }
        }


        public enum ExchangeDirectionEnum : byte
        {
            Sell = 1,
            Buy = 2
        }

        public class P2PExchangeOrder
        {
            public int Id { get; set; }
            public int CreatorId { get; set; }
            public bool Published { get; set; }
            public bool Blocked { get; set; }
            /// <summary>
            /// Defaults to an empty string, not null.
            /// </summary>
            public string ChainInfo { get; set; } = "";
            public ExchangeDirectionEnum Direction { get; set; }

            public int P2PAccountId { get; set; }
            public DateTime Updated { get; set; }
            public CurrencyEnum BaseAsset { get; set; }
            public CurrencyEnum QuoteAsset { get; set; }
            public decimal ExchangeRemainderBase { get; set; }
            public decimal BalanceFreeOfBase { get; set; }
            public decimal BalanceLockedOfBase { get; set; }
            public decimal PriceInQuote { get; set; }
            public decimal MinExchangeValueInQuote { get; set; }
            public decimal MaxExchangeValueInQuote { get; set; }
        }

        /// <summary>
        /// A read-only view that holds only Qiwi.
        /// </summary>
        public static readonly IReadOnlyList<AccountTypeEnum> StopAccountTypesList = new List<AccountTypeEnum>
            {AccountTypeEnum.Qiwi};
    }
}
