using System.Collections.Generic;

namespace Nortavio.Auth.UserRepository.InMemory.Config
{
    /// <summary>
    /// InMemory User Store Configuration
    /// </summary>
    public class InMemoryUserStoreConfig
    {
        /// <summary>
        /// Configuration location
        /// </summary>
        public const string ConfigLocation = "UserStore:InMemory";

        /// <summary>
        /// List of users
        /// </summary>
        public TestUserConfig[]? AllowedUsers { get; set; }
    }
    /// <summary>
    /// Configured test user
    /// </summary>
    public class TestUserConfig
    {
        /// <summary>
        /// Username
        /// </summary>
        public string? Username { get; set; }
        /// <summary>
        /// Password
        /// </summary>
        public string? Password { get; set; }
        /// <summary>
        /// Additional claims
        /// </summary>
        public List<ClaimConfig>? AdditionalClaims { get; set; }
    }
    /// <summary>
    /// Claim configuration
    /// </summary>
    public class ClaimConfig
    {
        /// <summary>
        /// Claim Name
        /// </summary>
        public string? Name { get; set; }
        /// <summary>
        /// Claim Value
        /// </summary>
        public string? Value { get; set; }
    }
}
