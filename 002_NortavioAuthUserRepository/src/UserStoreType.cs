namespace Nortavio.Auth.UserRepository;

/// <summary>
/// The different store types available for Users/Roles
/// </summary>
public enum UserStoreType
{
    /// <summary>
    /// Use in memory <see cref="Microsoft.AspNetCore.Identity.IUserStore{TUser}"/> - i.e. for testing or demo purposes. 
    /// </summary>
    InMemory,

    /// <summary>
    /// Use SqlServer UserStore / RoleStore / UserManager implementation.
    /// Connection string to be set as "UserStore:SqlServer:ConnectionString" in configurations.
    /// </summary>
    SqlServer
}
