namespace QlmServerUtils
{
    /// <summary>
    /// Password policy configuration settings.
    /// </summary>
    public class PasswordPolicySettings
    {
        /// <summary>Require at least one digit in a password.</summary>
        public bool RequireDigit
        {
            get => _requireDigit;
            set => _requireDigit = value;
        }
        private bool _requireDigit = true;
        /// <summary>Require at least one lowercase letter in a password.</summary>
        public bool RequireLowercase
        {
            get => _requireLowercase;
            set => _requireLowercase = value;
        }
        private bool _requireLowercase = true;
        /// <summary>Require at least one uppercase letter in a password.</summary>
        public bool RequireUppercase
        {
            get => _requireUppercase;
            set => _requireUppercase = value;
        }
        private bool _requireUppercase = true;
        /// <summary>Require at least one non-alphanumeric character in a password.</summary>
        public bool RequireNonAlphanumeric
        {
            get => _requireNonAlphanumeric;
            set => _requireNonAlphanumeric = value;
        }
        private bool _requireNonAlphanumeric = true;
        /// <summary>Required password length.</summary>
        public int RequiredLength
        {
            get => _requiredLength;
            set => _requiredLength = value;
        }
        private int _requiredLength = 6;
        /// <summary>Required number of unique characters in a password.</summary>
        public int RequiredUniqueChars
        {
            get => _requiredUniqueChars;
            set => _requiredUniqueChars = value;
        }
        private int _requiredUniqueChars = 1;
        /// <summary>Build a string representation of this PasswordPolicySettings</summary>
        public override string ToString()
        {
            // The handler is sized ahead for 131 literal characters and 6 formatted values, and
            // that size is only a capacity hint. The text has no closing bracket because none is
            // ever appended.
            System.Runtime.CompilerServices.DefaultInterpolatedStringHandler handler = new System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(131, 6);
            handler.AppendLiteral(@"PasswordPolicySettings [RequireDigit=");
            handler.AppendFormatted(_requireDigit);
            handler.AppendLiteral(@", RequireLowercase=");
            handler.AppendFormatted(_requireLowercase);
            handler.AppendLiteral(@", RequireUppercase=");
            handler.AppendFormatted(_requireUppercase);
            handler.AppendLiteral(@", RequireNonAlphanumeric=");
            handler.AppendFormatted(_requireNonAlphanumeric);
            handler.AppendLiteral(@", RequiredLength=");
            handler.AppendFormatted(_requiredLength);
            handler.AppendLiteral(@", RequiredUniqueChars=");
            handler.AppendFormatted(_requiredUniqueChars);
            return handler.ToStringAndClear();
        }
    }
}
