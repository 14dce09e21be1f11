using System;
using System.Collections.Generic;
using System.Text;

namespace Teltavan
{
    public static unsafe class Str
    {
        // string operations
        // =================

        // trim white space or control characters from the start
        public static string WCTrimStart(string s) { return Str.WCTrim(s, true, false); }
        
        // trim white space or control characters from the end
        public static string WCTrimEnd(string s) { return Str.WCTrim(s, false, true); }
        
        // trim white space or control characters from both start and end
        public static string WCTrim(this string s) { return Str.WCTrim(s, true, true); }

        public static string WCTrim(string s, bool TrimStart, bool TrimEnd)
        {
          int len = (s == null) ? -1 : s.Length;
          if (len <= 0) return s;  // null empty
          int start = 0;
          int end = len - 1;
          if (TrimStart == true)
          {
            // count the number of leading white space or control characters
            while (Teltavan.Chr.IsWhiteOrCtrl(s[start]) == true)
            {
              // if all characters are white space or control characters
              if (++start >= len) return string.Empty;
            }
          }
          if (TrimEnd == true)
          {
            // count the number of trailing white space or control characters
            while (Teltavan.Chr.IsWhiteOrCtrl(s[end]) == true)
            {
              // no need to check end overflow because start is always less
              if (--end < 0) return string.Empty;
            }
          }
          end++;
          return (start == 0 && end == len) ? s : s.Substring(start, end - start);
        }

        // search and test functions
        // =========================

        // return the array index to the first character that action
        // returns true on, or -1 if not found
        public static int FirstPosCharType(string s, Chr.IsCharTypeDelegate IsCharTypeMethod)
        {
            if (s == null) return -1;
            int len = s.Length;
            if (len == 0) return -1;
            int index = 0;
            for (; index < len; index++)
              if (IsCharTypeMethod(s[index])) break;
            return index;
        }

        // return the array index to the first character that action
        // returns false on, or -1 if nothing was found or was empty
        public static int FirstPosNotCharType(string s, Chr.IsCharTypeDelegate IsCharTypeMethod)
        {
            if (s == null) return -1;
            int len = s.Length;
            if (len == 0) return -1;
            int index = 0;
            for (; index < len; index++)
              if (IsCharTypeMethod(s[index]) == false) break;
            return index;
        }

        // return true if the string contains at least one character that
        // action returns true on, error returns false
        public static bool StringHasCharType(string s, Chr.IsCharTypeDelegate IsCharTypeMethod)
        {
            int len = (s == null) ? -1 : s.Length;
            for (int i = 0; i < len; i++)
              if (IsCharTypeMethod(s[i])) return true;
            return false;
        }

        // return true if the string contains at least one character that
        // action returns false on, error returns false
        public static bool StringHasNotCharType(string s, Chr.IsCharTypeDelegate IsCharTypeMethod)
        {
            int len = (s == null) ? -1 : s.Length;
            for (int i = 0; i < len; i++)
              if (IsCharTypeMethod(s[i]) == false) return true;
            return false;
        }

        // copy and edit functions
        // =======================

        // returns s after every character for which action returns
        // true has been replaced with character replace

        public static string StringReplaceCharType(
            string s, Chr.IsCharTypeDelegate IsCharTypeMethod, char replace)
        {
          int len = (s == null) ? -1 : s.Length;
          if (len <= 0) return string.Empty;  // null empty

          for (int index = 0; index < len; index++)
          {
            if (IsCharTypeMethod(s[index]) == true)
            {
              return StringCharTypeSub(
                  s, IsCharTypeMethod, replace, true, len, index);
            }
          }

          // character not found, return the string itself unchanged
          return s;
        }

        // returns s after every character for which action returns
        // true has been removed

