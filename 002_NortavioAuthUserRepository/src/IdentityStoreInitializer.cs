/*
 * Seeds the identity store with the admin role and, when an admin password has been set, an admin
 * user who is in that role and has that password. InitializeStore runs the steps in a fixed order:
 * role, user, role membership, then password. Any failed IdentityResult goes to ProcessError,
 * which logs and throws, so the steps after it never run. The password comes from the static
 * NortavioAuthAdmin, so it has to be set before this runs.
 */
using Duende.IdentityServer.Extensions;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace Nortavio.Auth.UserRepository;

/// <summary>
/// IdentityStoreInitializer provides an abstract approach to build a user store.
/// </summary>
public class IdentityStoreInitializer : IUserStoreInitializer
{
    /// <summary>
    /// The constructor sets all three fields and nothing reassigns them.
    /// </summary>
    private readonly UserManager<FhirUser> _userManager;
    private readonly RoleManager<IdentityRole> _roleManager;
    private readonly ILogger<IdentityStoreInitializer> _logger;

    /// <inheritdoc />
    public int InitializationOrder => 1;

    /// <summary>
    /// Constructor to create the <see cref="IdentityStoreInitializer"/>.
    /// </summary>
    /// <param name="userManager"><see cref="UserManager{TUser}"/></param>
    /// <param name="roleManager"><see cref="RoleManager{TRole}"/></param>
    /// <param name="logger"><see cref="ILogger{TCategoryName}"/></param>
    public IdentityStoreInitializer(UserManager<FhirUser> userManager, RoleManager<IdentityRole> roleManager, ILogger<IdentityStoreInitializer> logger)
    {
        _userManager = userManager;
        _roleManager = roleManager;
        _logger = logger;
    }

    /// <summary>
    /// InitializeStore pre-configures the used store with the configured role(s) and admin-user.
    /// </summary>
    /// <exception cref="InvalidOperationException">Thrown if one of the actions fails.</exception>
    public async Task InitializeStore()
    {

        string adminRoleName = AspNetIdentityConstants.Roles.AdminRole;

        // The role is only created when it is missing, so running this again leaves an existing
        // role untouched.
        if (!await _roleManager.RoleExistsAsync(adminRoleName))
        {
            var adminRole = new IdentityRole(adminRoleName);

            var roleResult = await _roleManager.CreateAsync(adminRole);
            if (!roleResult.Succeeded)
            {
                ProcessError(roleResult, $"Could not create role '{adminRoleName}', see Logs for more information.",
                                    errorMessage: "One or more errors occurred while trying to create role {AdminRoleName}. See the errors below",
                                    errorMessageArgs: adminRoleName);

            }
        }

        // If InitializePassword was never called, the null becomes empty and the method returns
        // here, after the role step, without creating or changing any user.
        var adminPassword = NortavioAuthAdmin.NortavioAuthAdminPassword ?? string.Empty;

        if (adminPassword.IsNullOrEmpty())
        {
            return;
        }

        var userName = NortavioAuthAdmin.UserName;
        _logger.LogInformation("Checking {UserName} existence and setting password", userName);

        var user = await _userManager.FindByNameAsync(userName);
        if (user == null)
        {
            // The Id is set to the user name, so the admin user's key matches its name.
            user = new FhirUser(userName)
            {
                Id = userName
            };

            var userResult = await _userManager.CreateAsync(user);
            if (!userResult.Succeeded)
            {
                ProcessError(userResult, $"Could not create '{userName}'. See Logs for more information.",
                                    errorMessage: "One or more errors occurred while trying to create user {UserName}. See the errors below",
                                    errorMessageArgs: userName);
            }
        }

        // Checking membership first keeps repeated runs from trying to add the user to a role it
        // already has.
        if (!await _userManager.IsInRoleAsync(user, adminRoleName))
        {
            var addResult = await _userManager.AddToRoleAsync(user, adminRoleName);
            if (!addResult.Succeeded)
            {
                ProcessError(addResult, $"Could not add user '{userName}' to role {adminRoleName}. See Logs for more information.",
                                    errorMessage: "One or more errors occurred while trying to add user {UserName} to role {AdminRoleName}. See the errors below",
                                    errorMessageArgs: new object[] { userName, adminRoleName });
            }
        }

        // AddPasswordAsync fails for a user that already has a password, so the old one is removed
        // first; as a result, each run resets the admin password to the configured value.
        if (await _userManager.HasPasswordAsync(user))
        {
            await _userManager.RemovePasswordAsync(user);
        }

        var result = await _userManager.AddPasswordAsync(user, adminPassword);
        if (!result.Succeeded)
        {
            ProcessError(result, $"Could not set password for '{userName}'. See Logs for more information.",
                                errorMessage: "One or more errors occurred while trying to save the password for user {UserName}. See the errors below",
                                errorMessageArgs: userName);
        }

    }

    /// <summary>
    /// Logs the given error message and all errors of the <paramref name="result"/>, then throws.
    /// </summary>
    /// <exception cref="InvalidOperationException">Always thrown with <paramref name="exceptionMessage"/>.</exception>
    public void ProcessError(IdentityResult result, string exceptionMessage, string errorMessage, params object[] errorMessageArgs)
    {
        // errorMessage is a log template whose placeholders are filled in order from
        // errorMessageArgs; for example, {UserName} and {AdminRoleName} take the two entries of
        // the array passed in the role-membership case.
        _logger.LogError(errorMessage, errorMessageArgs);
        foreach (var error in result.Errors)
        {
            _logger.LogError("{ErrorCode}: {ErrorDescription}", error.Code, error.Description);
        }
        // The throw is unconditional, so any caller code after a ProcessError call is never
        // reached.
        throw new InvalidOperationException(exceptionMessage);
    }
}
