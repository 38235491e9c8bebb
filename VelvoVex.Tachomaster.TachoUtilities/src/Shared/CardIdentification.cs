/*
 * Decodes the two parts of an identification file from a PackedAlignedReader with the TachoFile
 * decoder, one part per call. Each Read places its bytes at their own offset in a zeroed 143-byte
 * buffer, decodes the whole buffer, and keeps only the fields of its own part.
 * CardIdentification.Read therefore takes the first 65 bytes from the reader before
 * DriverCardHolderIdentification.Read takes the next 78.
 */
using TachoFile.Decoding;

namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared
{
    /// <summary>
    /// The card part of EF Identification: its first 65 bytes.
    /// </summary>
    public class CardIdentification
    {
        internal const int Length = 65;
        /// <summary>
        /// Card part plus driver card holder part.
        /// </summary>
        internal const int DriverFileLength = Length + 78;

        public TachoValue<NationNumericCode> CardIssuingMemberState { get; } = new();
        public TachoValue<string> CardNumber { get; } = new();
        public TachoValue<string> CardIssuingAuthorityName { get; } = new();
        public TimeReal CardIssueDate { get; private set; }
        public TimeReal CardValidityBegin { get; private set; }
        public TimeReal CardExpiryDate { get; private set; }

        /// <summary>
        /// The card part is the same for every card type, so cardType changes nothing here.
        /// </summary>
        public static CardIdentification Read(PackedAlignedReader reader, EquipmentTypeCode cardType)
        {
            // Bytes 0 to 64 receive the card part. Bytes 65 to 142 stay zero, and whatever the
            // decoder makes of them is discarded.
            var file = new byte[DriverFileLength];
            reader.ReadBytes(Length).CopyTo(file, 0);
            var decoded = CardScalarDecoders.DecodeIdentification(file);
            var id = new CardIdentification
            {
                CardIssueDate = TimeReal.From(decoded.IssueDate),
                CardValidityBegin = TimeReal.From(decoded.ValidityBegin),
                CardExpiryDate = TimeReal.From(decoded.ExpiryDate),
            };
            // The decoded member state is cast without a check, so a value that no
            // NationNumericCode member names is kept as its number.
            id.CardIssuingMemberState.Val = (NationNumericCode)decoded.IssuingMemberState;
            id.CardNumber.Val = decoded.CardNumber;
            id.CardIssuingAuthorityName.Val = decoded.IssuingAuthority;
            return id;
        }
    }

    public class HolderName
    {
        public TachoValue<string> HolderSurname { get; } = new();
        public TachoValue<string> HolderFirstNames { get; } = new();
    }

    /// <summary>
    /// The driver card holder part of EF Identification: the 78 bytes after the card part.
    /// </summary>
    public class DriverCardHolderIdentification
    {
        public HolderName CardHolderName { get; } = new();
        public Datef CardHolderBirthDate { get; private set; }
        public string CardHolderPreferredLanguage { get; private set; }

        public static DriverCardHolderIdentification Read(PackedAlignedReader reader)
        {
            var file = new byte[CardIdentification.DriverFileLength];
            // Reads 143 − 65 = 78 bytes into offset 65 and leaves the card part zero. Only the
            // holder fields of the decoded result are used.
            reader.ReadBytes(file.Length - CardIdentification.Length).CopyTo(file, CardIdentification.Length);
            var decoded = CardScalarDecoders.DecodeIdentification(file);
            var holder = new DriverCardHolderIdentification
            {
                CardHolderBirthDate = Datef.From(decoded.DateOfBirth),
                CardHolderPreferredLanguage = decoded.PreferredLanguage,
            };
            holder.CardHolderName.HolderSurname.Val = decoded.HolderSurname;
            holder.CardHolderName.HolderFirstNames.Val = decoded.HolderFirstNames;
            return holder;
        }
    }
}
