/*
 * Entity Framework context for the ASP.NET Core Identity tables with IdentityUser as the user
 * type; it adds no entities of its own.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace QLMPortal.API.Models;

public class ApplicationDbContext : IdentityDbContext<IdentityUser>
{
    public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options)
        : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // Sets up the Identity schema; anything that overrides that mapping must come after this
        // call.
        base.OnModelCreating(builder);
    }
}
