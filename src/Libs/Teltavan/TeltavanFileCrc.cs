/*
 * Table-driven CRC-8, CRC-16 and CRC-32 calculators plus an Adler-32 checksum, all used the same
 * way: Start resets the running value, Add feeds bytes one at a time or from an array range, and
 * Crc or Checksum returns the result. Each CRC class builds a 256-entry table in its constructor,
 * so each Add costs one lookup, shift and XOR. StartCalcComp and StartCalcStore run Start and Add
 * over Count bytes at Offset, then compare with or write the checksum in the SizeOf bytes directly
 * after them. The array must therefore hold Count plus SizeOf bytes from Offset.
 */
namespace Teltavan.Crc
{
    public class Crc8R : ICrc		// Cyclic Redundancy Check 8Bit Reverted
    {
        /// <summary>
        /// Number of checksum bytes that StartCalcComp reads and StartCalcStore writes after the
        /// data.
        /// </summary>
        public const int SizeOf = 1;

        /// <summary>
        /// Running remainder. Start restores it from m_InitVal, and m_EndXor is applied only when
        /// Crc reads it out, not stored back.
        /// </summary>
        private byte m_Crc;
        private byte m_InitVal;
        private byte m_EndXor;
        private byte[] m_Tab;

        /// <summary>
        /// Builds the reflected table: each byte value is shifted right eight times, XORing the
        /// polynomial whenever the bit shifted out is set. For index 0x80 the single set bit
        /// reaches bit 0 only on the eighth step, so m_Tab[0x80] equals Polynomial, and m_Tab[0] is
        /// 0.
        /// </summary>
        public Crc8R(byte Polynomial, byte InitVal, byte EndXor)
        {
            m_Crc = m_InitVal = InitVal;
            m_EndXor = EndXor;
            m_Tab = new byte[256];
            for (uint i = 0; i < 256; i++)
            {
                uint Rem = i;
                for (int j = 0; j < 8; j++)
                {
                    if ((Rem & 0x1) != 0)
                        Rem = (Rem >> 1) ^ Polynomial;
                    else
                        Rem = Rem >> 1;
                }
                m_Tab[i] = (byte)Rem;
            }
        }

        /// <summary>
        /// Starts a fresh calculator with the same parameters. The running value of Duplicate is
        /// not carried over, and the table array is shared by reference rather than rebuilt.
        /// </summary>
        public Crc8R(Crc8R Duplicate)
        {
            m_Crc = m_InitVal = Duplicate.m_InitVal;
            m_EndXor = Duplicate.m_EndXor;
            m_Tab = Duplicate.m_Tab;
        }

        public Crc8R()
            : this(0xB1,        // Polynomial
        /*  Init        */ 0x00,
        /*  XorOut      */ 0x00)
        {
        }

        /// <summary>
        /// Call before each new calculation; Add only continues from the current value.
        /// </summary>
        public void Start()
        {
            m_Crc = m_InitVal;
        }

        /// <summary>
        /// The register is eight bits wide, so the whole remainder is consumed by the lookup and no
        /// shift is needed, unlike the 16- and 32-bit variants.
        /// </summary>
        public void Add(byte c)
        {
            m_Crc = m_Tab[m_Crc ^ c];
        }

        public void Add(byte[] Bytes, int Offset, int Count)
        {
            for (int i = 0; i < Count; i++)
                Add(Bytes[Offset + i]);
        }

        /// <summary>
        /// Can be called between Add calls without disturbing the running value.
        /// </summary>
        public byte Crc()
        {
            return (byte)(m_Crc ^ m_EndXor);
        }

        /// <summary>
        /// Returns true when the byte at Offset + Count equals the CRC of the Count bytes before
        /// it.
        /// </summary>
        public bool StartCalcComp(byte[] Bytes, int Offset, int Count)
        {
            Start();
            int i = 0;
            while (i < Count)
                Add(Bytes[Offset + i++]);
            return Bytes[Offset + i] == Crc();
        }

        /// <summary>
        /// Writes the CRC at Offset + Count, so a later StartCalcComp over the same range returns
        /// true.
        /// </summary>
        public void StartCalcStore(byte[] Bytes, int Offset, int Count)
        {
            Start();
            int i = 0;
            while (i < Count)
                Add(Bytes[Offset + i++]);
            Bytes[Offset + i] = Crc();
        }
    }


