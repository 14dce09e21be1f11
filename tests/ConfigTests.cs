/*
 * Checks reading and writing of the JALRILOR config file. Load writes the given text to a config
 * file in a temp folder and sets Mono's command line to name that file. It then runs
 * Global.StartUp and Global.ConfigLoad while a WinForms timer closes every window that opens and
 * saves the window's text in Shown. Tests can then assert on error messages without anyone
 * clicking. The Cfg tests write and read the same file: a save then a reload, and a write, read,
 * write round trip over every supported field type. A last test copies a file with Cpy.CopyFile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Teltavan;
using Teltavan.File;
using Teltavan.Structs;
using Xunit;

namespace JALRILOR.Tests
{
public class ConfigTests
{
	// Mono: sets the command line that Global.ConfigLoad reads (CmdLineArgs)
	[DllImport("__Internal")] static extern int mono_runtime_set_main_args(int argc, string[] argv);

	/// <summary>
	/// One folder shared by all tests, never cleared, so each test writes or deletes the files it
	/// depends on.
	/// </summary>
	static readonly string Dir = Path.Combine(Path.GetTempPath(), "jalrilor-cfgtest");
	static readonly string CfgFile = Path.Combine(Dir, "JALRILOR.cfg");
	/// <summary>
	/// CodeBase is a file URI, and its LocalPath gives the folder of the assembly that holds
	/// Global, where the template config lies next to it.
	/// </summary>
	static readonly string BinDir = Path.GetDirectoryName(new Uri(typeof(Global).Assembly.CodeBase).LocalPath);
	static readonly string Template = Path.Combine(BinDir, Global.CfgNewFile);
	static string Shown;

	// Starts as "JALRILOR.exe CfgFile"; an error box is closed and its text kept in Shown
	static bool Load(string Text)
	{
		Directory.CreateDirectory(Dir);
		// A null Text keeps the file as it is on disk, so a test can reload what ConfigSave just
		// wrote.
		if (Text != null) File.WriteAllText(CfgFile, Text);
		// argc 2 with the program name first, so the config path is the single real argument.
		mono_runtime_set_main_args(2, new[] { "JALRILOR.exe", CfgFile });
		// StartUp must run before ConfigLoad; each Load repeats both, so static state from an
		// earlier test is set again.
		Global.StartUp();
		Shown = "";
		// A Forms timer ticks only while a message loop runs. ConfigLoad blocks in the modal loop
		// of its error box, and that loop fires the ticks that close the box. Without the timer a
		// bad config would hang the test.
		using (var t = new Timer { Interval = 200 })
		{
			// The open forms are copied with ToArray first, because closing a form changes
			// Application.OpenForms during the loop.
			t.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) { Shown += Texts(f); f.Close(); } };
			t.Start();
			return Global.ConfigLoad();
		}
	}
	/// <summary>
	/// Depth first: a form with caption "Error" and one label "Unknown key" gives "ErrorUnknown
	/// key", so Contains finds a message in any child control.
	/// </summary>
	static string Texts(Control c) { return c.Text + string.Concat(c.Controls.Cast<Control>().Select(Texts)); }

	[Fact]
	public void SettingIsSavedAndLoadedAgain()
	{
		// The template alone must load, with COM1 as its port; the added line checks below that
		// user comment lines survive a save.
		Assert.True(Load(File.ReadAllText(Template) + "; my note\r\n"));
		Assert.Equal("COM1", Global.Cfg.SerialPort);
		Global.Cfg.SerialPort = "127.0.0.1,5000";
		Global.Cfg.TimeAdjust = -2.5f;
		Assert.True(Global.ConfigSave());
		// Reloads from the saved file alone, so the values below can only come from disk.
		Assert.True(Load(null));
		Assert.Equal("127.0.0.1,5000", Global.Cfg.SerialPort);
		Assert.Equal(-2.5f, Global.Cfg.TimeAdjust);
		Assert.Contains("; my note", File.ReadAllText(CfgFile));
	}

	[Theory]
	[InlineData("BaudRate=fast", "Illegal value of key \"BaudRate\".")]
	[InlineData("BaudRate=1000", "Illegal value of key \"BaudRate\".")]
	[InlineData("OutputCulture.Name=\"xx-nowhere\"", "Illegal value of key \"OutputCulture.Name\".")]
	[InlineData("FormState.StartMain=0,1", "Wrong number of values in key \"FormState.StartMain\".")]
	[InlineData("Speed=1", "Unknown key \"Speed\".")]
	public void BadConfigStopsStart(string Line, string Message)
	{
		// The Version line matches the program's, so only the second line can fail; BaudRate=1000
		// is a number but not one of the allowed rates.
		Assert.False(Load("Version=\"3.0.0.0\"\r\n" + Line + "\r\n"));
		Assert.Contains(Message, Shown);
	}

	[Fact]
	public void OldKeysGoToOutputCulture()
	{
		// A file with only the older separate culture keys; loading must map them onto the fields
		// of OutputCulture.
		Assert.True(Load("Culture=\"-\"\r\nCalendar=GregLoc\r\nDateFormat=\"dd'.'MM'.'yyyy\"\r\nTimeSeparator=\"^s\"\r\nValueSeparator=\";\"\r\nDecimalSymbol=\",\"\r\n"));
		var c = Global.Cfg.OutputCulture;
		Assert.Equal(new[] { "-", "dd'.'MM'.'yyyy", " ", ";", "," }, new[] { c.Name, c.DateFormat, c.TimeSeparator, c.ValueSeparator, c.DecimalSymbol });
		// The escaped TimeSeparator "^s" is stored as one space, which appears between the date
		// and the time in the formatted text.
		Assert.Equal("06.05.2024 07:08:09", new CultureUse(c, Global.DefaultCulture).FormatDateTime(new DateTime(2024, 5, 6, 7, 8, 9)));
	}

	[Fact]
	public void OtherVersionIsRebuiltOnTemplate()
	{
		// A file of another version is rebuilt: after saving it has the template's line count, the
		// new Version, and its own BaudRate value with the template's comment.
		Assert.True(Load("Version=\"2.0.0.0\"\r\nBaudRate=19200\r\n; my note\r\n"));
		Assert.True(Global.ConfigSave());
		string[] lines = File.ReadAllLines(CfgFile), tmpl = File.ReadAllLines(Template);
		Assert.Equal(tmpl.Length, lines.Length);
		Assert.Contains("Version=\"3.0.0.0\"    ; Program version that wrote this file", lines);
		Assert.Contains("BaudRate=19200    ; Baud rate: 150, 300, 600 ... 38400", lines);
	}

	/// <summary>
	/// One field for each kind of value Cfg handles: all primitive types, a plain and a [Flags]
	/// ushort enum, strings, StringBuilder, both FormState structs, Point, an array and a list.
	/// </summary>
	[Serializable]
	public class AllTypes
	{
		public enum E { A, B }
		[Flags] public enum F : ushort { X = 1, Y = 0x100 }
		public bool Bo; public byte By; public sbyte Sb; public short Sh; public ushort Us; public int I; public uint Ui;
		public long L; public ulong Ul; public char C; public double D; public float Fl; public E En; public F Fg;
		public string S = ""; public StringBuilder Sbl = new StringBuilder();
		public FormStateFix Fix; public FormStateSize Size; public Point Pt;
		public int[] Arr = new int[3]; public List<string> Lst = new List<string> { "", "" };
	}

	[Fact]
	public void EveryValueTypeRoundTrips()
	{
		// Edge values: the long and ulong limits, a flags value with bits in both bytes, and a
		// string with quotes, a caret, a tab, a no-break space and CR LF.
		var a = new AllTypes { Bo = true, By = 0xAB, Sb = -5, Sh = -300, Us = 0xFFFE, I = -70000, Ui = 0xDEADBEEF,
			L = long.MinValue, Ul = ulong.MaxValue, C = '\u00E9', D = 1.5e-300, Fl = -0.25f, En = AllTypes.E.B, Fg = AllTypes.F.X | AllTypes.F.Y,
			S = "a \"b\"^\tc\u00A0\r\n", Sbl = new StringBuilder("x,y"), Fix = new FormStateFix { Maximized = true, Location = new Point(-3, 4) },
			Size = new FormStateSize { Rectangle = new Rectangle(1, 2, 3, 4) }, Pt = new Point(5, 6), Arr = new[] { 1, -2, 3 }, Lst = new List<string> { "p", "q r" } };
		string f1 = Path.Combine(Dir, "a.cfg"), f2 = Path.Combine(Dir, "b.cfg");
		Directory.CreateDirectory(Dir);
		// Deleted first, so text left by an earlier run cannot make the comparison pass.
		File.Delete(f1); File.Delete(f2);
		new Cfg(a, null).Write(f1, null);
		var b = new AllTypes();
		new Cfg(b, null).Read(f1);
		// Writing b again must give the same text as writing a, which proves every field was read
		// back as it was written.
		new Cfg(b, null).Write(f2, null);
		Assert.Equal(File.ReadAllText(f1), File.ReadAllText(f2));
		// Checked directly as well, because the string holds the characters that need escaping.
		Assert.Equal(a.S, b.S);
	}

	[Fact]
	public void CopyFileKeepsContentAndTimes()
	{
		string src = Path.Combine(Dir, "src.bin"), dst = Path.Combine(Dir, "dst.bin");
		Directory.CreateDirectory(Dir);
		File.Delete(dst);
		var data = new byte[100000];
		// Seed 1 gives the same data on every run.
		new Random(1).NextBytes(data);
		File.WriteAllBytes(src, data);
		File.SetLastWriteTimeUtc(src, new DateTime(2001, 2, 3, 4, 5, 6, DateTimeKind.Utc));
		Cpy.CopyFile(src, dst, true);
		Assert.Equal(data, File.ReadAllBytes(dst));
		Assert.Equal(File.GetLastWriteTimeUtc(src), File.GetLastWriteTimeUtc(dst));
		// dst now exists, and the same call must fail with a Win32ErrorException instead of
		// overwriting it.
		Assert.Throws<Win32ErrorException>(() => Cpy.CopyFile(src, dst, true));
	}
}
}
