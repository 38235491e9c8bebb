using TachoFile;

namespace TMClientWPF.Service;

/// <summary>A decoded tachograph image; Card is set when the image is a driver card.</summary>
public sealed record CardImageDecodeResult(TachoImage Image, DriverCardImage? Card);

public interface ICardImageDecoder : IService
{
    CardImageDecodeResult Decode(byte[] data, string source);
}