    public class Crc16N : ICrc		// Cyclic Redundancy Check 16Bit Normal/Non-Reverted
    {
        public const int SizeOf = 2;

        private ushort m_Crc;
        private ushort m_InitVal;
        private ushort m_EndXor;
        private ushort[] m_Tab;

        /// <summary>
        /// Builds the non-reflected table: the byte goes into the high byte and is shifted left
        /// eight times, XORing the polynomial whenever bit 15 is set before the shift. Bits pushed
        /// above bit 15 stay in the uint and are dropped by the cast. Example with the default
        /// 0x1021: index 1 becomes 0x100 and reaches 0x8000 after seven shifts. The eighth shift
        /// gives 0x11021, which is stored as 0x1021.
        /// </summary>
        public Crc16N(ushort Polynomial, ushort InitVal, ushort EndXor)
        {
            m_Crc = m_InitVal = InitVal;
            m_EndXor = EndXor;
            m_Tab = new ushort[256];
            for (uint i = 0; i < 256; i++)
            {
                uint Rem = i << 8;
                for (int j = 0; j < 8; j++)
                {
                    if ((Rem & 0x8000) != 0)
                        Rem = (Rem << 1) ^ Polynomial;
                    else
                        Rem <<= 1;
                }
                m_Tab[i] = (ushort)Rem;
            }
        }

        public Crc16N(Crc16N Duplicate)
        {
            m_Crc = m_InitVal = Duplicate.m_InitVal;
            m_EndXor = Duplicate.m_EndXor;
            m_Tab = Duplicate.m_Tab;
        }

        public Crc16N()
            : this(0x1021,  // Polynomial
        /*  Init        */ 0x0000,
        /*  XorOut      */ 0x0000)
        {
        }

        public void Start()
        {
            m_Crc = m_InitVal;
        }

        /// <summary>
        /// The high byte of the register XOR the input picks the table entry, and the register
        /// shifted left by eight is XORed in; the ushort cast discards the byte shifted out.
        /// </summary>
        public void Add(byte c)
        {
            m_Crc = (ushort)((m_Crc << 8) ^ m_Tab[(m_Crc >> 8) ^ c]);
        }

        public void Add(byte[] Bytes, int Offset, int Count)
        {
            for (int i = 0; i < Count; i++)
                Add(Bytes[Offset + i]);
        }

        public ushort Crc()
        {
            return (ushort)(m_Crc ^  m_EndXor);
        }

        /// <summary>
        /// Reads the stored CRC little-endian, low byte first, from Offset + Count.
        /// </summary>
        public bool StartCalcComp(byte[] Bytes, int Offset, int Count)
        {
            Start();
            int i = 0;
            while (i < Count)
                Add(Bytes[Offset + i++]);
            return (ushort)(Bytes[Offset + i] | (Bytes[Offset + i + 1] << 8)) == Crc();
        }

        /// <summary>
        /// Stores the CRC low byte first; for 0x1234 the bytes are 0x34 then 0x12.
        /// </summary>
        public void StartCalcStore(byte[] Bytes, int Offset, int Count)
        {
            Start();
            int i = 0;
            while (i < Count)
                Add(Bytes[Offset + i++]);
            var Crc16 = Crc();
            Bytes[Offset + i] = (byte)Crc16;
            Bytes[Offset + i + 1] = (byte)(Crc16 >> 8);
        }

        /// <summary>
        /// Pointer form of StartCalcComp. The caller must make Count + 2 bytes readable from
        /// BytePointer, and managed memory must stay pinned while the call runs.
        /// </summary>
        public unsafe bool StartCalcComp(byte* BytePointer, int Count)
        {
            Start();
            for (int i = 0; i < Count; i++)
                Add(*BytePointer++);
            return (ushort)(*BytePointer++ | (*BytePointer << 8)) == Crc();
        }

        /// <summary>
        /// Pointer form of StartCalcStore: writes the two CRC bytes, low first, right after the
        /// Count data bytes.
        /// </summary>
        public unsafe void StartCalcStore(byte* BytePointer, int Count)
        {
            Start();
            for (int i = 0; i < Count; i++)
                Add(*BytePointer++);
            var Crc16 = Crc();
            *BytePointer++ = (byte)Crc16;
            *BytePointer = (byte)(Crc16 >> 8);
        }
    }


