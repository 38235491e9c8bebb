/*
 * Pairs a rule set with driver hours, and adds an infringement list that starts empty for callers
 * to fill.
 */
using TMClientWPF.Models.DipTest;
using DriverHours = VelvoVex.Tachomaster.DriversHours.Main07.DriverHours;

namespace TMClientWPF.Models;

public class DriversHoursData(DriversHoursRuleSet ruleSet, DriverHours driverHours)
{
    public DriversHoursRuleSet RuleSet { get; } = ruleSet;
    public DriverHours DriverHours { get; } = driverHours;
    public List<DipTestInfringement> Infringements { get; } = [];
}
