using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Steema.TeeChart.Styles;

namespace MileNor
{
    public partial class AirObserverMain : KryptonForm
    {
        // A logger holds 32 blocks of 0x10000 bytes, so at most about 116500 18-byte fixes.
        private const int MAX_SIZE_DATA = 120000;
        private const int MAX_SIZE_COURSE = 100;
        // Size of the text buffer decodeGPS builds a coordinate in ("+008.12345" and a terminator).
        private const int COORDINATE_TEXT_SIZE = 11;
        // 1 when the speeds are logged for agricultural observation, in km/h rather than knots.
        private int AGRI_OBS = 0;
        private int Over220 = 0;

        private gpsDataStruct[] GPSData = new gpsDataStruct[MAX_SIZE_DATA];
        private dataCourseStruct[] COURSEData = new dataCourseStruct[MAX_SIZE_COURSE];
        private dataSegmentStruct[] SEGMENTData = new dataSegmentStruct[MAX_SIZE_COURSE];
        private dataCourseStruct[] MARKERData = new dataCourseStruct[MAX_SIZE_COURSE];
        private dataCourseStruct TOPData, LDPData;

        private bool COURSE_LOADED = false;
        private bool FLIGHT_LOG_LOADED = false;
        private int numPoints = 0, coursePoints = 0, markerPoints = 0;
        private int TOPFound = 0, LDPFound = 0, FoundISP = 0, FoundIFP = 0;
        private string courseFilePath = "";

        private Communication comms = new Communication();
        private string comportName;
        private DownoadResult downloadResult;
        private string loggerSerialNo = "", loggerVerNo = "";
        /// <summary>The fixes at which an input line becomes active.</summary>
        private List<int> e_events = new List<int>();

        private int RPMode = 0;
        private int prevClickedPointer = -1;
        private int zoomCount = 0;
        private int selectedIndex = -1;

        public AirObserverMain()
        {
            InitializeComponent();
            comportName = Properties.Settings.Default.comPort;
            downloadResult = new DownoadResult();
            downloadResult.DownloadComplete += new DownloadCompleteCallback(downloadResult_DownloadComplete);

            int mode;
            int.TryParse(Properties.Settings.Default.previousMode, out mode);
            ChangeMode(mode);
        }

        /// <summary>
        /// Reads a .G00 flight log: a 32-byte header (version at 16-17, logger ID at 18-28), then
        /// the logged records. A record decodeGPS accepts is kept and the reader moves on 18 bytes;
        /// otherwise it moves on one byte.
        /// </summary>
        private void ReadFlightLogExecute(string filePath)
        {
            byte[] file = File.ReadAllBytes(filePath);
            byte[] record = new byte[18];
            gpsDataStruct d = new gpsDataStruct(0);

            gpsSeries.Clear();
            e_events.Clear();
            numPoints = 0;
            Over220 = 0;
            prevClickedPointer = -1;

            if (file.Length >= 32)
            {
                loggerSerialNo = Encoding.ASCII.GetString(file, 18, 11).Trim('\0', ' ');
                // DownloadForm packs version characters 4 and 6 as two nibbles, then character 7.
                loggerVerNo = String.Format("{0}.{1}{2}", file[16] >> 4, file[16] & 0x0F, file[17] > 0 ? ((char)file[17]).ToString() : "");
            }

            for (int pos = 32; pos + 18 <= file.Length && numPoints < MAX_SIZE_DATA; )
            {
                Array.Copy(file, pos, record, 0, 18);
                if (decodeGPS(record, ref d) == 0)
                {
                    byte previousInputs = numPoints > 0 ? GPSData[numPoints - 1].eInputs : (byte)0;
                    if ((d.eInputs & ~previousInputs) != 0) e_events.Add(numPoints);
                    GPSData[numPoints] = d;
                    gpsSeries.Add(d.gps.longitude, d.gps.latitude);
                    numPoints++;
                    pos += 18;
                }
                else
                {
                    pos++;
                }
            }

            FLIGHT_LOG_LOADED = numPoints > 0;
            tChart1.Header.Lines[1] = "Flight Log-> " + filePath;
            tChart1.Refresh();
        }

        private void downloadResult_DownloadComplete(object sender, DOWNLOADCOMPLETE_EVENTARGS e)
        {
            ReadFlightLogExecute(e.filePath);
        }

        /// <summary>
        /// Puts the course line on courseSeries (fillMarkerSeries, which always follows, redraws the
        /// chart) and lists each course point (name, turn, gate length in NM), so row i of the
        /// results list is COURSEData[i].
        /// </summary>
        private void fillCourseSeries()
        {
            courseSeries.Clear();
            for (int i = 0; i < coursePoints; i++)
            {
                courseSeries.Add(COURSEData[i].gps.longitude, COURSEData[i].gps.latitude);
                string turn = COURSEData[i].turnDirection == Turn_Direction.RIGHT ? "R" : COURSEData[i].turnDirection == Turn_Direction.LEFT ? "L" : "R/L";
                updateListView(resultsListView, COURSEData[i].name, turn, String.Format("{0:0.00}", COURSEData[i].length));
            }
        }

