/*
 * Runs whole downloads through TaskWorkCommAT40 inside a TaskForm. The other end is a Logger.exe
 * process on a free loopback port, serving the sample AT40.txt with test lines appended. Each test
 * checks the worker's error or cancel state, the log as both events and log file, and for
 * successful runs the output file byte by byte. The expected output is rebuilt from the sample's
 * reg lines. Every test object gets its own folder and a fresh Config; Dispose kills the logger
 * process and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Teltavan;
using Xunit;
using Zalvolio;

namespace JALRILOR.Tests
{
// Downloads through TaskWorkCommAT40 as the Communicate window runs it, from the logger
// stand-in (stubs/logger) serving its sample file AT40.txt
public class DownloadTests : IDisposable
{
/// <summary>
/// A new GUID per test object, so the log and output files of different tests never meet.
/// </summary>
string Dir = Path.Combine(Path.GetTempPath(), "JALRILOR-" + Guid.NewGuid().ToString("N"));
string Sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AT40.txt");
Process Logger;
/// <summary>
/// LogList is filled from the StateChanged events during the run; Log is read from the log file
/// afterwards.
/// </summary>
List<string> LogList = new List<string>(), Log;
/// <summary>
/// The last progress value reported, kept so the tests can check how far the download got.
/// </summary>
int Percent;

public DownloadTests()
{
Directory.CreateDirectory(Dir);
// Invariant culture, so the log lines the tests compare are the same on any machine.
Global.DefaultCulture = CultureInfo.InvariantCulture;
Global.Cfg = new Config();
Global.Cfg.OutputFile = Path.Combine(Dir, "out.txt");
Global.CfgLogFile = Path.Combine(Dir, "JALRILOR.log");
}
public void Dispose()
{
// Logger stays null in tests that never start the process.
if (Logger != null) { Logger.Kill(); Logger.Dispose(); }
Directory.Delete(Dir, true);
}

// The stand-in on a free port, serving the sample with Lines added (a later key wins)
void StartLogger(string Lines, string Options)
{
string f = Path.Combine(Dir, "logger.txt");
// Logger.exe stores each plain key in a dictionary, so an appended line such as "protocol 1"
// overrides the sample's value.
File.WriteAllText(f, File.ReadAllText(Sample) + Lines + "\n");
// Port 0 makes Logger.exe take a free port. Its first output line has the form "Listening on
// address:port", and the text after the colon becomes the port in the "address,port" setting.
Logger = Process.Start(new ProcessStartInfo("mono", "Logger.exe 0 \"" + f + "\" " + Options)
	{ UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
Global.Cfg.SerialPort = "127.0.0.1," + Logger.StandardOutput.ReadLine().Split(':')[1];
}

// TaskForm runs the worker; this thread pumps the window messages, Cancel on the first progress
TaskWorkCommAT40 Download(bool Cancel = false)
{
// With this context the TaskForm events are posted back to this thread and run inside DoEvents
// below.
SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
var w = new TaskWorkCommAT40();
var tf = new TaskForm(w);
bool Done = false;
// StateInt 2 carries a log entry and 1 a progress value; with Cancel set, the first progress event
// starts the cancel.
tf.StateChanged += (s, e) =>
{	if (e.StateInt == 2) LogList.Add(((TaskWorkCommAT40.LogEntry)e.StateObj).LogText);
	if (e.StateInt == 1) { Percent = ((TaskWorkCommAT40.Progress)e.StateObj).Percent; if (Cancel) tf.IsRunningCancelAsync(); }
};
tf.WorkCompleted += (s, e) => Done = true;
tf.RunWorkerAsync();
// Pumps messages until WorkCompleted; a blocking wait would stop the posted events from running.
while (!Done) { Application.DoEvents(); Thread.Sleep(10); }
// The log file holds the log list; Mono's message queue may reorder a burst of posts (XQueue.Grow)
Log = File.ReadAllLines(Global.CfgLogFile, Encoding.UTF8).Select(l => l.Split('\t')[1]).ToList();
// Sorted on both sides, so the check compares only which lines were written, not their order.
Assert.Equal(Log.OrderBy(l => l), LogList.OrderBy(l => l));
return w;
}

/// <summary>
/// Raw values above 65000 are error codes, and the output shows these names in place of a value.
/// </summary>
static readonly Dictionary<int, string> Errors = new Dictionary<int, string> { { 65001, "Overflow" }, { 65002, "Underflow" },
	{ 65003, "ProbeError" }, { 65004, "NoProbe" }, { 65008, "WrongProbe" }, { 65016, "ManualSkip" } };
static readonly string[] Status = { "0 state", "1 state", "Instable", "ProbeError" };

/// <summary>
/// The cases vary culture, formats, encoding, time adjust, protocol version and capability; "-crc
/// 4" corrupts the fourth block once, so one NAK and a resend must still succeed.
/// </summary>
[Theory]
[InlineData("en-US", "yyyy-MM-dd", " ", ",", ".", Format.EncodeEnum.UTF8, 0f, 2, 5, "", "Logger time: 2024-05-01 12:00:00")]
[InlineData("de-DE", "dd.MM.yyyy", "\u00A0", ";", ",", Format.EncodeEnum.UTF16BE, -1.5f, 2, 1, "", "Slow protocol. Please update logger firmware.")]
[InlineData("fr-FR", "dd/MM/yyyy", "T", "\t", ",", Format.EncodeEnum.ANSI, 2.5f, 1, 0, "", "Old protocol.")]
[InlineData("en-US", "MM/dd/yyyy", " ", ";", ",", Format.EncodeEnum.OEM, 0f, 2, 5, "-crc 4", "CRC error.")]
public void DownloadWritesOutputAndLog(string Culture, string DateFormat, string TimeSep, string Sep, string Dec,
	Format.EncodeEnum Encode, float Adjust, int Protocol, int Capability, string Options, string LogLine)
{
StartLogger("protocol " + Protocol + "\ncapability " + Capability, Options);
Global.Cfg.OutputCulture = new CultureCfg { Name = Culture, DateFormat = DateFormat, TimeSeparator = TimeSep,
	TimeFormat = "HH':'mm':'ss", ValueSeparator = Sep, DecimalSymbol = Dec };
Global.Cfg.Encode = Encode;
Global.Cfg.TimeAdjust = Adjust;
var w = Download();
Assert.Null(w.WorkerError);
Assert.Contains(LogLine, Log);
Assert.Equal("Done success.", Log.Last());
Assert.Equal(100, Percent);

var ci = new CultureInfo(Culture);
// Indexed by the enum value, with index 0 unused. ANSI and OEM take the code pages of the test
// culture. Only the BOM-writing UTF-8 and UTF-32 encodings here have a preamble to check.
var Enc = new[] { null, new UTF8Encoding(true), Encoding.Unicode, Encoding.BigEndianUnicode, Encoding.UTF32, new UTF32Encoding(true, true),
	Encoding.GetEncoding(ci.TextInfo.ANSICodePage), Encoding.GetEncoding(ci.TextInfo.OEMCodePage) }[(int)Encode];
byte[] b = File.ReadAllBytes(Global.Cfg.OutputFile);
Assert.Equal(Enc.GetPreamble(), b.Take(Enc.GetPreamble().Length));
// Splitting on LF and trimming CR accepts either line ending.
string[] Lines = Enc.GetString(b, Enc.GetPreamble().Length, b.Length - Enc.GetPreamble().Length).Split('\n').Select(l => l.TrimEnd('\r')).ToArray();

// Example: raw 6500 with gain 0.01 and offset -40 gives 65 - 40 = 25, written as "25 °C"; with Dec
// "," a value of 24.5 becomes "24,5".
Func<int, double, double, string, string> Val = (Raw, Gain, Offset, Unit) => Raw > 65000 ? Errors[Raw]
	: (Raw * Gain + Offset).ToString("G6", CultureInfo.InvariantCulture).Replace(".", Dec) + " " + Unit;
// Header lines, one per channel; channel 3 is absent, so the status channel appears as Channel 4.
var Expect = new List<string> { "Logger AT40 4711", "Registration intervall: 00:01:00", "Registration start: 2024-05-01 10:00:00",
	"Number of registrations: 25", "Number of channels (sensors): 3",
	"Channel 1: ID 12 SN 3344 2021-03-04 Analog Temperature -40 - 125 °C",
	"Channel 2: ID 21 SN 5566 2020-06-30 Pulse Flow 0 - 1000 l/s",
	"Channel 4: ID 31 SN 7788 2019-11-15 Status Door 0 - 1 state",
	"Time adjust: " + (Adjust == 0 ? "±0.0" : Adjust.ToString("+0.0;-0.0", CultureInfo.InvariantCulture)) + " hours", "",
	string.Join(Sep, "Date" + TimeSep + "Time", "Ch 1 Temperature (°C) Avg", "Ch 1 Temperature (°C) Min", "Ch 1 Temperature (°C) Max",
		"Ch 2 Flow (l)", "Ch 4 Door (state)") };
// The first row is the start time shifted by TimeAdjust hours, for example 1.5 hours earlier with
// -1.5f.
DateTime t = new DateTime(2024, 5, 1, 10, 0, 0).AddHours(Adjust);
// The first three values are channel 1's Avg, Min and Max, the fourth is the pulse count (gain
// 0.5) and the fifth is the status index.
foreach (int[] r in File.ReadLines(Sample).Where(l => l.StartsWith("reg ")).Select(l => l.Split(' ').Skip(1).Select(int.Parse).ToArray()))
{	Expect.Add(string.Join(Sep, t.ToString(DateFormat, ci) + TimeSep + t.ToString("HH':'mm':'ss", ci), Val(r[0], 0.01, -40, "°C"),
		Val(r[1], 0.01, -40, "°C"), Val(r[2], 0.01, -40, "°C"), Val(r[3], 0.5, 0, "l"), Status[r[4]]));
	t = t.AddMinutes(1);
}
// The file ends with a newline, so the split leaves one empty last element.
Expect.Add("");
Assert.Equal(Expect, Lines);
}

/// <summary>
/// Each change makes the logger's reply fail a different check; with "-silent" it reads commands
/// but never answers.
/// </summary>
[Theory]
[InlineData("type AT99", "", "Unknown logger type.")]
[InlineData("flags 0", "", "Logger busy.")]
[InlineData("interval 20", "", "Invalid data.")]
[InlineData("", "-silent", "No response.")]
public void LoggerFaultEndsWithItsCause(string Line, string Options, string Cause)
{
StartLogger(Line, Options);
var w = Download();
// The cause is the exception message itself, and the log ends with it followed by "Disconnect".
Assert.Equal(Cause, w.WorkerError.Message);
Assert.Equal(new[] { "Error: " + Cause, "Disconnect" }, Log.Skip(Log.Count - 2));
}

[Fact]
public void NoLoggerOnThePortGivesTheSocketError()
{
// Takes a free port and closes it again, so the connect is refused and no logger is involved.
var l = new TcpListener(IPAddress.Loopback, 0);
l.Start();
Global.Cfg.SerialPort = "127.0.0.1," + ((IPEndPoint)l.LocalEndpoint).Port;
l.Stop();
var w = Download();
Assert.IsType<SocketException>(w.WorkerError);
Assert.Equal("Error: " + w.WorkerError.Message, Log.Last());
}

[Fact]
public void CancelStopsTheDownload()
{
// About 300 bytes per second makes the transfer slow enough that the cancel at the first progress
// event stops it before the end.
StartLogger("", "-cps 300");
var w = Download(true);
Assert.True(w.WorkerCancelled);
Assert.Null(w.WorkerError);
Assert.True(Percent < 100);
Assert.Equal(new[] { "Communication terminated by user.", "Disconnect" }, Log.Skip(Log.Count - 2));
}
}
}
