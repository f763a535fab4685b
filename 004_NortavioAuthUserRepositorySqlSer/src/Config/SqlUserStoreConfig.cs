namespace Nortavio.Auth.UserRepository.SqlServer.Config
{
    /// <summary>
    /// SQL Server User Store Configuration, bound from "UserStore:SqlServer"
    /// </summary>
    public class SqlUserStoreConfig
    {
        /// <summary>
        /// The connection string of the users database; null when not configured
        /// </summary>
        public string? ConnectionString { get; set; }
    }
}
