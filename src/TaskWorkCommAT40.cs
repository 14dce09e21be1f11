/*
 * Downloads all recorded data from a data logger over a serial port or a TCP connection and writes
 * it as a delimited text file, while logging each step to a UTF-8 log file and to the UI through
 * ReportState. TaskWorkThreadStart opens the log and output files, then calls OpenSerialPort,
 * PcComMain and OutputToFile in that order, and finally disconnects and disposes everything.
 * PcComMain detects the protocol version, reads the identity block and one descriptor block per
 * active channel, and collects each channel's packed samples into ChannelDataList. The PcCom*
 * helpers share the stream ss, CommBuffer, Crc8, ProtVers and Capability, and retry with NAK or
 * Esc when a block fails its CRC check or times out. OutputToFile then unpacks those buffers into
 * one row per registration.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using Teltavan;
using Teltavan.File;
using Teltavan.Serial;

namespace JALRILOR
{
/// <summary>
/// Worker task for one download run; the ChannelData, LogEntry and Progress types are nested in it,
/// and all state lives in instance fields reset at the start of each run.
/// </summary>
public class TaskWorkCommAT40 : TaskWorkBase
{
public TaskWorkCommAT40()
{
    // The task's own culture is invariant; output formatting uses OutCult instead, which is built
    // from the configuration when the thread starts.
    CurrentCulture = new CultureUse(System.Globalization.CultureInfo.InvariantCulture);
}
protected void ReportEnableProgress(bool Enable)
{
    ReportState((int)RepSta.EnableProgress, Enable);
}
/// <summary>
/// Ticks is elapsed Stopwatch ticks since the transfer began, not TimeSpan ticks.
/// </summary>
protected void ReportUpdateProgress(int Percent, int Bytes, long Ticks)
{
    ReportState((int)RepSta.UpdateProgress, new Progress(Percent, Bytes, Ticks));
}
public void ReportLog(Exception ex)
{
    // The exception message is run through StringReplGroupCharType with the white-or-control test
    // and a space as replacement, then prefixed with "Error: ".
    ReportLog("Error: " + Str.StringReplGroupCharType(ExceptionMessage.GetMsgOnly(ex), new Chr.IsCharTypeDelegate(Chr.IsWhiteOrCtrl), ' '));
}
protected void ReportLog(string Text)
{
    // The timestamp is taken when the entry is created, so the UI and the log file show the same
    // time.
    LogEntry NewEntry = new LogEntry(Text);
    ReportState((int)RepSta.LogEntry, NewEntry);
    // Entries made before the log file is open, or after it is disposed, reach only the UI.
    if (tsLog != null)
        tsLog.WriteLine(NewEntry.LogTime + "\t" + NewEntry.LogText);
}
protected void ReportEnableCancel(bool Enable)
{
    ReportState((int)RepSta.EnableCancel, Enable);
}
public override void TaskWorkInitialize()
{
    // Flags are reset under StatusLock so that another thread reading them sees a consistent state
    // for the new run.
    lock (StatusLock)
    {
        IsRunning = true;
        CancellationPending = false;
        IgnoreCancellation = false;
        WorkerError = null;
        WorkerCancelled = false;
    }
}
public override void TaskWorkThreadStart()
{
    // All handles are cleared first so that the cleanup at the end touches only what this run
    // actually opened.
    fsLog = null;
    tsLog = null;
    fsOut = null;
    tsOut = null;
    ss = null;
    try
    {
        OutCult = new CultureUse(Global.Cfg.OutputCulture, Global.DefaultCulture);
        WaitThrowCancel(200);
        // OpenOrCreate followed by SetLength(0) truncates an existing file instead of appending to
        // it.
        fsLog = Global.CfgLogFile.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
        fsLog.SetLength(0);
        tsLog = new Txt(fsLog);
        // The UTF-8 byte order mark is written before the encoding is set, so the log always
        // starts with a BOM.
        tsLog.BomWrite(Txt.BomCode.UTF8);
        tsLog.SetEncoding(Txt.BomCreateEncoding(Txt.BomCode.UTF8, 0));
        tsLog.StartWrite();
        ReportLog("Output file: \"" + Global.Cfg.OutputFile + "\"");
        fsOut = Global.Cfg.OutputFile.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
        fsOut.SetLength(0);
        tsOut = new Txt(fsOut);
        // ANSI and OEM take their code page from the output culture and get no BOM; every other
        // Encode value is cast directly to a BomCode, so those enum values must match.
        if (Global.Cfg.Encode == Format.EncodeEnum.ANSI)
            tsOut.SetEncoding(Txt.BomCreateEncoding(Txt.BomCode.None, OutCult.CultInfo.TextInfo.ANSICodePage));
        else if (Global.Cfg.Encode == Format.EncodeEnum.OEM)
            tsOut.SetEncoding(Txt.BomCreateEncoding(Txt.BomCode.None, OutCult.CultInfo.TextInfo.OEMCodePage));
        else
        {
            tsOut.BomWrite((Txt.BomCode)Global.Cfg.Encode);
            tsOut.SetEncoding(Txt.BomCreateEncoding((Txt.BomCode)Global.Cfg.Encode, 0));
        }
        tsOut.StartWrite();
        // The order matters: OutputToFile needs ChannelDataList and sbOutputInfo, which are filled
        // by PcComMain over the port opened just before.
        OpenSerialPort();
        PcComMain();
        OutputToFile();
    }
    catch (TerminateException)
    {
        WorkerCancelled = true;
        try { ReportLog("Communication terminated by user."); } catch { }
    }
    catch (Exception ex)
    {
        WorkerError = ex;
        try { ReportLog(ex); } catch { }
    }
    // Cancellation is switched off before the disconnect sequence, as PcComMain does at its own
    // end.
    ReportEnableCancel(false);
    IgnoreCancellation = true;
    if (ss != null)
    {
        try
        {
            // This branch runs only when the link is still open, for example after an error
            // mid-transfer; it sends Esc and the end command before closing. Each step is allowed
            // to fail silently.
            if (!ss.Finished)
            {
                ReportLog("Disconnect");
                PcComTraBlock(PcComTra.Esc, 0);
                PcComEnd();
                ss.Close();
            }
        }
        catch { }
        try { ss.Dispose(); } catch { }
    }
    // Output files are released before the log files, so errors while closing the output can still
    // be written to the log.
    if (tsOut != null)
        try { tsOut.Dispose(); } catch { }
    if (fsOut != null)
    {
        try { fsOut.Close(); } catch { }
        try { fsOut.Dispose(); } catch { }
    }
    if (tsLog != null)
        try { tsLog.Dispose(); } catch { }
    if (fsLog != null)
    {
        try { fsLog.Close(); } catch { }
        try { fsLog.Dispose(); } catch { }
    }
}
/// <summary>
/// Creates ss and connects it, then allocates the 66-byte block buffer and the CRC engine used by
/// the receive routines.
/// </summary>
private void OpenSerialPort()
{
    ss = new SerialStream(4096, 4096);
    int n = Parse.SerialPortName(Global.Cfg.SerialPort);
    // A non-positive result means the setting is not a serial port name; it is then read as
    // "host,port". For example, "loggerhost,2000" splits into host "loggerhost" and port 2000.
    if (n <= 0)
    {
        ReportLog("TCP/IP: \"" + Global.Cfg.SerialPort + "\"");
        string[] s = Global.Cfg.SerialPort.Split(',');
        if (s.Length != 2)
            throw (new UserException("Missing port number after IP address or host name."));
        // The port number must be between 1 and 65535; Int32TryParseArgOptHex is used to parse it.
        if (!Format.Int32TryParseArgOptHex(s[1], out n) || n < 1 || n > 65535)
            throw (new UserException("Illegal port number after IP address or host name."));
        ss.StartSerialTcp(SockExt.TcpConnect(s[0], n), s[0]);
        ss.SetTcpUdpTimeout(100, RecByteTimeout);
    }
    else
    {
        ReportLog("Serial port: \"" + Global.Cfg.SerialPort + "\"");
        ReportLog("Alt serial: " + (Global.Cfg.UseAlternativeSerialComm ? "1" : "0"));
        // Serial link settings are 8 data bits, no parity, one stop bit, with RTS and DTR enabled,
        // and RecByteTimeout as the receive timeout.
        ss.StartSerialComm(Global.Cfg.UseAlternativeSerialComm, n, false, Global.Cfg.BaudRate,
            8, Parity.None, StopBits.One, false, false, RtsCtrl.Enable, DtrCtrl.Enable,
            0, RecByteTimeout, 4096, 4096);
        ss.UpdateStatus(false);
        ss.ClearComErr();
    }
    // The same per-byte timeout also bounds how long a transmit flush may wait.
    ss.FlushTraDevTimeout = RecByteTimeout;
    ss.SilentRecTimeout = true;
    CommBuffer = new byte[66];
    Crc8 = new Teltavan.Crc.Crc8R();
}
/// <summary>
/// Updates line status, logs any serial line errors, throws if a cancel is pending, and returns the
/// number of bytes waiting to be read. Every receive wait loop calls it.
/// </summary>
private int CheckStatusCancel()
{
    ss.UpdateStatus(true);
    // Line error flags are only queried for the two COM-port stream types, not for TCP.
    if (ss.Type == SerialType.ComNet || ss.Type == SerialType.ComAlt)
    {
        API.CommErr c = ss.GetComErrAndClear();
        if (c.IsAnyError)
        {
            StringBuilder sb = new StringBuilder(128);
            sb.Append("Serial error: ");
            if (c.RxOver) sb.Append("RxOver, ");
            if (c.Overrun) sb.Append("Overrun, ");
            if (c.RxParity) sb.Append("RxParity, ");
            if (c.Frame) sb.Append("Frame, ");
            if (c.Break) sb.Append("Break, ");
            sb.Length = sb.Length - 2;  // Remove last ", "
            ReportLog(sb.ToString());
        }
    }
    ThrowIfCancel();
    return ss.RecAvailable;
}
/// <summary>
/// Ack, Nak and Esc are single bytes. A command frame is 0xAD, then five digits of Data in base 48
/// (lowest digit first, each plus 0x20), then a checksum (sum of the digits mod 48 plus 0x20), then
/// the command byte.
/// </summary>
private void PcComTraBlock(PcComTra Type, uint Data)
{
    int c = 0;
    bool TxData = false;
    switch (Type)
    {
    case PcComTra.Poll:
        c = 'P';
        TxData = true;
        break;
    case PcComTra.CmdID:
        // Protocol version 1 sends only a bare command byte with no data digits, so Data is
        // ignored there.
        if (ProtVers >= 2)
        {
            c = 'a';
            TxData = true;
        }
        else
            c = '(';
        break;
    case PcComTra.CmdData:
        if (ProtVers >= 2)
        {
            // Capability bit 4 selects the faster data command byte.
            c = (Capability & 4) != 0 ? 0xD8 : 0x72;
            TxData = true;
        }
        else
            c = 0x14;
        break;
    case PcComTra.CmdEnd:
        if (ProtVers >= 2)
        {
            c = 0x83;
            TxData = true;
        }
        else
            c = 0x1B;
        break;
    case PcComTra.CmdSHT:
        Always.Assert(ProtVers >= 2);
        c = 0x94;
        TxData = true;
        break;
    case PcComTra.CmdSing:
        Always.Assert(ProtVers >= 2);
        c = 0xA5;
        TxData = true;
        break;
    case PcComTra.CmdTime:
        Always.Assert(ProtVers >= 2);
        c = 0xB6;
        TxData = true;
        break;
    case PcComTra.CmdLogger:
        Always.Assert(ProtVers >= 2);
        Always.Assert((Capability & 4) != 0);
        c = 0xC7;
        TxData = true;
        break;
    case PcComTra.Ack:
        c = 0x06;
        break;
    case PcComTra.Nak:
        c = 0x15;
        break;
    case PcComTra.Esc:
        c = 0x1B;
        break;
    }
    WaitThrowCancel(0);
    if (!TxData)
        ss.WriteByte((byte)c);
    else
    {
        ss.WriteByte(0xAD);
        uint cs = 0;
        for (int i = 0; i < 5; i++)
        {
            // Example for Data = 1: the digits are 0x21, 0x20, 0x20, 0x20, 0x20. Their sum is 161,
            // and 161 mod 48 = 17, so the checksum byte is 17 + 0x20 = 0x31.
            uint x = (uint)(Data % 0x30 + 0x20);
            ss.WriteByte((byte)x);
            cs += x;
            Data /= 0x30;
        }
        ss.WriteByte((byte)(cs % 0x30 + 0x20));
        ss.WriteByte((byte)c);
    }
    // Received bytes and errors are discarded after each send, so the next reply read comes from
    // this command and not from earlier traffic.
    ss.PurgeRec();
    ss.ClearComErr();
    ss.Flush();
    // After Esc the method waits a second before anything else is sent.
    if (Type == PcComTra.Esc)
        WaitThrowCancel(1000);
}
/// <summary>
/// Waits up to RecByteTimeout for one byte and returns it in Reply. It returns false on timeout,
/// and throws on cancel through CheckStatusCancel.
/// </summary>
private bool PcComRecReply(out int Reply)
{
    Reply = 0;
    long r = StopwatchTicks(RecByteTimeout);
    long t0 = Stopwatch.GetTimestamp();
    while (CheckStatusCancel() < 1)
    {
        if (Stopwatch.GetTimestamp() - t0 > r)
        {
            ReportLog("Receive timeout.");
            return false;
        }
        YieldAll();
    }
    Reply = ss.ReadByte();
    return true;
}
/// <summary>
/// Receives NumBlock consecutive blocks of 66 data bytes, each followed by one CRC-8 byte, and
/// stores only the data at Buffer[Index...]. A single ACK is sent after all blocks pass.
/// </summary>
private bool PcComRecBlock(int NumBlock, bool Ack, byte[] Buffer, int Index)
{
    Always.Assert(Index + NumBlock * 66 <= Buffer.Length);
    long r = StopwatchTicks(RecByteTimeout);
    long t0;
    int c, i;
    bool CrcError = false;
    for (int b = 0; b < NumBlock; b++)
    {
        Crc8.Start();
        i = 0;
        // The 67th byte read ends the loop without being stored or added to the CRC, so c holds
        // the received CRC when the loop exits.
        for (; ; )
        {
            t0 = Stopwatch.GetTimestamp();
            while (CheckStatusCancel() < 1)
            {
                if (Stopwatch.GetTimestamp() - t0 > r)
                {
                    // A timeout after a CRC error was already logged is not logged again.
                    if (!CrcError)
                        ReportLog("Receive timeout.");
                    return false;
                }
                YieldAll();
            }
            c = ss.ReadByte();
            Always.Assert(c >= 0);
            if (i >= 66)
                break;
            Crc8.Add((byte)c);
            Buffer[Index++] = (byte)c;
            i++;
        }
        // After a bad block the remaining blocks are still read so the stream stays aligned; the
        // whole batch is then rejected.
        if (c != Crc8.Crc())
            if (!CrcError) { ReportLog("CRC error."); CrcError = true; }
    }
    if (CrcError)
    {                   // Blocks with CRC error found
        // Any rest of the transmission is flushed so that the caller's NAK or Esc retry starts
        // from a quiet line. No ACK is sent in this case.
        ss.FlushRec(RecByteTimeout, 16 * RecByteTimeout, true);
        return false;
    }
    if (Ack)
    {
        WaitThrowCancel(0);
        ss.WriteByte(0x06);
        ss.Flush();
    }
    return true;
}
/// <summary>
/// Sends 0xAD eight times, one second apart. Replies to the first four are discarded; during the
/// last four, any 0x15 (NAK) received makes it return false, which PcComPoll counts as a sign of
/// the old protocol.
/// </summary>
private bool PcComWakeUp()
{
    for (int i = 0; i < 8; i++)
    {
        ss.WriteByte(0xAD);
        ss.Flush();
        WaitThrowCancel(1000);
        if (i < 4)
        {
            ss.PurgeRec();
            ss.ClearComErr();
        }
        else
        {
            while (CheckStatusCancel() > 0)
            {
                if (ss.ReadByte() == 0x15) return false;
            }
        }
    }
    return true;
}
/// <summary>
/// Detects the protocol version. A 0xB4 reply to the poll frame sets ProtVers to 2. A second sign
/// of the old protocol, either a NAK during wake-up or an ACK/NAK reply to the poll, returns with
/// ProtVers left at 1, as set by PcComMain. After four rounds without a decision it throws.
/// </summary>
private void PcComPoll()
{
    bool OldProtocol = false, LongDelay = false;
    for (int c = 0; c < 4; c++)
    {
        // Rounds start after 1.5 s, or after 13.5 s once an ACK or NAK reply has been seen.
        WaitThrowCancel(LongDelay ? (13 * 1000 + 500) : (1 * 1000 + 500));
        ReportLog("Poll");
        if (!PcComWakeUp())
        {
            if (OldProtocol)
            {
                ReportLog("Old protocol.");
                return;
            }
            OldProtocol = true;
        }
        PcComTraBlock(PcComTra.Poll, 0);
        int r;
        // Other reply bytes are ignored; the loop keeps reading until a receive timeout ends the
        // round.
        while (PcComRecReply(out r))
        {
            if (r == 0x06 || r == 0x15)
            {
                if (OldProtocol)
                {
                    ReportLog("Old protocol.");
                    return;
                }
                OldProtocol = true;
                LongDelay = true;
                break;
            }
            if (r == 0xB4)
            {
                ProtVers = 2;
                return;
            }
        }
    }
    throw (new Exception("No response."));
}
/// <summary>
/// Makes up to 4 rounds of 3 tries each. The first try of a round sends the ID command with data 1,
/// later tries send NAK to ask for a resend, and every round after the first begins with Esc. It
/// throws after all 12 tries fail.
/// </summary>
private StructAT40.PcComBlockID PcComID()
{
    for (int c = 0; c < 4; c++)
    {
        ReportLog("ID");
        if (c != 0)
            PcComTraBlock(PcComTra.Esc, 0);
        for (int i = 0; i < 3; i++)
        {
            if (i == 0)
                PcComTraBlock(PcComTra.CmdID, 1);
            else
                PcComTraBlock(PcComTra.Nak, 0);
            if (PcComRecBlock(1, true, CommBuffer, 0))
                return (new StructAT40.PcComBlockID(CommBuffer));
        }
    }
    throw (new Exception("No more retries."));
}
/// <summary>
/// Same retry pattern as PcComID, requesting the data block that starts at RegStart; it is used
/// only for protocol version 1.
/// </summary>
private StructAT40.PcComBlockHeader PcComHeader(uint RegStart)
{
    for (int c = 0; c < 4; c++)
    {
        ReportLog("Header");
        if (c != 0)
            PcComTraBlock(PcComTra.Esc, 0);
        for (int i = 0; i < 3; i++)
        {
            if (i == 0)
                PcComTraBlock(PcComTra.CmdData, RegStart);
            else
                PcComTraBlock(PcComTra.Nak, 0);
            if (PcComRecBlock(1, true, CommBuffer, 0))
                return (new StructAT40.PcComBlockHeader(CommBuffer));
        }
    }
    throw (new Exception("No more retries."));
}
/// <summary>
/// Requests the first channel descriptor and accepts it only if its channel number matches Channel;
/// a mismatch is logged as "Unsynced." and counts as a failed try.
/// </summary>
private StructAT40.PcComBlockChannel PcComFirstChannel(uint RegStart, int Channel)
{
    for (int c = 0; c < 4; c++)
    {
        ReportLog("Channel " + (Channel + 1).ToString());
        if (c != 0)
            PcComTraBlock(PcComTra.Esc, 0);
        for (int i = 0; i < 3; i++)
        {
            if (i == 0)
                PcComTraBlock(PcComTra.CmdData, RegStart);
            else
                PcComTraBlock(PcComTra.Nak, 0);
            if (PcComRecBlock(1, true, CommBuffer, 0))
            {
                StructAT40.PcComBlockChannel Ch1 = new StructAT40.PcComBlockChannel(CommBuffer, ProtVers);
                if (Ch1.Channel == Channel)
                    return (Ch1);
                ReportLog("Unsynced.");
            }
        }
    }
    throw (new Exception("No more retries."));
}
/// <summary>
/// Sends no command; it reads the descriptor that follows the previous ACKed block. Up to 5 reads
/// are made, with a NAK before each retry, and each must match Channel.
/// </summary>
private StructAT40.PcComBlockChannel PcComNextChannel(int Channel)
{
    for (int c = 0; c < 5; c++)
    {
        ReportLog("Channel " + (Channel + 1).ToString());
        if (c != 0)
            PcComTraBlock(PcComTra.Nak, 0);
        if (PcComRecBlock(1, true, CommBuffer, 0))
        {
            StructAT40.PcComBlockChannel Ch1 = new StructAT40.PcComBlockChannel(CommBuffer, ProtVers);
            if (Ch1.Channel == Channel)
                return (Ch1);
            ReportLog("Unsynced.");
        }
    }
    throw (new Exception("No more retries."));
}
/// <summary>
/// Reads NumBlocks data blocks into Buffer at Index, which also follow the previous ACK. It retries
/// up to five times with NAK and then throws.
/// </summary>
private void PcComData(int NumBlocks, byte[] Buffer, int Index)
{
    for (int c = 0; c < 5; c++)
    {
        if (c != 0)
            PcComTraBlock(PcComTra.Nak, 0);
        if (PcComRecBlock(NumBlocks, true, Buffer, Index))
            return;
    }
    throw (new Exception("No more retries."));
}
/// <summary>
/// Sends the end command with data 1, then drains whatever the logger still sends.
/// </summary>
private void PcComEnd()
{
    PcComTraBlock(PcComTra.CmdEnd, 1);
    ss.FlushRec(RecByteTimeout, 16 * RecByteTimeout, false);
}
private void PcComMain()
{
    // Capability stays 0 for protocol version 1, so none of the faster paths is taken there.
    ProtVers = 1;
    Capability = 0;
    PcComPoll();
    sbOutputInfo = new StringBuilder(2048);
    string s;
    StructAT40.PcComBlockID Id = PcComID();
    // The version reported in the ID block must agree with the version found by PcComPoll.
    if (Id.Vers != ProtVers)
        throw (new Exception("Mismatch of protocol version."));
    s = "Logger " + Id.Type + " " + Id.SerialNo.ToString();
    sbOutputInfo.AppendLine(s);
    ReportLog(s);
    // Only the two logger type strings listed are accepted.
    if (Id.Type != "AT40" && Id.Type != "AT31")
        throw (new Exception("Unknown logger type."));
    if (Id.Status == 3 || Id.Status == 4)
        ReportLog("Logger is logging.");
    else
        ReportLog("Logger is stopped.");
    bool OldStyle = false;
    if (ProtVers >= 2)
    {
        // Only the low three capability bits are used: bit 1 adds battery and clock fields, and
        // bit 4 enables the fast data command and larger batches.
        Capability = Id.Capability & 7u;
        if ((Capability & 1) != 0)
        {
            ReportLog("Battery level: " + Id.BatteryLevel.ToString("F1") + " V");
            ReportLog("Logger time: " + Format.StdDateTime(Id.CurrentTime));
        }
        if ((Capability & 4) == 0)
            ReportLog("Slow protocol. Please update logger firmware.");
        // If both low flag bits are clear, the logger is treated as busy and the run stops.
        if ((Id.Flags & 3) == 0)
            throw (new Exception("Logger busy."));
    }
    else
    {
        ReportLog("Very old and slow protocol. Please update logger firmware.");
        // Version 1 identity blocks lack the registration fields, so they are copied from the
        // header block. OldStyle then makes every channel descriptor be read as a follow-on block
        // without a new command.
        StructAT40.PcComBlockHeader Hdr = PcComHeader(0);
        Id.Channels = Hdr.Channels;
        Id.RegIntIdx = Hdr.RegIntIdx;
        Id.RegStartTime = Hdr.RegStartTime;
        Id.RegNum = Hdr.RegNum;
        Id.AvgMinMax = Hdr.AvgMinMax;
        Id.RegSample = Hdr.RegSample;
        OldStyle = true;
    }
    // The interval index must address RegIntIdxToSec and the registration count must stay below
    // 0x1000000; a negative count is also rejected.
    if (Id.RegIntIdx >= RegIntIdxToSec.Length || Id.RegNum < 0 || Id.RegNum >= 0x1000000)
        throw (new Exception("Invalid data."));
    // Index 17 is manual logging; its table entry of 1 second is still used to step the row times.
    ManualLog = Id.RegIntIdx == 17;
    RegistrationInterval = new TimeSpan(RegIntIdxToSec[Id.RegIntIdx] * TimeSpan.TicksPerSecond);
    NumberOfRegistrations = Id.RegNum;
    s = InfoRegInt();
    sbOutputInfo.AppendLine(s);
    ReportLog(s);
    NumberOfChannels = GetNumberOfChannels(Id.Channels);
    if (NumberOfChannels == 0)
    {
        s = "No active channels (sensors) in logger.";
        sbOutputInfo.AppendLine(s);
        ReportLog(s);
    }
    else if (Id.RegNum == 0)
    {
        s = "No registrations yet in logger.";
        sbOutputInfo.AppendLine(s);
        ReportLog(s);
    }
    else
    {
        ChannelDataList = new ChannelData[8];
        RegistrationTime = Id.RegStartTime;
        s = "Registration start: " + Format.StdDateTime(RegistrationTime);
        sbOutputInfo.AppendLine(s);
        ReportLog(s);
        s = "Number of registrations: " + NumberOfRegistrations.ToString();
        sbOutputInfo.AppendLine(s);
        ReportLog(s);
        s = "Number of channels (sensors): " + NumberOfChannels.ToString();
        sbOutputInfo.AppendLine(s);
        ReportLog(s);
        // TotalReg is the denominator for progress; NumBlk also counts the descriptor blocks, so
        // the byte figure includes them.
        int TotalReg = NumberOfChannels * NumberOfRegistrations;
        int NumReg = 0, NumBlk = 0;
        int RBit = 1;
        bool NewStyle = (Capability & 4) != 0;
        ReportEnableProgress(true);
        long t0 = Stopwatch.GetTimestamp();
        for (int s1 = 0; s1 < 8; s1++)
        {
            if ((Id.Channels & RBit) != 0)
            {
                StructAT40.PcComBlockChannel Chan;
                if (OldStyle)
                    Chan = PcComNextChannel(s1);
                else
                {
                    // With version 2, only the first channel is requested explicitly. Setting
                    // OldStyle afterwards makes later channels follow as unrequested blocks.
                    Chan = PcComFirstChannel(0, s1);
                    OldStyle = true;
                }
                NumBlk++;
                // Sensor types above 4 are rejected, and version 2 requires every descriptor to
                // start at register 0.
                if (Chan.SensorType > 4 || (ProtVers >= 2 && Chan.RegStart != 0))
                    throw (new Exception("Invalid data."));
                ChannelData Ch = new ChannelData();
                Ch.ChNum = s1 + 1;
                Ch.Quantity = Chan.Quantity;
                Ch.Unit = Chan.Unit;
                Ch.Offset = Chan.Offset;
                Ch.Gain = Chan.Gain;
                Ch.BitsPerVal = 16;
                Ch.ValPerReg = 1;
                int ChRegPerBlk = 33;
                // Types 3 and 4 are both stored as type 3, with 2-bit values and 264 per block (66
                // bytes × 8 / 2). Averaged analog channels store Avg, Min and Max as three 16-bit
                // values, 11 registrations per block (66 / 6). All others use one 16-bit value, 33
                // per block.
                if (Chan.SensorType >= 3)
                {
                    Chan.SensorType = 3;
                    Ch.BitsPerVal = 2;
                    Ch.ValPerReg = 1;
                    ChRegPerBlk = 264;
                }
                else if (Chan.SensorType == 0 && Chan.AvgMinMax)
                {
                    Ch.BitsPerVal = 16;
                    Ch.ValPerReg = 3;
                    ChRegPerBlk = 11;
                }
                else if (Chan.SensorType == 1)
                    Chan.Unit += "/s";
                sbOutputInfo.Append("Channel " + (s1 + 1).ToString());
                sbOutputInfo.Append(": ");
                s = "ID " + Chan.ProbeId + " SN " + Chan.SerialNo + " " + Format.StdDateOnly(Chan.BirthDate) + " "
                    + SensorType[Chan.SensorType] + " " + Chan.Quantity + " " + Chan.Start + " - "
                    + Chan.Stop + " " + Chan.Unit;
                sbOutputInfo.AppendLine(s);
                ReportLog(s);
                // The byte count is rounded up to whole 66-byte blocks so the final partial block
                // fits. Example: 100 single 16-bit registrations need 200 bytes, which rounds up
                // to 4 × 66 = 264.
                int BufSize = (NumberOfRegistrations * Ch.BitsPerVal * Ch.ValPerReg + 7) / 8;
                BufSize = (BufSize + 65) / 66 * 66;
                Ch.Buffer = new byte[BufSize];
                int MaxRegPerBlk = ChRegPerBlk;
                // With the fast protocol, up to 15 blocks are received and acknowledged together.
                if (NewStyle)
                    MaxRegPerBlk *= 15;
                int Idx = 0;
                for (int i = 0; i < NumberOfRegistrations; )
                {
                    int nReg;
                    // Only the final batch can be short. A full batch always fills whole blocks
                    // (for example 495 × 16 / 8 = 990 = 15 × 66), so Idx stays on a block
                    // boundary.
                    if (i + MaxRegPerBlk < NumberOfRegistrations)
                        nReg = MaxRegPerBlk;
                    else
                        nReg = NumberOfRegistrations - i;
                    // Example: 100 registrations at 33 per block with the fast protocol give a
                    // single batch with nb = (100 + 32) / 33 = 4 blocks.
                    int nb = (nReg + ChRegPerBlk - 1) / ChRegPerBlk;
                    NumBlk += nb;
                    PcComData(nb, Ch.Buffer, Idx);
                    NumReg += nReg;
                    ReportUpdateProgress(NumReg * 100 / TotalReg, NumBlk * 66, Stopwatch.GetTimestamp() - t0);
                    Idx += (nReg * Ch.BitsPerVal * Ch.ValPerReg + 7) / 8;
                    i += MaxRegPerBlk;
                }
                ChannelDataList[s1] = Ch;
            }
            RBit <<= 1;
        }
        t0 = Stopwatch.GetTimestamp() - t0;
        // The speed is reported only for transfers longer than 10,000,000 Stopwatch ticks;
        // multiplying by Stopwatch.Frequency converts the rate to bytes per second.
        if (t0 > 10000000)
        {
            double DataRate;
            DataRate = ((double)(NumBlk * 66) * Stopwatch.Frequency) / t0;
            ReportLog("Data transfer speed: " + DataRate.ToString("F0") + " cps");
        }
        ReportEnableProgress(false);
    }
    // A normal end disables cancellation and closes the link here. ss is then finished, so the
    // cleanup in TaskWorkThreadStart skips its own disconnect.
    ReportEnableCancel(false);
    IgnoreCancellation = true;
    ReportLog("Disconnect");
    PcComEnd();
    ss.Close();
}
private string InfoRegInt()
{
    StringBuilder sb = new StringBuilder(128);
    sb.Append("Registration intervall: ");
    if (ManualLog)
        sb.Append("Manual");
    else
        sb.Append(RegistrationInterval.ToString());
    return (sb.ToString());
}
/// <summary>
/// Counts the set bits among the low 8 bits of the mask; for example, 0x05 gives 2.
/// </summary>
private int GetNumberOfChannels(int ChannelMask)
{
    int num = 0;
    int RBit = 1;
    for (int i = 0; i < 8; i++)
    {
        if ((ChannelMask & RBit) != 0)
            num++;
        RBit <<= 1;
    }
    return (num);
}
/// <summary>
/// Writes the optional information block and title row, then one row per registration with a
/// date/time column followed by each active channel's values, separated by the culture's list
/// separator.
/// </summary>
private void OutputToFile()
{
    ReportLog("Writing to file.");
    ReportLog("Encoding: " + Format.GetEncodeName(Global.Cfg.Encode, OutCult.CultInfo));
    LogTimeAdjust();
    if (Global.Cfg.InformationHeader)
        tsOut.WriteLine(sbOutputInfo.ToString());
    // sbOutputInfo is reused from here on as the buffer for each output line.
    sbOutputInfo.Length = 0;
    string ListSep = OutCult.CultInfo.TextInfo.ListSeparator;
    if (NumberOfChannels > 0 && NumberOfRegistrations > 0)
    {
        if (Global.Cfg.TitleRow)
        {
            sbOutputInfo.Append("Date");
            sbOutputInfo.Append(OutCult.DateTimeSeparator);
            sbOutputInfo.Append("Time");
            for (int s1 = 0; s1 < 8; s1++)
            {
                ChannelData Ch = ChannelDataList[s1];
                if (Ch != null)
                {
                    sbOutputInfo.Append(ListSep);
                    string Hdr = "Ch " + Ch.ChNum.ToString() + " " + Ch.Quantity + " (" + Ch.Unit + ")";
                    if (Ch.ValPerReg == 1)
                        sbOutputInfo.Append(Hdr);
                    else if (Ch.ValPerReg == 3)
                    {
                        sbOutputInfo.Append(Hdr);
                        sbOutputInfo.Append(" Avg");
                        sbOutputInfo.Append(ListSep);
                        sbOutputInfo.Append(Hdr);
                        sbOutputInfo.Append(" Min");
                        sbOutputInfo.Append(ListSep);
                        sbOutputInfo.Append(Hdr);
                        sbOutputInfo.Append(" Max");
                    }
                    else
                        throw (new InternalException());
                }
            }
            tsOut.WriteLine(sbOutputInfo.ToString());
            sbOutputInfo.Length = 0;
        }
        if (Global.Cfg.TimeAdjust != 0)
        {
            // TimeAdjust is in hours; one hour is 3.6e10 TimeSpan ticks, so 1.5 shifts the start
            // time by 5.4e10 ticks.
            TimeSpan Ts = new TimeSpan((long)Math.Round(Global.Cfg.TimeAdjust * (60 * 60 * 1.0e7)));
            RegistrationTime = RegistrationTime.Add(Ts);
        }
        for (int i = 0; i < NumberOfRegistrations; i++)             // Registration loop
        {
            sbOutputInfo.Append(OutCult.FormatDateTime(RegistrationTime));
            for (int s1 = 0; s1 < 8; s1++)
            {
                ChannelData Ch = ChannelDataList[s1];
                if (Ch != null)
                {
                    byte[] Buf = Ch.Buffer;
                    int BitsPerVal = Ch.BitsPerVal;
                    int ValPerReg = Ch.ValPerReg;
                    // Bit offset of registration i within the channel buffer. Example: 2-bit
                    // values at i = 5 start at bit 10, which is byte 1, shift 2.
                    int BitPos = BitsPerVal * ValPerReg * i;
                    int Mask8 = BitPos % 8;
                    BitPos /= 8;
                    int Err = 0;
                    int Val;
                    double x = 0;
                    for (int v = 0; v < ValPerReg; v++)
                    {
                        sbOutputInfo.Append(ListSep);
                        if (BitsPerVal == 2)
                        {
                            // 2-bit values are packed starting at the least significant bits of
                            // each byte. Value 0 or 1 is output as is, 2 becomes "Instable" and 3
                            // becomes "ProbeError".
                            Val = (Buf[BitPos] >> Mask8) & 3;
                            Mask8 += 2;
                            if (Mask8 >= 8)
                            {
                                Mask8 = 0;
                                BitPos++;
                            }
                            if (Val == 2)
                                Err = 7;
                            else if (Val > 1)
                                Err = 1;
                            else
                                x = Val;
                        }
                        else if (BitsPerVal == 16)
                        {
                            // 16-bit values are little-endian.
                            Val = Buf[BitPos++];
                            Val |= Buf[BitPos++] << 8;
                            // Values above 65000 are error codes: 65001 means Overflow, 65002
                            // Underflow, then bits 4, 8 and 16 mean NoProbe, WrongProbe and
                            // ManualSkip, checked in that order; anything else is ProbeError.
                            // Example: 65012 gives 12, and 12 & 4 is set, so NoProbe.
                            if (Val > 65000)
                            {
                                Val -= 65000;
                                if (Val == 1)
                                    Err = 2;
                                else if (Val == 2)
                                    Err = 3;
                                else if ((Val & 4) != 0)
                                    Err = 4;
                                else if ((Val & 8) != 0)
                                    Err = 5;
                                else if ((Val & 16) != 0)
                                    Err = 6;
                                else
                                    Err = 1;
                            }
                            else
                                x = Val;
                        }
                        else
                            throw (new InternalException());
                        // Err is an index plus one into SensorError, so 0 means a valid sample.
                        if (Err != 0)
                            sbOutputInfo.Append(SensorError[Err - 1]);
                        else
                        {
                            // Raw counts are scaled linearly with the channel's gain and offset
                            // from its descriptor block.
                            x = x * Ch.Gain + Ch.Offset;
                            sbOutputInfo.Append(x.ToString("G6", OutCult.CultInfo));
                            if (Global.Cfg.IncludeUnits)
                            {
                                sbOutputInfo.Append(" ");
                                sbOutputInfo.Append(Ch.Unit);
                            }
                        }
                    }
                }
            }
            tsOut.WriteLine(sbOutputInfo.ToString());
            sbOutputInfo.Length = 0;
            // Each row's time is the previous row's time plus the fixed interval, so rows are
            // evenly spaced from the adjusted start time.
            RegistrationTime = RegistrationTime.Add(RegistrationInterval);
        }
    }
    ReportLog("Done success.");
}
private void LogTimeAdjust()
{
    // The three format sections cover positive, negative and zero; for example, 1.5 prints as
    // "+1.5" and 0 as "±0.0".
    string s = "Time adjust: " + Global.Cfg.TimeAdjust.ToString("+0.0#####;-0.0#####;±0.0") + " hours";
    // Added to the information block before that block is written, so the adjustment appears in
    // the output header.
    sbOutputInfo.AppendLine(s);
    ReportLog(s);
}
/// <summary>
/// Decoded settings and raw packed samples for one active channel; the slot in ChannelDataList is
/// the channel index, and ChNum is that index plus one.
/// </summary>
private class ChannelData
{
    public int ChNum;
    public string Quantity, Unit;
    public double Offset, Gain;
    public int BitsPerVal;          // Number of bits per register per value
    public int ValPerReg;           // Number of values per register
    public byte[] Buffer;           // Data encoded with BitsPerVal
}
public class LogEntry
{
    public string LogTime, LogText;
    public LogEntry(string Text)
    {
        LogTime = Format.LogDateTime(DateTime.Now);
        LogText = Text;
    }
}
public class Progress
{
    public int Percent, Bytes;
    public long Ticks;
    public Progress(int Percent, int Bytes, long Ticks)
    {
        this.Percent = Percent;
        this.Bytes = Bytes;
        this.Ticks = Ticks;
    }
}
/// <summary>
/// Frame kinds accepted by PcComTraBlock; some of them are only valid with protocol version 2.
/// </summary>
private enum PcComTra
{
    Poll = 0,
    CmdID,
    CmdData,
    CmdEnd,
    CmdSHT,
    CmdSing,
    CmdTime,
    CmdLogger,
    Ack,
    Nak,
    Esc
}
/// <summary>
/// Message codes passed as int to ReportState; each one tells the receiver which kind of object
/// comes with it.
/// </summary>
public enum RepSta { EnableProgress = 0, UpdateProgress, LogEntry, EnableCancel }
private Teltavan.File.Strm fsLog = null;
private Teltavan.File.Txt tsLog = null;
private Teltavan.File.Strm fsOut = null;
private Teltavan.File.Txt tsOut = null;
private SerialStream ss = null;
private CultureUse OutCult;
/// <summary>
/// Used as milliseconds by the receive waits and the stream timeouts.
/// </summary>
private const int RecByteTimeout = 6000;                // 6 sec
/// <summary>
/// Interval in seconds for each RegIntIdx. Entries 0–16 are the regular intervals, and index 17
/// marks manual logging.
/// </summary>
private static int[] RegIntIdxToSec = { 1, 2, 5, 15, 30, 60, 2 * 60, 5 * 60,
    15 * 60, 30 * 60, 60 * 60, 2 * 60 * 60, 4 * 60 * 60, 6 * 60 * 60, 8 * 60 * 60,
    12 * 60 * 60, 24 * 60 * 60,
    1, 10, 600 };
/// <summary>
/// Holds one 66-byte block for the ID, header and channel descriptor replies.
/// </summary>
private byte[] CommBuffer;
private Teltavan.Crc.Crc8R Crc8;
/// <summary>
/// Set to 1 at the start of PcComMain and raised to 2 by PcComPoll; it selects the command bytes
/// and the framing in PcComTraBlock.
/// </summary>
private int ProtVers;
private uint Capability;
/// <summary>
/// Indexed by the sensor type after it has been clamped to 3.
/// </summary>
private static string[] SensorType = { "Analog", "Pulse", "Time", "Status" };
/// <summary>
/// Indexed by Err - 1 from the decoding loop in OutputToFile.
/// </summary>
private static string[] SensorError = { "ProbeError", "Overflow", "Underflow",
                                "NoProbe", "WrongProbe", "ManualSkip", "Instable" };
private const bool HalfDuplex = false;
private const int BlockTryNum = 4, BlockNakNum = 3, BlockDataNum = 5;
private bool ManualLog;
private int NumberOfChannels;
private int NumberOfRegistrations;
private DateTime RegistrationTime;
private TimeSpan RegistrationInterval;
/// <summary>
/// Eight slots, one per channel bit; slots for inactive channels stay null and are skipped on
/// output.
/// </summary>
private ChannelData[] ChannelDataList;
private StringBuilder sbOutputInfo;
}
}
