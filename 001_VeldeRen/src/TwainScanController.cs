/*
 * Drives one TWAIN scan through NTwain and writes each received page as a JPEG into a destination
 * folder that the constructor empties first. RunTwain and RunTwainAsync take the same path: open
 * the DSM session, pick a source (a saved name or the selection dialog), open it, read and apply
 * capabilities unless _citrixSessionDetected is set, then enable it with or without the driver UI.
 * Pages then arrive through the session's events, which save files, set _closeRequested and, on
 * the async path, resolve the task through CompleteAsyncScan. RunTwain pumps the WinForms message
 * loop itself until a close is requested, whereas RunTwainAsync returns at once and relies on the
 * caller's loop. Both end in CleanupTwain, and log lines go to a daily file only when logging is
 * on.
 */
using eDocDefinitions;
using NTwain;
using NTwain.Data;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

namespace VeldeRen
{
    /// <summary>
    /// Holds one TWAIN session at a time. The session, the open source and the event subscriptions
    /// live in fields and are torn down by CleanupTwain, so each run rebuilds them from scratch.
    /// </summary>
    internal sealed class TwainScanController : IDisposable
    {
        private readonly IWin32Window _owner;
        /// <summary>
        /// Only read to describe the request in the startup log.
        /// </summary>
        private readonly DriverSettings _scanSettings;
        private readonly string _prefix;
        private readonly bool _selectScanner;
        private readonly bool _log;
        /// <summary>
        /// Optional. When null, no capabilities are written or captured and the source is always
        /// enabled with its own UI.
        /// </summary>
        private readonly TwainSettings _twainSettings;
        private readonly bool _forceCitrixMode;
        /// <summary>
        /// Fixed at construction: true when the forced flag is set or the environment variables
        /// indicate a remote session. When true, every capability read and write before enabling is
        /// switched off.
        /// </summary>
        private readonly bool _citrixSessionDetected;



        /// <summary>
        /// Null between runs; CleanupTwain sets it back to null after stepping the session down.
        /// </summary>
        private TwainSession _twain;
        private DataSource _currentSource;
        /// <summary>
        /// Guards against attaching the handlers twice to the same session, which would run each
        /// handler twice and save every page twice.
        /// </summary>
        private bool _twainEventsAttached;
        /// <summary>
        /// Zero-based index of the next page; it names each file before being incremented.
        /// </summary>
        private int _pageCount;
        /// <summary>
        /// Set by the first DataTransferred event; until then WaitForScanToFinish may give up after
        /// three seconds.
        /// </summary>
        private bool _transferStarted;
        /// <summary>
        /// Set by the transfer error, cancel and source-disabled handlers or by the idle check, and
        /// ends the loop in WaitForScanToFinish.
        /// </summary>
        private bool _closeRequested;
        private string _filePath;
        /// <summary>
        /// Created anew by each RunTwainAsync call. It stays null if only RunTwain is used, and
        /// then CompleteAsyncScan does nothing.
        /// </summary>
        private TaskCompletionSource<bool> _completionSource;
        /// <summary>
        /// Lets CompleteAsyncScan act once per async scan, since the error, cancel, disable and
        /// page-save paths each call it.
        /// </summary>
        private bool _completed;
        /// <summary>
        /// False means the mechanism was not read before enabling, as in remote-session mode; the
        /// transfer-ready log then reports it as not queried.
        /// </summary>
        private bool _activeTransferMechanismKnown;
        private XferMech _activeTransferMechanism = XferMech.Native;
        /// <summary>
        /// Each run gives it a one-second interval and one handler; the handler only logs and
        /// disables it, because completion is taken from TWAIN events.
        /// </summary>
        private readonly System.Timers.Timer _completedTimer = new System.Timers.Timer();
        /// <summary>
        /// One timestamp per scan keeps every page of that scan under the same name stem; only the
        /// page index differs. A later scan by the same instance gets a later stem, so its pages
        /// neither overwrite the earlier ones nor sort before them.
        /// </summary>
        private string _fileCode = DateTime.Now.Ticks.ToString();

        /// <summary>
        /// Empty means no error. RunTwain's result is whether it is still empty after the scan, and
        /// failure paths store a user-facing message here.
        /// </summary>
        public string ProcessResult { get; private set; } = "";
        public string CriticalError { get; private set; } = "";

        /// <summary>
        /// Validates and empties the destination folder before any scan. An empty string is
        /// rejected first, and a null path fails the existence check because Directory.Exists
        /// returns false for null. A failure to list or delete files is logged and rethrown as a
        /// permission error, with the original exception as the inner one.
        /// </summary>
        public TwainScanController(IWin32Window owner, DriverSettings drvSettings, string path, string prefix, bool selectScanner, bool log, string selectedScannerName, TwainSettings twainSettings, bool forceCitrixMode)
        {
            _owner = owner;
            _scanSettings = drvSettings;
            _prefix = prefix;
            _selectScanner = selectScanner;
            _log = log;
            _twainSettings = twainSettings;
            _forceCitrixMode = forceCitrixMode;
            // The forced flag short-circuits the check, so the environment is not inspected when
            // it is set.
            _citrixSessionDetected = _forceCitrixMode || IsCitrixSession();
            SelectedScanner = selectedScannerName;
            _filePath = path;

            if (_filePath == "")
                throw new ApplicationException("Destination path isn't defined!");

            if (!Directory.Exists(_filePath))
                throw new ApplicationException("Destination path doesn't exist");

            try
            {
                // Only files directly in the folder are listed and deleted; subfolders and their
                // contents stay.
                var filesToDelete = System.IO.Directory.GetFiles(path);
                foreach (var f in filesToDelete)
                {
                    File.Delete(f);
                }

            }
            catch (Exception ex)
            {
                WriteToLog("Exception 3 " + ex.Message);
                throw new ApplicationException("You have no write permissions for the destionation path!", ex);
            }
        }

