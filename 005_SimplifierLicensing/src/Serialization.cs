/*
 * Provides two JSON serializer setups that both omit nulls: indented for license files, and
 * compact for the exact text that is signed and verified.
 */
using Newtonsoft.Json;

namespace Simplifier.Licensing;

public static class Serialization
{
    public static JsonSerializer GetPrettyJsonSerializer()
    {
        return new JsonSerializer() { Formatting = Formatting.Indented, NullValueHandling = NullValueHandling.Ignore };
    }

    public static JsonSerializer GetUniformJsonSerializer()
    {
        return new JsonSerializer() { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Ignore };
    }
}