        public static string StringRemoveCharType(
            string s, Chr.IsCharTypeDelegate IsCharTypeMethod)
        {
          int len = (s == null) ? -1 : s.Length;
          if (len <= 0) return string.Empty;  // null empty

          for (int index = 0; index < len; index++)
          {
            if (IsCharTypeMethod(s[index]) == true)
            {
              return StringCharTypeSub(
                  s, IsCharTypeMethod, '\0', false, len, index);
            }
          }

          // character not found, return the string itself unchanged
          return s;
        }

        // returns s after every character for which action returns
        // true has been replaced or removed
        private static string StringCharTypeSub(
            string s, Chr.IsCharTypeDelegate IsCharTypeMethod,
            char replace, bool DoReplace,
            int len, int index)
        {
              fixed (char* pStringStart = s)
              {
                char* pStrCur = pStringStart, pStrEnd = pStringStart + len;

                // create a static array to build the trimmed string in
                char* FixStrBuild = stackalloc char[len];
                char* pBuild = FixStrBuild;

                // copy the good start to position to the sub string
                while (index-- > 0) *pBuild++ = *pStrCur++;

                // now rewind one char and do the rest of the trim

                if (DoReplace == true) *pBuild++ = replace;
                pStrCur++;

                while (pStrCur < pStrEnd)
                {
                  char c = *pStrCur++;
                  if (IsCharTypeMethod(c) == true)
                  {
                    if (DoReplace == true) *pBuild++ = replace;
                  }
                  else *pBuild++ = c;
                }

                // build the trimmmed string
                return new string(FixStrBuild, 0, (int)(pBuild - FixStrBuild));
              }
        }

        // returns s after every group of characters for which IsCharTypeMethod returns
        // true has been replaced with a single character

        public static string StringReplGroupCharType(
            string s, Chr.IsCharTypeDelegate IsCharTypeMethod, char replace)
        {
          int len = (s == null) ? -1 : s.Length;
          if (len <= 0) return string.Empty;  // null empty

          for (int index = 0; index < len; index++)
          {
            if (IsCharTypeMethod(s[index]) == true)
            {
              fixed (char* pStringStart = s)
              {
                char* pStrCur = pStringStart, pStrEnd = pStringStart + len;

                // create a static array to build the trimmed string in
                char* FixStrBuild = stackalloc char[len];
                char* pBuild = FixStrBuild;

                // copy the good start to position to the sub string
                while (index-- > 0) *pBuild++ = *pStrCur++;

                // now rewind one char and do the rest of the trim

                for (; pStrCur < pStrEnd; pStrCur++)
                {
                  char c = *pStrCur;
                  if (IsCharTypeMethod(c) == true)
                  {
                    *pBuild++ = replace;

                    do
                    {
                      // check for end of the string
                      if (++pStrCur >= pStrEnd)
                        return new string(FixStrBuild, 0, (int)(pBuild - FixStrBuild));
                      c = *pStrCur;
                    }
                    while (IsCharTypeMethod(c) == true);
                  }
                  *pBuild++ = c;
                }

                // build the trimmmed string
                return new string(FixStrBuild, 0, (int)(pBuild - FixStrBuild));
              }
            }
          }
          // character not found, return the string itself unchanged
          return s;
        }

        // Html and XML helper functions
        // ===========================

        // returns s after every character for which the < or >
        // or & characters have been replaced by the escaped
        // versions of them

        public static string StringHtmlEncode(string s)
        {
            int len = (s == null) ? -1 : s.Length;
            if (len <= 0) return string.Empty;  // null empty

            for (int index = 0; index < len; index++)
            {
              char c = s[index];

              if (c == '<' || c == '>' || c == '\"' || c == '&')
              {
                System.Text.StringBuilder NewString =
                  new System.Text.StringBuilder(((len + 1024) >> 9) << 9);

                // append the previously examined characters
                // before appending the escape sequence
                if (index > 0) NewString.Append(s.Substring(0, index));

                // now we already know this one is a bad one, so start at the top of the buffer
                while (index < len)
                {
                  c = s[index++];
                  switch (c)
                  {
                    case '<':
                      NewString.Append("&lt;");
                      break;
                    case '>':
                      NewString.Append("&gt;");
                      break;
                    case '\"':
                      NewString.Append("&quot;");
                      break;
                    case '&':
                      NewString.Append("&amp;");
                      break;
                    default:
                      NewString.Append(c);
                      break;
                  }
                }

                return NewString.ToString();
              }
            }
            return s;
        }