        public string SelectedScanner { get; set; }

        /// <summary>
        /// Runs a scan on the calling thread and returns true on success, and also when the user
        /// cancels source selection; otherwise it returns false with ProcessResult set. The session
        /// captures this thread's SynchronizationContext, and WaitForScanToFinish pumps messages
        /// with DoEvents so the events can run while this method blocks.
        /// </summary>
        public bool RunTwain()
        {
            WriteToLog("RunTwain start");
            WriteStartupDiagnostics("RunTwain");
            // Per-run state is reset so a second run on the same instance starts at page 0000
            // under a new file stem.
            _transferStarted = false;
            _closeRequested = false;
            _pageCount = 0;
            _fileCode = DateTime.Now.Ticks.ToString();
            ProcessResult = "";

            try
            {
                OpenTwainSession();

                // Removing the handler before adding it keeps a single subscription when runs
                // repeat on one instance.
                _completedTimer.Interval = 1000;
                _completedTimer.Elapsed -= CompletedTimer_Elapsed;
                _completedTimer.Elapsed += CompletedTimer_Elapsed;

                _currentSource = SelectTwainSource();
                if (_currentSource == null)
                {
                    WriteToLog("Source selection canceled");
                    // A cancelled selection is not an error: ProcessResult stays empty, and the
                    // finally block still closes the session.
                    return true;
                }

                // The chosen name is kept in SelectedScanner so the caller can read which source
                // was used.
                SelectedScanner = _currentSource.Name;
                WriteToLog("Selected source: " + _currentSource.Name);

                var openSourceResult = OpenSource(_currentSource);
                if (openSourceResult != ReturnCode.Success)
                {
                    ProcessResult = "Cannot open selected TWAIN scanner. Code: " + openSourceResult;
                    WriteToLog(ProcessResult);
                    return false;
                }

                // Records the transfer mechanism and logs current capabilities; in remote-session
                // mode this reads nothing.
                ConfigureTransferMechanism(_currentSource);

                var enableMode = GetPreferredEnableMode();
                var enableResult = EnableSourceWithFallback(_currentSource, enableMode);
                if (enableResult != ReturnCode.Success)
                {
                    ProcessResult = "Cannot start TWAIN scanning. Code: " + enableResult;
                    WriteToLog(ProcessResult);
                    return false;
                }

                // Blocks until an event handler or the idle timeout sets _closeRequested.
                WaitForScanToFinish();
                WriteToLog("RunTwain End. Pages received: " + _pageCount);
                // A transfer error, or a page that could not be saved, left its message here.
                return ProcessResult == "";
            }
            catch (Exception ex)
            {
                ProcessResult = "TWAIN error: " + ex.Message;
                WriteToLog("RunTwain exception: " + ex.ToString());
                return false;
            }
            finally
            {
                // Runs on every exit path, including a cancelled selection and exceptions, so the
                // source and DSM are closed before returning.
                CleanupTwain();
            }
        }

        /// <summary>
        /// Runs the same sequence as RunTwain but returns once the source is enabled.
        /// CompleteAsyncScan later completes the task from an event handler: true for a cancel or a
        /// disabled source, false for a transfer error or a page that failed to save. Early
        /// failures complete the task before it is returned, so the caller gets a task that is
        /// already finished.
        /// </summary>
        public Task<bool> RunTwainAsync()
        {
            WriteToLog("RunTwainAsync start");
            WriteStartupDiagnostics("RunTwainAsync");
            _transferStarted = false;
            _closeRequested = false;
            // Must be reset here, otherwise CompleteAsyncScan would still treat the previous run
            // as finished and ignore this one.
            _completed = false;
            _pageCount = 0;
            _fileCode = DateTime.Now.Ticks.ToString();
            _completionSource = new TaskCompletionSource<bool>();

            try
            {
                OpenTwainSession();

                _completedTimer.Interval = 1000;
                _completedTimer.Elapsed -= CompletedTimer_Elapsed;
                _completedTimer.Elapsed += CompletedTimer_Elapsed;

                _currentSource = SelectTwainSource();
                if (_currentSource == null)
                {
                    WriteToLog("Source selection canceled");
                    // Completion also runs CleanupTwain, so the session is closed before the
                    // caller sees the result.
                    CompleteAsyncScan(true);
                    return _completionSource.Task;
                }

                SelectedScanner = _currentSource.Name;
                WriteToLog("Selected source: " + _currentSource.Name);

                var openSourceResult = OpenSource(_currentSource);
                if (openSourceResult != ReturnCode.Success)
                {
                    ProcessResult = "Cannot open selected TWAIN scanner. Code: " + openSourceResult;
                    WriteToLog(ProcessResult);
                    CompleteAsyncScan(false);
                    return _completionSource.Task;
                }

                ConfigureTransferMechanism(_currentSource);

                var enableMode = GetPreferredEnableMode();
                var enableResult = EnableSourceWithFallback(_currentSource, enableMode);
                if (enableResult != ReturnCode.Success)
                {
                    ProcessResult = "Cannot start TWAIN scanning. Code: " + enableResult;
                    WriteToLog(ProcessResult);
                    CompleteAsyncScan(false);
                    return _completionSource.Task;
                }

                // From here this method runs no cleanup; the session stays open until an event
                // handler completes the scan.
                WriteToLog("RunTwainAsync returned control to WinForms message loop. Waiting for TWAIN events.");

                return _completionSource.Task;
            }
            catch (Exception ex)
            {
                ProcessResult = "TWAIN error: " + ex.Message;
                WriteToLog("RunTwainAsync exception: " + ex.ToString());
                CompleteAsyncScan(false);
                return _completionSource.Task;
            }
        }

