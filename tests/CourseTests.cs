/*
 * Checks how the form reads a course file. Each text line becomes a gated course point, a
 * standalone TOP or LDP point, a marker, or nothing, and the results list, chart header and chart
 * series are filled from them. LoadCourse writes the shared sample lines to a temporary file and
 * drives the form's private reader through Priv, so every test starts from the same parsed course
 * without a dialog. Later tests check that selecting a list row recentres the chart, that a
 * decimal-comma culture changes nothing, and how single coordinate strings convert to degrees.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Steema.TeeChart;
using Steema.TeeChart.Styles;
using Xunit;

namespace MileNor.Tests
{
    public class CourseTests
    {
        /// <summary>
        /// Each line reads latitude, longitude, direction, gate and name, and coordinates are
        /// degrees.minutes.fraction, so "47.30.0" is 47.5. A gate may carry an R or L prefix before
        /// its size in NM. The marker line has an empty gate, and the tests expect the three-field
        /// last line to count as neither a course point nor a marker.
        /// </summary>
        static readonly string[] CourseLines =
        {
            "47.30.0,8.30.0,500,R1.0,ISP",
            "47.40.0,8.30.0,500,L0.5,TP1",
            "47.40.0,8.45.0,500,0.5,IFP",
            "47.45.0,8.35.0,90,0.3,TOP",
            "47.20.0,8.40.0,270,0.3,LDP",
            "47.32.0,8.52.0,0,,MARKER A",
            "47.1,8.1,0",
        };

        /// <summary>
        /// Sets courseFilePath as well as passing the path, then runs the reader directly on a form
        /// that is not shown. The temporary file is left in place.
        /// </summary>
        static AirObserverMain LoadCourse(out string path)
        {
            path = Path.GetTempFileName();
            File.WriteAllLines(path, CourseLines);
            AirObserverMain form = new AirObserverMain();
            Priv.Set(form, "courseFilePath", path);
            Priv.Call(form, "ReadCourseExecute", path);
            return form;
        }

        [Fact]
        public void CourseFileGivesPointsGatesMarkersAndRows()
        {
            string path;
            AirObserverMain form = LoadCourse(out path);

            // Only ISP, TP1 and IFP count as course points, while TOP and LDP go to their own
            // fields.
            Assert.Equal(3, Priv.Get<int>(form, "coursePoints"));
            Assert.Equal(1, Priv.Get<int>(form, "markerPoints"));
            dataCourseStruct[] course = Priv.Get<dataCourseStruct[]>(form, "COURSEData");
            dataCourseStruct marker = Priv.Get<dataCourseStruct[]>(form, "MARKERData")[0];
            Assert.Equal("MARKER A", marker.name);
            Assert.Equal(47 + 32.0 / 60, marker.gps.latitude, 9);

            // ISP and TP1 gates lie across the northbound first leg: east and west, at the given NM.
            double oneNMOfLongitude = 1.0 / 60 / Math.Cos(47.5 * Math.PI / 180);
            // One NM is 1/60 degree of latitude, and a degree of longitude shrinks by
            // cos(latitude). At 47.5 degrees that gives 0.0167 / 0.6756 = 0.0247 degrees, so the
            // ISP gate ends sit that far east and west of 8.5, one full gate size on each side.
            Assert.Equal(8.5 + oneNMOfLongitude, course[0].p1.longitude, 4);
            Assert.Equal(8.5 - oneNMOfLongitude, course[0].p2.longitude, 4);
            Assert.Equal(47.5, course[0].p1.latitude, 4);
            // TP1 sits at 47 + 40/60 = 47.667 on the same north-south leg, so its gate end keeps
            // that latitude.
            Assert.Equal(47 + 40.0 / 60, course[1].p2.latitude, 4);
            // IFP's gate is across the eastbound leg into it: north and south.
            Assert.Equal(47 + 40.0 / 60 - 0.5 / 60, course[2].p1.latitude, 4);
            // With a 0.5 NM gate, IFP's first end lies 0.5/60 = 0.0083 degrees south of 47.667, at
            // IFP's own longitude 8.75.
            Assert.Equal(8.75, course[2].p1.longitude, 3);
            // TOP and LDP gates are across their given directions (90 and 270 degrees).
            dataCourseStruct top = Priv.Get<dataCourseStruct>(form, "TOPData");
            dataCourseStruct ldp = Priv.Get<dataCourseStruct>(form, "LDPData");
            // Direction 90 sets TOP's gate north-south, with ends 0.005 degrees either side of
            // 47.75. LDP's 270 reverses the order, so its first end is the northern one at 47.338.
            Assert.Equal(47.75 - 0.3 / 60, top.p1.latitude, 4);
            Assert.Equal(47.75 + 0.3 / 60, top.p2.latitude, 4);
            Assert.Equal(47 + 20.0 / 60 + 0.3 / 60, ldp.p1.latitude, 4);

            ListView rows = Priv.Get<ListView>(form, "resultsListView");
            // The rows list only the three course points. A bare gate size such as IFP's 0.5 shows
            // as R/L, while R1.0 splits into side R and size 1.00.
            Assert.Equal(3, rows.Items.Count);
            Assert.Equal(new[] { "ISP", "R", "1.00" }, new[] { rows.Items[0].Text, rows.Items[0].SubItems[1].Text, rows.Items[0].SubItems[2].Text });
            Assert.Equal("R/L", rows.Items[2].SubItems[1].Text);

            TChart chart = Priv.Get<TChart>(form, "tChart1");
            Assert.Equal("Course-> " + path, chart.Header.Lines[0]);
            // The second header line reports that no flight log has been read.
            Assert.Equal("No Track Loaded", chart.Header.Lines[1]);
            // These sizes pin down how many chart points the reader adds for three course points
            // and one marker.
            Assert.Equal(3, Priv.Get<Series>(form, "courseSeries").Count);
            Assert.Equal(1, Priv.Get<Series>(form, "markerSeries").Count);
            Assert.Equal(9, Priv.Get<Series>(form, "append1").Count);
            Assert.Equal(3, Priv.Get<Series>(form, "append2").Count);
            Assert.Equal(3, Priv.Get<Series>(form, "append3").Count);
        }

        [Fact]
        public void SelectingARowZoomsToThatPointFromTheFullView()
        {
            string path;
            AirObserverMain form = LoadCourse(out path);
            form.Show();
            TChart chart = Priv.Get<TChart>(form, "tChart1");
            ListView rows = Priv.Get<ListView>(form, "resultsListView");
            dataCourseStruct[] course = Priv.Get<dataCourseStruct[]>(form, "COURSEData");

            // These hold the zoomed bottom-axis width after each selection. Equal widths show that
            // each zoom starts from the full course view, not from the previous zoom.
            double[] widths = new double[2];
            for (int row = 1; row <= 2; row++)
            {
                rows.Items[row].Selected = true;
                // The handler is called directly with the list as sender. zoomCount still reads 1
                // on the second row, so a new selection does not stack on the earlier zoom.
                Priv.Call(form, "resultsListView_SelectedIndexChanged", rows, EventArgs.Empty);
                Assert.Equal(1, Priv.Get<int>(form, "zoomCount"));
                // The selected point must sit at the centre of both axes, to three decimals.
                Assert.Equal(course[row].gps.longitude, (chart.Axes.Bottom.Minimum + chart.Axes.Bottom.Maximum) / 2, 3);
                Assert.Equal(course[row].gps.latitude, (chart.Axes.Left.Minimum + chart.Axes.Left.Maximum) / 2, 3);
                widths[row - 1] = chart.Axes.Bottom.Maximum - chart.Axes.Bottom.Minimum;
            }
            Assert.Equal(widths[0], widths[1], 9);
            form.Close();
        }

        [Fact]
        public void CourseFileReadsTheSameUnderACommaCulture()
        {
            string path;
            AirObserverMain form = null;
            object decimalDegrees = null;
            // Both the form and the conversion call run inside the comma culture, and the
            // assertions run after the original culture is back.
            Priv.InCommaCulture(() =>
            {
                form = LoadCourse(out path);
                decimalDegrees = Priv.Call(form, "gpsStringCoordinateToDouble", "47.25");
            });
            dataCourseStruct isp = Priv.Get<dataCourseStruct[]>(form, "COURSEData")[0];
            // Under de-DE a period is a group separator. These values show the reader keeps a
            // period as the decimal mark: "47.25" stays 47.25, and R1.0 gives a gate of 1.0.
            Assert.Equal(new[] { 47.5, 8.5, 1.0, 47.25 }, new[] { isp.gps.latitude, isp.gps.longitude, isp.length, (double)decimalDegrees });
        }

        /// <summary>
        /// One dot means decimal degrees. Three groups mean degrees, then minutes with the third
        /// group as their decimal part, so "47.30.30" is 47 + 30.30/60 = 47.505. The minus sign
        /// applies to the whole value, even with zero degrees ("-0.30.0" is -0.5), and empty or
        /// four-group input gives 0.
        /// </summary>
        [Theory]
        [InlineData("47.5", 47.5)]
        [InlineData("47.30.30", 47.505)]
        [InlineData("-8.15.0", -8.25)]
        [InlineData("-0.30.0", -0.5)]
        [InlineData("", 0.0)]
        [InlineData("47.30.30.1", 0.0)]
        public void CoordinateFormsParse(string text, double expected)
        {
            Assert.Equal(expected, (double)Priv.Call(new AirObserverMain(), "gpsStringCoordinateToDouble", text), 9);
        }
    }
}