        // returns s after every character for which the < or >  " or & or
        // line feed (0xA) or carriage return (0xD) characters have been replaced by
        // escaped versions of them.  For Html the line feed and
        // carriage return characters are replaced with the <br /> tag

        public static string StringHtmlEncodeBr(string s)
        {
            int len = (s == null) ? -1 : s.Length;
            if (len <= 0) return string.Empty;  // null empty

            for (int index = 0; index < len; index++)
            {
              char c = s[index];

              if (c == '<' || c == '>' ||  c == '\"' || c == '&' ||
                  c == '\r' ||  c == '\n')
              {
                System.Text.StringBuilder NewString =
                  new System.Text.StringBuilder(((len + 1024) >> 9) << 9);

                // append the previously examined characters
                // before appending the escape sequence
                if (index > 0) NewString.Append(s.Substring(0, index));

                // now we already know this one is a bad one, so start at the top of the buffer
                while (index < len)
                {
                  c = s[index++];
                  switch (c)
                  {
                    case '<':
                      NewString.Append("&lt;");
                      break;
                    case '>':
                      NewString.Append("&gt;");
                      break;
                    case '\"':
                      NewString.Append("&quot;");
                      break;
                    case '&':
                      NewString.Append("&amp;");
                      break;
                    case '\n':
                      NewString.Append("<br />\r\n");
                      break;
                    case '\r':
                      break;
                    default:
                      NewString.Append(c);
                      break;
                  }
                }

                return NewString.ToString();
              }
            }
            return s;
        }

        // returns s after every character for which the < or > or & characters
        // have been replaced by the escaped versions of them, and string is null or empty
        // it returns &nbsp; instead of a null or empty string

        public static string StringHtmlEncodeNbsp(string s)
        {
            if (s == null || s.Length <= 0) return "&nbsp;";
            return StringHtmlEncode(s);
        }

        // returns s after every character for which the < or > " or & or
        // line feed (0xA) or carriage return (0xD) characters have been replaced by
        // escaped versions of them.  For Html the line feed and
        // carriage return characters are replaced with the <br /> tag
        // and string is null or empty it returns &nbsp; instead of a null or empty string

        public static string StringHtmlEncodeNbspBr(string s)
        {
            if (s == null || s.Length <= 0) return "&nbsp;";
            return StringHtmlEncodeBr(s);
        }

        // returns s after every character for which the IsEscapeCaret
        // method returns true has been replaced by a caret escaped
        // version of it
        public static string StringEscapeCaret(string str)
        {
          return StringEscape(str, Chr.IsEscapeCaretExS, '^', true);
        }

        // returns s after every character for which the IsEscapeNumberSign
        // method returns true has been replaced by a number sign escaped
        // version of it
        public static string StringEscapeNumberSignStd(string str)
        {
          return StringEscape(str, Chr.IsEscapeNumberSignExS, '#', false);
        }

        // returns s after every character for which the IsEscapeNumberSign
        // method returns true has been replaced by a number sign escaped
        // version of it
        public static string StringEscapeNumberSignName(string str)
        {
          return StringEscape(str, Chr.IsEscapeNumberSignName, '#', false);
        }

