namespace Nortavio.Auth.UserRepository;

/// <summary>
/// This class stores the password for the Nortavio.Auth admin user.
/// For security reasons, it is not stored in appsettings.json,
/// but is injected from a suitable secrets store instead.
/// </summary>
public static class NortavioAuthAdmin
{
    /// <summary>
    /// The configuration key to use for the Nortavio.Auth admin password.
    /// </summary>
    public const string PasswordConfigKey = "ADMIN_PASSWORD";

    /// <summary>
    /// The name of the Nortavio.Auth admin user.
    /// </summary>
    public const string UserName = "FA_ADMIN";

    /// <summary>
    /// Stays null until InitializePassword is called; InitializeStore treats null and empty alike
    /// and then skips creating the admin user entirely.
    /// </summary>
    internal static string? NortavioAuthAdminPassword { get; private set; }

    /// <summary>
    /// Populates the password for the Nortavio.Auth admin user.
    /// </summary>
    /// <param name="password">A password for the admin user.</param>
    public static void InitializePassword(string password) => NortavioAuthAdminPassword = password;
}
