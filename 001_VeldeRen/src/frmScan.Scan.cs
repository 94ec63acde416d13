using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using eDocDefinitions;
using LorlevoWIAHelper;

namespace VeldeRen
{
    public partial class frmScan : Form
    {
        #region Scan
        private void ribBtnScan_Click(object sender, EventArgs e)
        {
            CloseDocProperties();
            CurrentScanDefinition.ResetDefinitions();
            CurrentScanDefinition.CurrentScanType = ScanProcessType.sptNew;
            CurrentScanDefinition.VisibleMode = true;
            timerScanLauncher.Enabled = true;
        }

        private void timerScanLauncher_Tick(object sender, EventArgs e)
        {
            // Runs the scan once per start of the timer.
            timerScanLauncher.Enabled = false;
            Scan();
            if (CurrentScanDefinition.AutoSaveAfterScan)
                Save(false, globalSettings.QuickScanPerPage);
            if (CurrentScanDefinition.CloseAfterScan)
                Close();
        }

        /// <summary>
        /// Scans with the driver settings (TWAIN through TwainScanController, or WIA) into the scan
        /// folder of the temporary path and adds the pages: a new scan after the last page, "add
        /// page" after the current page. The transferred files belong to the pages from then on.
        /// </summary>
        private void Scan()
        {
            DriverSettings drv = globalSettings.ScanDriverSettings;
            string scanFolder = Path.Combine(globalSettings.TemporaryPath, "scan");
            List<string> files;
            try
            {
                Directory.CreateDirectory(scanFolder);
                if (drv.ScanProtocol == ScanProtocolType.spTWAIN)
                    files = ScanTwain(drv, scanFolder);
                else
                    files = WIAScanner.Scan(drv.DeviceId, (int)drv.ColorScheme, drv.Resolution,
                        drv.PaperSource == ScanSource.ssFeeder, drv.Duplex == "1", scanFolder);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (files.Count == 0)
            {
                if (CurrentScanDefinition.VisibleMode)
                    MessageBox.Show(lngNoPages.Text, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            int insertAt = pageManager.PagesCount;
            if (CurrentScanDefinition.CurrentScanType == ScanProcessType.sptAddPage && pageManager.SelectedPage >= 0)
                insertAt = pageManager.SelectedPage + 1;
            int firstPage = insertAt;
            string status = lbSaveStatus.Text;
            ShowProgressPanel();
            lbSaveStatus.Text = lngLoad.Text;
            Application.DoEvents();
            try
            {
                pageManager.BeginPagesLoad();
                foreach (string f in files)
                {
                    try
                    {
                        insertAt += pageManager.AddPagesFromImage(f, true, ProcessSource.poScan, insertAt, false);
                    }
                    catch
                    {
                        MessageBox.Show(lngFileNotAdded.Text + " " + f, "The eDocStation", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                pageManager.DisplayThumbnails(firstPage);
            }
            finally
            {
                lbSaveStatus.Text = status;
                pWait.Visible = false;
            }
            if (insertAt > firstPage)
            {
                pageManager.SelectedPage = firstPage;
                bUnsavedPages = true;
            }
        }

        /// <summary>
        /// Runs the TWAIN scan with the source's saved settings (TwainSettings.xml beside the
        /// program's settings) overridden by the driver settings, and returns the transferred page
        /// files in page order. The source chosen in the selection dialog is kept for the next scan.
        /// </summary>
        private List<string> ScanTwain(DriverSettings drv, string scanFolder)
        {
            TwainSettings twainSettings = TwainSettings.Load(Path.Combine(globalSettings.SettingsPath, "TwainSettings.xml"));
            // TWAIN pixel types: 0 black and white, 1 gray, 2 colour. Auto keeps the source's
            // last saved type (colour when nothing is saved yet).
            if (drv.ColorScheme == ScanColor.BlackWhite) twainSettings.ColorMode = 0;
            else if (drv.ColorScheme == ScanColor.Gray) twainSettings.ColorMode = 1;
            else if (drv.ColorScheme == ScanColor.Color || twainSettings.Dpi == 0) twainSettings.ColorMode = 2;
            twainSettings.Dpi = drv.Resolution;
            twainSettings.Feeder = drv.PaperSource == ScanSource.ssFeeder;
            twainSettings.Duplex = drv.Duplex == "1";
            twainSettings.ShowParametersDialog = drv.ParametersDialog;

            // The program keeps no TWAIN log (log: false).
            using (TwainScanController twain = new TwainScanController(this, drv, scanFolder, "scan",
                drv.SelectScannnerDialog, false, drv.DeviceId, twainSettings, false))
            {
                if (!twain.RunTwain())
                    throw new ApplicationException(twain.ProcessResult);
                if (!String.IsNullOrEmpty(twain.SelectedScanner))
                    drv.DeviceId = twain.SelectedScanner;
            }
            // The controller empties the folder before scanning; its page names sort in page order.
            List<string> files = new List<string>(Directory.GetFiles(scanFolder));
            files.Sort(StringComparer.Ordinal);
            return files;
        }
        #endregion
    }
}
