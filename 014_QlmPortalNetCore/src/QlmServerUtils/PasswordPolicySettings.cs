namespace QlmServerUtils
{
    /// <summary>
    /// Class that stores password policy settings
    /// </summary>
    public class PasswordPolicySettings
    {
        // Password policy settings (initialized directly)
        private bool _requireDigit = false;
        private bool _requireLowercase = false;
        private bool _requireUppercase = false;
        private bool _requireNonAlphanumeric = false;
        /// <summary>
        /// These are the values returned when no readable security row exists: minimum length 8, at
        /// least 1 distinct character, and all four character classes optional.
        /// </summary>
        private int _requiredLength = 8;
        private int _requiredUniqueChars = 1;

        /// <summary>
        /// Whether to require numbers (0-9)
        /// </summary>
        public bool RequireDigit 
        { 
            get => _requireDigit; 
            set => _requireDigit = value; 
        }

        /// <summary>
        /// Whether to require lowercase letters (a-z)
        /// </summary>
        public bool RequireLowercase 
        { 
            get => _requireLowercase; 
            set => _requireLowercase = value; 
        }

        /// <summary>
        /// Whether to require uppercase letters (A-Z)
        /// </summary>
        public bool RequireUppercase 
        { 
            get => _requireUppercase; 
            set => _requireUppercase = value; 
        }

        /// <summary>
        /// Whether to require special characters (e.g.: !@#$%^&*)
        /// </summary>
        public bool RequireNonAlphanumeric 
        { 
            get => _requireNonAlphanumeric; 
            set => _requireNonAlphanumeric = value; 
        }

        /// <summary>
        /// Minimum required password length
        /// </summary>
        public int RequiredLength 
        { 
            // The setter accepts any integer without range checks.
            get => _requiredLength; 
            set => _requiredLength = value; 
        }

        /// <summary>
        /// Number of distinct characters required
        /// </summary>
        public int RequiredUniqueChars 
        { 
            get => _requiredUniqueChars; 
            set => _requiredUniqueChars = value; 
        }

        /// <summary>
        /// Display password policy as string
        /// </summary>
        public override string ToString()
        {
            // Default settings format as PasswordPolicy(Digit=False, Lower=False, Upper=False,
            // NonAlpha=False, Length=8, UniqueChars=1).
            return $"PasswordPolicy(Digit={RequireDigit}, Lower={RequireLowercase}, Upper={RequireUppercase}, " +
                   $"NonAlpha={RequireNonAlphanumeric}, Length={RequiredLength}, UniqueChars={RequiredUniqueChars})";
        }
    }
}
