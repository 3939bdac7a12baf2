/*
 * Stores a complaint by one user against another, tied to a talk and the message it was made at,
 * plus a view that replaces both nicknames with user profile objects.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using QiwiApiSharp.Entities;

namespace ForumTrade.Models
{
    public sealed class ScamRequest
    {
        #region Поля для ORM-провайдера
        /// <summary>
        /// The key and identity attributes apply to Id; the region lines are ignored by the
        /// compiler.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        #endregion

        public int Id { get; set; }
        public string ByNickname { get; set; }
        public string ForNickname { get; set; }
        public int TalkId { get; set; }
        public int AtMessageId { get; set; }
    }

    public sealed class ScamRequestWithInfo
    {
        /// <summary>
        /// Copies Id, TalkId and AtMessageId from the request; its nicknames are not kept, only the
        /// supplied profiles.
        /// </summary>
        public ScamRequestWithInfo(ScamRequest request, UserInfo byUser, UserInfo forUser)
        {
            Id = request.Id;
            TalkId = request.TalkId;
            AtMessageId = request.AtMessageId;
            ByUser = byUser;
            ForUser = forUser;
        }

        public int Id { get; set; }
        public UserInfo ByUser { get; set; }
        public UserInfo ForUser { get; set; }
        public int TalkId { get; set; }
        public int AtMessageId { get; set; }
    }
}