    public class Crc16R : ICrc       // Cyclic Redundancy Check 16Bit Reverted
    {
        public const int SizeOf = 2;

        private ushort m_Crc;
        private ushort m_InitVal;
        private ushort m_EndXor;
        private ushort[] m_Tab;

        /// <summary>
        /// Same reflected construction as Crc8R but kept to 16 bits, so m_Tab[0x80] again equals
        /// Polynomial.
        /// </summary>
        public Crc16R(ushort Polynomial, ushort InitVal, ushort EndXor)
        {
            m_Crc = m_InitVal = InitVal;
            m_EndXor = EndXor;
            m_Tab = new ushort[256];
            for (uint i = 0; i < 256; i++)
            {
                uint Rem = i;
                for (int j = 0; j < 8; j++)
                {
                    if ((Rem & 0x1) != 0)
                        Rem = (Rem >> 1) ^ Polynomial;
                    else
                        Rem = Rem >> 1;
                }
                m_Tab[i] = (ushort)Rem;
            }
        }

        public Crc16R(Crc16R Duplicate)
        {
            m_Crc = m_InitVal = Duplicate.m_InitVal;
            m_EndXor = Duplicate.m_EndXor;
            m_Tab = Duplicate.m_Tab;
        }

        public Crc16R()     // CRC-16-CCIT
            : this(0x8408,  // Polynomial
        /*  Init        */ 0xFFFF,
        /*  XorOut      */ 0xFFFF)
        {
        }

        public void Start()
        {
            m_Crc = m_InitVal;
        }

        /// <summary>
        /// Reflected update: the low byte of the register XOR the input picks the entry, and the
        /// register shifts right by eight.
        /// </summary>
        public void Add(byte c)
        {
            m_Crc = (ushort)((m_Crc >> 8) ^ (m_Tab[(m_Crc ^ c) & 0xff]));
        }

        public void Add(byte[] Bytes, int Offset, int Count)
        {
            for (int i = 0; i < Count; i++)
                Add(Bytes[Offset + i]);
        }

        public ushort Crc()
        {
            return (ushort)(m_Crc ^ m_EndXor);
        }

        /// <summary>
        /// Compares against the two bytes after the data, read low byte first.
        /// </summary>
        public bool StartCalcComp(byte[] Bytes, int Offset, int Count)
        {
            Start();
            int i = 0;
            while (i < Count)
                Add(Bytes[Offset + i++]);
            return (ushort)(Bytes[Offset + i] | (Bytes[Offset + i + 1] << 8)) == Crc();
        }

        public void StartCalcStore(byte[] Bytes, int Offset, int Count)
        {
            Start();
            int i = 0;
            while (i < Count)
                Add(Bytes[Offset + i++]);
            var Crc16 = Crc();
            Bytes[Offset + i] = (byte)Crc16;
            Bytes[Offset + i + 1] = (byte)(Crc16 >> 8);
        }
    }


    public class Crc32R : ICrc		// Cyclic Redundancy Check 32Bit Reverted
    {
        public const int SizeOf = 4;

        private uint m_Crc;
        private uint m_InitVal;
        private uint m_EndXor;
        private uint[] m_Tab;

        /// <summary>
        /// Reflected 32-bit table, built like the 16-bit one; no cast is needed because uint holds
        /// the full remainder.
        /// </summary>
        public Crc32R(uint Polynomial, uint InitVal, uint EndXor)
        {
            m_Crc = m_InitVal = InitVal;
            m_EndXor = EndXor;
            m_Tab = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint Rem = i;
                for (int j = 0; j < 8; j++)
                {
                    if ((Rem & 0x1) != 0)
                        Rem = (Rem >> 1) ^ Polynomial;
                    else
                        Rem = Rem >> 1;
                }
                m_Tab[i] = Rem;
            }
        }

        public Crc32R(Crc32R Duplicate)
        {
            m_Crc = m_InitVal = Duplicate.m_InitVal;
            m_EndXor = Duplicate.m_EndXor;
            m_Tab = Duplicate.m_Tab;
        }

        public Crc32R() // CRC-32-IEEE802.3
            : this(0xedb88320,  // Polynomial
        /*  Init        */ 0xffffffff,
        /*  XorOut      */ 0xffffffff)
        {
        }

