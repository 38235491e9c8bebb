/*
 * Immutable pair of a time zone id and its display label.
 */
namespace TMClientWPF.Models;

public sealed record DisplayTimeZoneOption(string Id, string Label);
