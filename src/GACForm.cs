/*
 * Lets the user confirm and write a logged track as a GAC text file. The constructor keeps the fix
 * array, the fix count and the event list, and builds the target path from simInfo's folder and
 * name. On Save, gacText turns fixes 0 to numPoints-1 into records, and the whole text is written
 * as ASCII in one call. The window closes only when writing succeeds; otherwise the error is shown
 * and the window stays open for another try.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace MileNor
{
    /// <summary>
    /// Writes a track as a GAC file, the rally/precision flying logger file that follows the IGC
    /// record layout. simInfo holds the folder, the file name, the logger serial and its version.
    /// </summary>
    public partial class GACForm : KryptonForm
    {
        private gpsDataStruct[] GPSData;
        private int numPoints;
        private string[] simInfo;
        private List<int> e_events;
        private string filePath;

        public GACForm(gpsDataStruct[] data, int numPoints, string[] simInfo, List<int> events)
        {
            InitializeComponent();
            GPSData = data;
            this.numPoints = numPoints;
            this.simInfo = simInfo;
            e_events = events;
            // For example, folder "C:\logs" and name "race1" give "C:\logs\race1.GAC".
            filePath = Path.Combine(simInfo[0], simInfo[1] + ".GAC");
            infoLabel.Text = String.Format("Logger: {0}   Version: {1}\nFixes: {2}\nFile: {3}", simInfo[2], simInfo[3], numPoints, filePath);
        }

        /// <summary>
        /// A record, H records (date of the first fix, logger version), then for each fix its E
        /// record when an event starts there and its B record. Altitudes are held in feet and
        /// written in metres.
        /// </summary>
        private string gacText()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("AXXX{0}\r\n", simInfo[2]);
            // The date comes from fix 0 only, and year % 100 keeps two digits, so 2009 gives "09".
            builder.AppendFormat("HFDTE{0:00}{1:00}{2:00}\r\n", GPSData[0].day, GPSData[0].month, GPSData[0].year % 100);
            builder.AppendFormat("HFRFWFIRMWAREVERSION:{0}\r\n", simInfo[3]);
            for (int i = 0; i < numPoints; i++)
            {
                string time = String.Format("{0:00}{1:00}{2:00}", GPSData[i].hour, GPSData[i].minute, GPSData[i].second);
                // An E record comes just before the B record with the same time.
                if (e_events.Contains(i)) builder.AppendFormat("E{0}PEV\r\n", time);
                // The altitude in feet is divided by 3.28084 and rounded, so 1000 ft gives 305. It
                // is zero-padded to five digits after the fixed "A00000".
                builder.AppendFormat("B{0}{1}{2}A00000{3:00000}\r\n", time,
                    angle(GPSData[i].gps.latitude, "{0:00}{1:00000}", "N", "S"),
                    angle(GPSData[i].gps.longitude, "{0:000}{1:00000}", "E", "W"),
                    (int)Math.Round(GPSData[i].gps.altitude / 3.28084));
            }
            return builder.ToString();
        }

        /// <summary>Degrees, minutes and thousandths of a minute, then the hemisphere letter.</summary>
        private static string angle(double value, string format, string positive, string negative)
        {
            // Rounding to thousandths of a minute before splitting lets a value just under a whole
            // degree carry over cleanly. For example, 8.12345 gives 487407, so 8 degrees and
            // 07407, and longitude is written "00807407E".
            long thousandths = (long)Math.Round(Math.Abs(value) * 60000);
            return String.Format(format, thousandths / 60000, thousandths % 60000) + (value < 0 ? negative : positive);
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            try
            {
                // An exception from gacText or from the write lands in the catch, so nothing is
                // closed.
                File.WriteAllText(filePath, gacText(), Encoding.ASCII);
                MessageBox.Show("\t\t\n" + filePath + "\n\nSuccesfully Created!\t\t\n\n", "GAC Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("\t\t\nFailed to Export to GAC !!\n\n" + ex.Message + "\t\t\n\n", "GAC Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.kryptonPanel = new KryptonPanel();
            this.titleLabel = new KryptonLabel();
            this.infoLabel = new KryptonLabel();
            this.saveButton = new KryptonButton();
            this.cancelButton = new KryptonButton();
            this.kryptonPanel.SuspendLayout();
            this.SuspendLayout();
            this.titleLabel.LabelStyle = LabelStyle.TitlePanel;
            this.titleLabel.Location = new System.Drawing.Point(100, 3);
            this.titleLabel.Values.Text = "GAC Export";
            this.infoLabel.Location = new System.Drawing.Point(15, 40);
            this.infoLabel.MaximumSize = new System.Drawing.Size(330, 0);
            this.saveButton.Location = new System.Drawing.Point(70, 130);
            this.saveButton.Size = new System.Drawing.Size(90, 25);
            this.saveButton.Values.Text = "Save";
            this.saveButton.Click += new EventHandler(this.saveButton_Click);
            this.cancelButton.Location = new System.Drawing.Point(190, 130);
            this.cancelButton.Size = new System.Drawing.Size(90, 25);
            this.cancelButton.Values.Text = "Cancel";
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            this.kryptonPanel.Controls.Add(this.titleLabel);
            this.kryptonPanel.Controls.Add(this.infoLabel);
            this.kryptonPanel.Controls.Add(this.saveButton);
            this.kryptonPanel.Controls.Add(this.cancelButton);
            this.kryptonPanel.Dock = DockStyle.Fill;
            this.ClientSize = new System.Drawing.Size(350, 170);
            this.Controls.Add(this.kryptonPanel);
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "GAC Export";
            this.kryptonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private KryptonPanel kryptonPanel;
        private KryptonLabel titleLabel;
        private KryptonLabel infoLabel;
        private KryptonButton saveButton;
        private KryptonButton cancelButton;
    }
}
