namespace ForumTrade.Models
{
    public enum PushChanelTypeEnum : byte
    {
        Accounts = 1,
        Invoices = 2,
        Payments = 3,
        Users = 4
    }

    public class PushMessageChaneled
    {
        /// <summary>
        /// ChanelType picks the channel family; ChanelIds and UsersIds then narrow the target as
        /// their own comments describe.
        /// </summary>
        public PushChanelTypeEnum ChanelType { get; set; }
        /// <summary>
        /// Если null - пуш в общий канал.
        /// </summary>
        public int[] ChanelIds { get; set; }
        /// <summary>
        /// Пуш в приватный канал пользователей. null не обрабатывать.
        /// </summary>
        public int[] UsersIds { get; set; }
        public PushMessage PushMessage { get; set; }
    }
}
