// Written for part 014: the two fields of a migration preview row that 014's MembershipMigrationService fills for a
// user already in Identity without a profile (its Identity id and that the e-mail counts as confirmed); 009's models
// (MembershipMigrationModels.cs, built in the portal) hold the others.
namespace QlmServerUtils
{
    public partial class MembershipUserPreview
    {
        public string UserId { get; set; }
        public bool EmailConfirmed { get; set; }
    }
}
