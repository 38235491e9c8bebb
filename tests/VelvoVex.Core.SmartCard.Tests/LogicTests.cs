using PCSC;
using VelvoVex.Core.SmartCard.Pcscsharp;

namespace VelvoVex.Core.SmartCard.Tests;

/// <summary>
/// Reads a card through Logic from the stand-in reader, whose card is the download image that
/// PCSC_STUB_CARD_IMAGE names. Both tests set that variable, so they share one class (run in turn).
/// </summary>
public class LogicTests
{
    private const string CardImage = "PCSC_STUB_CARD_IMAGE";
    private static readonly byte[] Ok = [0x90, 0x00];

    // One download record: file id, type (0 data, 1 signature), big-endian length, bytes.
    private static byte[] Record(int id, byte type, byte[] data) =>
        [(byte)(id >> 8), (byte)id, type, (byte)(data.Length >> 8), (byte)data.Length, .. data];

    [Fact]
    public void ReadsTheCardFilesOfTheImage()
    {
        byte[] icc = Enumerable.Range(1, 25).Select(i => (byte)i).ToArray();
        byte[] ic = [0xA0, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5, 0xA6, 0xA7];
        byte[] appId = [0x01, 0x00, 0x11, 0x0C, 0x0C, 0x18, 0x36, 0x54, 0x00, 0x70];
        byte[] signature = Enumerable.Repeat((byte)0x5A, 128).ToArray();
        var path = Path.GetTempFileName();
        File.WriteAllBytes(path, [.. Record(0x0002, 0, icc), .. Record(0x0005, 0, ic), .. Record(0x0501, 0, appId), .. Record(0x0501, 1, signature)]);
        Environment.SetEnvironmentVariable(CardImage, path);
        try
        {
            using var context = Logic.GetContext();
            var readers = Logic.GetReaders(context);
            Assert.True(readers.Success);
            var name = Assert.Single(readers.Value);

            var reader = Logic.GetReader(name, context, true);
            Assert.True(reader.Success, reader.ErrorString);
            Assert.NotEmpty(Logic.GetAtr(reader.Value).Value);
            Assert.Equal(icc, Logic.GetCardICCFromReader(name, context).Value);
            Assert.Equal(ic, Logic.GetCardIC(reader.Value).Value);

            // SELECT the tachograph application, then its file 0501, READ BINARY 4 bytes from offset 2.
            Assert.Equal(Ok, Logic.SendData(reader.Value, [0x00, 0xA4, 0x04, 0x0C, 0x06, 0xFF, 0x54, 0x41, 0x43, 0x48, 0x4F]).Value);
            Assert.Equal(Ok, Logic.SendData(reader.Value, [0x00, 0xA4, 0x02, 0x0C, 0x02, 0x05, 0x01]).Value);
            Assert.Equal([.. appId[2..6], .. Ok], Logic.SendData(reader.Value, [0x00, 0xB0, 0x00, 0x02, 0x04]).Value);
            // Hash the file, then the signature is the one the image holds for it.
            Assert.Equal(Ok, Logic.SendData(reader.Value, [0x80, 0x2A, 0x90, 0x00, 0x00]).Value);
            Assert.Equal([.. signature, .. Ok], Logic.SendData(reader.Value, [0x00, 0x2A, 0x9E, 0x9A, 0x80]).Value);
        }
        finally
        {
            Environment.SetEnvironmentVariable(CardImage, null);
            File.Delete(path);
        }
    }

    [Fact]
    public void EmptyReaderAnswersNoSmartCard()
    {
        Environment.SetEnvironmentVariable(CardImage, null);
        using var context = Logic.GetContext();
        var name = Assert.Single(Logic.GetReaders(context).Value);

        var reader = Logic.GetReader(name, context, true);
        var icc = Logic.GetCardICCFromReader(name, context);

        Assert.False(reader.Success);
        Assert.Equal(SCardError.NoSmartcard, reader.Error);
        Assert.Contains("no smart card", reader.ErrorString);
        Assert.False(icc.Success);
        Assert.Equal(SCardError.NoSmartcard, icc.Error);
    }
}
