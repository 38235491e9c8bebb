// Stand-in for a smart-card reader device and the driver card in it (a plain stand-in: no real
// reader or card can be had here). The card is the driver-card download (.DDD) that the environment
// variable PCSC_STUB_CARD_IMAGE names; with no variable, or no file at that path, the reader is
// empty, and deleting the file takes the card out. The card answers, from its in-memory copy of the
// image: SELECT of the tachograph applications and of files by id, READ BINARY, UPDATE BINARY, and
// PERFORM HASH OF FILE / COMPUTE DIGITAL SIGNATURE with the signature block the image holds.
namespace PCSC;

internal sealed class StandInCard
{
    public const string ReaderName = "PC/SC stand-in reader 0";
    public const string ImageVariable = "PCSC_STUB_CARD_IMAGE";
    public static readonly byte[] Atr = [0x3B, 0x00];

    // Directories: the master file, the first-generation application (TACHO) and the second (SMRDT).
    private const int MF = 0, Tacho = 1, Smrdt = 2;
    private static readonly byte[] TachoAid = [0xFF, 0x54, 0x41, 0x43, 0x48, 0x4F];
    private static readonly byte[] SmrdtAid = [0xFF, 0x53, 0x4D, 0x52, 0x44, 0x54];

    private static readonly object Gate = new();
    private static StandInCard? inserted;

    private readonly string path;
    private readonly Dictionary<(int Df, int Id), byte[]> files = new();
    private readonly Dictionary<(int Df, int Id), byte[]> signatures = new();
    private int directory = MF;
    private (int Df, int Id)? selected, hashed;

    public static bool Present => File.Exists(Environment.GetEnvironmentVariable(ImageVariable));

    /// <summary>The card in the reader, null when empty; the same object until the card is taken out.</summary>
    public static StandInCard? Current
    {
        get
        {
            var path = Environment.GetEnvironmentVariable(ImageVariable);
            lock (Gate)
            {
                if (!File.Exists(path)) return inserted = null;
                if (inserted?.path != path) inserted = new StandInCard(path!);
                return inserted;
            }
        }
    }

    /// <summary>
    /// A download is a run of records: file id (2 bytes), type (0 data, 1 signature; 2 and 3 for the
    /// second generation), length (2 bytes, big-endian), then the bytes. Files 00xx sit in the master file.
    /// </summary>
    private StandInCard(string path)
    {
        this.path = path;
        var image = File.ReadAllBytes(path);
        for (int i = 0; i < image.Length;)
        {
            if (i + 5 > image.Length) throw new InvalidDataException($"{path}: truncated record header at {i}.");
            int id = image[i] << 8 | image[i + 1], type = image[i + 2], length = image[i + 3] << 8 | image[i + 4];
            if (type > 3 || i + 5 + length > image.Length) throw new InvalidDataException($"{path}: bad record {id:X4} at {i}.");
            int df = id >> 8 == 0 ? MF : type < 2 ? Tacho : Smrdt;
            (type % 2 == 0 ? files : signatures)[(df, id)] = image[(i + 5)..(i + 5 + length)];
            i += 5 + length;
        }
    }

    /// <summary>Answers one command APDU: response data, then the status word.</summary>
    public byte[] Process(byte[] apdu)
    {
        lock (this)
        {
            if (apdu.Length < 4) return Status(0x6700);
            int offset = (apdu[2] & 0x7F) << 8 | apdu[3];
            byte[] data = apdu.Length > 5 ? apdu[5..Math.Min(apdu.Length, 5 + apdu[4])] : [];
            int le = apdu.Length == 5 ? (apdu[4] == 0 ? 256 : apdu[4]) : 0;
            return (apdu[1], apdu[2]) switch
            {
                (0xA4, 0x04) => SelectApplication(data),
                (0xA4, 0x02) => SelectFile(data),
                (0xB0, _) => Read(offset, le),
                (0xD6, _) => Update(offset, data),
                (0x2A, 0x90) => Hash(),
                (0x2A, 0x9E) => hashed != null && signatures.TryGetValue(hashed.Value, out var signature) ? [.. signature, 0x90, 0x00] : Status(0x6A88),
                (0xA4, _) => Status(0x6A86),
                _ => Status(0x6D00),
            };
        }
    }

    private byte[] SelectApplication(byte[] aid)
    {
        int df = aid.SequenceEqual(TachoAid) ? Tacho : aid.SequenceEqual(SmrdtAid) ? Smrdt : -1;
        if (!files.Keys.Any(k => k.Df == df)) return Status(0x6A82);
        directory = df;
        selected = null;
        return Status(0x9000);
    }

    private byte[] SelectFile(byte[] id)
    {
        if (id.Length != 2) return Status(0x6700);
        int fid = id[0] << 8 | id[1];
        // An id not in the selected application is looked up in the master file (EF ICC, EF IC).
        (int, int) key = files.ContainsKey((directory, fid)) ? (directory, fid) : (MF, fid);
        if (!files.ContainsKey(key)) return Status(0x6A82);
        selected = key;
        return Status(0x9000);
    }

    private byte[] Read(int offset, int length)
    {
        if (selected == null) return Status(0x6986);
        var file = files[selected.Value];
        if (offset > file.Length) return Status(0x6B00);
        int count = Math.Min(length, file.Length - offset);
        // Fewer bytes than asked for: end of file reached (62 82).
        return [.. file.AsSpan(offset, count), .. Status(count < length ? 0x6282 : 0x9000)];
    }

    private byte[] Update(int offset, byte[] data)
    {
        if (selected == null) return Status(0x6986);
        var file = files[selected.Value];
        if (offset + data.Length > file.Length) return Status(0x6B00);
        data.CopyTo(file, offset);
        return Status(0x9000);
    }

    private byte[] Hash()
    {
        if (selected == null) return Status(0x6986);
        hashed = selected;
        return Status(0x9000);
    }

    private static byte[] Status(int sw) => [(byte)(sw >> 8), (byte)sw];
}
