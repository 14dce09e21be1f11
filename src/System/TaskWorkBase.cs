using System;
using System.Threading;
using System.Diagnostics;
using System.Globalization;
using System.ComponentModel.Design;

namespace Teltavan
{
    public abstract class TaskWorkBase
    {
        // for containment to allow multithread access to this class
        public readonly object StatusLock = new object();

        // object variables that control the process of generating the data file
        public CultureUse CurrentCulture;
        public CultureInfo CurrentUICulture;
        public Exception WorkerError;
        public bool WorkerCancelled;
        public bool CancellationPending;
        public bool IgnoreCancellation;
        public bool IsRunning;
        public ManualResetEvent CancellationSignal;
        public WaitableTimer WaitTimerBase;
        public IReportState ReportStateInterface;

        // milliseconds less than which we do not create a WaitableTimer
        public const int WaitTimerMinMilliseconds = 2500;

        public abstract void TaskWorkInitialize();

        // the worker function that does all the work in the thread
        public abstract void TaskWorkThreadStart();

        // remember the user interface culture of the creating thread
        public TaskWorkBase()
        {
          CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
        }
        
        // called by the client to force cancellation
        public void CancelAsync()
        {
          lock (StatusLock)
          {
            CancellationPending = true;
            if (CancellationSignal != null) CancellationSignal.Set();
          }
        }

        // method returns true if the client has asked to cancel
        public bool IsCancelAsync()
        {
          lock (StatusLock)
          {
              return CancellationPending;
          }
        }

        public bool IsBusy
        {
            get
            {
              lock (StatusLock)
              {
                return IsRunning;
              }
            }
        }

        // cancel the thread if its running
        public bool IsRunningCancelAsync()
        {
          lock (StatusLock)
          {
            if (IsRunning == true)
            {
              CancellationPending = true;
              if (CancellationSignal != null) CancellationSignal.Set();
              return true;
            }

            return false;
          }
        }

        // method returns true if the client has asked to cancel
        public bool IsNotIgnoredCancel()
        {
          lock (StatusLock)
          {
            return (!IgnoreCancellation && CancellationPending);
          }
        }

        // method causes an exception if the client has asked to cancel
        public void ThrowIfCancel()
        {
          if (IsNotIgnoredCancel()) throw new TerminateException();
        }

        // report the current state to a potential interface implementation
        public void ReportState(int StateInt, object StateObj)
        {
          if (ReportStateInterface != null)
          {
            ReportStateInterface.ReportState(StateInt, StateObj);
          }
        }

        // take milliseconds to stopwatch count
        public long StopwatchTicks(int Milliseconds)
        {
          return Milliseconds * Stopwatch.Frequency / 1000L;
        }
        
        // take seconds to stopwatch count
        public long StopwatchTicks(double Seconds)
        {
          return (long)(Seconds * Stopwatch.Frequency);
        }

        // wait for the specified number of milliseconds
        public bool WaitIsCancel(int Milliseconds)
        {
          if (Milliseconds < WaitTimerMinMilliseconds)
          {
            long Stop = StopwatchTicks(Milliseconds),
                 Start = Stopwatch.GetTimestamp();
            do
            {
              YieldAll();
              if (IsNotIgnoredCancel() == true) return true;
            }
            while (Stopwatch.GetTimestamp() - Start < Stop);
            return false;
          }

          WaitTimerBase.SetRelative(Milliseconds, 0, false);

          if (IgnoreCancellation == true) WaitTimerBase.WaitOne();
          else if (WaitHandle.WaitAny(new WaitHandle[] {
              WaitTimerBase, CancellationSignal }) != 0)
          {
            WaitTimerBase.Cancel();
            WaitTimerBase.WaitOne(0);
          }

          return IsNotIgnoredCancel();
        }
        
        // wait seconds
        public bool WaitIsCancel(double Seconds)
        {
          return WaitIsCancel((int)(Seconds * 1000));
        }

