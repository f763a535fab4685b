// Stand-in for the Duende.IdentityServer package, which is not served here: only the members that
// the parts call.

namespace Duende.IdentityServer.Models
{
    /// <summary>
    /// An API scope, known by its name.
    /// </summary>
    public class ApiScope
    {
        public ApiScope(string name) => Name = name;

        public string Name { get; }
    }
}

namespace Duende.IdentityServer.Validation
{
    /// <summary>
    /// A requested scope value; a scope without a parameter keeps its raw value as its name.
    /// </summary>
    public class ParsedScopeValue
    {
        public ParsedScopeValue(string rawValue) => ParsedName = rawValue;

        public string ParsedName { get; }
    }
}

namespace Duende.IdentityServer.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);
    }
}
