/*
 * Holds the program's user-facing message texts as public string constants on one class. The texts
 * cover file and directory operations, FTP transfers, Intel HEX parsing, serial, TCP and UDP
 * links, configuration keys and internal errors. Many texts hold composite-format placeholders, so
 * a caller must supply the matching arguments before showing them. Because they are const, their
 * values are copied into every assembly that references them at compile time.
 */
using System;
using System.IO;
using System.IO.Ports;
using SD = System.Drawing;
using System.Windows.Forms;

namespace Teltavan
{
	/// <summary>
	/// Has no instance state or methods, only constants, so its members are read through the type
	/// name. Changing a text here changes what other assemblies show only after those assemblies
	/// are rebuilt against this one.
	/// </summary>
	public class Resources
	{
		// Resource keys
		public const String TeltavanAsyncFileOperError			= "Asynchronous file operation error.";
		/// <summary>
		/// Unlike the path-based messages further down, the asynchronous read and write texts have
		/// no placeholder, so they cannot name the file involved.
		/// </summary>
		public const String TeltavanAsyncFileReadError			= "Asynchronous file read error.";
		public const String TeltavanAsyncFileWriteError			= "Asynchronous file write error.";
		/// <summary>
		/// The {0} slot takes the path as its argument. If the text is shown without formatting,
		/// the literal braces appear; if formatted with no argument, formatting throws a
		/// FormatException.
		/// </summary>
		public const String TeltavanCreateDirectoryError		= "Create directory error of \"{0}\".";
		public const String TeltavanCreateOpenFileError			= "Create/Open file error of \"{0}\".";
		public const String TeltavanDeleteFileError				= "Delete file error of \"{0}\".";
		public const String TeltavanFileGetAttributesError		= "File get attributes error of \"{0}\".";
		/// <summary>
		/// Takes two arguments in order, the source path as {0} and the destination path as {1}.
		/// For example, "a.txt" and "b.txt" give: File move/rename error of "a.txt" to "b.txt".
		/// </summary>
		public const String TeltavanFileMoveRenameError			= "File move/rename error of \"{0}\" to \"{1}\".";
		public const String TeltavanFileReadError				= "File read error.";
		public const String TeltavanFileSetAttributesError		= "File set attributes error of \"{0}\".";
		/// <summary>
		/// The MB and TB variants differ only in unit, so the caller picks one to match the scale
		/// of the limit passed as {0}.
		/// </summary>
		public const String TeltavanFileSizeMaxMB				= "File size too big. Max is {0} MB.";
		public const String TeltavanFileSizeMaxTB				= "File size too big. Max is {0} TB.";
		public const String TeltavanFileWriteError				= "File write error.";
		public const String TeltavanFindFirstFileError			= "Find first file error of \"{0}\".";
		public const String TeltavanFindNextFileError			= "Find next file error of \"{0}\".";
		/// <summary>
		/// {0} is the byte count alone. For example, 512 gives "512 bytes sent.", and the caller
		/// supplies no unit text.
		/// </summary>
		public const String TeltavanFtpClientBytesSent			= "{0} bytes sent.";
		/// <summary>
		/// Ends with a colon and no placeholder, so any detail has to be appended after it. The
		/// no-connect text below has the detail built in.
		/// </summary>
		public const String TeltavanFtpClientError				= "FTP error:";
		public const String TeltavanFtpClientNoConnectError		= "FTP error: No data socket connect";
		public const String TeltavanGetCurrentDirectoryError		= "Get current directory error.";
		public const String TeltavanGetFileTimeError				= "Get file time error of \"{0}\".";
		public const String TeltavanGetFolderErrorCommonApplicationData = "Unable to get the program data folder.";
		public const String TeltavanGetFolderErrorCommonDocuments		= "Unable to get the common documents folder.";
		public const String TeltavanGetFolderErrorPersonal		= "Unable to get the user's personal documents folder.";
		public const String TeltavanIllegalDeflateResourceKey	= "Illegal DeflateResource key \"{0}\".";
		public const String TeltavanIllegalKeyCount				= "Wrong number of values in key \"{0}\".";
		public const String TeltavanIllegalKeyVal				= "Illegal value of key \"{0}\".";
		public const String TeltavanIncompleteFileRead			= "Incomplete file read.";
		public const String TeltavanIncompleteFileWrite			= "Incomplete file write.";
		/// <summary>
		/// The X8 format writes the address as eight uppercase hex digits padded with zeros. For
		/// example, 0x1A2B gives "0x00001A2B", which keeps addresses aligned across messages.
		/// </summary>
		public const String TeltavanIntelHexAddressOutsideMemoryAreas
															= "Data at address 0x{0:X8} is not within any defined memory area.";
		public const String TeltavanIntelHexDataRecordCrossing32Boundary
															= "Data record crossing 32-bit address boundary.";
		public const String TeltavanIntelHexDataRecordWithZeroBytes
															= "Data record with 0 bytes.";
		public const String TeltavanIntelHexInvalidChecksum		= "Invalid checksum.";
		public const String TeltavanIntelHexInvalidExtendedLinearAddress
															= "Invalid extended linear address.";
		public const String TeltavanIntelHexInvalidExtendedSegmentAddress
															= "Invalid extended segment address.";
		public const String TeltavanIntelHexInvalidHexDigit		= "Invalid hex digit.";
		public const String TeltavanIntelHexInvalidLengthField	= "Invalid length field.";
		public const String TeltavanIntelHexMissingColonFirstOnLine
															= "Missing character ':' first on the line.";
		public const String TeltavanIntelHexMixedHEX16AndHEX32Formats
															= "Mixed HEX16 and HEX32 formats.";
		/// <summary>
		/// Each data byte in a HEX record takes two characters after the leading colon, so these
		/// texts name the line-shape faults.
		/// </summary>
		public const String TeltavanIntelHexOddNumberCharsOnLine	= "Odd number of characters on the line.";
		public const String TeltavanIntelHexTooFewCharsOnLine		= "Too few characters on the line.";
		/// <summary>
		/// Both texts tell the user which wider HEX format to choose when addresses exceed the
		/// chosen one.
		/// </summary>
		public const String  TeltavanIntelHexTooHighAddressesHEX16
															= "Too high addresses for HEX16, use HEX32 instead.";
		public const String  TeltavanIntelHexTooHighAddressesHEX8
															= "Too high addresses for HEX8, use HEX16 or HEX32 instead.";
		public const String TeltavanIntelHexUnexpectedEOFMissEndRec
															= "Unexpected end of file. Missing end record.";
		public const String TeltavanIntelHexUnknownRecordType		= "Unknown record type.";
		/// <summary>
		/// Takes a detail string as {0}. The next constant is the same message without a detail
		/// slot.
		/// </summary>
		public const String TeltavanInternalProgramErrMsg			= "Internal program error: {0}";
		public const String TeltavanInternalProgramError				= "Internal program error.";
		public const String TeltavanInvalidDataType7Bit				= "Invalid data type '7-bit Int32'.";
		public const String TeltavanInvalidDataTypeStringLen			= "Invalid length of data type 'String'.";
		public const String TeltavanMemoryAllocationError			= "Memory allocation error.";
		public const String TeltavanMemoryReleaseError				= "Memory release error.";
		public const String TeltavanMissingDeflateResource			= "Missing DeflateResource \"{0}\".";
		public const String TeltavanMissingEndQuote					= "Missing ending quotation mark on the command line.";
		public const String TeltavanMissingResourceFile				= "Missing resource file \"{0}\".";
		public const String TeltavanReadBeyondEndOfFile				= "Read beyond end of file.";
		public const String TeltavanRemoveDelayUntilRebootError		= "Remove delay until reboot error of \"{0}\".";
		public const String TeltavanRemoveDirectoryError				= "Remove directory error of \"{0}\".";
		public const String  TeltavanResetFileEventError				= "Reset file event error.";
		public const String TeltavanSerialGetCommParamError			= "Get comm param error of \"{0}\".";
		/// <summary>
		/// A display label rather than an error text, with no placeholder.
		/// </summary>
		public const String TeltavanSerialNameNone					= "(none)";
		public const String TeltavanSerialNoCarrier					= "No carrier";
		public const String TeltavanSerialOpenPortError				= "Open port error of \"{0}\".";
		public const String TeltavanSerialPurgeRecError				= "Receive purge error of \"{0}\".";
		public const String TeltavanSerialPurgeTraError				= "Transmit purge error of \"{0}\".";
		public const String TeltavanSerialReceiveError				= "Receive error of \"{0}\".";
		/// <summary>
		/// The timeout, carrier and closed-link texts carry no port name, unlike the "{0}" serial
		/// errors around them.
		/// </summary>
		public const String TeltavanSerialReceiveTimeout				= "Receive timeout";
		public const String TeltavanSerialSetCommParamError			= "Set comm param error of \"{0}\".";
		public const String TeltavanSerialSetCommTimeoutsError		= "Set comm timeouts error of \"{0}\".";
		public const String TeltavanSerialSetSignalError				= "Set signal error of \"{0}\".";
		public const String TeltavanSerialSetupQueueSizeError		= "Setup queue size error of \"{0}\".";
		public const String TeltavanSerialStatusError				= "Status error of \"{0}\".";
		public const String TeltavanSerialTcpClosed					= "TCP closed";
		public const String TeltavanSerialTransmitError				= "Transmit error of \"{0}\".";
		public const String TeltavanSerialTransmitTimeout			= "Transmit timeout";
		public const String TeltavanSerialUdpClosed					= "UDP closed";
		public const String TeltavanSetCurrentDirectoryError			= "Set current directory error of \"{0}\".";
		public const String  TeltavanSetFileEventError				= "Set file event error.";
		public const String TeltavanSetFileLengthError				= "Set file length error of file \"{0}\".";
		public const String TeltavanSetFilePositionError				= "Set file position error.";
		public const String TeltavanSetFileTimeError					= "Set file time error of \"{0}\".";
		public const String TeltavanSockExtHostOnlyNotFound
															= "TCP host \"{0}\" not found, or illegal IP address.";
		/// <summary>
		/// {0} is the host and {1} the port, so the port number is formatted into the text as
		/// given.
		/// </summary>
		public const String TeltavanSockExtHostPortNotFound
															= "TCP host \"{0}\" port {1} not found, or illegal IP address.";
		/// <summary>
		/// Holds plain text only. Any link to stopping the program rests with whatever code uses
		/// it.
		/// </summary>
		public const String TeltavanTerminateException				= "Terminate.";
		public const String TeltavanTooLongCmdLine					= "Too long command line.";

		public const String TeltavanUnexpectedEndOfFile				= "Unexpected end of file.";
		/// <summary>
		/// {0} is the key name as the caller supplies it. The key-count and key-value texts above
		/// follow the same one-argument pattern.
		/// </summary>
		public const String TeltavanUnknownKey						= "Unknown key \"{0}\".";
		public const String TeltavanUserInputError					= "User input error.";
		/// <summary>
		/// X4 sets a minimum of four uppercase hex digits, so 5 gives "0x0005". A code above
		/// 0xFFFF, such as 0x80070005, prints all eight digits without truncation.
		/// </summary>
		public const String TeltavanWin32ErrorCode					= "Error code 0x{0:X4}.";
		/// <summary>
		/// Has no placeholder, so the unrecognised code itself is not part of the text.
		/// </summary>
		public const String TeltavanWin32ErrorUnknown				= "Unknown error code.";
	}
}