        // wait for the specified number of milliseconds
        public void WaitThrowCancel(int Milliseconds)
        {
          if (WaitIsCancel(Milliseconds) == true) throw new TerminateException();
        }
        
        // wait for the specified number of seconds
        public void WaitThrowCancel(double Seconds)
        {
          if (WaitIsCancel((int)(Seconds * 1000)) == true) throw new TerminateException();
        }

        // wait for the specified number of milliseconds
        public void WaitIgnoreCancel(int Milliseconds)
        {
          if (Milliseconds <= 0)
          {
            YieldAll();
            return ;
          }

          if (Milliseconds < WaitTimerMinMilliseconds)
          {
            Thread.Sleep(Milliseconds);
            return ;
          }

          WaitTimerBase.SetRelative(Milliseconds, 0, false);
          WaitTimerBase.WaitOne();
        }
        
        // wait seconds
        public void WaitIgnoreCancel(double Seconds)
        {
          WaitIgnoreCancel((int)(Seconds * 1000));
        }

        public void YieldAll()
        {
            Thread.Sleep(1);  // 0 goes right back, 1 gives others 20Ms
        }

        // wait a short while, giving up after six seconds
        public bool OpenBusyTaskDefault(ref File.Ext.OpenBusyClass OpenBusy)
        {
          // see how long we have been waiting
          long Tick = DateTime.UtcNow.Ticks;
          if (OpenBusy == null)
          {
            OpenBusy = new File.Ext.OpenBusyClass();
            OpenBusy.TickStart = Tick;
          }
          else if (Tick - OpenBusy.TickStart > 60000000L)   // 6 seconds
          {
            return false;  // error, out of time
          }

          WaitThrowCancel(50);
          // not error
          return true;
        }
        
        // wait a short while, giving up after eighteen seconds
        public bool OpenBusyTaskLongWait(ref File.Ext.OpenBusyClass OpenBusy)
        {
          // see how long we have been waiting
          long Tick = DateTime.UtcNow.Ticks;
          if (OpenBusy == null)
          {
            OpenBusy = new File.Ext.OpenBusyClass();
            OpenBusy.TickStart = Tick;
          }
          else if (Tick - OpenBusy.TickStart > 180000000L)   // 18 seconds
          {
            return false;  // error, out of time
          }

          WaitThrowCancel(50);
          // not error
          return true;
        }
        
        public interface IReportState { void ReportState(int StateInt, object StateObj); }

        public void TaskWorkBaseThreadStart() { TaskWorkBaseThreadStart(null); }

        public void TaskWorkBaseThreadStart(IReportState CallingReportStateInterface)
        {
          try
          {
            lock (this.StatusLock)
            {
              // create these in the thread context
              this.CancellationSignal = new ManualResetEvent(false);
              this.WaitTimerBase = new WaitableTimer();

              this.ReportStateInterface = CallingReportStateInterface;

              // set the culture of an originating thread as the culture for the thread
              if (this.CurrentCulture != null) Thread.CurrentThread.CurrentCulture = this.CurrentCulture.CultInfo;
              else this.CurrentCulture = new CultureUse(Thread.CurrentThread.CurrentCulture);

              // set the user interface culture of the caller as the thread
              Thread.CurrentThread.CurrentUICulture = this.CurrentUICulture;
            }

            // just call the worker thread function that does all the work
            TaskWorkThreadStart();
          }
          catch (TerminateException)
          {
            // return cancelled instead of a proper return
            WorkerCancelled = true;
          }
          catch (Exception e)
          {
            WorkerError = e;
          }
          finally
          {
            lock (this.StatusLock)
            {
              this.ReportStateInterface = null;
              this.IsRunning = false;

              if (CancellationSignal != null)
              {
                try { CancellationSignal.Close(); }
                catch { }
                CancellationSignal = null;
              }

              if (WaitTimerBase != null)
              {
                try { WaitTimerBase.Close(); }
                catch { }
                WaitTimerBase = null;
              }
            }
          }
        }
    }
}
