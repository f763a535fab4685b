/*
 * Defines the license data that is signed and validated. The converters write Kind by name and
 * ValidUntil as a date only.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Simplifier.Licensing;

public enum LicenseKind
{
    Evaluation = 0,
    Test = 1,
    Production = 2,
    Community = 3
}

public class LicenseOptions
{
    [JsonConverter(typeof(StringEnumConverter))]
    public LicenseKind Kind { get; }

    [JsonConverter(typeof(LicenseDateTimeConverter))]
    public DateTime ValidUntil { get; }

    public string Licensee { get; }

    public string[] Plugins { get; }

    public LicenseOptions(LicenseKind kind, DateTime validUntil, string licensee, string[] plugins)
    {
        Kind = kind;
        ValidUntil = validUntil;
        Licensee = licensee;
        Plugins = plugins;
    }
}

class LicenseDateTimeConverter : IsoDateTimeConverter
{
    public LicenseDateTimeConverter()
    {
        // Time of day is dropped when serialized, so an expiry reads back as midnight of that day.
        DateTimeFormat = "yyyy-MM-dd";
    }
}
