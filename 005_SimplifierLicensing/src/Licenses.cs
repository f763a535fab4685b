/*
 * Builds an evaluation license for a licensee, valid for 30 days from now, with no plugins.
 */
using System;

namespace Simplifier.Licensing;

public static class Licenses
{
    public static LicenseOptions DefaultEvaluation(string licensee)
    {
        return new LicenseOptions(LicenseKind.Evaluation, DateTime.Now.Add(LicenseConstants.DefaultEvaluationPeriod), licensee, null);
    }
}
