/*
 * Links a stored icon file to a user by nickname and id and flags whether it was migrated.
 */
namespace ForumTrade.Models
{
    public class FileUserIcon
    {
        public int RecordId { get; set; }
        public string FileId { get; set; }
        public string Nickname { get; set; }
        public int UserId { get;  set; }
        public bool Migrated { get; set; }
    }
}
