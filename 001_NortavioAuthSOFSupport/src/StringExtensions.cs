using System.Web;
using Duende.IdentityServer.Validation;

namespace Nortavio.Auth.SOF.Support;

/// <summary>
/// Extensions for dealing with strings related to SMART on FHIR authorization
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Takes strings and concatenates them with commas (or commas followed by a space based on <paramref name="includeSpaceAfterComma" />)
    /// </summary>
    /// <param name="strings"></param>
    /// <param name="includeSpaceAfterComma">default is "," </param>
    /// <param name="limitTo">Limits the output, replacing the rest with an ellipses and how many are remaining (-1 for no max, the default) </param>
    /// <returns></returns>
    public static string CommaSeparated(this IEnumerable<string> strings, bool includeSpaceAfterComma = true, int limitTo = -1)
    {
        var separator = includeSpaceAfterComma ? ", " : ",";
        // Null or empty input gives an empty string. A lazy sequence is enumerated up to three
        // times here.
        if (strings != null && strings.Any())
        {
            var origCount = strings.Count();
            if (limitTo != -1 && origCount > limitTo)
            {
                // A limitTo of 2 over five items gives "a, b ... (3 more)". For a negative limitTo
                // other than -1, Take yields nothing and Math.Max keeps the count at the total.
                return $"{string.Join(separator, strings.Take(limitTo))}"
                     + $" ... ({origCount - Math.Max(limitTo, 0)} more)";
            }

            return string.Join(separator, strings);
        }
        return string.Empty;
    }

    /// <summary>
    /// Takes a given url string and checks if the url string begins with "/"
    /// If not, adds it.
    /// </summary>
    public static string? EnsureLeadingSlash(this string? url)
    {
        // Null stays null, and an empty string becomes "/".
        return url != null && !url.StartsWith("/") ? "/" + url : url;
    }
}
