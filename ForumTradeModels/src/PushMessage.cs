/*
 * Defines the kinds of push notification and a push record with a numeric id, timestamp, kind and
 * a payload kept as a string.
 */
using System;

namespace ForumTrade.Models
{
    public enum PushMessageTypeEnum : byte
    {
        Balance = 1,
        Drawout = 2,
        Drawin = 3,
        NewScam = 4,
        BalanceWithStr = 5
    }

    public class PushMessage
    {
        public long PushId { get; set; }
        public DateTime DateTime { get; set; }
        public PushMessageTypeEnum Type { get; set; }
        public string MessageJSON { get; set; }
    }
}
