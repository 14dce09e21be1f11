/*
 * Opens the main window StartMain on default settings and changes its controls as a user would.
 * The controls are private fields, read by reflection through Ctl. Each test then checks that
 * Global.Cfg, or the window itself, follows the change: plain settings, culture and calendar
 * choices, escaped separators, a zoom that closes and restarts the window, and start checks that
 * show a message box.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Teltavan;
using Teltavan.Time;
using Xunit;
using Zalvolio;

namespace JALRILOR.Tests
{
public class MainWindowTests
{
	private static T Ctl<T>(Form f, string Name)
	{
		// The name must match a private instance field of StartMain exactly; otherwise GetField
		// returns null and the call fails.
		return (T)typeof(StartMain).GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
	}

	// The main window on default settings, as Global.ConfigLoad leaves them without a config file
	private static StartMain Open()
	{
		// StartUp runs first, then a fresh Config with defaults replaces anything an earlier test
		// left behind.
		Global.StartUp();
		Global.Cfg = new Config();
		Global.Cfg.Defaults();
		Global.Cfg.OutputFile = Path.Combine(Path.GetTempPath(), "JALRILOR.txt");
		Global.CfgErrFile = Path.Combine(Path.GetTempPath(), "JALRILOR-test.err");
		// Must be set before the form is built, because the new window takes its font size from
		// it.
		FormEx.FontSizeStd = Global.Cfg.WindowsFormSize;
		StartMain f = new StartMain();
		f.Show();
		// Lets the window handle its load and show messages before the test changes controls.
		Application.DoEvents();
		return f;
	}

	[Fact]
	public void EachSettingChangesConfig()
	{
		using (StartMain f = Open())
		{
			Config c = Global.Cfg;
			// The spaces around the text are trimmed before the value reaches the config.
			Ctl<ComboBox>(f, "cbxSerialPort").Text = " 127.0.0.1,5000 ";
			Ctl<CheckBox>(f, "chkAltSer").Checked = true;
			// Index 0 of the baud rate list stands for 150, as the assertion below expects.
			Ctl<ComboBox>(f, "cbxBaudRate").SelectedIndex = 0;
			Ctl<NumericUpDown>(f, "nudTimeAdjust").Value = -1.5m;
			Ctl<TextBox>(f, "tbxOutputFile").Text = @"C:\out.txt";
			Ctl<ComboBox>(f, "cbxEncoding").SelectedIndex = 1;
			Ctl<CheckBox>(f, "chkTitleRow").Checked = false;
			Ctl<CheckBox>(f, "chkIncludeUnits").Checked = false;
			Ctl<CheckBox>(f, "chkInformationHeader").Checked = false;
			Assert.Equal("127.0.0.1,5000", c.SerialPort);
			Assert.Equal(new object[] { true, 150, -1.5f, @"C:\out.txt", Format.EncodeEnum.UTF16LE, false, false, false },
				new object[] { c.UseAlternativeSerialComm, c.BaudRate, c.TimeAdjust, c.OutputFile, c.Encode, c.TitleRow, c.IncludeUnits, c.InformationHeader });
		}
	}

	[Fact]
	public void CultureChoices()
	{
		using (StartMain f = Open())
		{
			CultureCfg c = Global.Cfg.OutputCulture;
			// The default time separator is shown in its escaped form.
			Assert.Equal("^h", Ctl<ComboBox>(f, "cbxTimeSeparator").Text);
			// Choosing a culture also fills in its date format, value separator and decimal
			// symbol.
			Ctl<ComboBox>(f, "cbxCulture").SelectedValue = "de-DE";
			Assert.Equal(new[] { "de-DE", "dd.MM.yyyy", ";", "," }, new[] { c.Name, c.DateFormat, c.ValueSeparator, c.DecimalSymbol });
			Assert.Equal(",", Ctl<ComboBox>(f, "cbxDecimalSymbol").Text);
			ComboBox Date = Ctl<ComboBox>(f, "cbxDateFormat");
			// The date box lists DateTimeSample in each format, so the item that shows the sample
			// as yyyy-MM-dd selects that format.
			Date.SelectedIndex = Date.FindStringExact(Global.DateTimeSample.ToString("yyyy-MM-dd"));
			Assert.Equal("yyyy-MM-dd", c.DateFormat);
			Ctl<ComboBox>(f, "cbxCulture").SelectedValue = "th-TH";
			Assert.Equal(CalOpt.CalTypes.ThaiBuddhist, c.Calendar);
			Assert.Equal("Thai Buddhist", Ctl<ComboBox>(f, "cbxCalendar").Text);
			// Under the Thai Buddhist calendar the year shown is the Gregorian year plus 543.
			Assert.Contains((Global.DateTimeSample.Year + 543).ToString(), Date.Text);
		}
	}

	[Theory]
	[InlineData("cbxTimeSeparator", "^s", " ")]
	[InlineData("cbxValueSeparator", "^t", "\t")]
	[InlineData("cbxValueSeparator", "^h;^n", "\u00A0;\r\n")]
	[InlineData("cbxDecimalSymbol", "^^^002C", "^,")]
	public void SeparatorEscapes(string Box, string Text, string Value)
	{
		using (StartMain f = Open())
		{
			CultureCfg c = Global.Cfg.OutputCulture;
			Ctl<ComboBox>(f, Box).Text = Text;
			Assert.Equal(Value, Box == "cbxTimeSeparator" ? c.TimeSeparator : Box == "cbxValueSeparator" ? c.ValueSeparator : c.DecimalSymbol);
		}
	}

	[Fact]
	public void ZoomRestartsWindowAtNewSize()
	{
		// No using block here, because zooming closes and disposes the window itself.
		StartMain f = Open();
		int Height = f.Height;
		Ctl<DomainUpDown>(f, "dudZoom").UpButton();
		// Up to 20 message rounds give the close time to happen.
		for (int i = 0; i < 20 && !f.IsDisposed; i++) Application.DoEvents();
		Assert.True(f.IsDisposed);
		Assert.Equal(13, Global.Cfg.WindowsFormSize);
		// Program.MainForm is set to Start, so the program would open the main window again.
		Assert.Equal(MainForms.Start, typeof(Global).Assembly.GetType("JALRILOR.Program").GetField("MainForm").GetValue(null));
		using (StartMain g = new StartMain())
		{
			g.Show();
			Assert.Equal(13f, g.Font.Size);
			Assert.True(g.Height > Height);
			// Zoom 12 is shown as 100%, so the new size 13 shows as 13/12, about 108%.
			Assert.Equal("Zoom 108%", Ctl<DomainUpDown>(g, "dudZoom").Text);
		}
	}

	[Theory]
	[InlineData("tbxOutputFile", "out.txt", "Invalid output file.")]
	[InlineData("cbxSerialPort", "", "No serial port, IP address or host.")]
	public void StartChecksShowMessage(string Box, string Text, string Message)
	{
		using (StartMain f = Open())
		{
			string Shown = null;
			Ctl<Control>(f, Box).Text = Text;
			// PerformClick blocks while the modal message box runs. The timer fires inside that
			// box's loop, copies the error file while the box is open, and closes the box.
			Timer t = new Timer { Interval = 300 };
			t.Tick += (s, e) => { foreach (Form m in Application.OpenForms) if (m is MsgBox) { Shown = File.ReadAllText(Global.CfgErrFile); m.Close(); break; } };
			t.Start();
			Ctl<Button>(f, "btnComm").PerformClick();
			t.Dispose();
			Assert.Contains(Message, Shown);
		}
	}
}
}
