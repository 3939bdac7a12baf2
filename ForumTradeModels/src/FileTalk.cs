/*
 * Links a stored file, with its hash, to a talk by id and flags whether it was migrated.
 */
namespace ForumTrade.Models
{
    public class FileTalk
    {
        public int RecordId { get; set; }
        public string FileId { get; set; } 
        public string Hash { get; set; } 
        public int TalkId { get; set; } 
        public bool Migrated { get; set; }
    }
}