        // returns s after every character for which the IsEscapeNumberSign
        // method returns true has been replaced by a number sign escaped
        // version of it
        public static string StringEscape(string str,
            Chr.IsCharTypeDelegate IsCharTypeMethod, char escape, bool special)
        {
            int len = (str == null) ? -1 : str.Length;
            if (len <= 0) return string.Empty;  // null empty

            // first count the number of characters that must be escaped
            int left = 0;
            for (int i = 0; i < len; i++)
            {
              if (IsCharTypeMethod(str[i]) == true) ++left;
            }

            // must escape the characters
            if (left > 0)
            {
              fixed (char* pStringStart = str)
              {
                char* pStrCur = pStringStart, pStrEnd = pStringStart + len;

                // create a static array to build the escaped string in
                // and determine the escaped string
                char* FixStrBuild = stackalloc char[len + left * 4];
                char* pBuild = FixStrBuild;

                while (pStrCur < pStrEnd)
                {
                  char ch = *pStrCur++;

                  // is this character to be escaped? if so,
                  // we know how just convert it to the
                  // escaped form
                  if (IsCharTypeMethod(ch) == true)
                  {
                    *pBuild++ = escape;

                    if (ch == escape)
                    {
                      *pBuild++ = escape;
                      continue;
                    }
                    
                    if (special == true)
                    {
                      if (ch == '\t') { *pBuild++ = 't'; continue; }
                      if (ch == ' ') { *pBuild++ = 's'; continue; }
                      if (ch == '\u00A0') { *pBuild++ = 'h'; continue; }
                      if (ch == '\n') { *pBuild++ = 'n'; continue; }
                      if (ch == '\r') { pBuild--; continue; }
                    }

                    int hex = ((ch >> 12) & 0xf) + '0';
                    if (hex >= '0' + 10) hex += 'A' - 10 - '0';
                    *pBuild++ = (char)(hex);
                    
                    hex = ((ch >> 8) & 0xf) + '0';
                    if (hex >= '0' + 10) hex += 'A' - 10 - '0';
                    *pBuild++ = (char)(hex);

                    hex = ((ch >> 4) & 0xf) + '0';
                    if (hex >= '0' + 10) hex += 'A' - 10 - '0';
                    *pBuild++ = (char)(hex);

                    hex = (ch & 0xf) + '0';
                    if (hex >= '0' + 10) hex += 'A' - 10 - '0';
                    *pBuild++ = (char)(hex);
                  }
                  else *pBuild++ = ch;
                }

                // build the escaped string
                return new string(FixStrBuild, 0, (int)(pBuild - FixStrBuild));
              }
            }

            // character not found, return the string itself unchanged
            return str;
        }


        public static string StringUnescapeCaret(string str)
        {
          return StringUnescape(str, '^', true); 
        }

        // reverse the number sign escape conversion by replacing all number sign
        // escape sequences with the original character
        public static string StringUnescapeNumberSign(string str)
        {
          return StringUnescape(str, '#', false); 
        }