        /// <summary>
        /// Calling this after a run has already cleaned up only logs, since CleanupTwain returns
        /// early when the session is null.
        /// </summary>
        public void Dispose()
        {
            CleanupTwain();
            _completedTimer.Dispose();

        }

        /// <summary>
        /// Creates the NTwain session, identifies the application as TWAIN protocol 1.9 for image
        /// data, and opens the DSM with a hook on the owner's WinForms message loop. It throws if
        /// the DSM does not open, so the run's catch block reports the code.
        /// </summary>
        void OpenTwainSession()
        {
            // Tells NTwain not to prefer the newer DSM; GetPlatformDescription logs the resulting
            // choice.
            PlatformInfo.Current.PreferNewDSM = false;

            var appId = TWIdentity.CreateFromAssembly(DataGroups.Image, Assembly.GetExecutingAssembly());
            appId.ProtocolMajor = 1;
            appId.ProtocolMinor = 9;
            appId.Manufacturer = "Lorlevo";
            appId.ProductFamily = "SharePoint Web Parts";
            appId.ProductName = "Lorlevo Twain Controller";

            _twain = new TwainSession(appId);
            // Session events are marshalled through the calling thread's SynchronizationContext,
            // so the handlers run on the thread that started the scan when that thread has one.
            _twain.SynchronizationContext = System.Threading.SynchronizationContext.Current;

            // Handlers are attached before the DSM opens, so the state changes caused by Open are
            // logged too.
            AttachTwainEvents();

            // Zero when neither the owner nor the active form has a handle.
            nint ownerHandle = GetOwnerHandle();
            WriteToLog("Opening TWAIN DSM with WindowsFormsMessageLoopHook. OwnerHandle: " + ownerHandle + ", Platform: " + GetPlatformDescription());

            var openResult = _twain.Open(new WindowsFormsMessageLoopHook(ownerHandle));
            WriteToLog("Open TWAIN DSM. ReturnCode: " + openResult + ", State: " + _twain.State);
            if (openResult != ReturnCode.Success)
                throw new ApplicationException("Cannot open TWAIN DSM. Code: " + openResult);
        }

        /// <summary>
        /// The flag makes a repeat call do nothing, and DetachTwainEvents mirrors it, so the
        /// handlers are removed once per session.
        /// </summary>
        void AttachTwainEvents()
        {
            if (_twain == null || _twainEventsAttached)
                return;

            _twain.DataTransferred += Twain_DataTransferred;
            _twain.TransferReady += Twain_TransferReady;
            _twain.TransferError += Twain_TransferError;
            _twain.TransferCanceled += Twain_TransferCanceled;
            _twain.SourceDisabled += Twain_SourceDisabled;
            _twain.StateChanged += Twain_StateChanged;
            _twainEventsAttached = true;
        }

        void DetachTwainEvents()
        {
            if (_twain == null || !_twainEventsAttached)
                return;

            _twain.DataTransferred -= Twain_DataTransferred;
            _twain.TransferReady -= Twain_TransferReady;
            _twain.TransferError -= Twain_TransferError;
            _twain.TransferCanceled -= Twain_TransferCanceled;
            _twain.SourceDisabled -= Twain_SourceDisabled;
            _twain.StateChanged -= Twain_StateChanged;
            _twainEventsAttached = false;
        }

        /// <summary>
        /// Returns the saved source when selection is not forced and a source of that name exists,
        /// matched case-insensitively with the first match winning. Otherwise it shows the
        /// selection dialog, modal to the owner when there is one, and returns null unless the
        /// dialog closes with OK.
        /// </summary>
        DataSource SelectTwainSource()
        {
            WriteAvailableSources();

            if (!_selectScanner && !String.IsNullOrWhiteSpace(SelectedScanner))
            {
                foreach (DataSource source in _twain)
                {
                    if (String.Compare(source.Name, SelectedScanner, true) == 0)
                    {
                        WriteToLog("Using saved source: " + source.Name);
                        return source;
                    }
                }

                WriteToLog("Saved source was not found: " + SelectedScanner);
            }

            using (var selectionForm = new frmSources(_twain, SelectedScanner))
            {
                WriteToLog("Showing TWAIN source selection dialog. Preferred source: " + SafeString(SelectedScanner) + ", Owner: " + GetOwnerDescription());
                DialogResult result = _owner == null ? selectionForm.ShowDialog() : selectionForm.ShowDialog(_owner);
                WriteToLog("Source selection dialog closed. DialogResult: " + result);
                if (result == DialogResult.OK)
                    return selectionForm.SelectedSource;
            }

            return null;
        }

