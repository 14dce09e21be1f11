/*
 * Builds a message dialog entirely in code. It stacks an optional icon and title, a read-only
 * scrolling message box, optional radio choices, and a centered row of buttons inside one panel.
 * Each block is measured with the form's Graphics and pushes the running vertical offset MarginY
 * down. The widths feed a shared running width that later blocks and the button row use. OnLoad
 * applies the default button and the bold title, OnShown plays the chosen sound, and OnFormClosed
 * frees the icon bitmap. After the dialog closes, callers read the selected choice with
 * GetCheckedRadioButtonIndex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Media;
using System.Windows.Forms;

namespace Zalvolio
{
  public class MsgBox : FormEx
  {
    //--- Constants and nested types ---
    [Flags]
    public enum But { None = 0, OK = 1, Cancel = 2, Yes = 4, No = 8, }

    public static System.Drawing.Icon IconApplication { get { return SystemIcons.Application; } }
    public static System.Drawing.Icon IconError       { get { return SystemIcons.Error;       } }
    public static System.Drawing.Icon IconInformation { get { return SystemIcons.Information; } }
    public static System.Drawing.Icon IconQuestion    { get { return SystemIcons.Question;    } }
    public static System.Drawing.Icon IconShield      { get { return SystemIcons.Shield;      } }
    public static System.Drawing.Icon IconWarning     { get { return SystemIcons.Warning;     } }

    public static SystemSound SoundInformation { get { return SystemSounds.Asterisk;    } }
    public static SystemSound SoundBeep        { get { return SystemSounds.Beep;        } }
    public static SystemSound SoundWarning     { get { return SystemSounds.Exclamation; } }
    public static SystemSound SoundError       { get { return SystemSounds.Hand;        } }
    public static SystemSound SoundQuestion    { get { return SystemSounds.Question;    } }

    //--- Instance Fields ---
    protected List<Button>   ButtonList;
    protected Panel          pnlMain;
    protected PictureBox     picIcon;
    protected Label          lblTitle;
    protected TextBox        tbxMessage;
    protected RadioButton[]  RadioButtonList;
    /// <summary>
    /// Index into ButtonList, not a But value. It stays 0, the first button, when no default flag
    /// matches. When several default flags match, the last matching button added wins.
    /// </summary>
    protected int            DefaultButtonIdx;
    protected Bitmap         IconBitmap;
    protected SystemSound    SysSound;

    //--- Instance Methods ---
    public MsgBox(IWin32Window WinOwner, Icon AppIcon, string Caption, string Title, string Message, But Buttons, Icon BoxIcon, SystemSound PlaySound, But DefaultButton, string[] RadioTexts)
    {
      SysSound = PlaySound;
      string MsgText = Teltavan.Str.WCTrim(Message);
      SuspendLayout();

      ButtonList = new List<Button>(4);
      pnlMain = new Panel();
      pnlMain.SuspendLayout();

      if ((Buttons & But.OK) != 0)
      {
        Button btn = new Button();
        btn.Name = "OK";
        btn.Text = ZalvolioRes.ButtonOK;
        btn.DialogResult = DialogResult.OK;
        btn.TabIndex = 2001;
        btn.Size = new Size(75, 24);
        btn.UseVisualStyleBackColor = true;
        if ((DefaultButton & But.OK) != 0)
          DefaultButtonIdx = ButtonList.Count;
        // Both the OK and Yes blocks assign AcceptButton, so when both are present Yes ends up as
        // the Enter button.
        this.AcceptButton = btn;
        pnlMain.Controls.Add(btn);
        ButtonList.Add(btn);
      }

      if ((Buttons & But.Yes) != 0)
      {
        Button btn = new Button();
        btn.Name = "Yes";
        btn.Text = ZalvolioRes.ButtonYes;
        btn.DialogResult = DialogResult.Yes;
        btn.TabIndex = 2002;
        btn.Size = new Size(75, 24);
        btn.UseVisualStyleBackColor = true;
        if ((DefaultButton & But.Yes) != 0)
          DefaultButtonIdx = ButtonList.Count;
        this.AcceptButton = btn;
        pnlMain.Controls.Add(btn);
        ButtonList.Add(btn);
      }

      if ((Buttons & But.No) != 0)
      {
        Button btn = new Button();
        btn.Name = "No";
        btn.Text = ZalvolioRes.ButtonNo;
        btn.DialogResult = DialogResult.No;
        btn.TabIndex = 2003;
        btn.Size = new Size(75, 24);
        btn.UseVisualStyleBackColor = true;
        if ((DefaultButton & But.No) != 0)
          DefaultButtonIdx = ButtonList.Count;
        // Both the No and Cancel blocks assign CancelButton, so when both are present Cancel ends
        // up as the Escape button.
        this.CancelButton = btn;
        pnlMain.Controls.Add(btn);
        ButtonList.Add(btn);
      }

      if ((Buttons & But.Cancel) != 0)
      {
        Button btn = new Button();
        btn.Name = "Cancel";
        btn.Text = ZalvolioRes.ButtonCancel;
        btn.DialogResult = DialogResult.Cancel;
        btn.TabIndex = 2004;
        btn.Size = new Size(75, 24);
        btn.UseVisualStyleBackColor = true;
        if ((DefaultButton & But.Cancel) != 0)
          DefaultButtonIdx = ButtonList.Count;
        this.CancelButton = btn;
        pnlMain.Controls.Add(btn);
        ButtonList.Add(btn);
      }

      //----- Initial values -----
      int ButtonCount = ButtonList.Count;
      int MarginX = 6;
      int MarginY = 6;
      // Each button slot is 87 pixels: a 75-pixel button plus a 12-pixel gap. The button row
      // reserves at least two slots. Text is measured against at least seven slots, 609 pixels,
      // and that width grows only with more buttons.
      int WidthButtons = ((ButtonCount <= 2) ? 2 : ButtonCount) * 87;
      int ClientWidthMax = ((ButtonCount <= 7) ? 7 : ButtonCount) * 87;
      int IconHeightN = 0;
      int IconWidthMargin = 0;

      this.Font = new Font("Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);

      //----- Icon & Title -------
      if (BoxIcon != null)
      {
        IconBitmap = BoxIcon.ToBitmap();
        int w = IconBitmap.Size.Width;
               IconHeightN = IconBitmap.Size.Height;
        picIcon = new PictureBox();
        ((System.ComponentModel.ISupportInitialize)(picIcon)).BeginInit();
        picIcon.SizeMode = PictureBoxSizeMode.Zoom;
        picIcon.Location = new Point(MarginX, MarginY);
        picIcon.Name = "picIcon";
        picIcon.TabIndex = 3001;
        picIcon.TabStop = false;
        picIcon.Size = new Size(w, IconHeightN);
        picIcon.Image = IconBitmap;
        pnlMain.Controls.Add(picIcon);
        ((System.ComponentModel.ISupportInitialize)(picIcon)).EndInit();
        // The icon width plus a 12-pixel gap shifts the title to the right of the icon.
        IconWidthMargin = w + 12;
      }

      using (Graphics g = CreateGraphics())
      {
        using (StringFormat sf = new StringFormat())
        {
          bool bMessage = !string.IsNullOrEmpty(MsgText);
          int RadButtonsCount = ((RadioTexts == null) ? 0 : RadioTexts.Length);
          SizeF sz;
          sf.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
          if (Title == null)
            Title = string.Empty;
          if (BoxIcon != null || Title.Length > 0)
          {
            Font FontTitle = this.Font;
            // The title is measured in bold when a message follows, because OnLoad later shows it
            // bold in that case; measuring in the regular font would leave the label too narrow.
            if (bMessage)
              FontTitle = new Font(this.Font.Name, this.Font.Size, FontStyle.Bold, this.Font.Unit, 0);
            sz = g.MeasureString(Title, FontTitle, ClientWidthMax - IconWidthMargin, sf);
            // The width gets 10% plus 24 pixels of slack. The height is at least 32 pixels and
            // never less than the icon, so the icon can be centered against it.
            int w = ((int)(sz.Width * 1.1F)) + 24;
            int h = ((int)sz.Height) + 4;
            if (h < 32)
              h = 32;
            if (h < IconHeightN)
              h = IconHeightN;
            lblTitle = new Label();
            lblTitle.Location = new Point(MarginX + IconWidthMargin, MarginY);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(w, h);
            lblTitle.TabIndex = 3002;
            lblTitle.Text = Title;
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            lblTitle.UseMnemonic = false;
            pnlMain.Controls.Add(lblTitle);
            if (IconHeightN > 0 && h > IconHeightN)
              picIcon.Location = new Point(MarginX, MarginY + ((h - IconHeightN) / 2));
            MarginY += h + 12;
            w += IconWidthMargin;
            // A title wider than the button row widens both the row and, if needed, the maximum
            // width that the message and radio texts are measured against.
            if (WidthButtons < w)
            {
              WidthButtons = w;
              if (ClientWidthMax < WidthButtons)
                ClientWidthMax = WidthButtons;
            }
          }

          int w1 = WidthButtons;
          int h1 = 0;
          if (bMessage)
          {
            Size sbk = SystemInformation.Border3DSize;
            int BoxWidthMargins = SystemInformation.VerticalScrollBarWidth + (2 * sbk.Width);
            sz = g.MeasureString(MsgText, this.Font, ClientWidthMax - BoxWidthMargins, sf);
            h1 = (int)(sz.Height);
            // Caps the visible message height to leave room for the radio buttons; the scroll bar
            // reaches the rest. With no radios, text taller than 252 pixels is cut to 238. With
            // two, the limit is 224 and the cap 210. From ten radios on, the cap is 98.
            if (h1 > 14 * (18 - RadButtonsCount))
            {
              if (RadButtonsCount < 10)
                h1 = 14 * (17 - RadButtonsCount);
              else
                h1 = 98;
            }
            h1 += 4;
            // The width adds 2% slack, the scroll bar, the 3D borders and 24 pixels, and is never
            // narrower than the button row.
            w1 = ((int)(sz.Width * 1.02F)) + BoxWidthMargins + 24;
            if (w1 < WidthButtons)
              w1 = WidthButtons;
            int BoxHeightMargins = SystemInformation.VerticalScrollBarArrowHeight * 3;
            // The box is kept at least three scroll-arrow heights tall before its borders are
            // added.
            if (h1 < BoxHeightMargins)
              h1 = BoxHeightMargins;
            h1 += 2 * sbk.Height;
            tbxMessage = new TextBox();
            tbxMessage.BorderStyle = BorderStyle.Fixed3D;
            tbxMessage.Location = new Point(MarginX, MarginY);
            tbxMessage.Name = "tbxMessage";
            tbxMessage.ReadOnly = true;
            tbxMessage.Multiline = true;
            tbxMessage.WordWrap = true;
            tbxMessage.ScrollBars = ScrollBars.Vertical;
            tbxMessage.TabIndex = 3003;
            tbxMessage.Text = MsgText;
            // Puts the caret at the start with nothing selected.
            tbxMessage.Select(0, 0);
            pnlMain.Controls.Add(tbxMessage);
            MarginY += h1 + 6;
          }

          if (RadButtonsCount > 0)
          {
            RadioButtonList = new RadioButton[RadButtonsCount];
            int ScrollbarWidth = SystemInformation.VerticalScrollBarWidth;
            MarginY += 6;
            for (int i = 0; i < RadButtonsCount; i++)
            {
              sz = g.MeasureString(RadioTexts[i], this.Font, ClientWidthMax - ScrollbarWidth, sf);
              int hrb = (int)(sz.Height);
              if (hrb < 18)
                hrb = 18;
              hrb += 4;
              int wrb = ((int)(sz.Width * 1.02F)) + ScrollbarWidth + 24;
              // The radio buttons share the running width w1. A narrower one is stretched to it; a
              // wider one raises it for the radio buttons after it and for the message box, while
              // earlier ones keep their width.
              if (wrb < w1)
                wrb = w1;
              else
                w1 = wrb;
              RadioButton rb = new RadioButton();
              rb.Location = new Point(MarginX, MarginY);
              rb.Name = "rbt" + i.ToString(CultureInfo.InvariantCulture);
              rb.Size = new Size(wrb, hrb);
              rb.TabIndex = 1001 + i;
              rb.TabStop = true;
              rb.Text = RadioTexts[i];
              rb.UseVisualStyleBackColor = true;
              pnlMain.Controls.Add(rb);
              RadioButtonList[i] = rb;
              MarginY += hrb + 6;
            }
            // The first choice starts checked, so GetCheckedRadioButtonIndex returns 0 unless the
            // user picks another.
            RadioButtonList[0].Checked = true;
          }

          // The message box is sized only here, after the loop, so it takes the final w1 that any
          // wide radio text produced.
          if (bMessage)
            tbxMessage.Size = new Size(w1, h1);

          // From here IconWidthMargin holds the total content width, which the button centering
          // and the panel size use.
          IconWidthMargin = 12 + w1;
        } // using sf
      } // using g

      if (ButtonCount > 0)
      {
        MarginY += 6;
        // Centers the button row. Example: two buttons with w1 = 174 give a content width of 186
        // and a row of 2 × 87 − 12 = 162, so the row starts at (186 − 162) / 2 = 12.
        MarginX = (IconWidthMargin - ((ButtonCount * 87) - 12)) / 2;
        for (int i = 0; i < ButtonCount; i++)
        {
          ButtonList[i].Location = new Point(MarginX, MarginY);
          MarginX += 87;
        }
        // Adds the bottom gap and the 24-pixel button height.
        MarginY += 6 + 24;
      }

      pnlMain.Margin = new Padding(0);
      pnlMain.Padding = new Padding(0);
      pnlMain.Location = new Point(3, 3);
      pnlMain.Name = "pnlMain";
      pnlMain.Size = new Size(IconWidthMargin, MarginY);
      pnlMain.TabIndex = 0;

      this.Padding = new Padding(3);
      this.AutoScaleMode = AutoScaleMode.None;
      this.AutoScroll = true;
      this.AutoScrollMargin = new Size(2, 2);
      this.SizeGripStyle = SizeGripStyle.Hide;
      // The client size adds 6 pixels to the panel for the form's 3-pixel padding on each side,
      // matching the panel's position at (3, 3).
      ClientSize = new Size(IconWidthMargin + 6, MarginY + 6);
      Controls.Add(pnlMain);
      Name = "AppMsgBox";
      if (WinOwner != null)
      {
        StartPosition = FormStartPosition.CenterParent;
        ShowInTaskbar = false;
      }
      else
      {
        StartPosition = FormStartPosition.CenterScreen;
        ShowInTaskbar = true;
      }

      if (!string.IsNullOrEmpty(Caption))
        this.Text = Caption;
      pnlMain.ResumeLayout(false);
      pnlMain.PerformLayout();
      this.Icon = AppIcon;
      SetFontAndScaleFormStd();
      ResumeLayout(true);
    } // Zalvolio::MsgBox::MsgBox

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      AdjustFormBounds();
      // Bold is applied only when both a title and a message exist, matching how the title was
      // measured.
      if (lblTitle != null && tbxMessage != null)
        lblTitle.Font = new Font(this.Font.Name, this.Font.Size, FontStyle.Bold, this.Font.Unit, 0);
      // With no buttons the count is 0, so index 0 fails the check and nothing is selected.
      if (DefaultButtonIdx < ButtonList.Count)
        ButtonList[DefaultButtonIdx].Select();
    } // Zalvolio::MsgBox::OnLoad

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      this.Focus();
      this.BringToFront();
      if (SysSound != null)
        SysSound.Play();
    } // Zalvolio::MsgBox::OnShown

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);
      // The image is detached before the bitmap is disposed, so the picture box never holds a
      // disposed bitmap.
      if (picIcon != null)
        picIcon.Image = null;
      if (IconBitmap != null)
      {
        IconBitmap.Dispose();
        IconBitmap = null;
      }
    } // Zalvolio::MsgBox::OnFormClosed

    public int GetCheckedRadioButtonIndex()
    {
      // Returns -1 when the box was built without radio buttons.
      int RadButtonsCount = ((RadioButtonList == null) ? 0 : RadioButtonList.Length);
      for (int i = 0; i < RadButtonsCount; i++)
        if (RadioButtonList[i].Checked)
          return i;
      return -1;
    } // Zalvolio::MsgBox::GetCheckedRadioButtonIndex
  } // class Zalvolio.MsgBox
} // namespace Zalvolio
