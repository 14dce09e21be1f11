/*
 * Reads and writes binary data through a raw byte pointer at bit or byte granularity,
 * little-endian unless the method name ends in BE. Pos is the current byte and Bit counts the bits
 * already used in it, from the least significant bit. Bit methods update both, while byte methods
 * move Pos only and ignore Bit, so callers align first with SkipEndBits or FillEndBits. No bounds
 * are checked: the caller must keep the memory valid and large enough for every read or write. The
 * static bit helpers and the delegates serve the same encoding without a buffer.
 */
using System;
using System.Text;

namespace Teltavan
{
	public unsafe class MemBuf
	{
		/// <summary>
		/// Current byte; moves past each byte that is fully consumed or written.
		/// </summary>
		public byte*			Pos;
		/// <summary>
		/// Bits already used in *Pos, 0 to 7; 0 means Pos is byte-aligned.
		/// </summary>
		public int				Bit;
	
		public MemBuf(byte* BytePointer)
		{
			Pos = BytePointer;
			Bit = 0;
		}

		#region Read Operations
	
		/// <summary>
		/// Adds to Bit and carries each full 8 into Pos; e.g. Bit 6 plus 11 gives 17, so Pos
		/// advances two bytes and Bit becomes 1. Zero or negative counts do nothing.
		/// </summary>
		public void JumpBits(int BitsToJump)
		{
			if (BitsToJump > 0)
			{
				Bit += BitsToJump;
				while (Bit >= 8)
				{
					Bit -= 8;
					Pos++;
				}
			}
		}
		
		/// <summary>
		/// Discards the rest of a partly read byte so the next byte read starts aligned; does
		/// nothing when already aligned.
		/// </summary>
		public void SkipEndBits()
		{
			if (Bit != 0)
			{
				Bit = 0;
				Pos++;
			}
		}
		
		/// <summary>
		/// Negative counts are ignored, so Pos never moves backwards here.
		/// </summary>
		public void JumpBytes(int BytesToJump)
		{
			if (BytesToJump > 0)
				Pos += BytesToJump;
		}
		
		public bool ReadBoolBit()
		{
			return ReadBits(1) != 0;
		}
	
		// <-- 0 -LSB-->32<--MSB- 0 -->
		// 0 1 2 3 4 5 6 7 8 9 0 1 2 3 
		// -----------------------UUUUUU
		// UUUUUUUU
		// UUUUUUUU
		// UUUU0000
		// 0000----------

		public uint ReadBits(int NumberOfBits)
		{
			// Joins up to three bytes little-endian, shifts out the Bit bits already used and
			// masks NumberOfBits; Bit plus NumberOfBits must not exceed 24, or InternalException
			// is thrown. Example: Bit 5 and 6 bits give EndBit 11, take the two-byte branch,
			// return bits 5 to 10 of the 16-bit value, and leave Pos one byte on with Bit at 3.
			uint		Mask = (((uint)0x00000001) << NumberOfBits) - 1;
			uint		n;

			int			EndBit = Bit + NumberOfBits;
			if (EndBit <= 8)
			{
				// Read from one byte exclusive
				n = ((uint)(*Pos) >> Bit) & Mask;
				// Ending exactly on a byte boundary moves to the next byte so Bit stays below 8.
				if (EndBit == 8)
				{
					// One byte precisely
					Bit = 0;
					Pos++;
				}
				else
				{
					Bit = EndBit;
				}
			}
			else if (EndBit <= 16)
			{
				// Read from two bytes exclusive
				n = (((uint)Pos[0] | ((uint)Pos[1] << 8)) >> Bit) & Mask;
				if (EndBit == 16)
				{
					// Two bytes precisely
					Bit = 0;
					Pos += 2;
				}
				else
				{
					Bit = EndBit - 8;
					Pos += 1;
				}
			}
			else if (EndBit <= 24)
			{
				// Read from three bytes exclusive
				n = (((uint)Pos[0] | ((uint)Pos[1] << 8) | ((uint)Pos[2] << 16)) >> Bit) & Mask;
				if (EndBit == 24)
				{
					// Three bytes precisely
					Bit = 0;
					Pos += 3;
				}
				else
				{
					Bit = EndBit - 16;
					Pos += 2;
				}
			}
			else
			{
				throw new InternalException();
			}
			
			return n;
		}
		
		public byte ReadByte()
		{
			return *(Pos++);
		}
		