        /// <summary>
        /// Opens the given source for capability negotiation, which is TWAIN state 4. It refuses
        /// when the session is past state 4, meaning a source is already enabled or transferring.
        /// It then closes whatever source the session has open, and also the given source, so Open
        /// starts from a closed source; Open's return code is passed back.
        /// </summary>
        ReturnCode OpenSource(DataSource source)
        {
            if (source == null)
                return ReturnCode.Failure;

            if (_twain.State > 4)
            {
                WriteToLog("TWAIN state is higher than source-open state. State: " + _twain.State);
                return ReturnCode.Failure;
            }

            if (_twain.State == 4 && _twain.CurrentSource != null && _twain.CurrentSource.IsOpen)
            {
                WriteToLog("Closing current source before opening selected source: " + _twain.CurrentSource.Name);
                // A close error is only logged, so the selected source can still be opened.
                try
                {
                    _twain.CurrentSource.Close();
                }
                catch (Exception ex)
                {
                    WriteToLog("Current source close exception: " + ex.Message);
                }
            }

            CloseSourceIfOpen(source);
            WriteToLog("Opening source. Name: " + source.Name + ", IsOpen before: " + source.IsOpen + ", Twain state before: " + _twain.State);
            var result = source.Open();
            WriteToLog("Open selected source. ReturnCode: " + result + ", State: " + _twain.State);
            return result;
        }

