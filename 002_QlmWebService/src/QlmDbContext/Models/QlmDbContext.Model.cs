using Microsoft.EntityFrameworkCore;

namespace QlmDbContext.Models;

/// <summary>
/// The model hook that QlmDbContext.ApiUsage.cs fills: the read-only projections (Qry*, Vw*) without a key are mapped
/// keyless, then the partial configuration runs.
/// </summary>
public partial class QlmDbContext
{
    partial void OnModelCreatingPartial(ModelBuilder modelBuilder);

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        foreach (var entityType in modelBuilder.Model.GetEntityTypes().ToList())
        {
            if (entityType.FindPrimaryKey() == null)
                modelBuilder.Entity(entityType.ClrType).HasNoKey();
        }
        OnModelCreatingPartial(modelBuilder);
    }
}
