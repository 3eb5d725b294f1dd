// Stand-in for Microsoft.EntityFrameworkCore.SqlServer's identity-column helpers, which a migrations model snapshot
// calls (part 014's ApplicationDbContextModelSnapshot): on MariaDB an identity column is a value generated on add
// (AUTO_INCREMENT); the seed and increment have no counterpart there and are left to the database.
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
    public static class SqlServerModelBuilderExtensions
    {
        public static ModelBuilder UseIdentityColumns(this ModelBuilder modelBuilder, long seed = 1, int increment = 1) => modelBuilder;
    }

    public static class SqlServerPropertyBuilderExtensions
    {
        public static PropertyBuilder<TProperty> UseIdentityColumn<TProperty>(this PropertyBuilder<TProperty> propertyBuilder, long seed = 1, int increment = 1)
            => propertyBuilder.ValueGeneratedOnAdd();
    }
}