        // reverse the escape conversion by replacing all escape
        // sequences with the original character
        public static string StringUnescape(string str, char escape, bool special)
        {
            int len = (str == null) ? -1 : str.Length;
            if (len <= 0) return string.Empty;  // null empty

            for (int index = 0; index < len; index++)
            {
              if (str[index] == escape)
              {
                fixed (char* pStringStart = str)
                {
                  char* pStrCur = pStringStart, pStrEnd = pStringStart + len;

                  // create a static array to build the unescaped string in
                  // and determine the unescaped string
                  char* FixStrBuild = stackalloc char[len];
                  char* pBuild = FixStrBuild;

                  // copy the good start to position to the sub string
                  while (index-- > 0) *pBuild++ = *pStrCur++;

                  // now we already know this one is a bad one, so start at the top of the buffer
                  while (pStrCur < pStrEnd)
                  {
                    char ch = *pStrCur++;
                    if (ch == escape && pStrCur < pStrEnd)
                    {
                      char* pTemp = pStrCur;
                      ch = *pStrCur++;
                      if (ch == escape) { *pBuild++ = escape; continue; }

                      if (special == true)
                      {
                        if (ch == 't' || ch == 'T') { *pBuild++ = '\t'; continue; }
                        if (ch == 'n' || ch == 'N') { *pBuild++ = '\r'; *pBuild++ = '\n'; continue; }
                        if (ch == 's' || ch == 'S') { *pBuild++ = ' '; continue; }
                        if (ch == 'h' || ch == 'H') { *pBuild++ = '\u00A0'; continue; }
                      }

                      // check if this is an escape sequence formed from four
                      // hexadecimal digits, otherwise keep the escape character as is
                      if (pStrCur + 2 >= pStrEnd) { *pBuild++ = escape; pStrCur = pTemp; continue; }
                      
                      int hex = ch;
                      if (hex >= '0' && hex < '0' + 10)
                        hex -= '0';
                      else if (hex >= 'A' && hex < 'A' + 6)
                        hex -= 'A' - 10;
                      else if (hex >= 'a' && hex < 'a' + 6)
                        hex -= 'a' - 10;
                      else { *pBuild++ = escape; pStrCur = pTemp; continue; }
                      
                      ch = *pStrCur++;
                      int hex2 = ch;
                      if (hex2 >= '0' && hex2 < '0' + 10)
                        hex2 -= '0';
                      else if (hex2 >= 'A' && hex2 < 'A' + 6)
                        hex2 -= 'A' - 10;
                      else if (hex2 >= 'a' && hex2 < 'a' + 6)
                        hex2 -= 'a' - 10;
                      else { *pBuild++ = escape; pStrCur = pTemp; continue; }

                      hex = (hex << 4) | hex2;
                      
                      ch = *pStrCur++;
                      hex2 = ch;
                      if (hex2 >= '0' && hex2 < '0' + 10)
                        hex2 -= '0';
                      else if (hex2 >= 'A' && hex2 < 'A' + 6)
                        hex2 -= 'A' - 10;
                      else if (hex2 >= 'a' && hex2 < 'a' + 6)
                        hex2 -= 'a' - 10;
                      else { *pBuild++ = escape; pStrCur = pTemp; continue; }

                      hex = (hex << 4) | hex2;
                      
                      ch = *pStrCur++;
                      hex2 = ch;
                      if (hex2 >= '0' && hex2 < '0' + 10)
                        hex2 -= '0';
                      else if (hex2 >= 'A' && hex2 < 'A' + 6)
                        hex2 -= 'A' - 10;
                      else if (hex2 >= 'a' && hex2 < 'a' + 6)
                        hex2 -= 'a' - 10;
                      else { *pBuild++ = escape; pStrCur = pTemp; continue; }

                      hex = (hex << 4) | hex2;
                      
                      ch = (char)(hex);
                      if (special == true)
                      {
                        if (ch == '\n') { *pBuild++ = '\r'; *pBuild++ = '\n'; continue; }
                        if (ch == '\r') { continue; }                            
                      }

                      *pBuild++ = ch;
                      continue;
                    }
                    *pBuild++ = ch;
                  }

                  // build the unescaped string
                  return new string(FixStrBuild, 0, (int)(pBuild - FixStrBuild));
                }
              }
            }

            // character not found, return the string itself unchanged
            return str;
        }

        // file name and path string functions
        // ===================================

        // returns true if the string is valid under action and the number
        // of characters is at least LenMin and at most LenMax
        public static bool IsValidString(
            string s, Chr.IsCharTypeDelegate IsIllegalCharMethod, int LenMin, int LenMax)
        {
            if (LenMin < 0 || LenMax < LenMin) return false;
            int len = (s == null) ? -1 : s.Length;
            if (len < LenMin || len > LenMax) return false;
            for (int i = 0; i < len; i++)
              if (IsIllegalCharMethod(s[i])) return false;
            return true;
        }
        
        // returns true if the string is valid as a single filename
        // under both NTFS and VFAT filesystems and the number of
        // characters is at least LenMin and at most LenMax
        public static bool IsValidFileName(string s, int LenMin, int LenMax)
        {
            if (IsValidString(s, Chr.IsIllegalFileName, LenMin, LenMax) == false)
              return false;
            string name = (Str.GetFilePart(s)).ToUpperInvariant();
            foreach (string i in File.Parse.IllegalFileNames)
              if (name == i) return false;
            return true;
        }

