/*
 * Exercises the logger download, configuration, erase and no-logger paths against a flash image
 * kept in a temp file. The file is named by the FTDI_LOGGER_IMAGE environment variable. xUnit
 * builds a new instance for each test, so the constructor writes a fresh image with two used
 * blocks before every test, and Dispose clears the variable and deletes the file after it. Helpers
 * reach private form members through Priv. SearchedAndChecked runs the device search and checks
 * the USB row. Download then runs the save worker synchronously, inside ClosingModals, which
 * collects the boxes shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FTD2XX_NET;
using Xunit;

namespace MileNor.Tests
{
    /// <summary>The logger on the stand-in USB link, whose flash is the file FTDI_LOGGER_IMAGE names.</summary>
    public class LoggerTests : IDisposable
    {
        readonly string image = Path.GetTempFileName();

        public LoggerTests()
        {
            // 32 blocks of 0x10000 bytes each, all 0xFF; the erase test expects every byte back at
            // 0xFF.
            byte[] flash = Enumerable.Repeat((byte)0xFF, 32 * 0x10000).ToArray();
            // Block 7 gets sequence 1 with fixes for seconds 0 to 2, and block 4 below gets
            // sequence 2 with seconds 3 and 4. Read in sequence order, the five latitudes are
            // 47.50 to 47.54, even though block 4 has the lower index.
            UsedBlock(flash, 7, 1, 3, 0);
            UsedBlock(flash, 4, 2, 2, 3);
            File.WriteAllBytes(image, flash);
            // The variable is process-wide and stays set until Dispose or a test clears it.
            Environment.SetEnvironmentVariable("FTDI_LOGGER_IMAGE", image);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("FTDI_LOGGER_IMAGE", null);
            File.Delete(image);
        }

        /// <summary>A used block: high nibble 1 at byte 0, its sequence number at 8, size code 0 at 16, fixes from 32.</summary>
        static void UsedBlock(byte[] flash, int block, uint sequence, int fixes, int firstSecond)
        {
            int start = block * 0x10000;
            // Zeroing the 32-byte header leaves every header byte not set below at 0, including
            // the size code at 16.
            Array.Clear(flash, start, 32);
            flash[start] = 0x10;
            // BitConverter writes in machine byte order, which is little-endian on x86 and x64.
            BitConverter.GetBytes(sequence).CopyTo(flash, start + 8);
            for (int i = 0; i < fixes; i++)
            {
                int s = firstSecond + i;
                // Each record takes 18 bytes from offset 32. For second 3, latitude is 47.5 +
                // 3/100 = 47.53.
                Track.Record(Track.Fix(s, 47.5 + s / 100.0, 8.25, 300, 100, 0)).CopyTo(flash, start + 32 + 18 * i);
            }
        }

        /// <summary>The logger window after a search, with the USB logger it found checked.</summary>
        static DownloadForm SearchedAndChecked(AirObserverMain main, out ListViewItem usb)
        {
            Communication comms = Priv.Get<Communication>(main, "comms");
            // The form shares the main window's comms and result objects, which is how a finished
            // download reaches the main window's fields read later.
            DownloadForm download = new DownloadForm(comms, Priv.Get<DownoadResult>(main, "downloadResult"));
            Priv.Call(download, "getConnectedDevices");
            ListView loggers = Priv.Get<ListView>(download, "loggerlistView");
            // Single throws unless the search found exactly one USB logger.
            usb = loggers.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "USB");
            usb.Checked = true;
            // The check handler is invoked by hand with the checked item.
            Priv.Call(download, "loggerlistView_ItemChecked", loggers, new ItemCheckedEventArgs(usb));
            return download;
        }

        /// <summary>Runs the download worker and hands its outcome to the completion handler, as BackgroundWorker does; returns the boxes shown.</summary>
        static List<string> Download(DownloadForm download, string saved)
        {
            Priv.Set(download, "filepath", saved);
            BackgroundWorker worker = Priv.Get<BackgroundWorker>(download, "backgroundWorker2");
            // DoWork gets a null argument. Its Result and Cancel are passed into the completion
            // args with no error, so a cancellation seen by the worker reaches the completion
            // handler.
            DoWorkEventArgs work = new DoWorkEventArgs(null);
            return Priv.ClosingModals(() =>
            {
                Priv.Call(download, "backgroundWorker2_DoWork", worker, work);
                Priv.Call(download, "backgroundWorker2_RunWorkerCompleted", worker, new RunWorkerCompletedEventArgs(work.Result, null, work.Cancel));
            });
        }

        [Fact]
        public void DownloadSavesTheLogAndTheMainFormOpensIt()
        {
            AirObserverMain main = new AirObserverMain();
            ListViewItem usb;
            DownloadForm download = SearchedAndChecked(main, out usb);
            // The row text must equal the ID the logger reports.
            Assert.Equal(Priv.Get<Communication>(main, "comms").readLoggerID("USB"), usb.Text);

            string saved = Path.Combine(Track.TempDir(), "log.G00");
            Assert.Equal(new[] { "LOGGER DOWNLOAD" }, Download(download, saved));

            // The saved log carries the logger ID as 11 ASCII bytes from offset 18.
            Assert.Equal(usb.Text, Encoding.ASCII.GetString(File.ReadAllBytes(saved), 18, 11));
            // Three fixes from block 7 plus two from block 4.
            Assert.Equal(5, Priv.Get<int>(main, "numPoints"));
            gpsDataStruct[] fixes = Priv.Get<gpsDataStruct[]>(main, "GPSData");
            // The block with the lowest sequence number is read first.
            Assert.Equal(new[] { 47.5, 47.51, 47.52, 47.53, 47.54 }, fixes.Take(5).Select(f => f.gps.latitude).ToArray());
            // The main window keeps the serial number trimmed.
            Assert.Equal(usb.Text.Trim(), Priv.Get<string>(main, "loggerSerialNo"));
            Assert.Equal("1.2a", Priv.Get<string>(main, "loggerVerNo"));
        }

        [Fact]
        public void FailedOrCancelledDownloadIsNotReportedComplete()
        {
            ListViewItem usb;
            DownloadForm download = SearchedAndChecked(new AirObserverMain(), out usb);
            // The file cannot be written: its folder is gone.
            Assert.DoesNotContain("LOGGER DOWNLOAD", Download(download, Path.Combine(Track.TempDir(), "gone", "log.G00")));

            // The logger is unplugged after the search, so its memory cannot be read.
            Environment.SetEnvironmentVariable("FTDI_LOGGER_IMAGE", null);
            string saved = Path.Combine(Track.TempDir(), "log.G00");
            // The search already found the logger, so only the memory read fails.
            Assert.DoesNotContain("LOGGER DOWNLOAD", Download(download, saved));

            // Cancelled at once: the file is closed with the header written so far.
            Environment.SetEnvironmentVariable("FTDI_LOGGER_IMAGE", image);
            // CancelAsync throws InvalidOperationException unless the worker supports
            // cancellation. Here it marks cancellation pending before DoWork starts.
            Priv.Get<BackgroundWorker>(download, "backgroundWorker2").CancelAsync();
            Assert.Empty(Download(download, saved));
            // Only the 32-byte header reaches the file before the worker stops.
            Assert.Equal(32, new FileInfo(saved).Length);
        }

        [Fact]
        public void CancelClosesTheLoggerWindowOnceTheSearchIsDone()
        {
            DownloadForm download = new DownloadForm(new Communication(), new DownoadResult());
            download.Show();
            BackgroundWorker search = Priv.Get<BackgroundWorker>(download, "backgroundWorker1");
            DateTime limit = DateTime.Now.AddSeconds(20);
            while (search.IsBusy && DateTime.Now < limit) Application.DoEvents();
            Priv.Click(download, "cancelButton_Click");
            Assert.True(download.IsDisposed);
        }

        [Fact]
        public void ConfigurationWrittenIsReadBack()
        {
            Communication comms = new Communication();
            configForm first = new configForm(comms, "USB");
            Priv.Call(first, "configForm_Load", null, EventArgs.Empty);
            // Load reads the version from the logger.
            Assert.Equal("VER 1.2a", Priv.Get<TextBox>(first, "versionTextBox").Text);
            Priv.Get<TextBox>(first, "idTextBox").Text = "PILOT 42";
            Priv.Get<NumericUpDown>(first, "intervalUpDown").Value = 5;
            Priv.Get<NumericUpDown>(first, "offsetUpDown").Value = 120;
            Assert.Equal(new[] { "Configure Logger" }, Priv.ClosingModals(() => Priv.Click(first, "writeButton_Click")));
            // The ID write asks for no reply, and still leaves the USB device closed.
            Assert.False(Priv.Get<FTDI>(comms, "myFtdiDevice").IsOpen);

            configForm again = new configForm(comms, "USB");
            Priv.Call(again, "configForm_Load", null, EventArgs.Empty);
            // The space in the written ID comes back as an underscore.
            Assert.Equal("PILOT_42", Priv.Get<TextBox>(again, "idTextBox").Text);
            Assert.Equal(5, Priv.Get<NumericUpDown>(again, "intervalUpDown").Value);
            Assert.Equal(120, Priv.Get<NumericUpDown>(again, "offsetUpDown").Value);
        }

        [Fact]
        public void EraseLeavesNoUsedBlock()
        {
            Communication comms = new Communication();
            uint lowestSeq = 0, lowestBlock = 0;
            // Two used blocks. The lowest sequence, 1, sits in block 7.
            Assert.Equal(2, comms.getUsedGPSBlockCount(ref lowestSeq, ref lowestBlock, "USB"));
            Assert.Equal(7u, lowestBlock);
            Priv.ClosingModals(() => comms.clearLogger("USB"));
            Assert.Equal(0, comms.getUsedGPSBlockCount(ref lowestSeq, ref lowestBlock, "USB"));
            // The erase writes through to the image file.
            Assert.True(File.ReadAllBytes(image).All(b => b == 0xFF));
        }

        [Fact]
        public void ConfigureWithNoLoggerSaysSo()
        {
            // With no image, the menu action finds no logger.
            Environment.SetEnvironmentVariable("FTDI_LOGGER_IMAGE", null);
            AirObserverMain main = new AirObserverMain();
            List<string> boxes = Priv.ClosingModals(() => Priv.Click(main, "configureToolStripMenuItem_Click"));
            // The error box is the last one shown, and the configuration write box never appears.
            Assert.Equal("Download Error", boxes.Last());
            Assert.DoesNotContain("Configure Logger", boxes);
        }
    }
}
