using Microsoft.EntityFrameworkCore;

namespace QlmDbContext.Models;

public partial class QlmDbContext : DbContext
{
    partial void OnModelCreatingPartial(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<ApiUsageLog>(entity =>
        {
            entity.ToTable("ApiUsageLog", "dbo");

            entity.Property(e => e.Id).ValueGeneratedOnAdd();

            entity.HasOne(d => d.Customer).WithMany(p => p.ApiUsageLogs).HasConstraintName("FK_ApiUsageLog_uftb_Customer");
        });

        modelBuilder.Entity<ApiUsageMonthly>(entity =>
        {
            entity.ToTable("ApiUsageMonthly", "dbo");

            entity.Property(e => e.Id).ValueGeneratedOnAdd();

            entity.HasOne(d => d.Customer).WithMany(p => p.ApiUsageMonthlies).HasConstraintName("FK_ApiUsageMonthly_uftb_Customer");
        });
    }
}
