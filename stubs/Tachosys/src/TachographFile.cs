// Stand-in for the DigiVu download device SDK (namespace Tachosys.Files), which no registry
// serves: a downloaded tachograph file, read with the project's own tachograph reader
// (TachoFile). Written from the client's calls only.
using TachoFile;

namespace Tachosys.Files;

public class TachographFile
{
    public TachographFile(byte[] data)
    {
        try
        {
            TachoImage image = TachoImage.Parse(data);
            if (image is DriverCardImage card && card.Identification != null)
                DriverCard = new DriverCardData(card.Identification.CardNumber);
            else if (image is VehicleUnitImage vu && image.Raw.Treps.Count > 0)
                VehicleUnit = new VehicleUnitData(vu.Overview?.Vin ?? "", vu.Overview?.Registration?.Number);
        }
        catch (Exception)
        {
            // Not a tachograph file: it has neither part and no file name of its own.
        }
    }

    public DriverCardData? DriverCard { get; }
    public VehicleUnitData? VehicleUnit { get; }

    /// <summary>
    /// C_ or V_, the download time and the card number or the registration (else the VIN), as
    /// .ddd; null when the data is no card or vehicle unit file.
    /// </summary>
    public string? GetFileName(DateTime downloadDate)
    {
        string? id = DriverCard?.CardNumber ?? VehicleUnit?.Registration ?? VehicleUnit?.VehicleIdentificationNumber;
        if (string.IsNullOrWhiteSpace(id))
            return null;
        string name = $"{(DriverCard != null ? "C" : "V")}_{downloadDate:yyyyMMdd_HHmm}_{id.Trim()}.ddd";
        return string.Concat(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
    }

    public record DriverCardData(string CardNumber);

    public record VehicleUnitData(string VehicleIdentificationNumber, string? Registration);
}
