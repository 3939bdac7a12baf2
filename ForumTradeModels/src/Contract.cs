/*
 * Models a trade contract between a seller and a buyer, linked to talk and topic ids, priced in a
 * currency and tracked by status and timestamps. StatusToString turns a status into a Russian
 * display label, either for this contract or for any given status value.
 */
using System;

namespace ForumTrade.Models
{
    public enum ContractTypeEnum : byte
    {
        Beznal = 1,
        BitCoin = 2
    }

    /// <summary>
    /// Status codes are not sequential: conflict outcomes sit at 30 and 31, cancel at 50, conflict
    /// at 60 and a cancel request at 90, so numeric order does not follow the workflow.
    /// </summary>
    public enum ContractStatusEnum : byte
    {
        Created = 1,
        Payed = 2,
        Executed = 3,
        FailedWithConflict = 30,
        ExecutedWithConflict = 31,
        Conflict = 60,
        Canceled = 50,
        CancelRequest = 90
    }

    public class Contract
    {
        public int Id { get; set; }
        public string Seller { get; set; }
        public string Buyer { get; set; }
        public int TalkId { get; set; }
        public int PrevTalkMessageIdAtCreate { get; set; }
        public int ConflictTalkId { get; set; }
        public ContractStatusEnum Status { get; set; }
        public int ReasonTopicId { get; set; }
        public string ReasonTopicName { get; set; }
        public string Goods { get; set; }
        public CurrencyEnum Currency { get; set; }
        public decimal Price { get; set; }
        public ContractTypeEnum ContractType { get; set; }
        public DateTime Created { get; set; }
        public DateTime Updated { get; set; }
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public string ContractReason { get; set; } = "";
        public string StatusToString()
        {
            return StatusToString(Status);
        }

        /// <summary>
        /// Each named status has its own label; any other byte cast to the enum falls to default
        /// and yields an empty string, e.g. (ContractStatusEnum)4 gives "".
        /// </summary>
        public static string StatusToString(ContractStatusEnum status)
        {
            switch (status)
            {
                case ContractStatusEnum.Canceled:
                    return "Отменен";
                case ContractStatusEnum.CancelRequest:
                    return "Запрос возврата";
                case ContractStatusEnum.Payed:
                    return "Оплачен";
                case ContractStatusEnum.Conflict:
                    return "Арбитраж";
                case ContractStatusEnum.Created:
                    return "Создан";
                case ContractStatusEnum.Executed:
                    return "Выполнен";
                case ContractStatusEnum.ExecutedWithConflict:
                    return "Закрыт в пользу продавца";
                case ContractStatusEnum.FailedWithConflict:
                    return "Закрыт в пользу покупателя";
                default:
                    return "";
            }
        }
    }
}