        // returns true if the string is valid as a single filename
        // under both NTFS and VFAT filesystems and the number of
        // characters is at least LenMin and at most LenMax,
        // this version does not allow commas in the name either
        public static bool IsValidFileNameWithoutCommas(string s, int LenMin, int LenMax)
        {
            if (IsValidString(s, Chr.IsIllegalFileNameOrComma, LenMin, LenMax) == false)
              return false;
            string name = (Str.GetFilePart(s)).ToUpperInvariant();
            foreach (string i in File.Parse.IllegalFileNames)
              if (name == i) return false;
            return true;
        }

        // replaces any invalid character in s under the Chr.IsIllegalFileName
        // action with the replace character replace, it also prefixes any
        // resulting filename parts that are invalid under VFAT filesystems
        public static string MakeValidFileName(string s, char replace)
        {
            StringBuilder Build = null;
            int len = (s == null) ? -1 : s.Length;
            if (len <= 0) return replace.ToString();
            
            // truncate the string to ensure it is no longer than
            // 255 characters, as any longer filename is not valid
            // under the NTFS or VFAT filesystems
            if (len > 255)
            {
              s = s.Remove(255);
              len = 255;
            }
            
            int LastNameLen = len;
            for (int i = 0; i < len; i++)
            {
              char ch = s[i];
              // either deal with a '.' character, or a character
              // just being illegal
              if (ch == '.')
              {
                // if the . is the first or last character of the string
                // than we must replace it 
                if (i == 0 || i == len - 1) ch = '*';
                else LastNameLen = i;
              }
              
              if (Chr.IsIllegalFileName(ch))
              {
                // this is the first illegal character found so
                // create the string builder which will hold the
                // rebuilt string without the illegal characters
                if (Build == null)
                {
                    Build = new StringBuilder(len);

                    // add all the good characters to this
                    // build string first
                    if (i > 0) Build.Append(s.Substring(0, i));
                }

                // and replace this illegal character with
                // the replace character
                Build.Append(replace);
              }
              else
              {
                // only continue to append characters now that at least
                // one illegal character has been found and we have
                // created the string builder
                if (Build != null)
                {
                    Build.Append(ch);
                }
              }
            }

            if (Build != null)
            {
                s = Build.ToString();
            }

            // now check that none of the parts of the filename are
            // invalid under the VFAT filesystem, including the filename
            // with the extension as some people seem to use a *.LPT22 filename
            string s0 = ((LastNameLen < s.Length) ? s.Remove(LastNameLen) : s).ToUpperInvariant();
            foreach (string i in File.Parse.IllegalFileNames)
              if (s0 == i)
              {
                // we've found the part that is invalid, so
                // return it with the prefix character
                return (replace.ToString() + s);
              }

            // no need to create another string, simply return the
            // one that we have that is valid
            return s;
        }

        public static string GetFileName(string PathName)
        {
            string FileName = PathName;
            char ch;
            int len0 = PathName.Length, len = len0;
            while (len > 0)
            {
                ch = PathName[--len];
                if (ch == '\\' || ch == '/' || ch == ':')
                {
                    if (++len >= len0)
                    {
                        FileName = string.Empty;
                        break;
                    }
                    FileName = PathName.Substring(len, len0 - len);
                    break;
                }
            }
            return FileName;
        }

        public static string GetFileName(string PathName, out string DirName)
        {
            string FileName = PathName;
            char ch;
            int len0 = PathName.Length, len = len0;
            while (len > 0)
            {
                ch = PathName[--len];
                if (ch == '\\' || ch == '/' || ch == ':')
                {
                    if (++len >= len0)
                    {
                        DirName = PathName;
                        FileName = string.Empty;
                    }
                    else
                    {
                        DirName = PathName.Remove(len);
                        FileName = PathName.Substring(len, len0 - len);
                    }
                    return FileName;
                }
            }
            DirName = string.Empty;
            return FileName;
        }