		public UInt16 ReadUInt16()
		{
			// Little-endian: Pos[0] is the low byte.
			UInt16		n = (UInt16)(Pos[0] | (Pos[1] << 8));
			Pos += 2;
			return n;
		}
		
		public UInt32 ReadUInt32()
		{
			UInt32		n = (UInt32)(Pos[0] | (Pos[1] << 8) | (Pos[2] << 16) | (Pos[3] << 24));
			Pos += 4;
			return n;
		}

		public UInt32 ReadUInt32BE()
		{
			// Big-endian: Pos[0] is the most significant byte.
			UInt32		n = (UInt32)((Pos[0] << 24) | (Pos[1] << 16) | (Pos[2] << 8) | Pos[3]);
			Pos += 4;
			return n;
		}
				
		public Int32 ReadInt32()
		{
			Int32		n = (Int32)(Pos[0] | (Pos[1] << 8) | (Pos[2] << 16) | (Pos[3] << 24));
			Pos += 4;
			return n;
		}

		public UInt64 ReadUInt48()
		{
			// The low 32 bits come first, then the high 16, matching WriteUInt48.
			UInt32		x = ReadUInt32();
			UInt64		y = (UInt64)ReadUInt16() << 32;
			return y | x;
		}
		
		public UInt64 ReadUInt64()
		{
			UInt32		x = ReadUInt32();
			UInt64		y = (UInt64)ReadUInt32() << 32;
			return y | x;
		}
		
		public float ReadSingle()
		{
			UInt32		x = ReadUInt32();
			// Reinterprets the 32 raw bits as an IEEE float rather than converting the integer
			// value.
			return *(float*)&x;
		}
		
		public double ReadDouble()
		{
			UInt64		x = ReadUInt64();
			return *(double*)&x;
		}

		public string ReadString(ByteToCharDelegate ByteToChar, int NumBytes)
		{
			char[]		Cs = new char[NumBytes];
			
			for (int i = 0; i < NumBytes; i++)
				Cs[i] = ByteToChar(*(Pos++));
			
			return new string(Cs);
		}

		public string ReadString(ByteToCharDelegate ByteToChar, int NumBytes, char Terminator)
		{
			// Reads a fixed field of NumBytes bytes whose text may end early at Terminator; a
			// field with no terminator yields all NumBytes characters.
			char[]		Cs = new char[NumBytes];
			int			Len = NumBytes;
			
			for (int i = 0; i < NumBytes; i++)
			{
				// Peek next byte but don't advance pointer yet
				char		c = ByteToChar(*Pos);
				
				// Exit at terminator, leave pointer to after terminator
				if (c == Terminator)
				{
					Len = i;
					// Pos sits at the field start plus i, so this puts it at the end of the whole
					// field; e.g. NumBytes 8 with the terminator at i 3 returns 3 characters and
					// moves Pos 8 bytes in all.
					Pos += NumBytes - i;
					break;
				}

				Pos++;
				Cs[i] = c;
			}
			
			return new string(Cs, 0, Len);
		}

		public string ReadStringEsc(ByteToCharDelegate StdByteToChar, ByteToCharDelegate EscByteToChar,
			byte EscByte, int NumBytes, char Terminator)
		{
			// Like the terminated ReadString, but an EscByte selects EscByteToChar for the
			// following byte; the escape byte uses one of the NumBytes slots and adds no
			// character, so Len can fall behind i.
			char[]		Cs = new char[NumBytes];
			
			int			Len = 0;
			for (int i = 0; i < NumBytes; )
			{
				// Peek next byte but don't advance pointer yet
				char		c;
				if (*Pos == EscByte)
				{
					Pos++;
					i++;
					// An escape byte in the last slot ends the read with Pos already at the field
					// end.
					if (i >= NumBytes)
						break;
					c = EscByteToChar(*Pos);
				}
				else
				{
					c = StdByteToChar(*Pos);
				}

				// Exit at terminator, leave pointer to after terminator
				if (c == Terminator)
				{
					// The terminator test also applies to characters decoded after an escape; Pos
					// moves to the field end as in ReadString.
					Pos += NumBytes - i;
					break;
				}

				Pos++;
				i++;
				Cs[Len++] = c;
			}
			
			return new string(Cs, 0, Len);
		}

