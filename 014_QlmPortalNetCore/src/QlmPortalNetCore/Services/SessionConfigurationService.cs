using Microsoft.Extensions.Configuration;

namespace QlmPortalNetCore.Services
{
    /// <summary>
    /// Provides session configuration settings from the application configuration.
    /// </summary>
    public class SessionConfigurationService
    {
        private readonly IConfiguration _configuration;

        public SessionConfigurationService(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// How many minutes of user inactivity before the session is ended.
        /// Defaults to 23 minutes if not configured.
        /// </summary>
        public int SessionTimeoutMinutes
        {
            get
            {
                // Read on every access rather than cached, so each call sees the current
                // configuration value.
                var setting = _configuration["SessionTimeoutMinutes"];
                // A missing key, non-numeric or overflowing text, zero and negatives all fall
                // through to the default.
                if (int.TryParse(setting, out var minutes) && minutes > 0)
                    return minutes;
                return 23;
            }
        }
    }
}
