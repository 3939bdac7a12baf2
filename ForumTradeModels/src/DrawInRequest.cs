/*
 * Holds a deposit request (who, which currency and amount, when it expires, whether it was
 * executed or closed, and the payment link); DrawInURL carries just that link.
 */
using System;

namespace ForumTrade.Models
{
    public class DrawInRequest
    {
        public string Id { get; set; }
        public string SysId { get; set; }
        public DateTime Created { get; set; }
        public string Nickname { get; set; }
        public CurrencyEnum Currency { get; set; }
        public decimal Value { get; set; }
        public bool Executed { get; set; }
        public bool Closed { get; set; }
        public DateTime ExpireDateTime { get; set; }
        public string ByWho { get; set; }
        public string SiteId { get; set; }
        public string PayURL { get; set; }

    }

    public class DrawInURL
    {
        public string PayURL { get; set; }
    }


}
