/*
 * Reads arguments one at a time from a command-line string, by default the process's own. GetNext
 * returns the next token, ending at a character for which Chr.IsWhiteOrCtrl is true. Double quotes
 * are dropped and toggle a quoted mode in which such characters become single spaces. GetToEnd
 * returns the unread remainder as it stands. Both methods advance the shared cursor PosNext, which
 * rests on a token start or the end, so IsMore tells whether anything is left.
 */
using System;
using System.Text;

namespace Teltavan
{
  public class CmdLineArgs
  {
    //--- Constants ---
    public const int MaxLengthCmdLine = 32767;

    //--- Instance Properties ---
    private string      _CmdLine;
    private int         PosNext;
    private int         PosEnd;
    private StringBuilder StringBuild;

    //--- Readonly instance properties ---
    public string CommandLine { get { return (_CmdLine); } }

    //--- Instance methods ---
    public CmdLineArgs()
      : this(Environment.CommandLine)
    {
    } // Teltavan::CmdLineArgs::CmdLineArgs

    public CmdLineArgs(string CommandLine)
    {
      _CmdLine = CommandLine;
      PosNext = 0;
      PosEnd  = _CmdLine.Length;
      // Rejects input longer than 32767 characters. The skip that follows leaves PosNext past
      // leading blanks, so IsMore is false for blank input.
      if (PosEnd > MaxLengthCmdLine)
        throw new UserException("Too long command line.");
      while (PosNext < PosEnd && Chr.IsWhiteOrCtrl(_CmdLine[PosNext]))
        ++PosNext;
      StringBuild = new StringBuilder(128);
    } // Teltavan::CmdLineArgs::CmdLineArgs

    public string GetToEnd(string Separation)
    {
      if (PosNext >= PosEnd)
        return string.Empty;
      int start = PosNext;
      PosNext = PosEnd;
      var Rest = _CmdLine.Substring(start);
      // The separator is prepended only when text remains; an exhausted reader yields an empty
      // string without it.
      if (string.IsNullOrEmpty(Separation))
        return Rest;
      return Separation + Rest;
    } // Teltavan::CmdLineArgs::GetToEnd

    /// <summary>
    /// Returns null once the input is used up, but a token made only of quotes, such as "", returns
    /// an empty string. Example: a"b c"d e yields ab cd, then e. An unclosed quote throws after the
    /// input has been consumed.
    /// </summary>
    public string GetNext()
    {
      if (PosNext >= PosEnd)
        return null;
      bool quoted = false;
      StringBuild.Length = 0;
      do
      {
        char c = _CmdLine[PosNext++];
        if (c == '"')
          quoted = !quoted;
        else if (!Chr.IsWhiteOrCtrl(c))
          StringBuild.Append(c);
        else
        {
          if (!quoted)
            break;
          StringBuild.Append(' ');
        }
      } while (PosNext < PosEnd);
      if (quoted)
        throw new UserException("Missing ending quotation mark on the command line.");
      while (PosNext < PosEnd && Chr.IsWhiteOrCtrl(_CmdLine[PosNext]))
        ++PosNext;
      return StringBuild.ToString();
    } // Teltavan::CmdLineArgs::GetNext

    public bool IsMore()
    {
      return PosNext < PosEnd;
    } // Teltavan::CmdLineArgs::IsMore
  } // class Teltavan.CmdLineArgs
} // namespace Teltavan
