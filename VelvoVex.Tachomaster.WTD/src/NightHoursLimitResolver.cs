using System;

namespace VelvoVex.Tachomaster.WTD;

/// <summary>
/// The raw settings rows a night-hours lookup needs, before fallback resolution.
/// </summary>
public sealed record NightHoursSettings(
    int? WorkerAgreement,
    long? DepartmentId,
    int? DepartmentAgreement,
    bool CompanyRowExists,
    int? CompanyAgreement);

public static class NightHoursLimitResolver
{
    /// <summary>
    /// Worker setting first, then department, then company, then the rule set's
    /// default; off when the rule set has no night limit.
    /// </summary>
    public static (int Minutes, NightHoursSource Source) Resolve(
        bool isMobileWorker,
        NightHoursSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);

        // The check applies regardless of any configured value: a stored nightagreement of
        // 0 on a non-mobile worker is normal, not an override, so those three settings rows
        // are not consulted at all off the mobile branch.
        var rules = WtdRuleSet.For(isMobileWorker);
        if (rules.DefaultNightHours == 0)
            return (0, NightHoursSource.NotMobile);

        // At the worker and department levels zero means "no value" (-> next level),
        // but a company row holding 0 turns the check off.
        if (settings.WorkerAgreement is { } w && w != 0)
            return (w, NightHoursSource.Worker);

        // A department value counts only alongside a nonzero department id. A value without one
        // falls through to the company level.
        if (settings.DepartmentId is { } d && d != 0 &&
            settings.DepartmentAgreement is { } da && da != 0)
            return (da, NightHoursSource.Department);

        if (settings.CompanyRowExists)
        {
            // A company row holding null also gives CompanyOff, not the default. Only a missing
            // company row reaches the rule default.
            return settings.CompanyAgreement is { } c and not 0
                ? (c, NightHoursSource.Company)
                : (0, NightHoursSource.CompanyOff);
        }

        return (rules.DefaultNightHours, NightHoursSource.Default);
    }
}

/// <summary>Where <see cref="NightHoursLimitResolver.Resolve"/> took the night-hours limit from.</summary>
public enum NightHoursSource { NotMobile, Worker, Department, Company, CompanyOff, Default }
