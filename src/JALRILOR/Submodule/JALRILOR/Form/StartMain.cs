/*
 * A settings dialog that loads its values from Global.Cfg into its controls when the form loads.
 * It writes each later edit straight back into Global.Cfg through change handlers. Those handlers
 * do nothing while Initializing is true, so filling the controls in code never overwrites the
 * configuration. Program.MainForm picks the form that follows this one: End by default, Comm after
 * a valid Start click, and Start again after a zoom change. Culture settings cascade: a culture
 * change refills the encoding, calendar and separator lists, and a calendar change refills the
 * date format, time format and time separator lists. A timer checks the serial port list every
 * 2000 ms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Media;
using System.Windows.Forms;
using Teltavan;
using Zalvolio;
using static Zalvolio.FormUtil;

namespace JALRILOR {
    /// <summary>
    /// Main application start dialogue
    /// </summary>
    public class StartMain : FormApp {
        /// <summary>
        /// Holds the tooltip strings, one field for each control. InitializeToolTip hands each
        /// field to the control with the same name.
        /// </summary>
        [Serializable]
        private class TipText {
            public string cbxSerialPort;
            public string chkAltSer;
            public string cbxBaudRate;
            public string nudTimeAdjust;
            public string tbxOutputFile;
            public string btnOutputFile;
            public string cbxEncoding;
            public string dudZoom;
            public string btnComm;
            public string btnExit;
            public string cbxCulture;
            public string cbxCalendar;
            public string cbxDateFormat;
            public string cbxTimeSeparator;
            public string cbxTimeFormat;
            public string cbxValueSeparator;
            public string cbxDecimalSymbol;
            public string chkTitleRow;
            public string chkIncludeUnits;
            public string chkInformationHeader;

            public TipText() {
                // DeflateResource fills this object's fields from the embedded tooltip resource,
                // so each field holds its text once the constructor returns.
                DeflateResource cdr = new DeflateResource(this);
                cdr.SetClassValues(DeflateResource.ReadFile(Global.ExeAsm, "JALRILOR.Tip.StartMain.dfl"));
            }
        }

        /// <summary>
        /// Change handlers return at once while this is true. It is set in the constructor and
        /// cleared at the end of StartMain_Load. It is raised again around every refill done in
        /// code, so the first item that a data source selects is not stored as the user's choice.
        /// </summary>
        private bool Initializing;
        /// <summary>
        /// Created in StartMain_Load from Global.Cfg.OutputCulture. It fills and reads the culture,
        /// calendar, format and separator combo boxes, and its CultInfo supplies the localized
        /// encoding names.
        /// </summary>
        private CultureEdit CultEdit;
        /// <summary>
        /// The port list now shown. tmrMain_Tick compares it with a fresh list to decide whether
        /// the combo box needs rebuilding.
        /// </summary>
        private List<DataSourceString> SerialPortList;
        private ToolTipEx Tip;
        private IContainer components;
        private System.Windows.Forms.Button btnComm;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Label lblCulture;
        private System.Windows.Forms.Label lblCalendar;
        private System.Windows.Forms.Label lblEncoding;
        private System.Windows.Forms.Label lblDateFormat;
        private System.Windows.Forms.Label lblTimeSeparator;
        private System.Windows.Forms.Label lblTimeFormat;
        private System.Windows.Forms.Label lblValueSeparator;
        private System.Windows.Forms.Label lblDecimalSymbol;
        private System.Windows.Forms.ComboBox cbxCulture;
        private System.Windows.Forms.ComboBox cbxCalendar;
        private System.Windows.Forms.ComboBox cbxEncoding;
        private System.Windows.Forms.ComboBox cbxDateFormat;
        private System.Windows.Forms.ComboBox cbxTimeFormat;
        private System.Windows.Forms.CheckBox chkIncludeUnits;
        private System.Windows.Forms.CheckBox chkInformationHeader;
        private System.Windows.Forms.CheckBox chkTitleRow;
        private System.Windows.Forms.Panel pnlMain;
        private Zalvolio.DomainUpDownEx dudZoom;
        private System.Windows.Forms.Label lblBaudRate;
        private System.Windows.Forms.Label lblSerialPort;
        private System.Windows.Forms.Label lblOutputFile;
        private System.Windows.Forms.Label lblTimeAdjust;
        private System.Windows.Forms.TextBox tbxApplication;
        private System.Windows.Forms.ComboBox cbxSerialPort;
        private System.Windows.Forms.ComboBox cbxBaudRate;
        private System.Windows.Forms.NumericUpDown nudTimeAdjust;
        private System.Windows.Forms.TextBox tbxOutputFile;
        private System.Windows.Forms.Button btnOutputFile;
        private System.Windows.Forms.ComboBox cbxDecimalSymbol;
        private System.Windows.Forms.ComboBox cbxValueSeparator;
        private System.Windows.Forms.ComboBox cbxTimeSeparator;
        private System.Windows.Forms.LinkLabel lnkCompany;
        private System.Windows.Forms.Label lblTimeAdjustUnit;
        private System.Windows.Forms.Timer tmrMain;
        private System.Windows.Forms.CheckBox chkAltSer;
        private System.Windows.Forms.TextBox tbxSpecialChars;

        public StartMain() {
            Initializing = true;
            // End is the default, so closing by any route other than btnComm or a zoom change ends
            // the application.
            Program.MainForm = MainForms.End;

            SuspendLayout();

            InitializeComponent();
            // Stretches the link area over the whole label text, so clicking anywhere on it opens
            // the link.
            lnkCompany.LinkArea = new LinkArea(0, lnkCompany.Text.Length);
            InitializeToolTip();

            Icon = Resources.AppMain;
            SetFontAndScaleFormStd();

            ResumeLayout(true);
        }

        private void StartMain_Load(object sender, EventArgs e) {
            // The saved window state is applied before any control is filled. Maximizing is done
            // separately after the bounds are adjusted.
            SetFormStateFix(Global.Cfg.FormState.StartMain);
            AdjustFormBounds();

            if (Global.Cfg.FormState.StartMain.Maximized)
                WindowState = FormWindowState.Maximized;

            tbxApplication.Text = Global.AppTitle + "\r\nConfig file: " + Global.CfgFile;
            // Puts the caret at the start, so the read-only text is not shown selected.
            tbxApplication.Select(0, 0);

            dudZoom_Init();
            cbxSerialPort_Init(Teltavan.Serial.SerialStream.GetParsedPortNames());
            chkAltSer.Checked = Global.Cfg.UseAlternativeSerialComm;
            cbxBaudRate_Init();
            // The stored value must lie within the designer range of -24 to 24. The
            // NumericUpDown.Value setter throws outside that range.
            nudTimeAdjust.Value = (decimal)Global.Cfg.TimeAdjust;

            tbxOutputFile.Text = Global.Cfg.OutputFile;
            Global.SetDateTimeSample();
            // Must come before CultureChanged, because cbxEncoding_Init reads CultEdit.CultInfo.
            CultEdit = new CultureEdit(Global.Cfg.OutputCulture);
            CultEdit.CtrlInitCulture(cbxCulture);
            CultureChanged();

            chkTitleRow.Checked = Global.Cfg.TitleRow;
            chkIncludeUnits.Checked = Global.Cfg.IncludeUnits;
            chkInformationHeader.Checked = Global.Cfg.InformationHeader;

            // Cleared only after every control is filled. From here on, user edits reach
            // Global.Cfg.
            Initializing = false;
        }

        private void StartMain_Shown(object sender, EventArgs e) {
            // Lets pending paint messages run first. If the form was reopened after a zoom change,
            // focus goes back to the zoom control. Port polling starts only after the form is
            // shown.
            Application.DoEvents();
            if (Program.ZoomRestart) {
                Program.ZoomRestart = false;
                dudZoom.Focus();
            }
            tmrMain.Enabled = true;
        }

        private void StartMain_FormClosed(object sender, FormClosedEventArgs e) {
            // Runs on every close route, so the window state is saved whether the user exits,
            // starts or changes the zoom.
            Global.Cfg.FormState.StartMain = GetFormStateFix();
        }

        private void btnComm_Click(object sender, EventArgs e) {
            // CheckPathForRootName takes the configured path by ref and can rewrite it. On either
            // failure the dialogue stays open and focus moves to the control at fault.
            if (!Teltavan.File.Parse.CheckPathForRootName(ref Global.Cfg.OutputFile, false, false)) {
                MsgBoxError("Invalid output file.", null);
                tbxOutputFile.Focus();
                return;
            }
            if (string.IsNullOrEmpty(Global.Cfg.SerialPort)) {
                MsgBoxError("No serial port, IP address or host.", null);
                cbxSerialPort.Focus();
                return;
            }
            // Marks Comm as the next form, then closes this one.
            Program.MainForm = MainForms.Comm;
            Close();
        }

        private void btnExit_Click(object sender, EventArgs e) {
            Close();
        }

        private void dudZoom_Init() {
            int Index;

            // Builds the zoom item strings from the format. Index returns the position that
            // matches the current FontSizeStd, which is passed by ref.
            dudZoom.Items.AddRange(DrawUtil.SetWindowsFormSizeSel("Zoom {0:F0}%", ref FormEx.FontSizeStd, out Index, true));
            dudZoom.SelectedIndex = Index;
        }

        private void dudZoom_SelectedItemChanged(object sender, EventArgs e) {
            if (Initializing) return;
            // The new size goes both into the configuration and into FontSizeStd. The form then
            // closes and is rebuilt as Start, and StartMain_Shown refocuses dudZoom.
            Global.Cfg.WindowsFormSize =
                FormEx.FontSizeStd =
                    DrawUtil.GetWindowsFormSizeSel(dudZoom.SelectedIndex, true);
            Program.ZoomRestart = true;
            Program.MainForm = MainForms.Start;
            // BeginInvoke posts Close to the message queue, so the form closes after this event
            // handler has returned, not inside it.
            BeginInvoke(new MethodInvoker(Close));
        }

        /// <summary>
        /// With no ports, the box becomes a plain Simple text field with no data source, so an
        /// address or host can still be typed. Setting SelectedIndex to -1 and then Text keeps the
        /// configured entry even when it is not in the list. Callers must hold Initializing true.
        /// </summary>
        private void cbxSerialPort_Init(string[] PortNames) {
            SerialPortList = new List<DataSourceString>(PortNames.Length);
            DataSourceString.AddList(SerialPortList, PortNames);

            if (SerialPortList.Count <= 0) {
                cbxSerialPort.DropDownStyle = ComboBoxStyle.Simple;
                cbxSerialPort.DataSource = null;
            } else {
                cbxSerialPort.DropDownStyle = ComboBoxStyle.DropDown;
                DataSourceString.CtrlInitDataSource(cbxSerialPort, SerialPortList);
            }

            cbxSerialPort.SelectedIndex = -1;
            cbxSerialPort.Text = Global.Cfg.SerialPort;
        }

        private void cbxSerialPort_TextChanged(object sender, EventArgs e) {
            if (Initializing) return;
            // Stores the trimmed typed or selected text. btnComm_Click rejects an empty result.
            Global.Cfg.SerialPort = cbxSerialPort.Text.WCTrim();
        }

        private void tmrMain_Tick(object sender, EventArgs e) {
            // The list is rebuilt only when the port set differs from SerialPortList. The asterisk
            // sound tells the user the list changed.
            string[] s = Teltavan.Serial.SerialStream.GetParsedPortNames();
            if (!DataSourceString.EqualList(SerialPortList, s)) {
                Initializing = true;
                cbxSerialPort_Init(s);
                Initializing = false;
                SystemSounds.Asterisk.Play();
            }
        }

        private void chkAltSer_CheckedChanged(object sender, EventArgs e) {
            if (Initializing) return;
            Global.Cfg.UseAlternativeSerialComm = chkAltSer.Checked;
        }

        private void cbxBaudRate_Init() {
            int Rate;
            List<DataSource<int>> BaudRateList;
            int Index;

            // Rates double from 150 up to 38400, giving 9 entries: 150, 300, 600, 1200, 2400,
            // 4800, 9600, 19200 and 38400. Index starts at 6, which is 9600, for a stored rate not
            // in the list. A stored 4800 gives Index 5.
            Rate = 150;
            BaudRateList = new List<DataSource<int>>(9);
            Index = 6;
            while (Rate <= 38400) {
                if (Global.Cfg.BaudRate == Rate)
                    Index = BaudRateList.Count;
                BaudRateList.Add(new DataSource<int>(Rate.ToString(CultureInfo.InvariantCulture) + " bps", Rate));
                Rate <<= 1;
            }
            // Writes the chosen list value back, so an unsupported stored rate becomes 9600.
            Global.Cfg.BaudRate = BaudRateList[Index].Value;
            DataSource<int>.CtrlInitDataSource(cbxBaudRate, BaudRateList);
            cbxBaudRate.SelectedIndex = Index;
        }

        private void cbxBaudRate_SelectedIndexChanged(object sender, EventArgs e) {
            if (Initializing) return;
            // SelectedValue holds the int carried by the chosen DataSource entry.
            Global.Cfg.BaudRate = (int)cbxBaudRate.SelectedValue;
        }

        private void nudTimeAdjust_ValueChanged(object sender, EventArgs e) {
            if (Initializing) return;
            Global.Cfg.TimeAdjust = (float)nudTimeAdjust.Value;
        }

        private void tbxOutputFile_TextChanged(object sender, EventArgs e) {
            if (Initializing) return;
            Global.Cfg.OutputFile = tbxOutputFile.Text.WCTrim();
        }

        private void btnOutputFile_Click(object sender, EventArgs e) {
            string OutputFilePath, OutputFileDir, OutputFileName, OutputFileBase, OutputFileExt;
            // Falls back to DataHomeDir and a default name if the path is invalid, if the name
            // cannot be split into base and extension, or if the path is not rooted.
            if (!Teltavan.File.Parse.CheckAndSplitPath(Global.Cfg.OutputFile,
                    out OutputFilePath, out OutputFileName, false, false, false, false)
                || !Teltavan.File.Parse.CheckAndSplitName(OutputFileName, out OutputFileBase, out OutputFileExt)
                || !Teltavan.File.Parse.CheckPathRooted(OutputFilePath)) {
                OutputFilePath = Global.DataHomeDir;
                OutputFileName = "JALRILOR.txt";
            }
            OutputFileDir = OutputFilePath.RemoveEndDirSepChar();

            using (SaveFileDialog sfdlg = new SaveFileDialog()) {
                sfdlg.AddExtension = false;
                sfdlg.AutoUpgradeEnabled = true;
                sfdlg.OverwritePrompt = false;
                sfdlg.DefaultExt = "txt";
                sfdlg.Filter = "Text files (*.txt)|*.txt"
                            + "|All files (*.*)|*.*";
                // FilterIndex counts from 1, so 2 preselects "All files".
                sfdlg.FilterIndex = 2;
                sfdlg.SupportMultiDottedExtensions = true;
                sfdlg.Title = "JALRILOR - Output File";
                sfdlg.InitialDirectory = OutputFileDir;
                sfdlg.FileName = OutputFileName;
                sfdlg.ValidateNames = true;

                if (sfdlg.ShowDialog(this) != DialogResult.OK) return;
                // Cancelling leaves the path unchanged. Otherwise tbxOutputFile_TextChanged stores
                // the chosen name in the configuration.
                tbxOutputFile.Text = sfdlg.FileName;
            }
        }

        private void cbxEncoding_Init() {
            Array EncodeEnums;
            int Len, Index, Size;
            List<DataSource<Format.EncodeEnum>> EncodeList;


            // Lists every EncodeEnum value, named for the current culture. Index stays 0, the
            // first value, if the stored encoding is not found, and the configuration is then set
            // to the listed value.
            EncodeEnums = Enum.GetValues(typeof(Format.EncodeEnum));
            Size = EncodeEnums.Length;
            EncodeList = new List<DataSource<Format.EncodeEnum>>(Size);
            Index = 0;
            for (Len = 0; Len < Size; Len++) {
                Format.EncodeEnum value =
                    (Format.EncodeEnum)EncodeEnums.GetValue(Len);
                if (Global.Cfg.Encode == value)
                    Index = EncodeList.Count;
                EncodeList.Add(new DataSource<Format.EncodeEnum>(
                        Format.GetEncodeName(value, CultEdit.CultInfo),
                        value));
            }
            Global.Cfg.Encode = EncodeList[Index].Value;
            DataSource<Format.EncodeEnum>.CtrlInitDataSource(cbxEncoding,
                    EncodeList);
            cbxEncoding.SelectedIndex = Index;
        }

        private void cbxEncoding_SelectedIndexChanged(object sender, EventArgs e) {
            if (Initializing) return;
            Global.Cfg.Encode = (Format.EncodeEnum)cbxEncoding.SelectedValue;
        }

        private void cbxCulture_SelectedIndexChanged(object sender, EventArgs e) {
            if (Initializing) return;
            // CtrlChangedCulture returning false means nothing changed, so no refill is needed.
            if (!CultEdit.CtrlChangedCulture(cbxCulture)) return;

            Initializing = true;
            CultureChanged();
            Initializing = false;
        }

        /// <summary>
        /// Refills everything that depends on the culture, calendar-dependent lists last. Callers
        /// must hold Initializing true, as StartMain_Load and cbxCulture_SelectedIndexChanged do.
        /// </summary>
        public void CultureChanged() {
            cbxEncoding_Init();
            CultEdit.CtrlInitCalendar(cbxCalendar);
            CultEdit.CtrlInitValueSeparator(cbxValueSeparator);
            CultEdit.CtrlInitDecimalSymbol(cbxDecimalSymbol);
            CalendarChanged();
        }

        private void cbxCalendar_SelectedIndexChanged(object sender, EventArgs e) {
            if (Initializing) return;
            // As with culture, a change that CultEdit reports as no change is ignored.
            if (!CultEdit.CtrlChangedCalendar(cbxCalendar)) return;

            Initializing = true;
            CalendarChanged();
            Initializing = false;
        }

        /// <summary>
        /// Refills the lists that depend on the calendar. It runs under Initializing, both on its
        /// own and at the end of CultureChanged.
        /// </summary>
        public void CalendarChanged() {
            CultEdit.CtrlInitDateFormat(cbxDateFormat);
            CultEdit.CtrlInitTimeFormat(cbxTimeFormat);
            CultEdit.CtrlInitTimeSeparator(cbxTimeSeparator);
        }

        private void cbxDateFormat_SelectedIndexChanged(object sender, EventArgs e) {
            if (Initializing) return;
            // CultEdit reads the chosen value from the control itself, so this handler does not
            // touch Global.Cfg.
            CultEdit.CtrlChangedDateFormat(cbxDateFormat);
        }

        private void cbxTimeFormat_SelectedIndexChanged(object sender, EventArgs e) {
            if (Initializing) return;
            CultEdit.CtrlChangedTimeFormat(cbxTimeFormat);
        }

        private void cbxTimeSeparator_TextChanged(object sender, EventArgs e) {
            if (Initializing) return;
            // These separator boxes are editable, so TextChanged passes each typed change to
            // CultEdit.
            CultEdit.CtrlChangedTimeSeparator(cbxTimeSeparator);
        }

        private void cbxValueSeparator_TextChanged(object sender, EventArgs e) {
            if (Initializing) return;
            CultEdit.CtrlChangedValueSeparator(cbxValueSeparator);
        }

        private void cbxDecimalSymbol_TextChanged(object sender, EventArgs e) {
            if (Initializing) return;
            CultEdit.CtrlChangedDecimalSymbol(cbxDecimalSymbol);
        }

        private void chkTitleRow_CheckedChanged(object sender, EventArgs e) {
            if (Initializing) return;
            Global.Cfg.TitleRow = chkTitleRow.Checked;
        }

        private void chkIncludeUnits_CheckedChanged(object sender, EventArgs e) {
            if (Initializing) return;
            Global.Cfg.IncludeUnits = chkIncludeUnits.Checked;
        }

        private void chkInformationHeader_CheckedChanged(object sender, EventArgs e) {
            if (Initializing) return;
            Global.Cfg.InformationHeader = chkInformationHeader.Checked;
        }

        private void lnkCompany_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            // Opens Global.AppHttpLink, not the label text.
            Shell.Run(this, Global.AppHttpLink);
        }

        private void InitializeToolTip() {
            // The tooltip is added to components, so Dispose releases it together with the timer.
            if (components == null)
                components = new Container();

            Tip = new ToolTipEx(components);
            // Building TipText reads and inflates the tooltip resource once.
            TipText Text = new TipText();
            Tip.SetToolTip(cbxSerialPort, Text.cbxSerialPort);
            Tip.SetToolTip(chkAltSer, Text.chkAltSer);
            Tip.SetToolTip(cbxBaudRate, Text.cbxBaudRate);
            Tip.SetToolTip(nudTimeAdjust, Text.nudTimeAdjust);
            Tip.SetToolTip(tbxOutputFile, Text.tbxOutputFile);
            Tip.SetToolTip(btnOutputFile, Text.btnOutputFile);
            Tip.SetToolTip(cbxEncoding, Text.cbxEncoding);
            Tip.SetToolTip(dudZoom, Text.dudZoom);
            Tip.SetToolTip(btnComm, Text.btnComm);
            Tip.SetToolTip(btnExit, Text.btnExit);
            Tip.SetToolTip(cbxCulture, Text.cbxCulture);
            Tip.SetToolTip(cbxCalendar, Text.cbxCalendar);
            Tip.SetToolTip(cbxDateFormat, Text.cbxDateFormat);
            Tip.SetToolTip(cbxTimeSeparator, Text.cbxTimeSeparator);
            Tip.SetToolTip(cbxTimeFormat, Text.cbxTimeFormat);
            Tip.SetToolTip(cbxValueSeparator, Text.cbxValueSeparator);
            Tip.SetToolTip(cbxDecimalSymbol, Text.cbxDecimalSymbol);
            Tip.SetToolTip(chkTitleRow, Text.chkTitleRow);
            Tip.SetToolTip(chkIncludeUnits, Text.chkIncludeUnits);
            Tip.SetToolTip(chkInformationHeader, Text.chkInformationHeader);
        }

        protected override void Dispose(bool disposing) {
            // Disposing components also stops and releases tmrMain and the tooltip.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. nudTimeAdjust ranges from -24 to 24 hours with one decimal place, where
        /// the sign bit in the Minimum array makes the value negative. tmrMain ticks every 2000 ms
        /// but starts disabled until StartMain_Shown. CancelButton makes Esc trigger btnExit.
        /// AutoScaleMode is None because SetFontAndScaleFormStd handles scaling.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.btnComm = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.lblCulture = new System.Windows.Forms.Label();
            this.lblCalendar = new System.Windows.Forms.Label();
            this.lblEncoding = new System.Windows.Forms.Label();
            this.lblDateFormat = new System.Windows.Forms.Label();
            this.lblTimeSeparator = new System.Windows.Forms.Label();
            this.lblTimeFormat = new System.Windows.Forms.Label();
            this.lblValueSeparator = new System.Windows.Forms.Label();
            this.lblDecimalSymbol = new System.Windows.Forms.Label();
            this.cbxCulture = new System.Windows.Forms.ComboBox();
            this.cbxCalendar = new System.Windows.Forms.ComboBox();
            this.cbxEncoding = new System.Windows.Forms.ComboBox();
            this.cbxDateFormat = new System.Windows.Forms.ComboBox();
            this.cbxTimeFormat = new System.Windows.Forms.ComboBox();
            this.chkIncludeUnits = new System.Windows.Forms.CheckBox();
            this.chkInformationHeader = new System.Windows.Forms.CheckBox();
            this.chkTitleRow = new System.Windows.Forms.CheckBox();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.tbxSpecialChars = new System.Windows.Forms.TextBox();
            this.chkAltSer = new System.Windows.Forms.CheckBox();
            this.lblTimeAdjustUnit = new System.Windows.Forms.Label();
            this.lnkCompany = new System.Windows.Forms.LinkLabel();
            this.cbxDecimalSymbol = new System.Windows.Forms.ComboBox();
            this.cbxValueSeparator = new System.Windows.Forms.ComboBox();
            this.cbxTimeSeparator = new System.Windows.Forms.ComboBox();
            this.btnOutputFile = new System.Windows.Forms.Button();
            this.tbxOutputFile = new System.Windows.Forms.TextBox();
            this.nudTimeAdjust = new System.Windows.Forms.NumericUpDown();
            this.cbxBaudRate = new System.Windows.Forms.ComboBox();
            this.cbxSerialPort = new System.Windows.Forms.ComboBox();
            this.tbxApplication = new System.Windows.Forms.TextBox();
            this.lblOutputFile = new System.Windows.Forms.Label();
            this.lblTimeAdjust = new System.Windows.Forms.Label();
            this.lblBaudRate = new System.Windows.Forms.Label();
            this.lblSerialPort = new System.Windows.Forms.Label();
            this.dudZoom = new Zalvolio.DomainUpDownEx();
            this.tmrMain = new System.Windows.Forms.Timer(this.components);
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeAdjust)).BeginInit();
            this.SuspendLayout();
            // 
            // btnComm
            // 
            this.btnComm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnComm.Location = new System.Drawing.Point(121, 235);
            this.btnComm.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
            this.btnComm.Name = "btnComm";
            this.btnComm.Size = new System.Drawing.Size(75, 24);
            this.btnComm.TabIndex = 32;
            this.btnComm.Text = "Start";
            this.btnComm.UseVisualStyleBackColor = true;
            this.btnComm.Click += new System.EventHandler(this.btnComm_Click);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnExit.Location = new System.Drawing.Point(211, 235);
            this.btnExit.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 24);
            this.btnExit.TabIndex = 33;
            this.btnExit.Text = "Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // lblCulture
            // 
            this.lblCulture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCulture.Location = new System.Drawing.Point(435, 6);
            this.lblCulture.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblCulture.Name = "lblCulture";
            this.lblCulture.Size = new System.Drawing.Size(108, 14);
            this.lblCulture.TabIndex = 13;
            this.lblCulture.Text = "Culture:";
            this.lblCulture.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblCalendar
            // 
            this.lblCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCalendar.Location = new System.Drawing.Point(435, 31);
            this.lblCalendar.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblCalendar.Name = "lblCalendar";
            this.lblCalendar.Size = new System.Drawing.Size(108, 14);
            this.lblCalendar.TabIndex = 15;
            this.lblCalendar.Text = "Calendar:";
            this.lblCalendar.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblEncoding
            // 
            this.lblEncoding.Location = new System.Drawing.Point(3, 205);
            this.lblEncoding.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblEncoding.Name = "lblEncoding";
            this.lblEncoding.Size = new System.Drawing.Size(87, 14);
            this.lblEncoding.TabIndex = 11;
            this.lblEncoding.Text = "Encoding:";
            this.lblEncoding.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblDateFormat
            // 
            this.lblDateFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDateFormat.Location = new System.Drawing.Point(435, 56);
            this.lblDateFormat.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblDateFormat.Name = "lblDateFormat";
            this.lblDateFormat.Size = new System.Drawing.Size(108, 14);
            this.lblDateFormat.TabIndex = 17;
            this.lblDateFormat.Text = "Date format:";
            this.lblDateFormat.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTimeSeparator
            // 
            this.lblTimeSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTimeSeparator.Location = new System.Drawing.Point(435, 81);
            this.lblTimeSeparator.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblTimeSeparator.Name = "lblTimeSeparator";
            this.lblTimeSeparator.Size = new System.Drawing.Size(108, 14);
            this.lblTimeSeparator.TabIndex = 19;
            this.lblTimeSeparator.Text = "Time separator:";
            this.lblTimeSeparator.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTimeFormat
            // 
            this.lblTimeFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTimeFormat.Location = new System.Drawing.Point(435, 106);
            this.lblTimeFormat.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblTimeFormat.Name = "lblTimeFormat";
            this.lblTimeFormat.Size = new System.Drawing.Size(108, 14);
            this.lblTimeFormat.TabIndex = 21;
            this.lblTimeFormat.Text = "Time format:";
            this.lblTimeFormat.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblValueSeparator
            // 
            this.lblValueSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblValueSeparator.Location = new System.Drawing.Point(435, 131);
            this.lblValueSeparator.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblValueSeparator.Name = "lblValueSeparator";
            this.lblValueSeparator.Size = new System.Drawing.Size(108, 14);
            this.lblValueSeparator.TabIndex = 23;
            this.lblValueSeparator.Text = "Value separator:";
            this.lblValueSeparator.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblDecimalSymbol
            // 
            this.lblDecimalSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDecimalSymbol.Location = new System.Drawing.Point(435, 156);
            this.lblDecimalSymbol.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblDecimalSymbol.Name = "lblDecimalSymbol";
            this.lblDecimalSymbol.Size = new System.Drawing.Size(108, 14);
            this.lblDecimalSymbol.TabIndex = 25;
            this.lblDecimalSymbol.Text = "Decimal symbol:";
            this.lblDecimalSymbol.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbxCulture
            // 
            this.cbxCulture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxCulture.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxCulture.FormattingEnabled = true;
            this.cbxCulture.Location = new System.Drawing.Point(543, 3);
            this.cbxCulture.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.cbxCulture.Name = "cbxCulture";
            this.cbxCulture.Size = new System.Drawing.Size(232, 22);
            this.cbxCulture.TabIndex = 14;
            this.cbxCulture.SelectedIndexChanged += new System.EventHandler(this.cbxCulture_SelectedIndexChanged);
            // 
            // cbxCalendar
            // 
            this.cbxCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxCalendar.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxCalendar.FormattingEnabled = true;
            this.cbxCalendar.Location = new System.Drawing.Point(543, 28);
            this.cbxCalendar.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.cbxCalendar.Name = "cbxCalendar";
            this.cbxCalendar.Size = new System.Drawing.Size(232, 22);
            this.cbxCalendar.TabIndex = 16;
            this.cbxCalendar.SelectedIndexChanged += new System.EventHandler(this.cbxCalendar_SelectedIndexChanged);
            // 
            // cbxEncoding
            // 
            this.cbxEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxEncoding.FormattingEnabled = true;
            this.cbxEncoding.Location = new System.Drawing.Point(90, 202);
            this.cbxEncoding.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.cbxEncoding.Name = "cbxEncoding";
            this.cbxEncoding.Size = new System.Drawing.Size(180, 22);
            this.cbxEncoding.TabIndex = 12;
            this.cbxEncoding.SelectedIndexChanged += new System.EventHandler(this.cbxEncoding_SelectedIndexChanged);
            // 
            // cbxDateFormat
            // 
            this.cbxDateFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxDateFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxDateFormat.FormattingEnabled = true;
            this.cbxDateFormat.Location = new System.Drawing.Point(543, 53);
            this.cbxDateFormat.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.cbxDateFormat.Name = "cbxDateFormat";
            this.cbxDateFormat.Size = new System.Drawing.Size(100, 22);
            this.cbxDateFormat.TabIndex = 18;
            this.cbxDateFormat.SelectedIndexChanged += new System.EventHandler(this.cbxDateFormat_SelectedIndexChanged);
            // 
            // cbxTimeFormat
            // 
            this.cbxTimeFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxTimeFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxTimeFormat.FormattingEnabled = true;
            this.cbxTimeFormat.Location = new System.Drawing.Point(543, 103);
            this.cbxTimeFormat.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.cbxTimeFormat.Name = "cbxTimeFormat";
            this.cbxTimeFormat.Size = new System.Drawing.Size(100, 22);
            this.cbxTimeFormat.TabIndex = 22;
            this.cbxTimeFormat.SelectedIndexChanged += new System.EventHandler(this.cbxTimeFormat_SelectedIndexChanged);
            // 
            // chkIncludeUnits
            // 
            this.chkIncludeUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkIncludeUnits.Location = new System.Drawing.Point(543, 199);
            this.chkIncludeUnits.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.chkIncludeUnits.Name = "chkIncludeUnits";
            this.chkIncludeUnits.Size = new System.Drawing.Size(220, 18);
            this.chkIncludeUnits.TabIndex = 29;
            this.chkIncludeUnits.Text = "Include units";
            this.chkIncludeUnits.UseVisualStyleBackColor = true;
            this.chkIncludeUnits.CheckedChanged += new System.EventHandler(this.chkIncludeUnits_CheckedChanged);
            // 
            // chkInformationHeader
            // 
            this.chkInformationHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkInformationHeader.Location = new System.Drawing.Point(543, 220);
            this.chkInformationHeader.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.chkInformationHeader.Name = "chkInformationHeader";
            this.chkInformationHeader.Size = new System.Drawing.Size(220, 18);
            this.chkInformationHeader.TabIndex = 30;
            this.chkInformationHeader.Text = "Information header";
            this.chkInformationHeader.UseVisualStyleBackColor = true;
            this.chkInformationHeader.CheckedChanged += new System.EventHandler(this.chkInformationHeader_CheckedChanged);
            // 
            // chkTitleRow
            // 
            this.chkTitleRow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkTitleRow.Location = new System.Drawing.Point(543, 178);
            this.chkTitleRow.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.chkTitleRow.Name = "chkTitleRow";
            this.chkTitleRow.Size = new System.Drawing.Size(220, 18);
            this.chkTitleRow.TabIndex = 28;
            this.chkTitleRow.Text = "Title row";
            this.chkTitleRow.UseVisualStyleBackColor = true;
            this.chkTitleRow.CheckedChanged += new System.EventHandler(this.chkTitleRow_CheckedChanged);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.tbxSpecialChars);
            this.pnlMain.Controls.Add(this.chkAltSer);
            this.pnlMain.Controls.Add(this.lblTimeAdjustUnit);
            this.pnlMain.Controls.Add(this.lnkCompany);
            this.pnlMain.Controls.Add(this.cbxDecimalSymbol);
            this.pnlMain.Controls.Add(this.cbxValueSeparator);
            this.pnlMain.Controls.Add(this.cbxTimeSeparator);
            this.pnlMain.Controls.Add(this.btnOutputFile);
            this.pnlMain.Controls.Add(this.tbxOutputFile);
            this.pnlMain.Controls.Add(this.nudTimeAdjust);
            this.pnlMain.Controls.Add(this.cbxBaudRate);
            this.pnlMain.Controls.Add(this.cbxSerialPort);
            this.pnlMain.Controls.Add(this.tbxApplication);
            this.pnlMain.Controls.Add(this.lblOutputFile);
            this.pnlMain.Controls.Add(this.lblTimeAdjust);
            this.pnlMain.Controls.Add(this.lblBaudRate);
            this.pnlMain.Controls.Add(this.lblSerialPort);
            this.pnlMain.Controls.Add(this.dudZoom);
            this.pnlMain.Controls.Add(this.chkInformationHeader);
            this.pnlMain.Controls.Add(this.btnComm);
            this.pnlMain.Controls.Add(this.btnExit);
            this.pnlMain.Controls.Add(this.cbxTimeFormat);
            this.pnlMain.Controls.Add(this.chkTitleRow);
            this.pnlMain.Controls.Add(this.chkIncludeUnits);
            this.pnlMain.Controls.Add(this.cbxDateFormat);
            this.pnlMain.Controls.Add(this.lblDecimalSymbol);
            this.pnlMain.Controls.Add(this.cbxEncoding);
            this.pnlMain.Controls.Add(this.lblValueSeparator);
            this.pnlMain.Controls.Add(this.cbxCalendar);
            this.pnlMain.Controls.Add(this.lblTimeFormat);
            this.pnlMain.Controls.Add(this.cbxCulture);
            this.pnlMain.Controls.Add(this.lblTimeSeparator);
            this.pnlMain.Controls.Add(this.lblCulture);
            this.pnlMain.Controls.Add(this.lblCalendar);
            this.pnlMain.Controls.Add(this.lblEncoding);
            this.pnlMain.Controls.Add(this.lblDateFormat);
            this.pnlMain.Location = new System.Drawing.Point(3, 3);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(778, 262);
            this.pnlMain.TabIndex = 0;
            // 
            // tbxSpecialChars
            // 
            this.tbxSpecialChars.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxSpecialChars.Location = new System.Drawing.Point(649, 54);
            this.tbxSpecialChars.Multiline = true;
            this.tbxSpecialChars.Name = "tbxSpecialChars";
            this.tbxSpecialChars.ReadOnly = true;
            this.tbxSpecialChars.Size = new System.Drawing.Size(126, 120);
            this.tbxSpecialChars.TabIndex = 27;
            this.tbxSpecialChars.Text = "Special characters:\r\n\r\n^t Tab\r\n^s Soft Space\r\n^h Hard Space\r\n^n New Line\r\n^^ The caret\r\n^xxxx Hex Unicode";
            this.tbxSpecialChars.WordWrap = false;
            // 
            // chkAltSer
            // 
            this.chkAltSer.Location = new System.Drawing.Point(90, 106);
            this.chkAltSer.Name = "chkAltSer";
            this.chkAltSer.Size = new System.Drawing.Size(301, 18);
            this.chkAltSer.TabIndex = 2;
            this.chkAltSer.Text = "Use alternative serial communication";
            this.chkAltSer.UseVisualStyleBackColor = true;
            this.chkAltSer.CheckedChanged += new System.EventHandler(this.chkAltSer_CheckedChanged);
            // 
            // lblTimeAdjustUnit
            // 
            this.lblTimeAdjustUnit.Location = new System.Drawing.Point(166, 155);
            this.lblTimeAdjustUnit.Name = "lblTimeAdjustUnit";
            this.lblTimeAdjustUnit.Size = new System.Drawing.Size(50, 14);
            this.lblTimeAdjustUnit.TabIndex = 7;
            this.lblTimeAdjustUnit.Text = "hours";
            this.lblTimeAdjustUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lnkCompany
            // 
            this.lnkCompany.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkCompany.Location = new System.Drawing.Point(675, 245);
            this.lnkCompany.Name = "lnkCompany";
            this.lnkCompany.Size = new System.Drawing.Size(100, 14);
            this.lnkCompany.TabIndex = 34;
            this.lnkCompany.TabStop = true;
            this.lnkCompany.Text = "www.vendor.example";
            this.lnkCompany.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.lnkCompany.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCompany_LinkClicked);
            // 
            // cbxDecimalSymbol
            // 
            this.cbxDecimalSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxDecimalSymbol.FormattingEnabled = true;
            this.cbxDecimalSymbol.Location = new System.Drawing.Point(543, 153);
            this.cbxDecimalSymbol.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.cbxDecimalSymbol.Name = "cbxDecimalSymbol";
            this.cbxDecimalSymbol.Size = new System.Drawing.Size(100, 22);
            this.cbxDecimalSymbol.TabIndex = 26;
            this.cbxDecimalSymbol.TextChanged += new System.EventHandler(this.cbxDecimalSymbol_TextChanged);
            // 
            // cbxValueSeparator
            // 
            this.cbxValueSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxValueSeparator.FormattingEnabled = true;
            this.cbxValueSeparator.Location = new System.Drawing.Point(543, 128);
            this.cbxValueSeparator.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.cbxValueSeparator.Name = "cbxValueSeparator";
            this.cbxValueSeparator.Size = new System.Drawing.Size(100, 22);
            this.cbxValueSeparator.TabIndex = 24;
            this.cbxValueSeparator.TextChanged += new System.EventHandler(this.cbxValueSeparator_TextChanged);
            // 
            // cbxTimeSeparator
            // 
            this.cbxTimeSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxTimeSeparator.FormattingEnabled = true;
            this.cbxTimeSeparator.Location = new System.Drawing.Point(543, 78);
            this.cbxTimeSeparator.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.cbxTimeSeparator.Name = "cbxTimeSeparator";
            this.cbxTimeSeparator.Size = new System.Drawing.Size(100, 22);
            this.cbxTimeSeparator.TabIndex = 20;
            this.cbxTimeSeparator.TextChanged += new System.EventHandler(this.cbxTimeSeparator_TextChanged);
            // 
            // btnOutputFile
            // 
            this.btnOutputFile.Location = new System.Drawing.Point(397, 177);
            this.btnOutputFile.Name = "btnOutputFile";
            this.btnOutputFile.Size = new System.Drawing.Size(32, 22);
            this.btnOutputFile.TabIndex = 10;
            this.btnOutputFile.Text = "∙∙∙";
            this.btnOutputFile.UseVisualStyleBackColor = true;
            this.btnOutputFile.Click += new System.EventHandler(this.btnOutputFile_Click);
            // 
            // tbxOutputFile
            // 
            this.tbxOutputFile.Location = new System.Drawing.Point(90, 177);
            this.tbxOutputFile.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.tbxOutputFile.Name = "tbxOutputFile";
            this.tbxOutputFile.Size = new System.Drawing.Size(301, 22);
            this.tbxOutputFile.TabIndex = 9;
            this.tbxOutputFile.TextChanged += new System.EventHandler(this.tbxOutputFile_TextChanged);
            // 
            // nudTimeAdjust
            // 
            this.nudTimeAdjust.DecimalPlaces = 1;
            this.nudTimeAdjust.Location = new System.Drawing.Point(90, 152);
            this.nudTimeAdjust.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.nudTimeAdjust.Maximum = new decimal(new int[] {
            24,
            0,
            0,
            0});
            this.nudTimeAdjust.Minimum = new decimal(new int[] {
            24,
            0,
            0,
            -2147483648});
            this.nudTimeAdjust.Name = "nudTimeAdjust";
            this.nudTimeAdjust.Size = new System.Drawing.Size(70, 22);
            this.nudTimeAdjust.TabIndex = 6;
            this.nudTimeAdjust.ValueChanged += new System.EventHandler(this.nudTimeAdjust_ValueChanged);
            // 
            // cbxBaudRate
            // 
            this.cbxBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxBaudRate.FormattingEnabled = true;
            this.cbxBaudRate.Location = new System.Drawing.Point(90, 127);
            this.cbxBaudRate.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.cbxBaudRate.Name = "cbxBaudRate";
            this.cbxBaudRate.Size = new System.Drawing.Size(180, 22);
            this.cbxBaudRate.TabIndex = 4;
            this.cbxBaudRate.SelectedIndexChanged += new System.EventHandler(this.cbxBaudRate_SelectedIndexChanged);
            // 
            // cbxSerialPort
            // 
            this.cbxSerialPort.FormattingEnabled = true;
            this.cbxSerialPort.Location = new System.Drawing.Point(90, 78);
            this.cbxSerialPort.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.cbxSerialPort.Name = "cbxSerialPort";
            this.cbxSerialPort.Size = new System.Drawing.Size(301, 22);
            this.cbxSerialPort.TabIndex = 1;
            this.cbxSerialPort.TextChanged += new System.EventHandler(this.cbxSerialPort_TextChanged);
            // 
            // tbxApplication
            // 
            this.tbxApplication.Location = new System.Drawing.Point(3, 3);
            this.tbxApplication.Multiline = true;
            this.tbxApplication.Name = "tbxApplication";
            this.tbxApplication.ReadOnly = true;
            this.tbxApplication.Size = new System.Drawing.Size(426, 64);
            this.tbxApplication.TabIndex = 35;
            this.tbxApplication.WordWrap = false;
            // 
            // lblOutputFile
            // 
            this.lblOutputFile.Location = new System.Drawing.Point(3, 180);
            this.lblOutputFile.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblOutputFile.Name = "lblOutputFile";
            this.lblOutputFile.Size = new System.Drawing.Size(87, 14);
            this.lblOutputFile.TabIndex = 8;
            this.lblOutputFile.Text = "Output file:";
            this.lblOutputFile.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTimeAdjust
            // 
            this.lblTimeAdjust.Location = new System.Drawing.Point(3, 155);
            this.lblTimeAdjust.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblTimeAdjust.Name = "lblTimeAdjust";
            this.lblTimeAdjust.Size = new System.Drawing.Size(87, 14);
            this.lblTimeAdjust.TabIndex = 5;
            this.lblTimeAdjust.Text = "Time adjust:";
            this.lblTimeAdjust.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblBaudRate
            // 
            this.lblBaudRate.Location = new System.Drawing.Point(3, 130);
            this.lblBaudRate.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblBaudRate.Name = "lblBaudRate";
            this.lblBaudRate.Size = new System.Drawing.Size(87, 14);
            this.lblBaudRate.TabIndex = 3;
            this.lblBaudRate.Text = "Baud rate:";
            this.lblBaudRate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblSerialPort
            // 
            this.lblSerialPort.Location = new System.Drawing.Point(3, 81);
            this.lblSerialPort.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblSerialPort.Name = "lblSerialPort";
            this.lblSerialPort.Size = new System.Drawing.Size(87, 14);
            this.lblSerialPort.TabIndex = 0;
            this.lblSerialPort.Text = "Serial port:";
            this.lblSerialPort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dudZoom
            // 
            this.dudZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dudZoom.Location = new System.Drawing.Point(3, 237);
            this.dudZoom.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.dudZoom.Name = "dudZoom";
            this.dudZoom.ReadOnly = true;
            this.dudZoom.Size = new System.Drawing.Size(100, 22);
            this.dudZoom.TabIndex = 31;
            this.dudZoom.SelectedItemChanged += new System.EventHandler(this.dudZoom_SelectedItemChanged);
            // 
            // tmrMain
            // 
            this.tmrMain.Interval = 2000;
            this.tmrMain.Tick += new System.EventHandler(this.tmrMain_Tick);
            // 
            // StartMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.AutoScrollMargin = new System.Drawing.Size(2, 2);
            this.CancelButton = this.btnExit;
            this.ClientSize = new System.Drawing.Size(784, 268);
            this.Controls.Add(this.pnlMain);
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Name = "StartMain";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "JALRILOR - Main";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.StartMain_FormClosed);
            this.Load += new System.EventHandler(this.StartMain_Load);
            this.Shown += new System.EventHandler(this.StartMain_Shown);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeAdjust)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
