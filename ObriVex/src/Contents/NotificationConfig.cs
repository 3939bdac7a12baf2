using ForumTrade.Models;

namespace ObriVex.Contents
{
    /// <summary>
    /// A push of this type becomes a notification with this title and message.
    /// </summary>
    public class NotificationConfig
    {
        public PushMessageTypeEnum Type { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
