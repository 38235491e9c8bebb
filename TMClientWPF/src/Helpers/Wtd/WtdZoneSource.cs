/*
 * Two sources a working-time zone can be taken from: the company or the PC.
 */
namespace TMClientWPF.Helpers.Wtd;

public enum WtdZoneSource { Company, Pc }