        // returns the portion of the string before the last period
        public static string GetFilePart(string FileName)
        {
            int len = FileName.Length;
            while (len > 0)
            {
                if (FileName[--len] == '.')
                {
                    return FileName.Remove(len);
                }
            }
            return FileName;
        }

        public static void SplitFileName(string FileName, out string FilePart, out string FileExt)
        {
            FilePart = FileName;
            FileExt = string.Empty;
            char ch;
            int len0 = FileName.Length, len = len0;
            while (len > 0)
            {
                ch = FileName[--len];
                if (ch == '.')
                {
                    FilePart = FileName.Remove(len);
                    FileExt = FileName.Substring(len, len0 - len);
                    return ;
                }
                else if (ch == '\\' || ch == '/' || ch == ':') break;
            }
        }

        // removes the last '/' or '\\' character
        public static string RemoveEndDirSepChar(this string PathName)
        {
            char ch;
            int len = PathName.Length;
            if (len < 2) return PathName;
            ch = PathName[len-1];
            if (ch != '\\' && ch != '/') return PathName;
            ch = PathName[len-2];
            if (ch == ':') return PathName;
            return PathName.Substring(0, len-1);
        }

        // split the string into an array of strings, separated where characters
        // satisfy the delegate, each split character becomes a token of its own
        public static string[] Tokenize(string Str, Chr.IsCharTypeDelegate IsCharTypeSplit)
        {
            List<string> Split = new List<string>(32);

            if (Str == null) Str = string.Empty;

            fixed (char* pStart = Str)
            {
                char* pEnd = pStart + Str.Length;
                char* pCur = pStart;

                while (pCur < pEnd)
                {
                    // ignore white space and control characters
                    if (Teltavan.Chr.IsWhiteOrCtrl(*pCur) == false)
                    {
                        if (IsCharTypeSplit(*pCur) == true)
                        {
                            // the split character itself is added as a token
                            Split.Add(new string(pCur, 0, 1));
                        }
                        else
                        {
                            char* pStringStart = pCur;

                            // find the end of the current string
                            do
                            {
                                ++pCur;
                            }
                            while (IsCharTypeSplit(*pCur) == false);

                            Split.Add(new string(pStringStart, 0, (int)(pCur - pStringStart)));
                            continue;
                        }
                    }

                    ++pCur;  // note we get here if its white space or a split character
                }
            }

            return Split.ToArray();
        }

        // split the string into an array of strings, separated where characters
        // satisfy the delegate, and remove token split characters
        public static string[] SplitGroupCharType(string Str, Chr.IsCharTypeDelegate IsCharTypeSplit)
        {
            List<string> Split = new List<string>(32);

            if (Str == null) Str = string.Empty;

            fixed (char* pStart = Str)
            {
                char* pEnd = pStart + Str.Length;
                char* pCur = pStart;

                while (pCur < pEnd)
                {
                    if (IsCharTypeSplit(*pCur) == true)
                    {
                      pCur++;
                    }
                    else
                    {
                      char* pStringStart = pCur;
                      
                      // find the end of the current string
                      for (; ; )
                      {
                        if (IsCharTypeSplit(*pCur) == true) break;
                        ++pCur;
                      }

                      Split.Add(new string(pStringStart, 0, (int)(pCur - pStringStart)));
                    }
                }

                return Split.ToArray();
            }
        }


