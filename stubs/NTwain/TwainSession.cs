// Stand-in for the NTwain library's TwainSession (outside code): a TWAIN session with stand-in
// sources. The sources are read when the session opens from the environment variable
// EDOC_SCANNER_FEEDER: one or more folders (separated by Path.PathSeparator, ':' on Linux, ';' on
// Windows); each folder is one source, named by the folder's name, and is that source's feeder.
// States follow TWAIN: 1 nothing loaded, 2 DSM loaded, 3 DSM open, 4 source open, 5 source
// enabled, 6 transfer ready, 7 transferring.
using NTwain.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace NTwain
{
    public class TwainSession : IEnumerable<DataSource>
    {
        /// <summary>Names the feeder folders of the stand-in sources.</summary>
        public const string FeederVariable = StandInScanner.Feeder.FeederVariable;

        private readonly TWIdentity mAppId;
        private readonly List<DataSource> mSources = new List<DataSource>();
        private WindowsFormsMessageLoopHook mHook;

        public TwainSession(TWIdentity appId)
        {
            mAppId = appId;
            State = 1;
        }

        /// <summary>
        /// Where the transfer events are raised; when null, on the thread of the window given to
        /// the message loop hook, or on a worker thread when that window is unknown.
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; set; }

        public int State { get; private set; }

        public DataSource CurrentSource { get; internal set; }

        public bool IsTransferring
        {
            get { return State > 5; }
        }

        /// <summary>Why the source was last disabled (empty until then).</summary>
        public string DisableReason { get; private set; } = "";

        public event EventHandler<DataTransferredEventArgs> DataTransferred;
        public event EventHandler<TransferReadyEventArgs> TransferReady;
        public event EventHandler<TransferErrorEventArgs> TransferError;
        public event EventHandler<TransferCanceledEventArgs> TransferCanceled;
        public event EventHandler SourceDisabled;
        public event EventHandler StateChanged;

        public ReturnCode Open(WindowsFormsMessageLoopHook messageLoopHook)
        {
            if (State > 2)
                return ReturnCode.Failure;

            mHook = messageLoopHook;
            mSources.Clear();
            foreach (var folder in StandInScanner.Feeder.Folders())
                mSources.Add(new DataSource(this, Path.GetFileName(folder), folder));
            SetState(3);
            return ReturnCode.Success;
        }

        /// <summary>Closes the DSM; fails while a source is still open.</summary>
        public ReturnCode Close()
        {
            if (State != 3)
                return ReturnCode.Failure;

            SetState(2);
            return ReturnCode.Success;
        }

        /// <summary>Steps the session down to the given state, whatever is open or transferring.</summary>
        public void ForceStepDown(int targetState)
        {
            if (State > 4 && targetState <= 4)
            {
                DisableReason = "forced step down";
                SetState(4);
            }
            if (State == 4 && targetState <= 3)
            {
                CurrentSource = null;
                SetState(3);
            }
            if (State == 3 && targetState <= 2)
                SetState(2);
        }

        public IEnumerator<DataSource> GetEnumerator()
        {
            return mSources.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void SetState(int state)
        {
            if (State == state)
                return;
            State = state;
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Runs the transfer where the events belong (see SynchronizationContext).</summary>
        internal void Post(Action action)
        {
            if (SynchronizationContext != null)
                SynchronizationContext.Post(delegate { action(); }, null);
            else if (mHook != null)
                mHook.Post(action);
            else
                ThreadPool.QueueUserWorkItem(delegate { action(); });
        }

        internal void RaiseTransferReady(int pending)
        {
            TransferReady?.Invoke(this, new TransferReadyEventArgs(pending));
        }

        internal void RaiseDataTransferred(DataTransferredEventArgs e)
        {
            DataTransferred?.Invoke(this, e);
        }

        internal void RaiseTransferError(Exception ex)
        {
            TransferError?.Invoke(this, new TransferErrorEventArgs(ex, ReturnCode.Failure));
        }

        internal void DisableSource(string reason)
        {
            DisableReason = reason;
            SetState(4);
            SourceDisabled?.Invoke(this, EventArgs.Empty);
        }
    }
}
