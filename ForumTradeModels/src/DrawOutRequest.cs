/*
 * Describes a withdrawal request to a Qiwi wallet or card, and a record of which user took a
 * request for handling and when.
 */
using System;
using static ForumTrade.Models.P2P;

namespace ForumTrade.Models
{
    public class DrawOutRequest
    {
        #region Поля для ORM-провайдера
        /// <summary>
        /// The key and database-generated identity attributes apply to Id below; the region lines
        /// between them are ignored by the compiler.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key, System.ComponentModel.DataAnnotations.Schema.DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        #endregion

        public int Id { get; set; }
        public DateTime Created { get; set; }
        public string Nickname { get; set; }
        public CurrencyEnum Currency { get; set; }
        public decimal Value { get; set; }
        public AccountTypeEnum AccountType { get; set; }
        public string Account { get; set; }
        public bool Executed { get; set; }
        public bool Closed { get; set; }
        public string AutoComment { get; set; }
        public bool AutoProcessed { get; set; }
    }

    public class DrawOutRequestTaked
    {
        /// <summary>
        /// Stamps the take time with local DateTime.Now; the private setters keep all three values
        /// fixed after construction from outside the class.
        /// </summary>
        public DrawOutRequestTaked(DrawOutRequest request, string byNickname)
        {
            Request = request;
            ByNickname = byNickname;
            Taked = DateTime.Now;
        }

        public DrawOutRequest Request { get; private set; }

        public DateTime Taked { get; private set; }
        public string ByNickname { get; private set; }
    }
}