        /// <summary>
        /// Draws the markers and the gates: each course point's gate on append1, TOP on append2
        /// and LDP on append3.
        /// </summary>
        private void fillMarkerSeries()
        {
            markerSeries.Clear();
            append1.Clear();
            append2.Clear();
            append3.Clear();
            for (int i = 0; i < markerPoints; i++)
            {
                markerSeries.Add(MARKERData[i].gps.longitude, MARKERData[i].gps.latitude);
            }
            for (int i = 0; i < coursePoints; i++)
            {
                addGate(append1, COURSEData[i]);
            }
            if (TOPFound > 0) addGate(append2, TOPData);
            if (LDPFound > 0) addGate(append3, LDPData);
            tChart1.Refresh();
        }

        private void addGate(Line series, dataCourseStruct gate)
        {
            series.Add(gate.p1.longitude, gate.p1.latitude);
            series.Add(gate.p2.longitude, gate.p2.latitude);
            series.AddNull();
        }

        /// <summary>
        /// True course from a to b in degrees, 0 to 360 (the initial great-circle course).
        /// </summary>
        private double course(wgs84Struct a, wgs84Struct b)
        {
            double lat1 = a.latitude * Math.PI / 180, lat2 = b.latitude * Math.PI / 180;
            double dLon = (b.longitude - a.longitude) * Math.PI / 180;
            double y = Math.Sin(dLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
            return (Math.Atan2(y, x) * 180 / Math.PI + 360) % 360;
        }

        /// <summary>
        /// Sets dest to the point at the given true course and distance from from; one NM is one
        /// minute of arc. dest.altitude is left as it is.
        /// </summary>
        private void gpsTo(ref wgs84Struct dest, wgs84Struct from, double courseDeg, double distanceNM)
        {
            double d = distanceNM / 60 * Math.PI / 180;
            double tc = courseDeg * Math.PI / 180;
            double lat1 = from.latitude * Math.PI / 180, lon1 = from.longitude * Math.PI / 180;
            double lat = Math.Asin(Math.Sin(lat1) * Math.Cos(d) + Math.Cos(lat1) * Math.Sin(d) * Math.Cos(tc));
            double lon = lon1 + Math.Atan2(Math.Sin(tc) * Math.Sin(d) * Math.Cos(lat1), Math.Cos(d) - Math.Sin(lat1) * Math.Sin(lat));
            dest.latitude = lat * 180 / Math.PI;
            dest.longitude = ((lon * 180 / Math.PI + 540) % 360) - 180;
        }

        private int GetMax(int[] values)
        {
            int max = values[0];
            foreach (int v in values) if (v > max) max = v;
            return max;
        }

        private int GetMin(int[] values)
        {
            int min = values[0];
            foreach (int v in values) if (v < min) min = v;
            return min;
        }

        /// <summary>
        /// A colour ramp from blue (min) through green to red (max), with the given alpha. With
        /// min equal to max every speed is blue.
        /// </summary>
        private Color calc2Color(int speed, int alpha, double min, double max)
        {
            double t = max > min ? (speed - min) / (max - min) : 0;
            t = Math.Max(0, Math.Min(1, t));
            if (t < 0.5)
            {
                return Color.FromArgb(alpha, 0, (int)(510 * t), (int)(255 - 510 * t));
            }
            return Color.FromArgb(alpha, (int)(510 * (t - 0.5)), (int)(255 - 510 * (t - 0.5)), 0);
        }

        /// <summary>
        /// Degrees and decimal minutes, e.g. -8.1234 gives "-8° 07.404'".
        /// </summary>
        private string degToString(double deg)
        {
            double abs = Math.Abs(deg);
            int whole = (int)abs;
            return String.Format("{0}{1}° {2:00.000}'", deg < 0 ? "-" : "", whole, (abs - whole) * 60);
        }

        private void tChart1_ClickSeries(object sender, Series s, int valueIndex, MouseEventArgs e)
        {
            if (s == gpsSeries && valueIndex < numPoints)
            {
                prevClickedPointer = valueIndex;
                updateStatisticListview(valueIndex);
            }
        }

        private void tChart1_Zoomed(object sender, EventArgs e)
        {
            zoomCount++;
        }

        /// <summary>
        /// Shows a file dialog; returns the chosen path, or null when it is cancelled.
        /// </summary>
        private string askFileName(FileDialog dialog, string title, string filter)
        {
            dialog.Title = title;
            dialog.Filter = filter;
            string path = dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
            dialog.Dispose();
            return path;
        }

        private void openCourseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = askFileName(new OpenFileDialog(), "Open Course File", "Course files (*.txt;*.csv)|*.txt;*.csv|All files (*.*)|*.*");
            if (path != null)
            {
                courseFilePath = path;
                ReadCourseExecute(courseFilePath);
            }
        }

        private void openFlightLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = askFileName(new OpenFileDialog(), "Open Flight Log", "GPS FILES (*.G00)|*.G00|All files (*.*)|*.*");
            if (path != null) ReadFlightLogExecute(path);
        }

        private void googleEarthToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = askFileName(new SaveFileDialog(), "Export to Google Earth", "KML files (*.KML)|*.KML");
            if (path == null) return;
            string dir = Path.GetDirectoryName(path), name = Path.GetFileNameWithoutExtension(path);
            generateKMLFile(dir, name);
            if (numPoints > 0) kmlExport(dir, name);
        }

        private void gacToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = askFileName(new SaveFileDialog(), "Export to GAC", "GAC files (*.GAC)|*.GAC");
            if (path != null) GacExport(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
        }

        private void downloadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DownloadForm form = new DownloadForm(comms, downloadResult);
            form.ShowDialog(this);
            form.Dispose();
        }

        private void rallyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeMode(0);
        }

        private void precisionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeMode(1);
        }

        private void racingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeMode(2);
        }
    }
}
