/*
 * Holds a user id together with a membership password hash, salt and format. The string fields
 * start as empty strings, so properties that are never set read as "" and not null, though the
 * setters store whatever value they are given, null included. The format's starting value comes
 * from a BlobArrayReader call made each time an instance is created.
 */
namespace QlmPortalNetCore.Controllers
{
    public class PasswordConversionRequest
    {
        public string UserId
        {
            get
            {
                return this.userId;
            }
            set
            {
                this.userId = value;
            }
        }

        public string MembershipPasswordHash
        {
            get
            {
                return this.membershipPasswordHash;
            }
            set
            {
                this.membershipPasswordHash = value;
            }
        }

        public string MembershipPasswordSalt
        {
            get
            {
                return this.membershipPasswordSalt;
            }
            set
            {
                this.membershipPasswordSalt = value;
            }
        }

        public int PasswordFormat
        {
            get
            {
                return this.passwordFormat;
            }
            set
            {
                this.passwordFormat = value;
            }
        }

        private string userId = string.Empty;

        private string membershipPasswordHash = string.Empty;

        private string membershipPasswordSalt = string.Empty;

        /// <summary>
        /// BlobArrayReader.GetInt32(1) is evaluated once per instance at construction; assigning
        /// PasswordFormat replaces that starting value.
        /// </summary>
        private int passwordFormat = BlobArrayReader.GetInt32(1);
    }
}
