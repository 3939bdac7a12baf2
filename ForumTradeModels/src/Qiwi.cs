/*
 * Declares wallet credentials and the request and response shapes for creating and reading QIWI
 * bills. A bill request carries amount and expiry, a created bill adds a payment link, and status
 * and amount are nested objects.
 */
using System;
using Newtonsoft.Json;

namespace ForumTrade.Models
{
    public class QiwiWallet
    {
        public string Name { get; set; }
        public string PublicKey { get; set; }
        public string SecretKey { get; set; }
        public string Token { get; set; }
        public bool Active { get; set; }
    }


    public class QiwiResponce
    {
        public QiwiBill Bill { get; set; }
        public string Version { get; set; }
    }

    public class QiwiError
    {
        public string Description { get; set; }
    }


    public class QiwiBill
    {
        public string SiteId { get; set; }
        public string BillId { get; set; }
        public QiwiAmount Amount { get; set; }
        public QiwiStatus Status { get; set; }
        public DateTime CreationDateTime { get; set; }
        public DateTime ExpirationDateTime { get; set; }
    }

     public class QiwiBillCreated
    {
        public string SiteId { get; set; }
        public string BillId { get; set; }
        public QiwiAmount Amount { get; set; }
        public QiwiStatus Status { get; set; }
        public DateTime CreationDateTime { get; set; }
        public DateTime ExpirationDateTime { get; set; }
        /// <summary>
        /// Only the created-bill shape has PayUrl; otherwise it has the same fields as QiwiBill.
        /// </summary>
        public string PayUrl { get; set; }
    }

    public class QiwiBillRequest
    {
        public QiwiAmount Amount { get; set; }
        /// <summary>
        /// Expiry is a pre-formatted string, so the caller chooses the date format that is sent.
        /// </summary>
        public string ExpirationDateTime { get; set; }
        /// <summary>
        /// Both default to empty objects, so a serializer writes {} instead of null when they are
        /// not set.
        /// </summary>
        public object Customer { get; set; } = new object();
        public object CustomFields { get; set; } = new object();
    }

    public class QiwiAmount
    {
        public decimal Value { get; set; }
        public string Currency { get; set; }
    }


    public class QiwiStatus
    {
        public string Value { get; set; }
        public DateTime ChangedDateTime { get; set; }
    }
}
