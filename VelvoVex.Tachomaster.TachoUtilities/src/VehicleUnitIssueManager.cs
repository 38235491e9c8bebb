/*
 * Reads a vehicle unit's serial number and registration from a decoded Gen1 or Gen2 download, with
 * one overload per generation and the same logic in each.
 */
namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital
{
    /// <summary>
    /// The VU's identity in a download, as the client logs and stores it.
    /// </summary>
    public static class VehicleUnitIssueManager
    {
        public static string GetSerialNumber(Gen1.VuTrepTechnicalData technicalData)
        {
            return technicalData.Identification.SerialNumber.Serial.ToString();
        }

        public static string GetSerialNumber(Gen2.VuTrepTechnicalData technicalData)
        {
            return technicalData.Identification.SerialNumber.Serial.ToString();
        }

        public static string GetVURegistration(Gen1.VuTrepOverview overview)
        {
            // A download with no registration gives an empty string rather than null, so callers
            // can log or store the result without checking it.
            return overview.Overview.Registration?.Number ?? string.Empty;
        }

        public static string GetVURegistration(Gen2.VuTrepOverview overview)
        {
            return overview.Overview.Registration?.Number ?? string.Empty;
        }
    }
}
