#region FILE INFORMATION
// +-------------------------------------------------------------------------
// | FILE          DownloadForm.cs
// |
// | CLASS         DownloadForm
// |
// | DESCRIPTION   Logger download/configure and clear-logger window for the
// |               AirObserver current Krypton UI.
// |
// | STANDARDS     WINCE and WINDOWS
// | COMPILER      Microsoft .net
// +-------------------------------------------------------------------------
#endregion
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using ComponentFactory.Krypton.Toolkit;
using System.Globalization;

namespace MileNor
{
    public partial class DownloadForm : ComponentFactory.Krypton.Toolkit.KryptonForm
    {
        private delegate void updateListViewCallback(string name, string comms, string port);
        private delegate void updateStatusStripCallback(string labelText, int percent);

        private List<ListViewItem> viewItems = new List<ListViewItem>();
        private List<ListViewItem> selectedItems = new List<ListViewItem>();
        private string filepath = "";
        Communication comms;

        //used to indicate that the from must close after all the background workers are done
        private bool closeWindow = false;

        /*sent back to the main form to let it know a download happened and to add it in the tree view*/
        public DownoadResult downloadResult;

        public DownloadForm()
        {
            // The culture is fixed to en-US here and on each worker thread so that number
            // formatting is the same everywhere.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            InitializeComponent();
        }

        public DownloadForm(Communication c, DownoadResult dresult)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            InitializeComponent();
            comms = c;
            downloadResult = dresult;
        }

        private void DownloadForm_Load(object sender, EventArgs e)
        {
            backgroundWorker1.RunWorkerAsync();
            this.searchButton.Enabled = false;
            this.statusLabel.Text = "Searching for Loggers";
            this.statusProgressBar.Enabled = true;
            this.statusProgressBar.Visible = true;
            this.statusProgressBar.Style = ProgressBarStyle.Marquee;
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            BackgroundWorker worker = sender as BackgroundWorker;

            if (worker.CancellationPending == true)
            {
                e.Cancel = true;
                return;
            }

            getConnectedDevices();

            if (worker.CancellationPending == true)
            {
                e.Cancel = true;
            }
        }

        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.searchButton.Enabled = true;
            this.statusLabel.Text = "Done";
            this.statusProgressBar.Enabled = false;
            this.statusProgressBar.Visible = false;

