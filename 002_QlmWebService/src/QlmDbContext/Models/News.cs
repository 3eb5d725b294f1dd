/*
 * Describes one news item with links, body text and optional dates.
 */
namespace QlmDbContext.Models
{
    public class News
    {
        public int Id { get; set; }
        public string? Title { get; set; }
        public string? Url { get; set; }
        public string? ImageUrl { get; set; }
        public string? Body { get; set; }
        public DateTime? PublishDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        /// <summary>
        /// Nullable, so any sort on it must place unset items somewhere.
        /// </summary>
        public int? ViewOrder { get; set; }
    }
}
