using System;
using ForumTrade.Models;
using static ForumTrade.Models.P2P;

namespace ForumTrade.Models
{
    public static class P2PTransfer
    {
        /// <summary>
        /// The numbers are grouped: 1 to 3 form the normal flow, 10 is the conflict, and 20 and up
        /// are cancellation or arbitration outcomes. They are not contiguous, so a new member needs
        /// its own number and a case in GetStringStatus.
        /// </summary>
        public enum TransferStatus : byte
        {
            /// ======== ВЫ ДВИГАЕТЕ ДЕНЬГИ ===========
            Created = 1,

            Payed = 2,

            Confirmed = 3,
            /// ======= ВЫ ДВИГАЕТЕ ДЕНЬГИ =======

            Conflict = 10,

            Canceled = 20,

            CanceledByConflict = 31,

            ConfirmedByConflict = 32
        }



        /// <summary>
        /// Запрос на вывод с карты
        /// </summary>
        public class P2PDrawOutRequest
        {
            public int Id { get; set; }
            public string Nickname { get; set; }

            /// <summary>
            /// Only account ids are held here; P2PDrawOutRequestFull holds the resolved P2PAccount
            /// objects instead.
            /// </summary>
            public int[] AccountsIds { get; set; }

            /// <summary>
            /// Остаток, сколько осталось вывести денег
            /// </summary>
            public decimal RemainderValue { get; set; }

            /// <summary>
            /// Отсюда будут вычеты средств
            /// </summary>
            public decimal DrawOutValue { get; set; }

            /// <summary>
            /// Запрос закрывается, если менее этого запроса можно вывести
            /// </summary>
            public decimal MinOutValue { get; set; }

            /// <summary>
            /// Currency shared by RemainderValue, DrawOutValue and MinOutValue of this request.
            /// </summary>
            public CurrencyEnum Currency { get; set; }
            public DateTime Created { get; set; }
            public bool Closed { get; set; }
        }

        /// <summary>
        /// Запрос на вывод с карты
        /// </summary>
        public class P2PDrawOutRequestFull
        {
            public int Id { get; set; }
            public string Nickname { get; set; }

            /// <summary>
            /// Same fields as P2PDrawOutRequest, except that the account ids are replaced by full
            /// account objects.
            /// </summary>
            public P2PAccount[] Accounts { get; set; }

            /// <summary>
            /// Остаток, сколько осталось вывести денег
            /// </summary>
            public decimal RemainderValue { get; set; }

            /// <summary>
            /// Отсюда будут вычеты средств
            /// </summary>
            public decimal DrawOutValue { get; set; }

            /// <summary>
            /// Запрос закрывается, если менее этого запроса можно вывести
            /// </summary>
            public decimal MinOutValue { get; set; }

            public CurrencyEnum Currency { get; set; }
            public DateTime Created { get; set; }
            public bool Closed { get; set; }
        }

        /// <summary>
        /// Bundles a transfer with the two accounts named by its DrawInAccountId and
        /// DrawOutAccountId.
        /// </summary>
        public class P2PDrawTransferFull
        {
            public P2PDrawTransfer Transfer { get; set; }
            public P2PAccount DrawInAccount { get; set; }
            public P2PAccount DrawOutAccount { get; set; }
        }


        public class P2PDrawTransfer
        {
            public int Id { get; set; }
            public int DrawOutRequestId { get; set; }
            public string DrawInUser { get; set; }
            public string DrawOutUser { get; set; }
            public int DrawInAccountId { get; set; }
            public int DrawOutAccountId { get; set; }
            public int ConflictTalkId { get; set; }
            public decimal Value { get; set; }
            public CurrencyEnum Currency { get; set; }
            public DateTime Created { get; set; }
            public DateTime Updated { get; set; }
            /// <summary>
            /// Holds only the current status; each change is kept as a separate
            /// P2PDrawTransferChange linked by DrawTransferId.
            /// </summary>
            public TransferStatus Status { get; set; }

            public string GetStringStatus()
            {
                return GetStringStatus(Status);
            }

            /// <summary>
            /// Unlisted values, including 0, fall through to an empty string.
            /// </summary>
            public static string GetStringStatus(TransferStatus status)
            {
                switch (status)
                {
                    case TransferStatus.Created: return "ждем платежа";
                    case TransferStatus.Payed: return "оплачено";
                    case TransferStatus.ConfirmedByConflict: return "завершен по арбитражу";
                    case TransferStatus.Confirmed: return "завершен";
                    case TransferStatus.Conflict: return "арбитраж";
                    case TransferStatus.Canceled: return "отменен";
                    case TransferStatus.CanceledByConflict: return "отменен по арбитражу";
                }

                return "";
            }
        }

        /// <summary>
        /// Изменения статуса перевода P2P
        /// </summary>
        public class P2PDrawTransferChange
        {
            public int Id { get; set; }
            public int DrawTransferId { get; set; }
            public DateTime DateTime { get; set; }
            public string Comment { get; set; }
            /// <summary>
            /// The status recorded by this change, alongside its DateTime and Comment.
            /// </summary>
            public TransferStatus Status { get; set; }
        }

        /// <summary>
        /// Контекст пополнения
        /// </summary>
        public class P2PTransferContext
        {
            public int Id { get; set; }
            public DateTime Created { get; set; }
            public DateTime UntilTime { get; set; }
            public P2PAccount DrawInAccount { get; set; }
            public decimal Amount { get; set; }

            /// <summary>
            /// Минимальная сумма к выводу
            /// </summary>
            public decimal MinAmount { get; set; }
        }

        /// <summary>
        /// Вызов к транзакции, например в Баре и реке
        /// </summary>
        public class P2PTransferInvite
        {
            public int Id { get; set; }
            public DateTime Created { get; set; }
            public DateTime UntilTime { get; set; }
            public decimal Amount { get; set; }
            public CurrencyEnum Currency { get; set; }
            /// <summary>
            /// The invite names an account type rather than an account id, so any account of that
            /// type fits it.
            /// </summary>
            public P2P.AccountTypeEnum AccountType { get; set; }
            public int ForDrawOutId { get; set; }
            public string ForNickname { get; set; }
        }

        /// <summary>
        /// Информация о выводе
        /// </summary>
        public class P2PDrawOutInfo
        {
            /// <summary>
            /// Сколько раз выводили с карты
            /// </summary>
            public int Count { get; set; }

            /// <summary>
            /// Сколько всего
            /// </summary>
            public decimal Amount { get; set; }
        }

        /// <summary>
        /// Информация о состоянии перевода
        /// </summary>
        public class MyP2PDrawInfo
        {
            /// <summary>
            /// Запросы на вывод
            /// </summary>
            public P2PDrawOutRequestFull[] DrawOuts { get; set; }

            /// <summary>
            /// Запросы на пополнение
            /// </summary>
            public P2PTransferContext[] DrawIns { get; set; }

            /// <summary>
            /// Переводы
            /// </summary>
            public P2PTransferInfo[] ActiveTransfers { get; set; }

            /// <summary>
            /// Вызовы, отправленные на Бар и Река
            /// </summary>
            public P2PTransferInvite[] Invites { get; set; }
        }
    }

    /// <summary>
    /// Declared outside P2PTransfer but used by MyP2PDrawInfo.ActiveTransfers. It holds the same
    /// data as P2PDrawTransferFull under different property names.
    /// </summary>
    public class P2PTransferInfo
    {
        public P2PTransfer.P2PDrawTransfer DrawTransfer { get; set; }
        public P2PAccount DrawOutAccount { get; set; }
        public P2PAccount DrawInAccount { get; set; }
    }
}
