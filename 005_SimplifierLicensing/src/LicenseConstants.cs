/*
 * Holds the RSA key size and the default evaluation length.
 */
using System;

namespace Simplifier.Licensing;

public static class LicenseConstants
{
    public static int KeySize => 1024;
    public static TimeSpan DefaultEvaluationPeriod => TimeSpan.FromDays(30);
}