        public void Start()
        {
            m_Crc = m_InitVal;
        }

        public void Add(byte c)
        {
            m_Crc = (m_Crc >> 8) ^ m_Tab[(m_Crc ^ c) & 0xff];
        }

        public void Add(byte[] Bytes, int Offset, int Count)
        {
            for (int i = 0; i < Count; i++)
                Add(Bytes[Offset + i]);
        }

        public uint Crc()
        {
            return m_Crc ^ m_EndXor;
        }

        /// <summary>
        /// Compares against the four bytes after the data, assembled least significant byte first.
        /// </summary>
        public bool StartCalcComp(byte[] Bytes, int Offset, int Count)
        {
            Start();
            int i = 0;
            while (i < Count)
                Add(Bytes[Offset + i++]);
            return (uint)(Bytes[Offset + i] | (Bytes[Offset + i + 1] << 8) | (Bytes[Offset + i + 2] << 16) | (Bytes[Offset + i + 3] << 24)) == Crc();
        }

        /// <summary>
        /// Writes the CRC as four bytes, least significant first.
        /// </summary>
        public void StartCalcStore(byte[] Bytes, int Offset, int Count)
        {
            Start();
            int i = 0;
            while (i < Count)
                Add(Bytes[Offset + i++]);
            var Crc32 = Crc();
            Bytes[Offset + i] = (byte)Crc32;
            Bytes[Offset + i + 1] = (byte)(Crc32 >> 8);
            Bytes[Offset + i + 2] = (byte)(Crc32 >> 16);
            Bytes[Offset + i + 3] = (byte)(Crc32 >> 24);
        }
    }


    public class Adler32 : ICrc		// Hash
    {
        public const int SizeOf = 4;

        /// <summary>
        /// m_S1 is one plus the sum of the bytes, and m_S2 is the sum of the successive m_S1
        /// values; both are kept below 65521.
        /// </summary>
        private uint m_S1;
        private uint m_S2;

        public Adler32()
        {
            Start();
        }

        public void Start()
        {
            m_S1 = 1;
            m_S2 = 0;
        }

        /// <summary>
        /// A single subtraction keeps each sum in range without a modulo. m_S1 is below 65521 and c
        /// is at most 255, and m_S2 plus m_S1 stays below 2 × 65521.
        /// </summary>
        public void Add(byte c)
        {
            m_S1 += c;
            if (m_S1 >= 65521)
                m_S1 -= 65521;
            m_S2 += m_S1;
            if (m_S2 >= 65521)
                m_S2 -= 65521;
        }

        public void Add(byte[] Bytes, int Offset, int Count)
        {
            for (int i = 0; i < Count; i++)
                Add(Bytes[Offset + i]);
        }

        /// <summary>
        /// Packs m_S2 into the upper 16 bits and m_S1 into the lower 16. With no bytes added the
        /// result is 0x00000001; after one byte 0x01 it is 0x00020002.
        /// </summary>
        public uint Checksum()
        {
            return (m_S2 << 16) | m_S1;
        }

        /// <summary>
        /// Unlike the CRC classes, the stored value is read big-endian, most significant byte
        /// first.
        /// </summary>
        public bool StartCalcCompBE(byte[] Bytes, int Offset, int Count)
        {
            Start();
            int i = 0;
            while (i < Count)
                Add(Bytes[Offset + i++]);
            return (uint)((Bytes[Offset + i] << 24) | (Bytes[Offset + i + 1] << 16) | (Bytes[Offset + i + 2] << 8) | Bytes[Offset + i + 3]) == Checksum();
        }

        /// <summary>
        /// Stores the checksum most significant byte first, so 0x00020002 is written as 00 02 00
        /// 02.
        /// </summary>
        public void StartCalcStoreBE(byte[] Bytes, int Offset, int Count)
        {
            Start();
            int i = 0;
            while (i < Count)
                Add(Bytes[Offset + i++]);
            var Crc32 = Checksum();
            Bytes[Offset + i] = (byte)(Crc32 >> 24);
            Bytes[Offset + i + 1] = (byte)(Crc32 >> 16);
            Bytes[Offset + i + 2] = (byte)(Crc32 >> 8);
            Bytes[Offset + i + 3] = (byte)Crc32;
        }
    }
}
