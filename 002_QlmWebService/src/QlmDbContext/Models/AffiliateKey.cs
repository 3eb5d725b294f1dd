/*
 * Records, per affiliate and computer identifier, how many evaluation and permanent keys were
 * issued.
 */
namespace QlmDbContext.Models;

public class AffiliateKey
{
    public string AffiliateId { get; set; } = null!;

    public string ComputerId { get; set; } = null!;

    public long? NumIssuedEvalKeys { get; set; }

    public long? NumIssuedPermKeys { get; set; }
}