        // split lines into an array of chars per line information, where
        // any \r \n \r\n or \n\r character string is split across lines
        // and a line wrap occurs at the maximum characters per line
        public static string[] SplitLinesWrap(string Str, int MaxCharsPerLine)
        {
            List<string> Split = new List<string>(32);

            if (Str == null) Str = string.Empty;

            fixed (char* pStart = Str)
            {
                char* pCur = pStart;

                for (; *pCur != '\0'; )
                {
                    if (*pCur == '\r' || *pCur == '\n')  
                    {
                        ++pCur;
                        continue;
                    }

                    char* pLineStart = pCur;
                    int ExtPart = 0;

                    // find the end of the current line
                    do
                    {
                        ++pCur;  ++ExtPart;
                        
                        if (ExtPart >= MaxCharsPerLine)
                        {
                            Split.Add(new string(pLineStart, 0, ExtPart));
                            pLineStart = pCur;
                            ExtPart = 0;
                        }
                    }
                    while (*pCur != '\0' && (*pCur != '\r' && *pCur != '\n'));
                    
                    // did we find any text?
                    if (ExtPart > 0)
                    {
                        Split.Add(new string(pLineStart, 0, ExtPart));
                    }
                    continue;
                }
            }
            
            return Split.ToArray();
        }

        // generic ordinal object
        public class GenericOrdinal<T> : IEquatable<GenericOrdinal<T>>, IComparable<GenericOrdinal<T>>
        {
          public string Key;
          public T Value;

          public GenericOrdinal() { }
          public GenericOrdinal(string Key, T Value) { this.Key = Key; this.Value = Value; }
          public GenericOrdinal(GenericOrdinal<T> Other) { Key = Other.Key; Value = Other.Value; }

          public bool Equals(GenericOrdinal<T> Other)
          {
              if ((object)Other == null) return false;
              return this.Key == Other.Key;
          }

          public override bool Equals(object obj)
          {
              if (obj == null) return false;
              return obj is GenericOrdinal<T> && Equals(obj as GenericOrdinal<T>);
          }

          public override int GetHashCode() { return Key.GetHashCode(); }

          public static bool operator == (GenericOrdinal<T> a, GenericOrdinal<T> b)
          {
              if (object.ReferenceEquals(a, b)) return true;
              if ((object)a == null || (object)b == null) return false;
              return a.Equals(b);
          }

          public static bool operator != (GenericOrdinal<T> a, GenericOrdinal<T> b)
          {
              return !(a == b);
          }

          public int CompareTo(GenericOrdinal<T> Other)
          {
              if (Other == null) return +1;
              return string.CompareOrdinal(Key, Other.Key);
          }

          public bool BinaryInsert(List<GenericOrdinal<T>> GenericOrdinalList, bool AllowDuplicates)
          {
              int index = GenericOrdinalList.BinarySearch(this);
              bool NotFound = (index < 0);
              if (index < 0)
              {
                  // if not found so insert
                  GenericOrdinalList.Insert(~index, this);
                  return NotFound;
              }

              // else if duplicates allowed so insert
              if (AllowDuplicates)
              {
                  GenericOrdinalList.Insert(index, this);
              }
              return NotFound;
          }

          public bool BinaryReplace(List<GenericOrdinal<T>> GenericOrdinalList, bool AllowInsert)
          {
              int index = GenericOrdinalList.BinarySearch(this);
              bool NotFound = (index < 0);
              if (index >= 0)
              {
                  GenericOrdinalList[index] = this;
                  return NotFound;
              }

              if (AllowInsert) GenericOrdinalList.Insert(~index, this);
              return NotFound;
          }

          public static T Get(List<GenericOrdinal<T>> ItemList, string Key)
          {
              GenericOrdinal<T> Item = new GenericOrdinal<T>(Key, default(T));
              int index = ItemList.BinarySearch(Item);
              return (index < 0) ? Item.Value : ItemList[index].Value;
          }

          public static bool Set(List<GenericOrdinal<T>> ItemList, string Key, T Value)
          {
              GenericOrdinal<T> Item = new GenericOrdinal<T>(Key, Value);
              int index = ItemList.BinarySearch(Item);
              bool NotFound = (index < 0);
              if (index >= 0)
              {
                  ItemList[index].Value = Value;
                  return NotFound;
              }

              // if not found so insert
              ItemList.Insert(~index, Item);
              return NotFound;
          }
        }
    }
}
