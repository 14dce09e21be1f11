/*
 * Reads the port number out of a name such as COM7 or com12:, ignoring case, and returns 0 for
 * null, malformed or unparsable input.
 */
using System;
using System.Globalization;
using System.IO.Ports;

namespace Teltavan.File
{ //==========================================================`Teltavan.Serial.Parse`=====
public static partial class Parse
{
public static int SerialPortName(string PortName)
{
if (PortName == null) return 0;
string s = PortName.ToUpperInvariant();
int l = s.Length;
if (l < 4) return 0;	//Minimum COM1
// For com12:, l goes from 6 to 5 and the digits 12 give port 12.
if (s[l - 1] == ':') l--;	//Colon is optional.
// After dropping the colon, at most 12 characters leave nine digits, so the TryParse below cannot
// overflow int; COM0 yields 0, the same as a failure.
if (l < 4 || l > 12) return 0;	//Too many characters.
if (s[0] != 'C' || s[1] != 'O' || s[2] != 'M') return 0;
for (var n = 3; n < l; n++)
{	var c = s[n];
	if (c < '0' || c > '9') return 0;
}
var Port = 0;
if (!int.TryParse(s.Substring(3, l - 3), NumberStyles.None,
  CultureInfo.InvariantCulture, out Port))
	return 0;
return Port;
}//--SerialPortName
} //-------------------------------------------------------------------------Parse
} //=======================================================`Teltavan.Serial.Parse`=====
