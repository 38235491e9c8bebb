// Stand-in for the DigiVu download device SDK (namespace Tachosys.Files), which no registry
// serves: a downloaded tachograph file, read with the project's own tachograph reader
// (TachoFile). Written from the client's calls only.
using TachoFile;

namespace Tachosys.Files;

public class TachographFile
{
    public TachographFile(byte[] data)
    {
        // Not a tachograph file: it has neither part and no file name of its own.
        TachoImage? image = Recognise(data);
        if (image is DriverCardImage card)
            DriverCard = new DriverCardData(card.Identification.CardNumber);
        else if (image is VehicleUnitImage vu)
            VehicleUnit = new VehicleUnitData(vu.Overview?.Vin ?? "", vu.Overview?.Registration?.Number);
    }

    /// <summary>
    /// The data as a card download with its identification or a VU download with TREPs; null for
    /// anything else, unreadable data included.
    /// </summary>
    internal static TachoImage? Recognise(byte[] data)
    {
        try
        {
            TachoImage image = TachoImage.Parse(data);
            return image is DriverCardImage { Identification: not null } || image is VehicleUnitImage && image.Raw.Treps.Count > 0
                ? image : null;
        }
        catch (Exception)
        {
            return null;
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