		public string ReadStrLst(ByteToCharDelegate ByteToChar, char Terminator, string DefaultWhenDoubleTerminator)
		{
			// Reads a variable-length string through Terminator with no length limit, so the
			// terminator must be present in memory.
			StringBuilder		SB = new StringBuilder(16);

			char		c;
			while ((c = ByteToChar(*(Pos++))) != Terminator)
			{
				SB.Append(c);
			}
			if ((DefaultWhenDoubleTerminator != null) && (SB.Length == 0))
			{
				// For an empty entry with a default given, Pos steps back onto the terminator,
				// leaving it unread, and the default is returned.
				Pos--;
				return DefaultWhenDoubleTerminator;
			}
			return SB.ToString();
		}
		
		public void ReadArrayByte(byte[] A, int Num)
		{
			for (int i = 0; i < Num; i++)
				A[i] = ReadByte();
		}
		
		public byte[] ReadArrayByte(int Num)
		{
			byte[]		A = new byte[Num];
			ReadArrayByte(A, Num);
			return A;
		}
		
		public void ReadArrayUInt16(UInt16[] A, int Num)
		{
			for (int i = 0; i < Num; i++)
				A[i] = ReadUInt16();
		}
		
		public UInt16[] ReadArrayUInt16(int Num)
		{
			UInt16[]	A = new UInt16[Num];
			ReadArrayUInt16(A, Num);
			return A;
		}
		
		public void ReadArrayUInt32(UInt32[] A, int Num)
		{
			for (int i = 0; i < Num; i++)
				A[i] = ReadUInt32();
		}

		public UInt32[] ReadArrayUInt32(int Num)
		{
			UInt32[]	A = new UInt32[Num];
			ReadArrayUInt32(A, Num);
			return A;
		}
		
		public void ReadArrayUInt64(UInt64[] A, int Num)
		{
			for (int i = 0; i < Num; i++)
				A[i] = ReadUInt64();
		}

		public UInt64[] ReadArrayUInt64(int Num)
		{
			UInt64[]	A = new UInt64[Num];
			ReadArrayUInt64(A, Num);
			return A;
		}
		
		public void ReadMatrixUInt16(UInt16[,] M, int Rows, int Cols)
		{
			// Row-major order: every column of row 0, then row 1, matching WriteMatrixUInt16.
			for (int R = 0; R < Rows; R++)
				for (int C = 0; C < Cols; C++)
					M[R, C] = ReadUInt16();
		}
		
		public UInt16[,] ReadMatrixUInt16(int Rows, int Cols)
		{
			UInt16[,]	M = new UInt16[Rows, Cols];
			ReadMatrixUInt16(M, Rows, Cols);
			return M;
		}
		
		#endregion
		
		#region Write Operations
		
		public void WriteBoolBit(bool Value)
		{
			WriteBits((UInt32)(Value ? 1 : 0), 1);
		}

		/// <summary>
		/// Writes the low NumberOfBits of Value, least significant first, merged with the bits
		/// already in the current byte. Example: Bit 3 and 7 bits: Value moves up 3 and takes the
		/// old low 3 bits of *Pos, making 10 bits; one full byte is stored and the remaining 2 go
		/// into the next byte, leaving Bit at 2. Value is 32 bits wide, so Bit plus NumberOfBits
		/// must fit in 32.
		/// </summary>
		public void WriteBits(UInt32 Value, int NumberOfBits)
		{
			if (Bit > 0)
			{
				// Add the first bits to fill a byte
				Value <<= Bit;
				// Keeps the bits written earlier in this byte; its upper bits are replaced.
				Value |= (*Pos) & ((((UInt32)0x00000001) << Bit) - 1);
				NumberOfBits += Bit;
				// Bit is reset because the merged Value now starts at the byte boundary.
				Bit = 0;
			}
			
			// Put bytes while there's more than one byte to go
			while (NumberOfBits >= 8)
			{
				*(Pos++) = (byte)Value;
				Value >>= 8;
				NumberOfBits -= 8;
			}
			
			// At the end determine if any partial byte left
			if (NumberOfBits > 0)
			{
				// One more partial byte = Bit
				*Pos = (byte)(Value & ((1 << NumberOfBits) - 1));
				// The partial byte is stored whole with zero upper bits, and Pos stays on it so
				// the next bit write merges here; Bit is 0 at this point, so this sets it to the
				// remainder.
				Bit += NumberOfBits;
			}
		}
		
