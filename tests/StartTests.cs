/*
 * Starts the real program without a config file and checks that it shows an error dialog and
 * writes JALRILOR.err. The other tests run the Parse path checks on Windows-style paths, the zoom
 * size snapping of DrawUtil, and DeflateResource's parsing of tool-tip text into the string fields
 * of a class.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Teltavan;
using Teltavan.File;
using Xunit;
using Zalvolio;

// The program keeps its state in static classes (Global, Program): one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JALRILOR.Tests
{
public class StartTests
{
	// The program itself with a data folder lacking JALRILOR.cfg: the error dialog waits, JALRILOR.err is written there
	[Fact]
	public void StartWithoutConfigShowsMessageAndWritesErr()
	{
		// A unique folder, so no JALRILOR.cfg can exist there.
		string Dir = Path.Combine(Path.GetTempPath(), "jalrilor-start-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Dir);
		string Err = Path.Combine(Dir, "JALRILOR.err");
		using (Process p = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(Global).Assembly.Location + "\" \"" + Path.Combine(Dir, "JALRILOR.cfg") + "\"") { UseShellExecute = false }))
		{
			// Waits up to 30 seconds for the error file, then 500 ms more, so a program that exits
			// after writing it would have ended by the check.
			for (int i = 0; i < 300 && !File.Exists(Err); i++) Thread.Sleep(100);
			Thread.Sleep(500);
			// The program still running means it is waiting on its error dialog; it is killed only
			// after this is recorded.
			bool Waiting = !p.HasExited;
			if (Waiting) p.Kill();
			Assert.Contains("JALRILOR.cfg\" does not exists.", File.ReadAllText(Err));
			Assert.True(Waiting);
		}
		Directory.Delete(Dir, true);
	}

	[Theory]
	[InlineData(@"C:\Data\JALRILOR.txt", false, true, @"C:\Data\JALRILOR.txt")]
	[InlineData(@"\\server\share\out.txt", false, true, @"\\server\share\out.txt")]
	[InlineData("/tmp/data\\JALRILOR.err", false, true, "/tmp/data\\JALRILOR.err")]
	[InlineData(@"C:\Data\", true, true, @"C:\Data")]
	[InlineData(@"C:\Data\", false, false, @"C:\Data\")]
	[InlineData(@"Data\out.txt", false, false, @"Data\out.txt")]
	[InlineData(@"C:\Data\CON.txt", false, false, @"C:\Data\CON.txt")]
	[InlineData(@"C:\Data\a?b.txt", false, false, @"C:\Data\a?b.txt")]
	[InlineData(@"C:\Data\\out.txt", false, false, @"C:\Data\\out.txt")]
	public void CheckPathForRootName(string PathName, bool IsDir, bool Ok, string Result)
	{
		Assert.Equal(Ok, Parse.CheckPathForRootName(ref PathName, IsDir, false));
		Assert.Equal(Result, PathName);
	}

	[Theory]
	[InlineData("file:///tmp/a b/JALRILOR.exe", true, "/tmp/a b", "JALRILOR.exe")]
	[InlineData(@"C:\Data\JALRILOR.cfg", true, @"C:\Data", "JALRILOR.cfg")]
	[InlineData(@"C:\JALRILOR.cfg", true, "C:", "JALRILOR.cfg")]
	[InlineData(@"Data\JALRILOR.cfg", false, @"Data\JALRILOR.cfg", "JALRILOR.cfg")]
	public void CheckPathForRootDirName(string PathName, bool Ok, string Dir, string Name)
	{
		string s;
		Assert.Equal(Ok, Parse.CheckPathForRootDirName(ref PathName, false, false, out s));
		Assert.Equal(Dir, PathName);
		Assert.Equal(Name, s);
	}

	[Theory]
	[InlineData(@"C:\Data\out.txt", true, @"C:\Data\", "out.txt", true)]
	[InlineData(@"Data\out.txt", true, @"Data\", "out.txt", false)]
	[InlineData(@"C:\Data\LPT1", false, @"C:\Data\", "LPT1", true)]
	[InlineData(@"C:\Da|ta\out.txt", false, @"C:\Da|ta\", "out.txt", true)]
	public void CheckAndSplitPath(string PathName, bool Ok, string Dir, string Name, bool Rooted)
	{
		string d, n;
		Assert.Equal(Ok, Parse.CheckAndSplitPath(PathName, out d, out n, false, false, false, false));
		Assert.Equal(Dir, d);
		Assert.Equal(Name, n);
		Assert.Equal(Rooted, Parse.CheckPathRooted(d));
	}

	[Theory]
	[InlineData("out.2.txt", true, "out.2", ".txt")]
	[InlineData("aux.txt", false, "aux", ".txt")]
	public void CheckAndSplitName(string Name, bool Ok, string Base, string Ext)
	{
		string b, e;
		Assert.Equal(Ok, Parse.CheckAndSplitName(Name, out b, out e));
		Assert.Equal(Base, b);
		Assert.Equal(Ext, e);
	}

	[Theory]
	[InlineData(12, 12, "Zoom 100%")]
	[InlineData(15, 16, "Zoom 133%")]
	[InlineData(100, 24, "Zoom 200%")]
	[InlineData(0, 9, "Zoom 75%")]
	public void ZoomSizes(int Size, int Snapped, string Text)
	{
		int Index;
		string[] Items = (string[])DrawUtil.SetWindowsFormSizeSel("Zoom {0:F0}%", ref Size, out Index, true);
		Assert.Equal(Snapped, Size);
		Assert.Equal(Text, Items[Index]);
		// The index returned must lead back to the snapped size.
		Assert.Equal(Snapped, DrawUtil.GetWindowsFormSizeSel(Index, true));
	}

	[Serializable]
	private class Tips
	{
		/// <summary>
		/// DeflateResource fills these fields from the sections ":a" and ":b".
		/// </summary>
		public string a = "", b = "";
	}

	[Theory]
	[InlineData("head\n:a\nx\r\n::y\n:\nskip\n:b\nz\n:.\n", "x\r\n:y", "z")]
	[InlineData(":a\nx\n:c\nz\n:.\n", null, null)]
	[InlineData(":a\nx\n:.\n", null, null)]
	[InlineData(":a\nx\n:b\nz\n", null, null)]
	public void ToolTipParsing(string Text, string a, string b)
	{
		Tips t = new Tips();
		DeflateResource r = new DeflateResource(t);
		if (a == null)
			Assert.Throws<InternalException>(() => r.SetClassValues(Text));
		else
		{
			r.SetClassValues(Text);
			Assert.Equal(a, t.a);
			Assert.Equal(b, t.b);
		}
	}
}
}
