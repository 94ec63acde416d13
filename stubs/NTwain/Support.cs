// Stand-in for the NTwain library's platform information, WinForms message loop hook and event
// arguments (outside code). The stand-in DSM is this assembly itself, so it always exists.
using NTwain.Data;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace NTwain
{
    public interface IPlatformInfo
    {
        bool PreferNewDSM { get; set; }
        bool UseNewWinDSM { get; }
        bool DsmExists { get; }
        string ExpectedDsmPath { get; }
        bool IsApp64Bit { get; }
        bool IsSupported { get; }
    }

    public class PlatformInfo : IPlatformInfo
    {
        public static IPlatformInfo Current { get; } = new PlatformInfo();

        public bool PreferNewDSM { get; set; } = true;

        public bool UseNewWinDSM
        {
            get { return PreferNewDSM; }
        }

        public bool DsmExists
        {
            get { return File.Exists(ExpectedDsmPath); }
        }

        public string ExpectedDsmPath
        {
            get { return typeof(PlatformInfo).Assembly.Location; }
        }

        public bool IsApp64Bit
        {
            get { return Environment.Is64BitProcess; }
        }

        public bool IsSupported
        {
            get { return true; }
        }
    }

    /// <summary>Brings the transfer events onto the thread of the given window.</summary>
    public class WindowsFormsMessageLoopHook
    {
        private readonly IntPtr mHandle;

        public WindowsFormsMessageLoopHook(IntPtr windowHandle)
        {
            mHandle = windowHandle;
        }

        internal void Post(Action action)
        {
            var window = mHandle == IntPtr.Zero ? null : Control.FromHandle(mHandle);
            if (window != null && window.IsHandleCreated)
                window.BeginInvoke(action);
            else
                ThreadPool.QueueUserWorkItem(delegate { action(); });
        }
    }

    public class TransferReadyEventArgs : EventArgs
    {
        internal TransferReadyEventArgs(int pendingTransferCount)
        {
            PendingTransferCount = pendingTransferCount;
        }

        public int PendingTransferCount { get; private set; }
    }

    /// <summary>A native transfer: NativeData points at the page's BMP image for the event's duration.</summary>
    public class DataTransferredEventArgs : EventArgs
    {
        private readonly int mLength;

        internal DataTransferredEventArgs(IntPtr nativeData, int length)
        {
            NativeData = nativeData;
            mLength = length;
        }

        public IntPtr NativeData { get; private set; }

        /// <summary>Set by file transfers only, which the stand-in sources do not offer.</summary>
        public string FileDataPath { get; private set; }

        public Stream GetNativeImageStream()
        {
            if (NativeData == IntPtr.Zero)
                return null;
            var bytes = new byte[mLength];
            Marshal.Copy(NativeData, bytes, 0, mLength);
            return new MemoryStream(bytes);
        }
    }

    public class TransferErrorEventArgs : EventArgs
    {
        internal TransferErrorEventArgs(Exception exception, ReturnCode returnCode)
        {
            Exception = exception;
            ReturnCode = returnCode;
        }

        public Exception Exception { get; private set; }
        public ReturnCode ReturnCode { get; private set; }
    }

    public class TransferCanceledEventArgs : EventArgs
    {
    }
}
