// Stand-in for the NTwain library's DataSource and its capabilities (outside code): a stand-in
// scanner whose feeder is a folder of image files (.bmp .gif .jpg .jpeg .png .tif .tiff). Enable
// transfers each image of the folder as one page, in name order (ordinal); with the feeder
// capability off (flatbed) only the first. Each page is the image redrawn in the set pixel type
// (RGB, Gray or BlackWhite) and tagged with the set resolution (Bitmap.SetResolution; Mono's
// libgdiplus writes no resolution into BMP data), delivered as a native (BMP) image.
// An empty or missing feeder transfers nothing. The user interface is never shown: ShowUI scans
// as NoUI does, with the capabilities as set.
using NTwain.Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using StandInScanner;
using System.Runtime.InteropServices;

namespace NTwain
{
    public enum SourceEnableMode { ShowUI, NoUI }

    public class DataSource
    {
        private readonly TwainSession mSession;

        internal DataSource(TwainSession session, string name, string feederFolder)
        {
            mSession = session;
            Name = name;
            FeederFolder = feederFolder;
            Capabilities = new Capabilities();
        }

        public string Name { get; private set; }

        /// <summary>The folder whose images this source transfers.</summary>
        public string FeederFolder { get; private set; }

        public Capabilities Capabilities { get; private set; }

        public bool IsOpen
        {
            get { return mSession.State >= 4 && mSession.CurrentSource == this; }
        }

        public ReturnCode Open()
        {
            if (mSession.State != 3)
                return ReturnCode.Failure;

            mSession.CurrentSource = this;
            mSession.SetState(4);
            return ReturnCode.Success;
        }

        /// <summary>Closes the source; fails while it is enabled or transferring.</summary>
        public ReturnCode Close()
        {
            if (!IsOpen || mSession.State != 4)
                return ReturnCode.Failure;

            mSession.CurrentSource = null;
            mSession.SetState(3);
            return ReturnCode.Success;
        }

        /// <summary>
        /// Enables the source and returns; the pages follow as events (see TwainSession's
        /// SynchronizationContext): per page TransferReady (pages left, this one included),
        /// DataTransferred, then SourceDisabled once the feeder is done.
        /// </summary>
        public ReturnCode Enable(SourceEnableMode mode, bool modal, IntPtr windowHandle)
        {
            if (!IsOpen || mSession.State != 4)
                return ReturnCode.Failure;

            mSession.SetState(5);
            mSession.Post(Transfer);
            return ReturnCode.Success;
        }

        private List<string> FeederPages()
        {
            return Feeder.Pages(FeederFolder, Capabilities.CapFeederEnabled.GetCurrent() != BoolType.False);
        }

        /// <summary>Every step checks that the caller has not stepped the session down meanwhile.</summary>
        private void Transfer()
        {
            if (mSession.State != 5 || mSession.CurrentSource != this)
                return;

            var pages = FeederPages();
            for (int i = 0; i < pages.Count; i++)
            {
                mSession.SetState(6);
                mSession.RaiseTransferReady(pages.Count - i);
                if (mSession.State != 6)
                    return;

                mSession.SetState(7);
                byte[] bmp;
                try
                {
                    bmp = ScanPage(pages[i]);
                }
                catch (Exception ex)
                {
                    mSession.SetState(6);
                    mSession.RaiseTransferError(new IOException("Cannot read feeder page " + pages[i] + ": " + ex.Message, ex));
                    if (mSession.State < 5)
                        return;
                    mSession.SetState(5);
                    mSession.DisableSource("transfer error");
                    return;
                }

                IntPtr native = Marshal.AllocHGlobal(bmp.Length);
                try
                {
                    Marshal.Copy(bmp, 0, native, bmp.Length);
                    mSession.RaiseDataTransferred(new DataTransferredEventArgs(native, bmp.Length));
                }
                finally
                {
                    Marshal.FreeHGlobal(native);
                }
                if (mSession.State != 7)
                    return;
                mSession.SetState(i < pages.Count - 1 ? 6 : 5);
            }

            mSession.SetState(5);
            mSession.DisableSource(pages.Count == 0 ? "feeder empty" : "all pages transferred");
        }

        /// <summary>The page as a BMP file image, in the set pixel type and resolution.</summary>
        private byte[] ScanPage(string file)
        {
            using (var page = Feeder.Draw(file, Capabilities.ICapPixelType.GetCurrent() == PixelType.Gray,
                Capabilities.ICapPixelType.GetCurrent() == PixelType.BlackWhite,
                (float)Capabilities.ICapXResolution.GetCurrent(), (float)Capabilities.ICapYResolution.GetCurrent()))
            using (var ms = new MemoryStream())
            {
                page.Save(ms, ImageFormat.Bmp);
                return ms.ToArray();
            }
        }
    }

    /// <summary>The capabilities of a stand-in source; each keeps the value last set.</summary>
    public class Capabilities
    {
        public CapWrapper<XferMech> ICapXferMech { get; } = new CapWrapper<XferMech>(XferMech.Native);
        public CapWrapper<PixelType> ICapPixelType { get; } = new CapWrapper<PixelType>(PixelType.RGB);
        public CapWrapper<TWFix32> ICapXResolution { get; } = new CapWrapper<TWFix32>((TWFix32)300f);
        public CapWrapper<TWFix32> ICapYResolution { get; } = new CapWrapper<TWFix32>((TWFix32)300f);
        public CapWrapper<BoolType> CapDuplexEnabled { get; } = new CapWrapper<BoolType>(BoolType.False);
        public CapWrapper<BoolType> CapFeederEnabled { get; } = new CapWrapper<BoolType>(BoolType.True);
    }

    public class CapWrapper<T>
    {
        private T mCurrent;

        internal CapWrapper(T initial)
        {
            mCurrent = initial;
        }

        public bool IsSupported
        {
            get { return true; }
        }

        public T GetCurrent()
        {
            return mCurrent;
        }

        public ReturnCode SetValue(T value)
        {
            mCurrent = value;
            return ReturnCode.Success;
        }
    }
}
