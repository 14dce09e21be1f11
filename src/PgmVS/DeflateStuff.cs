/*
 * Reads text resources embedded in the assembly and matches their named values against the fields
 * of a given object. The constructor collects field records through WalkClassFields. ReadFile
 * decodes a resource that has a length header and may be deflate-compressed. SetClassValues splits
 * that text into name and value pairs for SetKeyValue and then requires every record to be used.
 */
namespace Teltavan
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.IO.Compression;
	using System.Reflection;
	using System.Text;
	using System.Windows.Forms;
	using Teltavan.File;

	public partial class DeflateResource
	{
		public const int StringMaxLengthData = 32767;

		private List<WalkClassFields.Record> Recs;

		public DeflateResource(object ClassObject)
		{
			Always.Assert(ClassObject != null);
			this.Recs = new List<WalkClassFields.Record>(256);

			WalkClassFields cf = new WalkClassFields(this.Recs);
			cf.Start(ClassObject.GetType(), ClassObject, false);

			this.Recs.TrimExcess();
			Always.Assert(Recs.Count > 0);
		}

		public static string ReadFile(Assembly ExecutingAssembly, string ResourceName)
		{
			string resourceString;
			Stream strm = null;
			DeflateStream zstream = null;

			try
			{
				strm = ExecutingAssembly.GetManifestResourceStream(ResourceName);
				if (strm == null)
				{
					throw new InternalException(string.Format("Missing resource file \"{0}\".",
						ResourceName));
				}

				byte[] lenBytes = new Byte[8];

				if (!Teltavan.File.Ext.ReadAll(strm, lenBytes, 0, lenBytes.Length))
				{
					throw new InternalException();
				}

				// Two little-endian 32-bit ints: the storage type (0 raw, 1 deflate) and the
				// decoded length, which is capped at 1,048,576 bytes.
				int arrayType = lenBytes[0] | lenBytes[1] << 8 | lenBytes[2] << 16 | lenBytes[3] << 24;
				int arrayLen = lenBytes[4] | lenBytes[5] << 8 | lenBytes[6] << 16 | lenBytes[7] << 24;
				Always.Assert((arrayLen >= 0 && arrayLen <= (64 << 10) * 16));

				byte[] bytes = new Byte[arrayLen];

				if (arrayType == 0)
				{
					if (!Teltavan.File.Ext.ReadAll(strm, bytes, 0, arrayLen))
					{
						throw new InternalException();
					}

					// The data must end exactly at arrayLen, so any trailing byte is rejected.
					if (strm.ReadByte() != -1)
					{
						throw new InternalException();
					}
				}
				else if (arrayType == 1)
				{
					// Passing true leaves strm open, so it is closed on its own below and in
					// finally.
					zstream = new DeflateStream(strm, CompressionMode.Decompress, true);

					if (!Teltavan.File.Ext.ReadAll(zstream, bytes, 0, arrayLen))
					{
						throw new InternalException();
					}

					if (zstream.ReadByte() != -1)
					{
						throw new InternalException();
					}

					zstream.Close();
				}
				else
				{
					throw new InternalException();
				}

				strm.Close();

				// Invalid UTF-8 throws instead of becoming replacement characters.
				resourceString = new UTF8Encoding(false, true).GetString(bytes, 0, arrayLen);
			}
			finally
			{
				if (zstream != null)
				{
					zstream.Dispose();
				}
				if (strm != null)
				{
					strm.Dispose();
				}
			}

			return resourceString;
		}

		public void SetClassValues(string ResourceString)
		{
			StringBuilder sb = new StringBuilder(4096);
			int newLine = "\r\n".Length;
			// Text before the first name line is dropped while name is null.
			string name = null;
			int len = ResourceString.Length;
			int i = 0;

			// A line starting with one ':' names an element and the lines after it form its value;
			// '::' at a line start gives a literal ':', and ':.' ends the data. For example, the
			// lines :A, x, y, :. give A = "x\r\ny".
			for (; ;) // name
			{
				bool lineStart = true;
				char ch;

				for (; ;) // value
				{
					if (i >= len)
					{
						throw new InternalException();
					}
					ch = ResourceString[i++];

					if (lineStart && ch == ':') // ':' char or "::"
					{
						if (i >= len)
						{
							throw new InternalException();
						}

						ch = ResourceString[i++];

						if (ch != ':') // new element
						{
							// The trailing line break is removed; an element with no value lines
							// is never passed on.
							if (name != null && name.Length > 0 && sb.Length >= newLine) // process previous element
							{
								sb.Length -= newLine;
								this.SetKeyValue(name, sb.ToString());
							}

							sb.Length = 0;
							break;
						}
					}

					// Line feeds become CR LF and bare CRs are dropped, so LF and CRLF files give
					// equal values.
					if (ch == '\n')
					{
						sb.Append("\r\n");
						lineStart = true;
					}
					else
					{
						if (ch != '\r')
						{
							sb.Append(ch);
						}
						lineStart = false;
					}
				}

				// Input that ends before this line's line feed throws, even after ':.'.
				while (ch != '\n')
				{
					if (ch != '\r')
					{
						sb.Append(ch);
					}

					if (i >= len)
					{
						throw new InternalException();
					}
					ch = ResourceString[i++];
				}

				if (sb.Length <= 0)
				{
					// With an empty name, the value lines that follow are discarded.
					name = null;
					sb.Length = 0;
				}
				else
				{
					name = sb.ToString(); // get name
					sb.Length = 0;

					if (name == ".") // all elements read
					{
						break;
					}
				}
			}

			len = this.Recs.Count;

			for (i = 0; i < len; i++)
			{
				// A record still not marked Used makes this throw, naming its key.
				if (!this.Recs[i].Used)
				{
					throw new InternalException(string.Format("Missing DeflateResource \"{0}\".",
						this.Recs[i].Key));
				}
			}
		}
	}
}
