using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace Nortavio.Auth.UserRepository;

/// <summary>
/// Collection of methods to be used during the services initialization.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Adds the special conditions for <see cref="PasswordHasherOptions"/>
    /// </summary>
    /// <param name="services"><see cref="IServiceCollection"/></param>
    /// <param name="pwhIterationOverride">int for configured <see cref="PasswordHasherOptions"/>. Will use the default if the given value is lower than <see cref="AspNetIdentityConstants.PasswordHashIterationsMinimum"/></param>
    public static void AddIdentityPasswordHasherOptions(this IServiceCollection services, int pwhIterationOverride = 0)
    {
        services.Configure<PasswordHasherOptions>(
            options =>
            {
                // Math.Max makes the minimum a floor: the default 0, or any smaller value such as
                // 10_000, yields 600_000, while 1_000_000 is used as given.
                options.IterationCount = Math.Max(AspNetIdentityConstants.PasswordHashIterationsMinimum, pwhIterationOverride);
                // IdentityV3 selects the hash format that uses IterationCount, so the floor above
                // takes effect for newly hashed passwords.
                options.CompatibilityMode = PasswordHasherCompatibilityMode.IdentityV3;
            }
        );
    }
}