		/// <summary>
		/// Pads the current byte up to the boundary with the low bits of Value, advancing Pos; an
		/// aligned buffer is left alone.
		/// </summary>
		public void FillEndBits(UInt32 Value)
		{
			if (Bit != 0)
				WriteBits(Value, 8 - Bit);
		}
		
		public void FillBytes(byte Value, int BytesToFill)
		{
			while (BytesToFill-- > 0)
				*(Pos++) = Value;
		}
		
		public void WriteByte(byte Value)
		{
			*(Pos++) = Value;
		}
		
		/// <summary>
		/// Only the low 8 bits of the value are stored.
		/// </summary>
		public void WriteByte(UInt32 Value)
		{
			*(Pos++) = (byte)Value;
		}
		
		public void WriteByte(Int32 Value)
		{
			*(Pos++) = (byte)Value;
		}
		
		public void WriteUInt16(UInt16 Value)
		{
			*(Pos++) = (byte)Value;
			*(Pos++) = (byte)(Value >> 8);
		}
		
		public void WriteUInt16(UInt32 Value)
		{
			*(Pos++) = (byte)Value;
			*(Pos++) = (byte)(Value >> 8);
		}
		
		public void WriteUInt16(Int32 Value)
		{
			// Negative values keep their low 16 two's-complement bits, e.g. -1 writes 0xFF 0xFF.
			WriteUInt16((uint)Value);
		}
		
		public void WriteUInt32(UInt32 Value)
		{
			*(Pos++) = (byte)Value;
			*(Pos++) = (byte)(Value >> 8);
			*(Pos++) = (byte)(Value >> 16);
			*(Pos++) = (byte)(Value >> 24);
		}
		
		public void WriteUInt32BE(UInt32 Value)
		{
			*(Pos++) = (byte)(Value >> 24);
			*(Pos++) = (byte)(Value >> 16);
			*(Pos++) = (byte)(Value >> 8);
			*(Pos++) = (byte)Value;
		}
		
		public void WriteInt32(Int32 Value)
		{
			*(Pos++) = (byte)Value;
			*(Pos++) = (byte)(Value >> 8);
			*(Pos++) = (byte)(Value >> 16);
			*(Pos++) = (byte)(Value >> 24);
		}
		
		public void WriteUInt48(UInt64 Value)
		{
			WriteUInt32((UInt32)Value);
			WriteUInt16((UInt32)(Value >> 32));
		}
		
		public void WriteUInt64(UInt64 Value)
		{
			WriteUInt32((UInt32)Value);
			WriteUInt32((UInt32)(Value >> 32));
		}
		
		public void WriteSingle(float Value)
		{
			// Copies the float's raw bit pattern, the inverse of ReadSingle.
			UInt32		x = *(UInt32*)&Value;
			WriteUInt32(x);
		}
		
		public void WriteDouble(double Value)
		{
			UInt64		x = (UInt64)(*(Int64*)&Value);
			WriteUInt64(x);
		}
		
		public void WriteString(string Str, ByteFromCharDelegate ByteFromChar,
			int NumBytes, byte Fill, bool Terminator)
		{
			// Always writes exactly NumBytes bytes: Str is cut to fit and the rest padded with
			// Fill; a null Str counts as empty.
			int		Len = (Str == null ? 0 : Str.Length);
			// With Terminator, one byte is held back so at least one Fill byte follows the text as
			// its terminator; e.g. NumBytes 5 and "abcdef" write "abcd" and then one Fill.
			if (Terminator) NumBytes--;
			if (Len > NumBytes) Len = NumBytes;
			if (Terminator) NumBytes++;
			
			int	n = 0;
			while (n < Len)
				*(Pos++) = ByteFromChar(Str[n++]);
			while (n < NumBytes)
			{
				*(Pos++) = Fill;
				n++;
			}
		}
		
		public void WriteStringEsc(string Str, EscByteFromCharDelegate ByteFromChar,
			int NumBytes, byte Fill, bool Terminator)
		{
			// Same sizing as WriteString, but ByteFromChar may return a 16-bit code whose high
			// byte is written first.
			int		Len = (Str == null ? 0 : Str.Length);
			if (Terminator) NumBytes--;
			if (Len > NumBytes) Len = NumBytes;
			if (Terminator) NumBytes++;
			
			int	n = 0;
			UInt16	Esc;
			while (n < Len)
			{
				Esc = ByteFromChar(Str[n++]);
				// A code above 255 takes two slots and advances n by two; with no second slot
				// left, Fill replaces the low byte and the high byte is dropped.
				if (Esc > (UInt16)byte.MaxValue)
				{
					if (n < Len)
					{
						*(Pos++) = (byte)(Esc >> 8);
						n++;
					}
					else
					{
						Esc = Fill;
					}
				}
				*(Pos++) = (byte)Esc;
			}
			while (n < NumBytes)
			{
				*(Pos++) = Fill;
				n++;
			}
		}
		
