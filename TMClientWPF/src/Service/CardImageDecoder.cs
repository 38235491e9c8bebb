using TachoFile;

namespace TMClientWPF.Service;

/// <summary>Decodes card and VU download images through the tachograph file reader.</summary>
public class CardImageDecoder : ICardImageDecoder
{
    private readonly ILoggingService _logger;

    public CardImageDecoder(ILoggingService logger)
    {
        _logger = logger;
    }

    /// <exception cref="ArgumentException">The data is empty.</exception>
    public CardImageDecodeResult Decode(byte[] data, string source)
    {
        TachoImage image = TachoImage.Parse(data);
        if (image.Diagnostics.Count > 0)
        {
            _logger.Log(LogLevel.Information, $"{source}: image decoded with {image.Diagnostics.Count} diagnostic(s).");
        }
        return new CardImageDecodeResult(image, image as DriverCardImage);
    }
}
