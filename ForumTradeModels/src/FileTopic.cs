/*
 * Links a stored file, with its hash, to a topic by id and flags whether it was migrated.
 */
namespace ForumTrade.Models
{
    public class FileTopic
    {
        public int RecordId { get; set; }
        public string FileId { get; set; }
        public string Hash { get; set; }
        public int TopicId { get; set; }
        public bool Migrated { get; set; }
    }
}
