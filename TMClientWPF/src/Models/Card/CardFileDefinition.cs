/*
 * Describes one file on a tachograph card: its name, two-byte ID, signature settings, size limits
 * and item layout, all set once at construction and read back through getters. The shorter public
 * constructor chains to the nine-argument one, which leaves the group count at 1 and the minimum
 * length at 0. The static Tlv factory goes through a private constructor that also records a
 * minimum length and marks the definition as TLV. FileName renders the two-byte ID as a hex
 * string.
 */
namespace TMClientWPF.Models.Card
{
	/// <summary>
	/// Describes one file on a tachograph card.
	/// </summary>
	public class CardFileDefinition
	{
        private readonly string name;
        private readonly byte[] fileID;
        private readonly bool signature;
        private readonly int signatureLength;
        private readonly int fixedSize;
        private readonly int maxLength;
        private readonly int itemSize;
        private readonly int itemCount;
        /// <summary>
        /// Stays 1 unless the ten-argument constructor sets it, so every other constructor yields a
        /// single group.
        /// </summary>
        private readonly int groupCount = 1;

        private readonly int minLength;
        private readonly bool isTLV;

        /// <summary>
        /// Describes a fixed-size file: the max length equals the fixed size, and item size and
        /// count are 0. For example, fixedSize 100 gives MaxLength 100.
        /// </summary>
        public CardFileDefinition(string name, byte fileid1, byte fileid2, bool signature, int signatureLength, int fixedSize)
			:this(name, fileid1, fileid2, signature, signatureLength, fixedSize, fixedSize, 0, 0)
        {
        }

        public CardFileDefinition(string name, byte fileid1, byte fileid2, bool signature, int signatureLength, int fixedSize, int maxlength,
    int itemSize, int itemCount)
        {
            this.name = name;
            this.fileID = [fileid1, fileid2];
            this.maxLength = maxlength;
            this.signature = signature;
            this.signatureLength = signatureLength;
            this.fixedSize = fixedSize;
            this.itemSize = itemSize;
            this.itemCount = itemCount;
        }

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public byte[] FileID
		{
			get
			{
				return this.fileID;
			}
		}

		public int MaxLength
		{
			get
			{
				return this.maxLength;
			}
		}

		public bool Signature
		{
			get
			{
				return this.signature;
			}
		}

		public int SignatureLength
		{
			get
			{
				return this.signatureLength;
			}
		}

		public int FixedSize
		{
			get
			{
				return this.fixedSize;
			}
		}

		public int ItemSize
		{
			get
			{
				return this.itemSize;
			}
		}

		public int ItemCount
		{
			get
			{
				return this.itemCount;
			}
		}

		public int GroupCount
		{
			get
			{
				return this.groupCount;
			}
		}

		public CardFileDefinition(string name, byte fileid1, byte fileid2, bool signature, int signatureLength, int fixedSize, int maxlength,
			int itemSize, int itemCount, int groupCount)
		{
			this.name = name;
			this.fileID = [fileid1, fileid2];
			this.maxLength = maxlength;
			this.signature = signature;
			this.signatureLength = signatureLength;
			this.fixedSize = fixedSize;
			this.itemSize = itemSize;
			this.itemCount = itemCount;
			this.groupCount = groupCount;
		}

        /// <summary>
        /// True for a TLV card file definition.
        /// </summary>
        public bool IsTLV
		{
			get
			{
				return this.isTLV;
			}
		}

		public int MinLength
		{
			get
			{
				return this.minLength;
			}
		}

		/// <summary>
		/// Passes minLength as the fixed size, with no signature, through the nine-argument
		/// constructor. It then sets minLength and isTLV, which no public constructor sets.
		/// </summary>
		private CardFileDefinition(string name, byte fileid1, byte fileid2, int minLength, int maxLength, bool isTLV)
			:this(name, fileid1, fileid2, false, SmartCard.NoSig, minLength, maxLength, 0, 0)
		{
			this.minLength = minLength;
			this.isTLV = isTLV;
		}

		/// <summary>
		/// Create a new TLV card file definition.
		/// </summary>
		public static CardFileDefinition Tlv(string name, byte fileid1, byte fileid2, int minLength, int maxLength)
		{
			return new CardFileDefinition(name, fileid1, fileid2, minLength, maxLength, true);
		}

		public string FileName
		{
			get
			{
				string str = string.Empty;
                foreach (byte b in this.fileID)
				{
					// Each byte becomes two uppercase hex digits, so ID bytes 0x0A and 0x1F give
					// "0A1F". PadLeft adds the leading zero that format X leaves out for values
					// under 0x10.
					str += b.ToString("X").PadLeft(2, '0');
				}
				return str;
			}
		}
	}
}
