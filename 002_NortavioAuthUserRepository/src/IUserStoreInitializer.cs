using System.Threading.Tasks;

namespace Nortavio.Auth.UserRepository;

/// <summary>
/// IUserStoreInitializer is the abstraction for the user-store and -manager initializers.
/// </summary>
public interface IUserStoreInitializer
{
    /// <summary>
    /// The initiailzation order to be used.
    /// </summary>
    int InitializationOrder { get; }

    /// <summary>
    /// The method whcih will initialize the store.
    /// </summary>
    /// <returns>An asynchrouous task.</returns>
    Task InitializeStore();
}