        /// <summary>
        /// Remembers the source's current transfer mechanism for the transfer-ready log, then logs
        /// six current capability values. Each read runs in its own try, so one failed read does
        /// not stop the rest.
        /// </summary>
        private void ConfigureTransferMechanism(DataSource source)
        {
            if (source == null)
                return;

            // In a Citrix session the TWAIN source is redirected from the client, so no
            // capabilities are read before the source is enabled.
            if (_citrixSessionDetected)
            {
                _activeTransferMechanismKnown = false;
                WriteToLog("Citrix mode: skipping all pre-enable TWAIN capability reads, including transfer mechanism. This keeps the redirected source untouched before its UI/scan command.");
                return;
            }

            try
            {
                if (source.Capabilities.ICapXferMech.IsSupported)
                {
                    _activeTransferMechanism = source.Capabilities.ICapXferMech.GetCurrent();
                    _activeTransferMechanismKnown = true;
                    WriteToLog("Using scanner default TWAIN transfer mechanism: " + _activeTransferMechanism);
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Scanner default TWAIN transfer mechanism could not be read: " + ex.Message);
            }

            LogCapabilityCurrent("ICapXferMech", delegate { return source.Capabilities.ICapXferMech.IsSupported ? source.Capabilities.ICapXferMech.GetCurrent().ToString() : "not supported"; });
            LogCapabilityCurrent("ICapPixelType", delegate { return source.Capabilities.ICapPixelType.IsSupported ? source.Capabilities.ICapPixelType.GetCurrent().ToString() : "not supported"; });
            LogCapabilityCurrent("ICapXResolution", delegate { return source.Capabilities.ICapXResolution.IsSupported ? source.Capabilities.ICapXResolution.GetCurrent().ToString() : "not supported"; });
            LogCapabilityCurrent("ICapYResolution", delegate { return source.Capabilities.ICapYResolution.IsSupported ? source.Capabilities.ICapYResolution.GetCurrent().ToString() : "not supported"; });
            LogCapabilityCurrent("CapDuplexEnabled", delegate { return source.Capabilities.CapDuplexEnabled.IsSupported ? source.Capabilities.CapDuplexEnabled.GetCurrent().ToString() : "not supported"; });
            LogCapabilityCurrent("CapFeederEnabled", delegate { return source.Capabilities.CapFeederEnabled.IsSupported ? source.Capabilities.CapFeederEnabled.GetCurrent().ToString() : "not supported"; });
        }

        /// <summary>
        /// Close failures are logged and swallowed so the cleanup and reopen paths go on.
        /// </summary>
        void CloseSourceIfOpen(DataSource source)
        {
            if (source == null)
                return;

            try
            {
                if (source.IsOpen)
                {
                    WriteToLog("Closing source: " + source.Name);
                    source.Close();
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Source close exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Shows the driver UI unless saved settings exist with a non-zero Dpi and no parameters
        /// dialog requested. For example, Dpi 300 with ShowParametersDialog false gives NoUI, while
        /// Dpi 0 gives ShowUI, since ApplySavedTwainSettings would set no resolution.
        /// </summary>
        private SourceEnableMode GetPreferredEnableMode()
        {
            if (_twainSettings == null)
                return SourceEnableMode.ShowUI;

            if (_twainSettings.ShowParametersDialog || _twainSettings.Dpi == 0)
                return SourceEnableMode.ShowUI;

            return SourceEnableMode.NoUI;
        }

        /// <summary>
        /// Tries the preferred mode first. Only a failed ShowUI is retried, as NoUI after closing
        /// and reopening the source; if the reopen fails, the original ShowUI code is returned. A
        /// failed NoUI is returned as is.
        /// </summary>
        private ReturnCode EnableSourceWithFallback(DataSource source, SourceEnableMode preferredMode)
        {
            var result = EnableSource(source, preferredMode);
            if (result == ReturnCode.Success)
                return result;

            if (preferredMode == SourceEnableMode.ShowUI)
            {
                WriteToLog("ShowUI enable failed. Retrying with NoUI. ReturnCode: " + result);
                var reopenResult = ReopenSource(source);
                if (reopenResult != ReturnCode.Success)
                {
                    WriteToLog("Cannot reopen source for NoUI fallback. ReturnCode: " + reopenResult);
                    return result;
                }

                // This attempt applies the saved settings again with mode NoUI, which changes how
                // the feeder is set.
                result = EnableSource(source, SourceEnableMode.NoUI);
            }

            return result;
        }

        /// <summary>
        /// Writes the saved capabilities for this mode, then enables the source with the owner
        /// handle as parent. Success means state 5, after which pages arrive through events.
        /// </summary>
        private ReturnCode EnableSource(DataSource source, SourceEnableMode mode)
        {
            if (source == null)
                return ReturnCode.Failure;

            WriteToLog("Before applying saved TWAIN settings. Mode: " + mode);
            ApplySavedTwainSettings(source, mode);

            nint ownerHandle = GetOwnerHandle();
            WriteToLog("Before enable the source. Mode: " + mode + ", Source: " + source.Name + ", OwnerHandle: " + ownerHandle + ", Owner: " + GetOwnerDescription());
            // The second argument asks the source to run its UI modally.
            var result = source.Enable(mode, true, ownerHandle);
            WriteToLog("After enable the source. ReturnCode: " + result + ", State: " + _twain.State);
            return result;
        }

        private ReturnCode ReopenSource(DataSource source)
        {
            CloseSourceIfOpen(source);
            return OpenSource(source);
        }

        /// <summary>
        /// Writes resolution, pixel type, duplex and feeder from _twainSettings, each through
        /// TrySetCapability, so a rejected value is logged and the others still apply. In
        /// remote-session mode nothing is written.
        /// </summary>
        private void ApplySavedTwainSettings(DataSource source, SourceEnableMode mode)
        {
            if (_twainSettings == null || source == null)
                return;

            if (_citrixSessionDetected)
            {
                WriteToLog("Skipping saved TWAIN capability writes in Citrix. Mode: " + mode + ", ForcedCitrixMode: " + _forceCitrixMode + ". " +
                    "This matches TwainTest's no-preconfiguration behavior and lets the redirected driver use its defaults/UI values.");
                return;
            }

            // Saved settings are applied immediately before the source is enabled.
            if (_twainSettings.Dpi > 0)
            {
                // Both axes get the same value, so Dpi 300 sets 300 x 300, passed as a TWFix32
                // fixed-point number.
                TrySetCapability("ICapXResolution", delegate { if (source.Capabilities.ICapXResolution.IsSupported) source.Capabilities.ICapXResolution.SetValue((TWFix32)(float)_twainSettings.Dpi); });
                TrySetCapability("ICapYResolution", delegate { if (source.Capabilities.ICapYResolution.IsSupported) source.Capabilities.ICapYResolution.SetValue((TWFix32)(float)_twainSettings.Dpi); });
            }

            // ColorMode is passed as the raw TWAIN pixel-type number, the same form
            // CaptureCurrentTwainSettings stores.
            TrySetCapability("ICapPixelType", delegate { if (source.Capabilities.ICapPixelType.IsSupported) source.Capabilities.ICapPixelType.SetValue((PixelType)(ushort)_twainSettings.ColorMode); });
            TrySetCapability("CapDuplexEnabled", delegate { if (source.Capabilities.CapDuplexEnabled.IsSupported) source.Capabilities.CapDuplexEnabled.SetValue(_twainSettings.Duplex ? BoolType.True : BoolType.False); });
            // With the driver UI shown, the feeder is always switched on; with NoUI, the saved
            // Feeder flag decides.
            TrySetCapability("CapFeederEnabled", delegate { if (source.Capabilities.CapFeederEnabled.IsSupported) source.Capabilities.CapFeederEnabled.SetValue(mode == SourceEnableMode.ShowUI || _twainSettings.Feeder ? BoolType.True : BoolType.False); });
        }

        /// <summary>
        /// Called when the source is disabled, so the values left current in the source, including
        /// any picked in the driver UI, become the saved settings for the next run.
        /// </summary>
        private void SaveCurrentTwainSettings(DataSource source)
        {
            CaptureCurrentTwainSettings(source, true);
        }

        /// <summary>
        /// Copies the source's current resolution, duplex, feeder and pixel type into
        /// _twainSettings, each read on its own so a failure skips only that value. The settings
        /// are saved and logged only if at least one supported read succeeded.
        /// </summary>
        private void CaptureCurrentTwainSettings(DataSource source, bool save)
        {
            if (_twainSettings == null || source == null)
                return;

            var changed = false;
            TryReadCapability("ICapXResolution", delegate
            {
                if (source.Capabilities.ICapXResolution.IsSupported)
                {
                    // Only the X resolution is read and its fraction is truncated, so 299.5
                    // becomes 299; the next apply uses this value for both axes.
                    _twainSettings.Dpi = (int)(float)source.Capabilities.ICapXResolution.GetCurrent();
                    changed = true;
                }
            });

            TryReadCapability("CapDuplexEnabled", delegate
            {
                if (source.Capabilities.CapDuplexEnabled.IsSupported)
                {
                    _twainSettings.Duplex = source.Capabilities.CapDuplexEnabled.GetCurrent() == BoolType.True;
                    changed = true;
                }
            });

            TryReadCapability("CapFeederEnabled", delegate
            {
                if (source.Capabilities.CapFeederEnabled.IsSupported)
                {
                    _twainSettings.Feeder = source.Capabilities.CapFeederEnabled.GetCurrent() == BoolType.True;
                    changed = true;
                }
            });

            TryReadCapability("ICapPixelType", delegate
            {
                if (source.Capabilities.ICapPixelType.IsSupported)
                {
                    // Stored as the raw PixelType number, which ApplySavedTwainSettings casts
                    // back.
                    _twainSettings.ColorMode = (int)source.Capabilities.ICapPixelType.GetCurrent();
                    changed = true;
                }
            });

            if (changed)
            {
                if (save)
                    _twainSettings.Save();
                WriteToLog((save ? "Saved" : "Captured") + " current TWAIN settings. Dpi: " + _twainSettings.Dpi + ", ColorMode: " + _twainSettings.ColorMode + ", Duplex: " + _twainSettings.Duplex + ", Feeder: " + _twainSettings.Feeder);
            }
        }

        /// <summary>
        /// Logs "applied" whenever the action returns without throwing. The support check sits
        /// inside each action, so an unsupported capability writes nothing and is still logged as
        /// applied.
        /// </summary>
        void TrySetCapability(string capabilityName, Action setAction)
        {
            try
            {
                setAction();
                WriteToLog("Applied TWAIN capability: " + capabilityName);
            }
            catch (Exception ex)
            {
                WriteToLog("Cannot apply TWAIN capability " + capabilityName + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Read failures are logged and swallowed so CaptureCurrentTwainSettings moves on to the
        /// next capability.
        /// </summary>
        private void TryReadCapability(string capabilityName, Action readAction)
        {
            try
            {
                readAction();
            }
            catch (Exception ex)
            {
                WriteToLog("Cannot read TWAIN capability " + capabilityName + ": " + ex.Message);
            }
        }

        /// <summary>
        /// The delegate runs inside the try, so a failed read becomes a log line rather than an
        /// exception.
        /// </summary>
        private void LogCapabilityCurrent(string capabilityName, Func<string> readValue)
        {
            try
            {
                WriteToLog("Current TWAIN capability " + capabilityName + ": " + readValue());
            }
            catch (Exception ex)
            {
                WriteToLog("Cannot read current TWAIN capability " + capabilityName + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Pumps WinForms messages every 20 ms until _closeRequested is set, letting TWAIN events
        /// run on this thread. If no page has arrived after 3 seconds and the session is at state 4
        /// or below, so the source is no longer enabled, the loop ends on its own. While the source
        /// stays enabled, as with the driver UI open at state 5, it waits with no time limit.
        /// </summary>
        void WaitForScanToFinish()
        {
            var scanStartedAt = DateTime.Now;
            while (!_closeRequested)
            {
                if (!_transferStarted && _twain != null)
                {
                    if ((DateTime.Now - scanStartedAt).TotalSeconds > 3.0 && _twain.State <= 4)
                    {
                        WriteToLog("Transfer has not been started, closing. State: " + _twain.State);
                        _closeRequested = true;
                    }
                }

                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Only logs: it returns early while a transfer is in progress and otherwise disables the
        /// timer.
        /// </summary>
        void CompletedTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_twain != null && _twain.IsTransferring)
                return;

            _completedTimer.Enabled = false;
            WriteToLog("Completion timer elapsed. Ignored because TWAIN completion is event-driven.");
        }

        /// <summary>
        /// Saves one page per event as a JPEG. Native transfers are read through
        /// GetNativeImageStream, and file transfers are loaded from the driver's file path. When
        /// neither is present, nothing is saved and the page counter does not move. A failure while
        /// loading or saving sets ProcessResult and finishes an async scan with false.
        /// </summary>
        void Twain_DataTransferred(object sender, DataTransferredEventArgs e)
        {
            _transferStarted = true;
            WriteToLog("-DataTransferred start");
            try
            {
                // Any page arrival turns the completion timer off.
                _completedTimer.Enabled = false;

                Image image = null;
                if (e.NativeData != IntPtr.Zero)
                {
                    var stream = e.GetNativeImageStream();
                    if (stream != null)
                        image = Image.FromStream(stream);
                }
                else if (!String.IsNullOrEmpty(e.FileDataPath))
                {
                    image = new Bitmap(e.FileDataPath);
                }

                if (image != null)
                {
                    // Disposed also when the save fails, so a file transfer's source is let go.
                    using (image)
                    {
                        // The zero-based count is padded to four digits before it is incremented,
                        // so the first page is 0000 and the third 0002; from 10000 on, the number
                        // simply grows to five digits.
                        var listNumber = _pageCount.ToString();
                        while (listNumber.Length < 4)
                            listNumber = "0" + listNumber;

                        _pageCount++;
                        // The name is prefix, underscore, the run's tick stem, then the page
                        // number with no separator; prefix p and stem T give p_T0002.jpg for the
                        // third page.
                        string fullName = Path.Combine(_filePath, _prefix + "_" + _fileCode + listNumber + ".jpg");
                        // Always saved as JPEG, whatever format the transfer delivered.
                        image.Save(fullName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        // The log uses the incremented count, so the file numbered 0002 is
                        // reported as page 3.
                        WriteToLog("Saved transferred page " + _pageCount + ": " + fullName);
                    }
                }
            }
            catch (Exception ex)
            {
                ProcessResult = "TWAIN transfer error: " + ex.Message;
                WriteToLog("DataTransferred exception: " + ex.ToString());
                CompleteAsyncScan(false);
            }
            finally
            {
                WriteToLog("-DataTransferred end");
            }
        }

        /// <summary>
        /// Only logs; the transfer goes on with whatever mechanism the source uses.
        /// </summary>
        void Twain_TransferReady(object sender, TransferReadyEventArgs e)
        {
            WriteToLog("Transfer READY Event. PendingTransferCount: " + e.PendingTransferCount + ", Transfer: " + GetTransferMechanismDescription());
        }

        private string GetTransferMechanismDescription()
        {
            if (_activeTransferMechanismKnown)
                return _activeTransferMechanism.ToString();

            return "not queried before enable";
        }

        /// <summary>
        /// Uses the exception message when there is one and falls back to the return code; the scan
        /// ends, and an async run completes with false.
        /// </summary>
        void Twain_TransferError(object sender, TransferErrorEventArgs e)
        {
            var message = e.Exception == null ? e.ReturnCode.ToString() : e.Exception.Message;
            WriteToLog("Transfer ERROR Event. " + message);
            ProcessResult = "TWAIN transfer error: " + message;
            _closeRequested = true;
            CompleteAsyncScan(false);
        }

        /// <summary>
        /// A cancel counts as a normal end and completes an async run with true.
        /// </summary>
        void Twain_TransferCanceled(object sender, TransferCanceledEventArgs e)
        {
            WriteToLog("Transfer CANCELED Event");
            _closeRequested = true;
            CompleteAsyncScan(true);
        }

        /// <summary>
        /// Captures and saves the current settings while the source is still open, before
        /// CompleteAsyncScan closes it, then ends the scan as a success.
        /// </summary>
        void Twain_SourceDisabled(object sender, EventArgs e)
        {
            WriteToLog("Source DISABLED Event. Pages received: " + _pageCount);
            SaveCurrentTwainSettings(_currentSource);
            _closeRequested = true;
            CompleteAsyncScan(true);
        }

        /// <summary>
        /// Logging only, including the DisableReason the session reports.
        /// </summary>
        void Twain_StateChanged(object sender, EventArgs e)
        {
            if (_twain == null)
                return;

            WriteToLog("TWAIN StateChanged. State: " + _twain.State + ", IsTransferring: " + _twain.IsTransferring + ", DisableReason: " + _twain.DisableReason);
        }

        /// <summary>
        /// Finishes an async scan once: it marks completion, runs CleanupTwain and only then sets
        /// the task result, so anything awaiting the task finds the session already closed. In a
        /// run that never created a completion source it does nothing.
        /// </summary>
        void CompleteAsyncScan(bool success)
        {
            if (_completionSource == null || _completed)
                return;

            _completed = true;
            WriteToLog("Completing async TWAIN scan. Success: " + success + ", Pages received: " + _pageCount);
            CleanupTwain();
            _completionSource.TrySetResult(success);
        }

        /// <summary>
        /// Logs the assembly, process bitness, session-detection inputs, owner and request
        /// parameters before the DSM opens; every line goes through WriteToLog, so with logging off
        /// nothing is written.
        /// </summary>
        private void WriteStartupDiagnostics(string operationName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var version = assembly.GetName().Version;

            WriteToLog("=== " + operationName + " diagnostics start ===");
            WriteToLog("Assembly: " + assembly.GetName().Name + ", Version: " + (version == null ? "" : version.ToString()) + ", Location: " + SafeString(assembly.Location));
            WriteToLog("Process: Is64BitProcess=" + Environment.Is64BitProcess + ", OS64Bit=" + Environment.Is64BitOperatingSystem + ", MachineName=" + SafeString(Environment.MachineName) + ", UserDomain=" + SafeString(Environment.UserDomainName) + ", UserName=" + SafeString(Environment.UserName));
            WriteToLog("Citrix: DetectedOrForced=" + _citrixSessionDetected + ", Forced=" + _forceCitrixMode + ", SESSIONNAME=" + SafeString(Environment.GetEnvironmentVariable("SESSIONNAME")) + ", CLIENTNAME=" + SafeString(Environment.GetEnvironmentVariable("CLIENTNAME")) + ", CitrixEnterpriseBrowser=" + SafeString(Environment.GetEnvironmentVariable("CitrixEnterpriseBrowser")));
            WriteToLog("Owner: " + GetOwnerDescription());
            WriteToLog("Scan request: Path=" + SafeString(_filePath) + ", Prefix=" + SafeString(_prefix) + ", SelectScanner=" + _selectScanner + ", SelectedScanner=" + SafeString(SelectedScanner) + ", DriverSettings=" + GetDriverSettingsDescription() + ", TwainSettings=" + GetTwainSettingsDescription());
            WriteToLog("Platform before DSM open: " + GetPlatformDescription());
            WriteToLog("=== " + operationName + " diagnostics end ===");
        }

        /// <summary>
        /// Logs each source with its index and open state; an enumeration failure is logged and
        /// does not stop the run.
        /// </summary>
        private void WriteAvailableSources()
        {
            try
            {
                var count = 0;
                foreach (DataSource source in _twain)
                {
                    WriteToLog("TWAIN source[" + count + "]: " + source.Name + ", IsOpen=" + source.IsOpen);
                    count++;
                }
                WriteToLog("TWAIN source count: " + count);
            }
            catch (Exception ex)
            {
                WriteToLog("Cannot enumerate TWAIN sources for diagnostics: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns either the platform description or the exception text, so the log call that uses
        /// it does not throw.
        /// </summary>
        private string GetPlatformDescription()
        {
            try
            {
                IPlatformInfo platform = PlatformInfo.Current;
                return "PreferNewDSM=" + platform.PreferNewDSM + ", UseNewWinDSM=" + platform.UseNewWinDSM + ", DsmExists=" + platform.DsmExists + ", ExpectedDsmPath=" + SafeString(platform.ExpectedDsmPath) + ", IsApp64Bit=" + platform.IsApp64Bit + ", IsSupported=" + platform.IsSupported;
            }
            catch (Exception ex)
            {
                return "Cannot read PlatformInfo: " + ex.Message;
            }
        }

        /// <summary>
        /// A null settings object is printed as "null".
        /// </summary>
        private string GetDriverSettingsDescription()
        {
            if (_scanSettings == null)
                return "null";

            return "Protocol=" + _scanSettings.ScanProtocol
                + ", ColorScheme=" + _scanSettings.ColorScheme
                + ", Resolution=" + _scanSettings.Resolution
                + ", PaperSource=" + _scanSettings.PaperSource
                + ", ParametersDialog=" + _scanSettings.ParametersDialog
                + ", DeviceId=" + SafeString(_scanSettings.DeviceId);
        }

        private string GetTwainSettingsDescription()
        {
            if (_twainSettings == null)
                return "null";

            return "ShowParametersDialog=" + _twainSettings.ShowParametersDialog
                + ", Dpi=" + _twainSettings.Dpi
                + ", Duplex=" + _twainSettings.Duplex
                + ", ColorMode=" + _twainSettings.ColorMode
                + ", Feeder=" + _twainSettings.Feeder
                + ", FilePath=" + SafeString(_twainSettings.FilePath);
        }

        /// <summary>
        /// Prefers the constructor's owner, then the active form, then zero. The handle is used for
        /// the DSM message hook and as the parent of the driver UI.
        /// </summary>
        private nint GetOwnerHandle()
        {
            if (_owner != null && _owner.Handle != IntPtr.Zero)
                return _owner.Handle;

            if (Form.ActiveForm != null && Form.ActiveForm.Handle != IntPtr.Zero)
                return Form.ActiveForm.Handle;

            return IntPtr.Zero;
        }

        /// <summary>
        /// Describes the owner for the log: a Form adds its visibility, enabled state and handle,
        /// while other IWin32Window types give only their type name.
        /// </summary>
        private string GetOwnerDescription()
        {
            var ownerForm = _owner as Form;
            if (ownerForm == null)
                return _owner == null ? "null" : _owner.GetType().FullName;

            return ownerForm.GetType().FullName + ", Visible=" + ownerForm.Visible + ", Enabled=" + ownerForm.Enabled + ", Handle=" + ownerForm.Handle;
        }

        /// <summary>
        /// Reads environment variables only, once at construction. For example, SESSIONNAME
        /// "ICA-tcp#3" returns true at the first check, while SESSIONNAME and CLIENTNAME both
        /// "Console" fall through to the last check.
        /// </summary>
        private static bool IsCitrixSession()
        {
            // ICA/HDX session names or a client name other than "Console" indicate a
            // Citrix session; the Citrix Enterprise Browser variable is checked last.
            var sessionName = Environment.GetEnvironmentVariable("SESSIONNAME") ?? "";
            var clientName = Environment.GetEnvironmentVariable("CLIENTNAME") ?? "";

            if (sessionName.StartsWith("ICA-", StringComparison.OrdinalIgnoreCase) ||
                sessionName.StartsWith("HDX", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // The comparison ignores case, so "console" also counts as a local session.
            if (!String.IsNullOrWhiteSpace(clientName) && String.Compare(clientName, "Console", true) != 0)
                return true;

            return !String.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("CitrixEnterpriseBrowser"));
        }

        private static string SafeString(string value)
        {
            return String.IsNullOrEmpty(value) ? "" : value;
        }

        /// <summary>
        /// Tears down in TWAIN order: the tracked source, then any source the session still holds
        /// at state 4, then the DSM when the state is 3 or above. Errors on that path are only
        /// logged. The finally block then detaches the handlers and drops the session, so a later
        /// run opens a fresh one.
        /// </summary>
        void CleanupTwain()
        {
            WriteToLog("--Cleanup start");
            // The timer is stopped even when there is no session to close.
            _completedTimer.Enabled = false;

            if (_twain == null)
            {
                WriteToLog("--Cleanup end. Twain session is null");
                return;
            }

            try
            {
                if (_currentSource != null)
                {
                    CloseSourceIfOpen(_currentSource);
                    _currentSource = null;
                }

                if (_twain.State == 4 && _twain.CurrentSource != null)
                {
                    _twain.CurrentSource.Close();
                    WriteToLog("--Current source closed");
                }

                if (_twain.State >= 3)
                {
                    _twain.Close();
                    WriteToLog("--Twain closed");
                }
            }
            catch (Exception ex)
            {
                WriteToLog("--Cleanup normal close exception: " + ex.Message);
            }
            finally
            {
                try
                {
                    // If the earlier Close failed, ForceStepDown(2) closes what is still open, the
                    // DSM included, before _twain is dropped.
                    if (_twain.State > 2)
                    {
                        _twain.ForceStepDown(2);
                        WriteToLog("--Twain ForceStepDown");
                    }
                }
                catch (Exception ex)
                {
                    WriteToLog("--Twain ForceStepDown exception: " + ex.Message);
                }

                // Handlers are removed before the reference is dropped, so the discarded session
                // no longer calls into this instance.
                DetachTwainEvents();
                _twain = null;
            }

            WriteToLog("--Cleanup end");
        }

        void WriteToLog(string info)
        {
            if (!_log)
                return;

            try
            {
                var logPath = Assembly.GetExecutingAssembly().CodeBase;
                logPath = logPath.Substring(8).Replace("/", "\\");
                logPath = logPath.Substring(0, logPath.LastIndexOf("\\")) + "\\twainlog";

                try
                {
                    if (!Directory.Exists(logPath))
                        Directory.CreateDirectory(logPath);
                }
                catch
                {
                    MessageBox.Show("You have not enough permissions to create directory " + logPath);
                    return;
                }

                try
                {
                    logPath = Path.Combine(logPath, DateTime.Today.ToString("yyyyMMdd") + ".log");



                    using (var fs = new FileStream(logPath, FileMode.Append, FileAccess.Write))
                    {
                        using (var sw = new StreamWriter(fs))
                        {
                            // Each line carries the time to the millisecond and the managed thread
                            // id, which shows which thread each event handler ran on.
                            sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [T" + System.Threading.Thread.CurrentThread.ManagedThreadId + "]   " + info);
                        }
                    }
                }
                catch
                {

                    MessageBox.Show("You have not enough permissions to create / write to file " + logPath);

                }

               

                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
