/*
 * Seeds the Identity user store from configured users for testing. Each entry becomes a user whose
 * Id and user name are the configured username, created with or without a password. Its valid
 * claims are then attached, and an Email claim is copied onto the user. Every failure is logged
 * instead of thrown, so one bad entry does not stop the others. The class is built by dependency
 * injection with bound options, and then InitializeStore is awaited.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Duende.IdentityServer.Extensions;
using Nortavio.Auth.UserRepository;
using Nortavio.Auth.UserRepository.InMemory.Config;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Nortavio.Auth.UserRepository.InMemory
{
    /// <summary>
    /// Service that can be used to add in-memory users to the context for testing purposes
    /// </summary>
    public class InMemoryUserStoreInitializer : IUserStoreInitializer
    {
        private readonly UserManager<FhirUser> _userManager;
        private readonly InMemoryUserStoreConfig _config;
        private readonly ILogger<InMemoryUserStoreInitializer> _logger;

        /// <summary>
        /// Internal initialization order
        /// </summary>
        public int InitializationOrder => 2;

        #region CTOR
        /// <summary>
        /// Initializes a new instance of the <see cref="InMemoryUserStoreInitializer"/> class.
        /// </summary>
        /// <param name="userManager">The user manager</param>
        /// <param name="config">Optional configurations for the implementation</param>
        /// <param name="logger">Injected logger</param>
        public InMemoryUserStoreInitializer(
            UserManager<FhirUser> userManager,
            IOptions<InMemoryUserStoreConfig> config,
            ILogger<InMemoryUserStoreInitializer> logger)
        {
            _userManager = userManager;
            // The options value is read once here, so configuration changes made after
            // construction are not picked up.
            _config = config.Value;
            _logger = logger;
        }
        #endregion

        /// <summary>
        /// Adds user from configuration to an in-memory store
        /// </summary>
        public async Task InitializeStore()
        {
            // Add allowed users to context
            if (_config?.AllowedUsers is not null)
            {
                // Entries are processed in array order, so when two share a username the first one
                // is created and the later one fails.
                foreach (var userConfig in _config.AllowedUsers)
                {
                    // Id equals the username, which the user validator takes for the same user, so
                    // a duplicate username is refused here and is only logged.
                    var user = new FhirUser(userConfig.Username)
                    {
                        Id = userConfig.Username
                    };

                    IdentityResult result;
                    // The check sees users already stored, including those created earlier in this
                    // loop or by an earlier run, so calling InitializeStore twice turns every
                    // entry into a logged duplicate. A null or empty password creates the user
                    // with no password hash and skips password validation.
                    if (_userManager.Users.Any(u => u.Id == user.Id))
                        result = IdentityResult.Failed(_userManager.ErrorDescriber.DuplicateUserName(user.Id));
                    else if (userConfig.Password.IsNullOrEmpty())
                        result = await _userManager.CreateAsync(user);
                    else
                        result = await _userManager.CreateAsync(user, userConfig.Password);

                    // Claims are only processed for a user that was actually created.
                    if (!result.Succeeded)
                    {
                        _logger.LogError("One or more errors occured while trying to create user {UserName}. See the errors below", userConfig.Username);
                        foreach (var error in result.Errors)
                        {
                            _logger.LogError("{ErrorCode}: {ErrorDescription}", error.Code, error.Description);
                        }

                    }
                    else
                    {
                        // A null or empty claim list skips claim handling entirely.
                        if (userConfig.AdditionalClaims?.Any() == true)
                        {
                            var claimsToAdd = new List<Claim>();

                            foreach (var c in userConfig.AdditionalClaims)
                            {
                                // Claims with an empty name or value are logged and dropped, and
                                // the user's remaining claims are still added.
                                if (string.IsNullOrEmpty(c.Name))
                                {
                                    _logger.LogError("Found a claim without a name for user {UserName}. The claim will be skipped", userConfig.Username);
                                    continue;
                                }

                                if (string.IsNullOrEmpty(c.Value))
                                {
                                    _logger.LogError("Claim {ClaimName} for user {UserName} does not have a value. The claim will be skipped", c.Name, userConfig.Username);
                                    continue;
                                }

                                claimsToAdd.Add(new Claim(c.Name, c.Value));

                                // The claim name is matched case-insensitively, so "email" and
                                // "EMAIL" both match; with several Email claims, the last one's
                                // value ends up on the user.
                                var email = c.Name.Equals("Email", System.StringComparison.OrdinalIgnoreCase) ? c.Value : default;
                                if ((email != null) && (user.Email != email))
                                {
                                    user.Email = email;
                                }

                                // Runs after each accepted claim and stores the user, including
                                // any Email just copied.
                                await _userManager.UpdateAsync(user);
                            }

                            // All accepted claims go to the store in one call, and skipped claims
                            // are absent; for example, three configured claims with one nameless
                            // yield two.
                            var claimsResult = await _userManager.AddClaimsAsync(user, claimsToAdd);
                            if (!claimsResult.Succeeded)
                            {
                                _logger.LogError("One or more errors occured while trying to add claims for user {UserName}. See the errors below", userConfig.Username);
                                foreach (var error in claimsResult.Errors)
                                {
                                    _logger.LogError("{ErrorCode}: {ErrorDescription}", error.Code, error.Description);
                                }

                            }
                        }
                    }
                }
            }
        }
    }
}