            // If Cancel was pressed during a search, the form closes once the worker has finished.
            if (closeWindow == true)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Checking and selection mirror each other through this handler and
        /// loggerlistView_ItemSelectionChanged. selectedItems is kept in step with the checked
        /// items.
        /// </summary>
        private void loggerlistView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (e.Item.Checked == true)
            {
                this.selectedItems.Add(e.Item);
                e.Item.Selected = true;
            }
            else
            {
                e.Item.Selected = false;
                this.selectedItems.Remove(e.Item);
            }
        }

        private void getConnectedDevices()
        {
            comms.getConnectedLoggers();

            if (comms.USB_PRESENT == true)
            {
                string logID = comms.readLoggerID("USB");
                updateUloggerlistView(logID, "USB", "");
            }

            if (comms.SERIAL_PRESENT == true)
            {


                string logID = comms.readLoggerID("SERIAL");
                updateUloggerlistView(logID, "SERIAL", "");
            }
        }

        /// <summary>
        /// Given some of the logger properties, the view will be updated to this new information
        /// </summary>
        /// <param name="name"></param>
        private void updateUloggerlistView(string name, string comms, string port)
        {
            // The search runs on backgroundWorker1, so list changes must be marshalled onto the UI
            // thread.
            if (this.loggerlistView.InvokeRequired)
            {
                updateListViewCallback u = new updateListViewCallback(updateUloggerlistView);
                this.Invoke(u, new object[] { name, comms, port });
            }
            else
            {
                ListViewItem item = new ListViewItem(name);
                ListViewItem.ListViewSubItem commsSubItem = new ListViewItem.ListViewSubItem(item, comms);
                ListViewItem.ListViewSubItem portSubItem = new ListViewItem.ListViewSubItem(item, port);
                commsSubItem.Name = "comms";
                portSubItem.Name = "port";

                item.SubItems.Insert(1, commsSubItem);
                item.SubItems.Insert(2, portSubItem);
                this.loggerlistView.Items.Add(item);
                updateItemList(item);
            }
        }

        private void updateItemList(ListViewItem item)
        {
            // viewItems starts empty and is only added to when it already has items, so it never
            // grows.
            if (viewItems.Count > 0)
            {
                if (!this.viewItems.Contains(item))
                {
                    this.viewItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Only the first selected logger is used, through getCommsType(0).
        /// </summary>
        private void DownloadButton_Click(object sender, EventArgs e)
        {
            if (selectedItems.Count > 0)
            {
                SaveFileDialog savefiledialog = new SaveFileDialog();
                savefiledialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                savefiledialog.Filter = "GPS FILES (*.G00)|*.G00";
                savefiledialog.AddExtension = true;
                savefiledialog.Title = "Save Logger Data to File:";

                DialogResult resultSave = savefiledialog.ShowDialog();
                savefiledialog.Dispose();

                if (resultSave == DialogResult.OK)
                {
                    //get the path to the file to save to
                    filepath = savefiledialog.FileName;
                    /*start the new thread that downloads and saved the logger data to file*/
                    backgroundWorker2.RunWorkerAsync();
                    // The buttons stay disabled until backgroundWorker2_RunWorkerCompleted turns
                    // them back on.
                    setEnable(false);
                    statusProgressBar.Visible = true;
                }

            }
            else
            {
                MessageBox.Show("\n\nPlease Selecet Logger to Download From\t\n\n", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void searchButton_Click(object sender, EventArgs e)
        {
            loggerlistView.Items.Clear();
            selectedItems.Clear();
            statusLabel.Text = "Searching for Loggers";
            this.statusProgressBar.Enabled = true;
            this.statusProgressBar.Visible = true;
            this.statusProgressBar.Style = ProgressBarStyle.Marquee;
            // Search can start only when backgroundWorker1 is idle. The button stays disabled
            // until the worker completes, because RunWorkerAsync throws if the worker is already
            // busy.
            backgroundWorker1.RunWorkerAsync();
            this.searchButton.Enabled = false;
        }

        private void configButton_Click(object sender, EventArgs e)
        {
            if (selectedItems.Count > 0)
            {
                configForm f = new configForm(comms, getCommsType(0));
                f.Show(this);
            }
            else
            {
                MessageBox.Show("\n\nPlease Selecet Logger to Configure \t\n\n", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private string getCommsType(int index)
        {
            // Subitem 1 is the "comms" column that updateUloggerlistView inserts. This throws if
            // the index is past the end of selectedItems.
            return selectedItems[index].SubItems[1].Text;
        }

        /// <summary>
        /// Download the logger memory and save it to a file given the file path and communication type (USB or SERIAL)
        /// </summary>
        private void backgroundWorker2_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            BackgroundWorker worker = sender as BackgroundWorker;

            int read_ok;
            string loggerId = "";
            string loggerFw = "";
            byte[] data = new byte[256];
            int totalUsedBlocks = 0;
            uint lowestSeq = 0;
            uint lowestBlock = 0;

            // The selected list item decides the link. Its subitem 1 holds "USB" or "SERIAL".
            string c = getCommsType(0);
            System.IO.FileStream fout = null;

            try
            {

                updateStatus("Preparing to Download", 0);

                if (selectedItems.Count > 0)
                {
                    if (c == "SERIAL")
                    {
                        // Serial downloads run at 56000 baud, and the rate is set back to 9600
                        // after the download, whether it succeeded, failed or was cancelled.
                        comms.setBaud(56000);
                    }

                    loggerId = comms.readLoggerID(c);
                    loggerFw = comms.readVersion(c);


                    if ((loggerId != "") && (loggerFw != ""))
                    {
                        //store the id string
                        Array.Copy(System.Text.Encoding.ASCII.GetBytes(loggerId), 0, data, 18, 11);

                        if (loggerFw[0] > 0)
                        {
                            // Characters 4 and 6 of the version string are taken as ASCII digits
                            // and packed into one byte as two nibbles. Example: '1' and '2' give
                            // 0x12. The string must be at least 8 characters long or this throws.
                            data[16] = (byte)(((loggerFw[4] - 0x30) << 4) + (loggerFw[6] - 0x30));
                            data[17] = (byte)loggerFw[7];
                        }
                    }

                    totalUsedBlocks = comms.getUsedGPSBlockCount(ref lowestSeq, ref lowestBlock, c);

                    int err = 0;
                    int usedBlocksCount = 0;
                    // Reading starts at the block number returned in lowestBlock and walks
                    // forward; the loop ends when it comes back around to that same number.
                    int currentBlock = (int)lowestBlock;
                    double prog = 0;

                    //remove the file if it already exists
                    System.IO.File.Delete(filepath);

                    System.IO.FileInfo fi = new System.IO.FileInfo(filepath);
                    fout = fi.OpenWrite();

                    System.IO.StreamWriter sw = new System.IO.StreamWriter(fout);
                    fout.Flush();

                    //store the initial data for this file
                    fout.Write(data, 0, 32);

                    do
                    {
                        /*A cancellation was requested, handle it*/
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // The first 32 bytes of each block are read as a header. Byte 0 must have
                        // 0x1 in its high nibble, and bytes 16-17 must not be 0xFFFF, before the
                        // block's log is read.
                        read_ok = comms.flashReadData(data, 32, currentBlock, 0, c);

                        if (read_ok > 0)
                        {
                            //need to check for returned data that is not garbage
                            if ((data[0] & 0xf0) == 0x10)
                            {
                                //check this block has data in it, not this is irrelavent since we are checking all block not the one
                                //stored into file
                                if ((UInt16)(data[16] + (data[17] * 256)) != 0xFFFF)// this is the indicator of having log data in here
                                {
                                    usedBlocksCount = usedBlocksCount + 1;

                                    //need to find out the page data and each time asking for it
                                    int step = 128;

                                    //get the logger data size
                                    UInt16 logStart = (UInt16)(data[16] + (data[17] * 256));
                                    long logDataSize = comms.getFAddr(logStart);

                                    /* The max data we can get is 128 byte each time*/
                                    int iterateCount = (int)(logDataSize / step);

                                    // i only advances after a good read, so a failed read retries
                                    // the same offset until four errors in a row.
                                    for (int i = 0; i < iterateCount; )
                                    {
                                        /*A cancellation was requested, handle it*/
                                        if (worker.CancellationPending)
                                        {
                                            e.Cancel = true;
                                            return;
                                        }

                                        read_ok = comms.flashReadData(data, (byte)step, currentBlock, (uint)(i * step), c);

                                        if (read_ok > 0)
                                        {
                                            err = 0;

                                            /*the fist block of 128 bytes contain the same data header as the block it belongs to,
                                             so we only need to store that 128 and no the 256*/
                                            if (i == 0)
                                                fout.Write(data, 32, step - 32);
                                            else
                                                fout.Write(data, 0, step);

                                            // Progress is i*step over 0x200*step, so totalUsedBlocks
                                            // cancels out and the bar tracks only the page within
                                            // the current block. Example: i=256 gives
                                            // 256*128/(512*128)*100 = 50, and the bar restarts for
                                            // each block.
                                            prog = ((double)(totalUsedBlocks * i * step) / (double)(totalUsedBlocks * 0x200 * (double)step)) * 100;
                                            updateStatus(string.Format("Downloading Block {0:G} of {1:G} ", usedBlocksCount, totalUsedBlocks), (int)prog);
                                            i++;
                                        }
                                        else
                                        {
                                            err = err + 1;
                                            if (err >= 4)
                                            {
                                                MessageBox.Show(string.Format("\n\nError reading memory {0:G} of block {1:G}\t\t\n\n", i * step, usedBlocksCount), "Logger Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("\n\nError reading from logger", "Logger Download\t\t\n\n", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }
                        currentBlock = currentBlock + 1;
                        // Block numbers wrap from 0x1F back to 0, so at most 0x20 blocks are
                        // visited before the loop returns to the start block.
                        if (currentBlock >= 0x20)
                        {
                            currentBlock = 0;
                        }

                    } while ((currentBlock != lowestBlock) && (err <= 3));

                    // Both read errors leave the loop with the last read failed; only a whole
                    // download is reported complete.
                    e.Result = read_ok > 0;
                    sw.Close();
                    fout.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (fout != null)
                {
                    fout.Close();
                }

                if (c == "SERIAL")
                {
                    comms.setBaud(9600);
                }
            }

            updateStatus("Done", 0);
        }

        private void backgroundWorker2_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        private void backgroundWorker2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            try
            {
                setEnable(true);
                statusProgressBar.Visible = false;

                // The main form is told about a completed download only when the worker was not
                // cancelled and read the whole logger.
                if (!e.Cancelled && e.Result is true)
                {
                    MessageBox.Show("\nDownload complete\t\t\n\n", "LOGGER DOWNLOAD", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    downloadResult.fireDownloadCompletEvent(filepath);
                }
                else
                {
                    updateStatus("Done", 0);
                }

                if (closeWindow == true)
                {
                    this.Close();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (closeWindow == true)
                {
                    this.Close();
                }
            }
        }

        private void updateStatus(string labelText, int percent)
        {
            // The download runs on backgroundWorker2, so status updates are marshalled onto the UI
            // thread. percent must be within the progress bar's range, which is 0-100 by default.
            if (this.statusStrip1.InvokeRequired)
            {
                updateStatusStripCallback u = new updateStatusStripCallback(updateStatus);
                this.Invoke(u, new object[] { labelText, percent });
            }
            else
            {
                this.statusLabel.Text = labelText;
                this.statusProgressBar.Value = percent;
            }
        }

        private void setEnable(bool enable)
        {
            this.DownloadButton.Enabled = enable;
            this.configButton.Enabled = enable;
            this.searchButton.Enabled = enable;
            this.clearLoggerButton.Enabled = enable;
        }

        /// <summary>
        /// The erase cannot be cancelled, because DoWork never checks CancellationPending.
        /// </summary>
        private void backgroundWorker3_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            comms.clearLogger(getCommsType(0));
        }

        private void backgroundWorker3_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        private void backgroundWorker3_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            setEnable(true);
        }

        /// <summary>
        /// Closing is refused while either worker is still busy. The worker's completion handler
        /// closes the form once closeWindow has been set by Cancel.
        /// </summary>
        private void DownloadForm_FormClosing(object sender, FormClosingEventArgs e)
        {

            if (this.backgroundWorker1.IsBusy)
            {
                this.backgroundWorker1.CancelAsync();
            }

            if (this.backgroundWorker2.IsBusy)
            {
                this.backgroundWorker2.CancelAsync();
                MessageBox.Show("Confirm cancellation", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            try
            {
                comms.closeComPort();
            }
            catch (Exception)
            {
            }

            // This runs after CancelAsync, but IsBusy stays true until the worker actually ends,
            // so this close attempt is refused.
            if (this.backgroundWorker1.IsBusy || this.backgroundWorker2.IsBusy)
            {
                e.Cancel = true;
            }

        }

        /// <summary>
        /// Closes the form at once when no worker runs; otherwise setting closeWindow means the
        /// completion handlers close it after the running worker ends.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            try
            {

                if (this.backgroundWorker1.IsBusy)
                {
                    this.backgroundWorker1.CancelAsync();
                }

                if (this.backgroundWorker2.IsBusy)
                {
                    this.backgroundWorker2.CancelAsync();
                    MessageBox.Show("\n\nConfirm cancellation\t\t\n\n", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                comms.closeComPort();
            }
            catch (Exception)
            {
            }
            finally
            {
                closeWindow = true;
                // With no worker running, no completion handler is left to close the form.
                if (!this.backgroundWorker1.IsBusy && !this.backgroundWorker2.IsBusy)
                {
                    this.Close();
                }
            }

        }

        private void clearLoggerButton_Click(object sender, EventArgs e)
        {
            if (selectedItems.Count > 0)
            {
                DialogResult result = MessageBox.Show("\n\nSure you want to delete the logger data?\t\t\n\n", "Erase Logger",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    backgroundWorker3.RunWorkerAsync();
                    setEnable(false);
                }
            }
            else
            {
                MessageBox.Show("\n\nPlease Selecet Logger to Erase\t\n\n", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void loggerlistView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected == true)
            {
                e.Item.Checked = true;
            }
            else
            {
                e.Item.Checked = false;
            }
        }
    }
}
