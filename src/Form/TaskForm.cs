/*
 * Runs a TaskWorkBase job on a background thread and raises its progress and completion as events
 * on the thread that started it. RunWorkerAsync captures an AsyncOperation, initializes the work
 * and starts TaskFormThreadStart. The work calls back through ReportState, which posts
 * StateChanged. When the work returns, WorkCompleted is posted. AsyncOperationObject is the shared
 * state marking a run in progress; it must be null before a start, and it is cleared only when
 * completion is handled.
 */
using System;
using System.Threading;
using System.ComponentModel;

using Teltavan;

namespace Zalvolio
{
  public class TaskForm : Component, TaskWorkBase.IReportState
  {
    //--- Inner Classes ---
    public class StateChangedEventArgs
    {
      public int StateInt;
      public object StateObj;
      public StateChangedEventArgs(int StateInt, object StateObj)
      {
        this.StateInt = StateInt;
        this.StateObj = StateObj;
      }
    } // Zalvolio.TaskForm.StateChangedEventArgs

    //--- Delegate prototypes ---
    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs e);
    public delegate void WorkCompletedEventHandler(object sender, object e);

    //--- Instance Fields ---
    public readonly TaskWorkBase TaskWorkBase; // Read only after construction.
    private readonly ThreadStart ThreadStartDelegate;           // Read only after construction
    private readonly SendOrPostCallback HandleWorkCompletedDelegate; // Read only after construction
    private readonly SendOrPostCallback HandleStateChangedDelegate;  // Read only after construction
    /// <summary>
    /// Non-null exactly from RunWorkerAsync until HandleWorkCompleted runs, which is what IsRunning
    /// reports.
    /// </summary>
    private AsyncOperation AsyncOperationObject;

    //--- Private Fields ---
            private static readonly Object StateChangedKey = new Object();

    //--- Private Fields ---
            private static readonly Object WorkCompletedKey = new Object();

    //--- Constructors ---
    public TaskForm(TaskWorkBase DerivedTaskWorkBase) : base()
    {
      TaskWorkBase = DerivedTaskWorkBase;
      ThreadStartDelegate = new ThreadStart(TaskFormThreadStart);
      HandleStateChangedDelegate = new SendOrPostCallback(HandleStateChanged);
      HandleWorkCompletedDelegate = new SendOrPostCallback(HandleWorkCompleted);
    } // TaskForm::TaskForm

    //--- Event handlers ---
    public event StateChangedEventHandler StateChanged
    {
      add    {  Events.AddHandler(StateChangedKey, value);   }
      remove {  Events.RemoveHandler(StateChangedKey, value);   }
    } // Zalvolio::TaskForm::StateChanged
    public event WorkCompletedEventHandler WorkCompleted
    {
      add    {  Events.AddHandler(WorkCompletedKey, value);   }
      remove {  Events.RemoveHandler(WorkCompletedKey, value);   }
    } // Zalvolio::TaskForm::WorkCompleted

    //--- Instance Methods ---
    public void RunWorkerAsync()
    {
      Always.Assert(AsyncOperationObject == null);
      // CreateOperation captures the caller's SynchronizationContext. Starting from the UI thread
      // makes every posted event arrive on that thread.
      AsyncOperationObject = AsyncOperationManager.CreateOperation(null);
      Always.Assert(AsyncOperationObject != null);
      // Initialization runs on the calling thread, before the worker thread exists.
      TaskWorkBase.TaskWorkInitialize();
      // BeginInvoke runs TaskFormThreadStart on a thread-pool thread; its result is never awaited.
      ThreadStartDelegate.BeginInvoke(null, null);
    } // Zalvolio::TaskForm::RunWorkerAsync

    public bool IsRunning()
    {
      return ((AsyncOperationObject != null));
    } // Zalvolio::TaskForm::IsRunning

    public bool IsRunningCancelAsync()
    {
      if (AsyncOperationObject != null)
      {
        // Only forwards the cancel request; the end of the run still arrives through
        // WorkCompleted.
        TaskWorkBase.CancelAsync();
        return true;
      }
      return false;
    } // Zalvolio::TaskForm::IsRunningCancelAsync

    //--- Asynchronous event handlers ---
    private void HandleStateChanged(object arg) // Canonic
    {
      StateChangedEventHandler Handler = (StateChangedEventHandler)(Events[StateChangedKey]);
      if (Handler != null)
      {
        Handler(this, (StateChangedEventArgs)(arg));
      }
    } // Zalvolio::TaskForm::HandleStateChanged

    private void HandleWorkCompleted(object arg) // Canonic
    {
      // The field is cleared before the handlers run, so a handler sees IsRunning as false and may
      // call RunWorkerAsync again.
      AsyncOperationObject = null;
      WorkCompletedEventHandler Handler = (WorkCompletedEventHandler)(Events[WorkCompletedKey]);
      if (Handler != null)
      {
        Handler(this, arg);
      }
    } // Zalvolio::TaskForm::HandleWorkCompleted

    //--- IReportState members ---
    public void ReportState(int StateInt, object StateObj) // Canonic
    {
      Always.Assert(AsyncOperationObject != null);
      // Called from the worker thread. The post is valid only while a run is in progress, which
      // the assert checks.
      AsyncOperationObject.Post(HandleStateChangedDelegate, new StateChangedEventArgs(StateInt, StateObj));
    } // TaskForm::ReportState

    //--- Worker Thread Function
    private void TaskFormThreadStart() // Not Canonic
    {
      TaskWorkBase.TaskWorkBaseThreadStart(this);
      // Runs once the work returns. It ends the AsyncOperation and queues HandleWorkCompleted on
      // the captured context.
      AsyncOperationObject.PostOperationCompleted(HandleWorkCompletedDelegate, null);
    } // TaskForm::TaskFormThreadStart
  } // class Zalvolio.TaskForm
} // namespace Zalvolio
