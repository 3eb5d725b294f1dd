/*
 * Pairs a long status id with an optional caption, with no logic.
 */
namespace QlmDbContext.Models
{
    public class OrderStatus
    {
        public long OrderStatusId { get; set; }
        public string? OrderStatusCaption { get; set; }
    }

}