		public bool WriteStrLst(string Str, ByteFromCharDelegate ByteFromChar,
			byte Terminator, int MinLen, int MaxLen, byte* PosStart, int TotalMaxBytes)
		{
			// Checks the length against MinLen and MaxLen, and the total room counted from
			// PosStart, before writing anything; on false, the buffer and Pos are untouched.
			int		Len = (Str == null ? 0 : Str.Length);
			if ((Len < MinLen) || (Len > MaxLen))
				return false;
			// The room needed is Len plus 2 on top of the bytes already written since PosStart;
			// e.g. 10 bytes used, Len 5 and TotalMaxBytes 16 fail, since 17 exceeds 16.
			if (Len + 2 + (Pos - PosStart) > TotalMaxBytes)
				return false;
			
			for (int i = 0; i < Len; i++)
				*(Pos++) = ByteFromChar(Str[i]);
			*(Pos++) = Terminator;
			
			return true;
		}

		public void WriteFill(byte Fill, int NumBytes)
		{
			for (int i = 0; i < NumBytes; i++)
				*(Pos++) = Fill;
		}

		public void WriteArrayByte(byte[] A, int Num)
		{
			for (int i = 0; i < Num; i++)
				WriteByte(A[i]);
		}

		public void WriteArrayUInt16(UInt16[] A, int Num)
		{
			for (int i = 0; i < Num; i++)
				WriteUInt16(A[i]);
		}

		public void WriteArrayUInt32(UInt32[] A, int Num)
		{
			for (int i = 0; i < Num; i++)
				WriteUInt32(A[i]);
		}

		public void WriteArrayUInt64(UInt64[] A, int Num)
		{
			for (int i = 0; i < Num; i++)
				WriteUInt64(A[i]);
		}

		public void WriteMatrixUInt16(UInt16[,] M, int Rows, int Cols)
		{
			for (int R = 0; R < Rows; R++)
				for (int C = 0; C < Cols; C++)
					WriteUInt16(M[R, C]);
		}
		#endregion
		
		#region Bit Operations
		
		/// <summary>
		/// Bit positions count from the least significant bit, as in the buffer's bit reads.
		/// </summary>
		public static bool GetBoolBit32(UInt32 Word32, int Bit)
		{
			return ((Word32 >> Bit) & 1) != 0;
		}
		
		/// <summary>
		/// Example: Word32 0xABCD, Bit 4 and 8 bits give 0xBC.
		/// </summary>
		public static UInt32 GetBits32(UInt32 Word32, int Bit, int NumberOfBits)
		{
			UInt32		Mask = (((UInt32)0x00000001) << NumberOfBits) - 1;
			return (Word32 >> Bit) & Mask;
		}
		
		public static UInt32 SetBoolBit32(UInt32 Word32, int Bit, bool Value)
		{
			if (Value)
				return Word32 | (((uint)0x00000001) << Bit);
			else
				return Word32 & ~(((uint)0x00000001) << Bit);
		}
		
		public static UInt32 SetBits32(UInt32 Word32, int Bit, int NumberOfBits, UInt32 Value)
		{
			// Clears the field, then inserts Value masked so its extra high bits cannot spill into
			// neighbouring bits; e.g. 0xABCD, Bit 4, 8 bits and Value 0x12 give 0xA12D.
			UInt32		Mask = ((((UInt32)0x00000001) << NumberOfBits) - 1) << Bit;
			return (Word32 & ~Mask) | ((Value << Bit) & Mask);
		}

		#endregion
		
		#region Delegates
		
		public delegate byte ByteFromCharDelegate(char c);
		public delegate char ByteToCharDelegate(byte b);
		/// <summary>
		/// Returns a byte in the low 8 bits, or a two-byte code above 255 as WriteStringEsc
		/// expects.
		/// </summary>
		public delegate UInt16 EscByteFromCharDelegate(char c);
		
		#endregion
		
	}	// MemBuf

}	// Teltavan
