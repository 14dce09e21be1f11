/*
 * Wraps a kernel waitable timer in a WaitHandle so code can block on it with WaitOne. The
 * constructor creates an unnamed auto-reset timer and stores its handle in SafeWaitHandle, which
 * SetAbsolute, SetRelative and Cancel then pass to the calls in the nested API class. Both set
 * methods convert their argument into the signed 100-nanosecond due time that SetWaitableTimer
 * expects and share error handling through SetWin32.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using Teltavan.File;
using Teltavan.Time;

namespace Teltavan
{ //========================================================`Teltavan.WaitableTimer`=====
/// <summary>Implements a Windows waitable timer.</summary>
/// <remarks>Derived from WaitHandle so that WaitHandle WaitOne instance methods can
///   be used to wait on the timer.</remarks>
public class WaitableTimer : WaitHandle
{ //++++++++++~~~~~~~~~~Constructor++++++++++~~~~~~~~~~Constructor++++++++++~~~~~~~~~~
/// <summary>
/// Passing false for bManualReset makes the timer reset itself when a wait on it succeeds, so each
/// expiry releases one waiter.
/// </summary>
public WaitableTimer()
{
//   UnderlyingHandle and SafeWaitHandle just get and set member m_SafeHandle.
// Create timer.
SafeWaitHandle = API.CreateWaitableTimerW(IntPtr.Zero, false, null);
if (SafeWaitHandle.Equals(IntPtr.Zero))
	Teltavan.File.API.ThrowLastWin32Error("Unable to create a waitable timer.");
}

/// <summary>
/// Period is in milliseconds, zero giving a one-shot timer; Resume asks the system to wake from
/// suspend when the timer fires.
/// </summary>
private bool SetWin32(long DueTime, int Period, bool Resume)
{
// Set the waitable timer.
if (API.SetWaitableTimer(SafeWaitHandle, ref DueTime, Period, IntPtr.Zero,
  IntPtr.Zero, Resume) == true)
	return true;

// Throw error, or return false if only resume is not supported.
var Err = Marshal.GetLastWin32Error();
// A failure is tolerated only when Resume was requested and the error is ERROR_NOT_SUPPORTED, in
// which case the caller gets false instead of an exception; any other failure throws.
if (Resume == false || Err != API.ERROR_NOT_SUPPORTED)
	Teltavan.File.API.ThrowWin32Error(Err, "Unable to set a waitable timer.");
return false;
}

public bool SetAbsolute(long TickUtc, int Period, bool Resume)
{
Always.Assert(TickUtc > CS.Win32FileTimeOffset);
// TickUtc is in DateTime ticks; subtracting Win32FileTimeOffset rebases it to the Win32 file-time
// epoch, giving the positive, absolute due time SetWaitableTimer wants. An input one second past
// the offset becomes 10,000,000.
return SetWin32(TickUtc - CS.Win32FileTimeOffset, Period, Resume);
}

public bool SetRelative(int Milliseconds, int Period, bool Resume)
{
// The positive check keeps the due time negative, which SetWaitableTimer reads as relative; 250 ms
// becomes -2,500,000. The product is taken in long, so even int.MaxValue milliseconds cannot
// overflow.
Always.Assert(Milliseconds > 0);
return SetWin32(-(        CS.TicksPerMillisecond * Milliseconds),
  Period, Resume);
}

public void Cancel()
{
if (API.CancelWaitableTimer(SafeWaitHandle) == false)
	Teltavan.File.API.ThrowLastWin32Error("Unable to cancel a waitable timer.");
}

[System.Security.SuppressUnmanagedCodeSecurity] //###########################
private static class API
{
private const string kernel32dll = "kernel32.dll";

	public const int ERROR_NOT_SUPPORTED = 50;

	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  SafeWaitHandle CreateWaitableTimerW(IntPtr lpTimerAttributes,
	  bool bManualReset, string lpTimerName);
	/// <summary>
	/// SetLastError=true is what lets SetWin32 read the failure code through
	/// Marshal.GetLastWin32Error.
	/// </summary>
	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  bool SetWaitableTimer(SafeWaitHandle hTimer, [In] ref long pDueTime,
	  int lPeriod, IntPtr pfnCompletionRoutine, IntPtr lpArgToCompletionRoutine,
	  bool fResume);
	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  bool CancelWaitableTimer(SafeWaitHandle hTimer);
}
} //***//***//***//***//***//***//***//***//***//***//***//***//***//***//***//***//
} //=====================================================================`Teltavan`=====
