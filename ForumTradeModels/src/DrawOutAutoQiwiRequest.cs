/*
 * Wraps a withdrawal request with the context of its automatic payout through an external API,
 * giving each new payout a string id drawn from one counter shared by the whole process.
 */
using System;
using System.Threading;

namespace ForumTrade.Models
{
    public enum DrawOutQiwiStatusEnum : byte
    {
        New = 1
    }

    public class DrawOutAutoQiwiRequestContext
    {
        public string Id { get; set; }

        /// <summary>
        /// По какой апи был производ перевод. Toqt - tinkoff, Toqw - qiwi
        /// </summary>
        public string ApiName { get; set; }
        public int DrawOutRequestId { get; set; }
        public long TransactionId { get; set; }
        public decimal ValueWithoutFee { get; set; }
        public DateTime Created { get; set; }
        public DrawOutQiwiStatusEnum Status { get; set; }
    }

    public class DrawOutAutoQiwiRequest
    {
        // Unix time in milliseconds when the first request is made; each new request takes the next number.
        private static long _lastId = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;

        /// <summary>
        /// Creates a fresh payout in state New; Interlocked.Increment gives concurrent constructors
        /// distinct ids, e.g. a counter at 1000 hands out "1001" then "1002". Created uses local
        /// time, while the counter was seeded from UTC.
        /// </summary>
        public DrawOutAutoQiwiRequest(DrawOutRequest request, decimal valueWithoutFee, string apiName)
        {
            Request = request;
            Context = new DrawOutAutoQiwiRequestContext
            {
                Created = DateTime.Now,
                ApiName = apiName,
                DrawOutRequestId = request.Id,
                Status = DrawOutQiwiStatusEnum.New,
                ValueWithoutFee = valueWithoutFee,
                Id = Interlocked.Increment(ref _lastId).ToString()
            };
        }

        /// <summary>
        /// Rebuilds a payout from a stored context without taking a new id from the counter.
        /// </summary>
        public DrawOutAutoQiwiRequest(DrawOutRequest request, DrawOutAutoQiwiRequestContext context)
        {
            Request = request;
            Context = context;
        }

        public string Id => Context.Id;

        public DrawOutAutoQiwiRequestContext Context { get; }
        public DrawOutRequest Request { get; }
        /// <summary>
        /// DateTime.MinValue marks a payout that has not been checked yet.
        /// </summary>
        public DateTime LastCheck { get; set; } = DateTime.MinValue;
    }
}
