/*
 * Adds to the context's partial model setup, mapping the log and monthly usage entities to tables
 * in the dbo schema, each with a store-generated Id.
 */
using Microsoft.EntityFrameworkCore;

namespace QlmDbContext.Models;

public partial class QlmDbContext : DbContext
{
    partial void OnModelCreatingPartial(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<ApiUsageLog>(entity =>
        {
            entity.ToTable("ApiUsageLog", "dbo");

            // The database assigns Id on insert, so new rows leave it unset.
            entity.Property(e => e.Id).ValueGeneratedOnAdd();

        });

        modelBuilder.Entity<ApiUsageMonthly>(entity =>
        {
            entity.ToTable("ApiUsageMonthly", "dbo");

            entity.Property(e => e.Id).ValueGeneratedOnAdd();

        });
    }
}
