/*
 * Runs a serial communication task in the background and shows its progress, throughput and a
 * growing log in a window, with small helpers for launching external programs. Communicate creates
 * TaskWorkCommAT40 inside a TaskForm once the window is shown. The worker reports back through
 * StateChanged with an integer code and a payload object. WorkCompleted tears the task down and
 * switches the window to a finished state with Close, Open and Log buttons. A system power request
 * is held from start to completion, and log lines pile up in a list that a virtual-mode list view
 * reads on demand.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using Zalvolio;

namespace JALRILOR
{
    public static class Shell
    {
        /// <summary>
        /// The path is wrapped in double quotes so that a path containing spaces reaches Notepad as
        /// a single argument.
        /// </summary>
        public static void Notepad(IWin32Window Owner, string File)
        {
            Command(Owner, "notepad.exe", "\"" + File + "\"");
        }

        /// <summary>
        /// The program is started directly rather than through the shell, so Command must name an
        /// executable, not a document. Close only releases this handle; the started process keeps
        /// running and is never waited for. A start failure, such as a missing program, is shown to
        /// Owner with the full command line instead of propagating.
        /// </summary>
        public static void Command(IWin32Window Owner, string Command, string Argument)
        {
            using (Process ps = new Process())
            {
                try
                {
                    ps.StartInfo.FileName = Command;
                    ps.StartInfo.Arguments = Argument;
                    ps.StartInfo.UseShellExecute = false;
                    ps.Start();
                    ps.Close();
                }
                catch (Exception ex)
                {
                    Program.MsgBoxError(Owner, "Error when executing the command:\r\n\r\n" +
                        ps.StartInfo.FileName + " " + ps.StartInfo.Arguments, ex);
                }
            }
        }

        /// <summary>
        /// UseShellExecute is left at its default here, unlike Command. A failure is reported with
        /// the quoted file name.
        /// </summary>
        public static void Run(IWin32Window Owner, string File)
        {
            using (Process ps = new Process())
            {
                try
                {
                    ps.StartInfo.FileName = File;
                    ps.Start();
                    ps.Close();
                }
                catch (Exception ex)
                {
                    Program.MsgBoxError(Owner, "Error running \"" + File + "\".", ex);
                }
            }
        }
    }


    public class Communicate : FormApp
    {
        /// <summary>
        /// The worker and its TaskForm exist only between Shown and WorkCompleted. FormClosing
        /// treats a null TaskForm as "nothing running".
        /// </summary>
        private TaskWorkCommAT40 TaskWorkCommAT40;
        private TaskForm TaskFormCommAT40;
        private List<LogItem> LogItemList;
        private ToolTipEx Tip;
        private string TipTextClose;

        /// <summary>
        /// Holds copies of a LogEntry's two strings for the virtual list view.
        /// </summary>
        private struct LogItem
        {
            public string LogTime;
            public string LogText;
        }


        /// <summary>
        /// Layout stays suspended while components, tooltips, icon and scaling are applied, then
        /// resumes once at the end.
        /// </summary>
        public Communicate()
        {
            Program.MainForm = MainForms.Start;
            LogItemList = new List<LogItem>(256);
            SuspendLayout();
            InitializeComponent();
            InitializeToolTip();
            Icon = Resources.AppMain;
            SetFontAndScaleFormStd();
            ResumeLayout(true);
        }

        /// <summary>
        /// Restores the saved column widths whenever the scale factor is set.
        /// </summary>
        protected override void ScaleFactorSet()
        {
            SetListViewWidth(lvwLogInfo.Columns, Global.Cfg.ListViewWidth.Communicate);
        }

        /// <summary>
        /// The progress widgets start hidden until the worker sends state 0 with true.
        /// </summary>
        private void Communicate_Load(object sender, EventArgs e)
        {
            ProgressBarComm.Visible = false;
            lblProgress.Visible = false;
            lblCps.Visible = false;

            SetFormStateFix(Global.Cfg.FormState.Communicate);
            AdjustFormBounds();

            if (Global.Cfg.FormState.Communicate.Maximized)
            {
                WindowState = FormWindowState.Maximized;
            }
        }

        private void Communicate_Shown(object sender, EventArgs e)
        {
            // Pending messages are pumped so the window finishes painting before the worker
            // starts.
            System.Windows.Forms.Application.DoEvents();

            TaskWorkCommAT40 = new TaskWorkCommAT40();
            TaskFormCommAT40 = new TaskForm(TaskWorkCommAT40);
            TaskFormCommAT40.WorkCompleted += CommAT40_WorkCompleted;
            TaskFormCommAT40.StateChanged += CommAT40_StateChanged;
            TaskFormCommAT40.RunWorkerAsync();

            // Matched by RequestEndAll in CommAT40_WorkCompleted.
            Teltavan.PowerState.RequestBegin(Teltavan.PowerState.Resource.System);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Both the Cancel button and Escape route through Close. Closing is refused while
        /// IsRunningCancelAsync returns true.
        /// </summary>
        private void Communicate_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (TaskFormCommAT40 != null && TaskFormCommAT40.IsRunningCancelAsync())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Window state and column widths are written back to the config for the next opening.
        /// </summary>
        private void Communicate_FormClosed(object sender, FormClosedEventArgs e)
        {
            Global.Cfg.FormState.Communicate = GetFormStateFix();
            Global.Cfg.ListViewWidth.Communicate = GetListViewWidth(lvwLogInfo.Columns);
        }

        /// <summary>
        /// In virtual mode the view holds no items, so each visible row is built here from
        /// LogItemList at the requested index: time in the first column, text in the second.
        /// </summary>
        private void lvwLogInfo_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            ListViewItem Item = new ListViewItem();
            Item.Text = LogItemList[e.ItemIndex].LogTime;

            ListViewItem.ListViewSubItem SubItem = new ListViewItem.ListViewSubItem();
            SubItem.Text = LogItemList[e.ItemIndex].LogText;
            Item.SubItems.Add(SubItem);

            e.Item = Item;
        }

        private void AddLog(TaskWorkCommAT40.LogEntry LE)
        {
            LogItem Item;
            Item.LogTime = LE.LogTime;
            Item.LogText = LE.LogText;

            LogItemList.Add(Item);

            // The virtual size grows to the new count before scrolling to the last index, Count -
            // 1, so the newest entry stays in view.
            SetListViewVirtualListSize(lvwLogInfo, LogItemList.Count);
            lvwLogInfo.EnsureVisible(LogItemList.Count - 1);
        }

        private void CommAT40_StateChanged(object sender, TaskForm.StateChangedEventArgs e)
        {
            // The worker uses codes 0 to 3, and any other code throws.
            switch (e.StateInt)
            {
                case 0: //EnableProgressBar
                    {
                        // False resets the bar and its labels to zero and also hides the rate
                        // label.
                        if ((bool)e.StateObj)
                        {
                            ProgressBarComm.Visible = true;
                            lblProgress.Visible = true;
                        }
                        else
                        {
                            ProgressBarComm.Visible = false;
                            ProgressBarComm.Value = 0;
                            lblProgress.Visible = false;
                            lblProgress.Text = "0%";
                            lblCps.Visible = false;
                        }

                        break;
                    }
                case 1: //Progress
                    {
                        TaskWorkCommAT40.Progress Prog =
                            (TaskWorkCommAT40.Progress)e.StateObj;

                        ProgressBarComm.Value = Prog.Percent;
                        lblProgress.Text = Prog.Percent.ToString() + "%";

                        // Ticks are Stopwatch ticks, so the rate appears only after 100,000,000 of
                        // them. For example, at a Frequency of 10,000,000 that threshold is 10
                        // seconds, and 96,000 bytes over 100,000,000 ticks gives 96,000 ×
                        // 10,000,000 / 100,000,000 = 9,600 cps.
                        if (Prog.Ticks > 100 * 1000 * 1000)
                        {
                            lblCps.Visible = true;

                            double Cps =
                                (double)Prog.Bytes *
                                (double)Stopwatch.Frequency / (double)Prog.Ticks;

                            // F0 rounds the rate to a whole number.
                            lblCps.Text = Cps.ToString("F0") + " cps";
                        }

                        break;
                    }
                case 2: //LogEntry
                    {
                        AddLog((TaskWorkCommAT40.LogEntry)e.StateObj);
                        break;
                    }
                case 3: //SetCancelButton
                    {
                        btnCancel.Enabled = (bool)e.StateObj;
                        break;
                    }
                default:
                    {
                        throw new Teltavan.InternalException();
                    }
            }
        }

        /// <summary>
        /// The TaskForm is disposed and nulled first, so FormClosing stops blocking and the window
        /// can close.
        /// </summary>
        private void CommAT40_WorkCompleted(object sender, object e)
        {
            TaskFormCommAT40.Dispose();
            TaskFormCommAT40 = null;

            Teltavan.PowerState.RequestEndAll(Teltavan.PowerState.Resource.System);

            ProgressBarComm.Visible = false;
            ProgressBarComm.Value = 0;
            lblProgress.Visible = false;
            lblProgress.Text = "0%";
            lblCps.Visible = false;
            // Turns the window into its finished state: Cancel becomes Close, and Open and Log
            // appear.
            btnCancel.Text = "Close";
            btnCancel.Enabled = true;
            btnOpen.Visible = true;
            btnLog.Visible = true;
            Tip.SetToolTip(btnCancel, TipTextClose);

            // WorkerError is read before the worker reference is dropped below. An error shows a
            // message box; success plays the asterisk sound.
            if (TaskWorkCommAT40.WorkerError != null)
            {
                MsgBoxError(
                    "Communication error.",
                    TaskWorkCommAT40.WorkerError);
            }
            else
            {
                SystemSounds.Asterisk.Play();
            }

            TaskWorkCommAT40 = null;
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            Shell.Notepad(this, Global.Cfg.OutputFile);
        }

        private void btnLog_Click(object sender, EventArgs e)
        {
            Shell.Notepad(this, Global.CfgLogFile);
        }


        #region InitializeToolTip

        /// <summary>
        /// The container is created if the designer left it null, so the tooltip is disposed with
        /// the form.
        /// </summary>
        private void InitializeToolTip()
        {
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }

            Tip = new ToolTipEx(components);
            TipText tt = new TipText();
            Tip.SetToolTip(btnCancel, tt.btnCancel);
            Tip.SetToolTip(btnOpen, tt.btnOpen);
            Tip.SetToolTip(btnLog, tt.btnLog);
            // Kept for CommAT40_WorkCompleted, which swaps the Cancel tooltip when the button
            // turns into Close.
            TipTextClose = tt.btnClose;
        }

        /// <summary>
        /// The strings come from the embedded resource read in the constructor and passed to a
        /// DeflateResource bound to this instance.
        /// </summary>
        [Serializable()]
        private class TipText
        {
            public string btnCancel;
            public string btnClose;
            public string btnOpen;
            public string btnLog;

            public TipText()
            {
                Teltavan.DeflateResource tsr = new Teltavan.DeflateResource(this);
                tsr.SetClassValues(Teltavan.DeflateResource.ReadFile(
                    Global.ExeAsm, "JALRILOR.Tip.Communicate.dfl"));
            }
        }

        #endregion


        #region Dispose

        /// <summary>
        /// Disposing the container also disposes the tooltip added in InitializeToolTip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion


        #region Windows Form Designer generated code

        /// <summary>
        /// lblCps starts with placeholder text. Open and Log start hidden until the work completes.
        /// VirtualMode needs the RetrieveVirtualItem handler wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblLogInfo = new System.Windows.Forms.Label();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.lblCps = new System.Windows.Forms.Label();
            this.btnLog = new System.Windows.Forms.Button();
            this.btnOpen = new System.Windows.Forms.Button();
            this.ProgressBarComm = new System.Windows.Forms.ProgressBar();
            this.lblProgress = new System.Windows.Forms.Label();
            this.lvwLogInfo = new System.Windows.Forms.ListView();
            this.columnHeader1 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.columnHeader2 = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
    // 
    // btnCancel
    // 
            this.btnCancel.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(664, 362);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 24);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
    // 
    // lblLogInfo
    // 
            this.lblLogInfo.Location = new System.Drawing.Point(3, 3);
            this.lblLogInfo.Name = "lblLogInfo";
            this.lblLogInfo.Size = new System.Drawing.Size(736, 14);
            this.lblLogInfo.TabIndex = 6;
            this.lblLogInfo.Text = "Serial communication status and error log:";
    // 
    // pnlMain
    // 
            this.pnlMain.Controls.Add((System.Windows.Forms.Control)this.lblCps);
            this.pnlMain.Controls.Add((System.Windows.Forms.Control)this.btnLog);
            this.pnlMain.Controls.Add((System.Windows.Forms.Control)this.btnOpen);
            this.pnlMain.Controls.Add((System.Windows.Forms.Control)this.ProgressBarComm);
            this.pnlMain.Controls.Add((System.Windows.Forms.Control)this.lblProgress);
            this.pnlMain.Controls.Add((System.Windows.Forms.Control)this.lvwLogInfo);
            this.pnlMain.Controls.Add((System.Windows.Forms.Control)this.lblLogInfo);
            this.pnlMain.Controls.Add((System.Windows.Forms.Control)this.btnCancel);
            this.pnlMain.Location = new System.Drawing.Point(3, 3);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(742, 389);
            this.pnlMain.TabIndex = 0;
    // 
    // lblCps
    // 
            this.lblCps.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.lblCps.Location = new System.Drawing.Point(273, 372);
            this.lblCps.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            this.lblCps.Name = "lblCps";
            this.lblCps.Size = new System.Drawing.Size(90, 14);
            this.lblCps.TabIndex = 2;
            this.lblCps.Text = "8888888 cps";
    // 
    // btnLog
    // 
            this.btnLog.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.btnLog.Location = new System.Drawing.Point(484, 362);
            this.btnLog.Margin = new System.Windows.Forms.Padding(3, 3, 12, 3);
            this.btnLog.Name = "btnLog";
            this.btnLog.Size = new System.Drawing.Size(75, 24);
            this.btnLog.TabIndex = 3;
            this.btnLog.Text = "Log";
            this.btnLog.UseVisualStyleBackColor = true;
            this.btnLog.Visible = false;
            this.btnLog.Click += new System.EventHandler(this.btnLog_Click);
    // 
    // btnOpen
    // 
            this.btnOpen.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.btnOpen.Location = new System.Drawing.Point(574, 362);
            this.btnOpen.Margin = new System.Windows.Forms.Padding(3, 3, 12, 3);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(75, 24);
            this.btnOpen.TabIndex = 4;
            this.btnOpen.Text = "Open";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Visible = false;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
    // 
    // ProgressBarComm
    // 
            this.ProgressBarComm.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.ProgressBarComm.BackColor = System.Drawing.SystemColors.HighlightText;
            this.ProgressBarComm.Location = new System.Drawing.Point(3, 372);
            this.ProgressBarComm.Name = "ProgressBarComm";
            this.ProgressBarComm.Size = new System.Drawing.Size(200, 14);
            this.ProgressBarComm.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.ProgressBarComm.TabIndex = 0;
    // 
    // lblProgress
    // 
            this.lblProgress.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.lblProgress.Location = new System.Drawing.Point(212, 372);
            this.lblProgress.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(52, 14);
            this.lblProgress.TabIndex = 1;
            this.lblProgress.Text = "0%";
    // 
    // lvwLogInfo
    // 
            this.lvwLogInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1, this.columnHeader2});
            this.lvwLogInfo.FullRowSelect = true;
            this.lvwLogInfo.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvwLogInfo.Location = new System.Drawing.Point(3, 20);
            this.lvwLogInfo.Margin = new System.Windows.Forms.Padding(3, 3, 3, 9);
            this.lvwLogInfo.Name = "lvwLogInfo";
            this.lvwLogInfo.Size = new System.Drawing.Size(736, 330);
            this.lvwLogInfo.TabIndex = 7;
            this.lvwLogInfo.UseCompatibleStateImageBehavior = false;
            this.lvwLogInfo.View = System.Windows.Forms.View.Details;
            this.lvwLogInfo.VirtualMode = true;
            this.lvwLogInfo.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.lvwLogInfo_RetrieveVirtualItem);
    // 
    // columnHeader1
    // 
            this.columnHeader1.Text = "Time";
            this.columnHeader1.Width = 200;
    // 
    // columnHeader2
    // 
            this.columnHeader2.Text = "Log";
            this.columnHeader2.Width = 2000;
    // 
    // Communicate
    // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.AutoScrollMargin = new System.Drawing.Size(2, 2);
            this.CancelButton = (System.Windows.Forms.IButtonControl)this.btnCancel;
            this.ClientSize = new System.Drawing.Size(748, 395);
            this.Controls.Add((System.Windows.Forms.Control)this.pnlMain);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Name = "Communicate";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "JALRILOR - Communicating";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Communicate_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Communicate_FormClosed);
            this.Load += new System.EventHandler(this.Communicate_Load);
            this.Shown += new System.EventHandler(this.Communicate_Shown);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Null after the designer code and created in InitializeToolTip.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblLogInfo;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.ListView lvwLogInfo;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ProgressBar ProgressBarComm;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button btnLog;
        private System.Windows.Forms.Label lblCps;

        #endregion
    }
}
