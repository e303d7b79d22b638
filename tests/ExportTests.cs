/*
 * Checks the form's exports on a small decoded track: the detailed and basic Google Earth files,
 * the GAC file written through a separate GACForm, and the case with no track. Each test loads
 * logged points through Track.Loaded and writes into a fresh temporary directory. Calls that raise
 * dialogs are wrapped in Priv.ClosingModals so they return, and the dialog captions are kept for
 * assertions. Files are parsed back with LINQ to XML or split into lines and checked field by
 * field, including under a decimal-comma culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace MileNor.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// This is the namespace of the detailed file's elements. The basic file uses the KML 2.0
        /// namespace declared in each test.
        /// </summary>
        static readonly XNamespace Kml = "http://www.opengis.net/kml/2.2";

        /// <summary>
        /// Four points a second apart. Speeds 60, 100, 140 and 140 give three distinct speeds, and
        /// inputs 0, 1, 1, 0 raise one event at index 1.
        /// </summary>
        static AirObserverMain FourFixes()
        {
            return Track.Loaded(
                Track.Fix(0, 47.5, 8.25, 300, 60, 0),
                Track.Fix(1, 47.51, 8.26, 310, 100, 1),
                Track.Fix(2, 47.52, 8.27, 320, 140, 1),
                Track.Fix(3, 47.53, 8.28, 330, 140, 0));
        }

        [Fact]
        public void GoogleEarthExportWritesDetailedAndBasicFiles()
        {
            AirObserverMain form = FourFixes();
            string dir = Track.TempDir();
            // Both calls run under one ClosingModals, so the dialog from each export is caught,
            // and the captions come back in closing order.
            List<string> boxes = Priv.ClosingModals(() =>
            {
                Priv.Call(form, "generateKMLFile", dir, "trk");
                Priv.Call(form, "kmlExport", dir, "trk");
            });
            Assert.Equal(new[] { "Google Earth Export", "Google Earth Export" }, boxes);

            XDocument detailed = XDocument.Load(Path.Combine(dir, "trk_Detailed.KML"));
            XElement[] folders = detailed.Descendants(Kml + "Folder").ToArray();
            XElement paths = folders.Single(f => (string)f.Attribute("id") == "track paths");
            XElement points = folders.Single(f => (string)f.Attribute("id") == "track points");
            // Four points give three path placemarks, one per consecutive pair, and one point
            // placemark each.
            Assert.Equal(3, paths.Elements(Kml + "Placemark").Count());
            Assert.Equal(4, points.Elements(Kml + "Placemark").Count());
            // Logged in feet (300 m gives 984 ft), placed in metres like the basic export.
            string[] first = points.Descendants(Kml + "coordinates").First().Value.Split(',');
            Assert.Equal(new[] { "8.25", "47.5" }, first.Take(2));
            // 300 m is logged as 984 whole feet, and the detailed file writes 984 / 3.28084 =
            // 299.92 m.
            Assert.Equal(984 / 3.28084, double.Parse(first[2], CultureInfo.InvariantCulture), 3);
            string[] iconColours = points.Descendants(Kml + "IconStyle").Select(s => s.Element(Kml + "color").Value).ToArray();
            // Icon colour follows speed: the three distinct speeds give three colours, and points
            // 2 and 3, both at 140, share one.
            Assert.Equal(3, iconColours.Distinct().Count());
            Assert.Equal(iconColours[2], iconColours[3]);
            // Each style keeps the colour it was given, though the export reuses one colour object.
            Assert.Equal("ff", points.Descendants(Kml + "LineStyle").First().Element(Kml + "color").Value.Substring(2, 2));
            Assert.Equal("63", points.Descendants(Kml + "LineStyle").First().Element(Kml + "color").Value.Substring(0, 2));

            XDocument basic = XDocument.Load(Path.Combine(dir, "trk_Basic.KML"));
            XNamespace kml20 = "http://earth.google.com/kml/2.0";
            string[] track = basic.Descendants(kml20 + "coordinates").First().Value.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // The basic track writes whole metres cut down, not rounded. For example, 310 m logs
            // as 1017 ft, which converts back to 309.98 and prints as 309.
            Assert.Equal(new[] { "8.25,47.5,299", "8.26,47.51,309", "8.27,47.52,319", "8.28,47.53,329" }, track);
        }

        [Fact]
        public void BasicExportWritesPointCoordinatesUnderACommaCulture()
        {
            AirObserverMain form = FourFixes();
            string dir = Track.TempDir();
            // ClosingModals sits inside InCommaCulture, so the export and its dialog both run
            // under the comma culture.
            Priv.InCommaCulture(() => Priv.ClosingModals(() => Priv.Call(form, "kmlExport", dir, "trk")));
            XNamespace kml20 = "http://earth.google.com/kml/2.0";
            XElement[] tracks = XDocument.Load(Path.Combine(dir, "trk_Basic.KML")).Descendants(kml20 + "coordinates").ToArray();
            // Every coordinates element must keep period decimals and space separators despite the
            // comma culture.
            Assert.All(tracks, t => Assert.StartsWith("8.25,47.5,299 8.26,47.51,309", t.Value.Trim()));
        }

        [Fact]
        public void TrackOfOneSpeedStillExports()
        {
            // Both points at speed 100 leave no spread of speeds to colour by, yet the detailed
            // file must still be written.
            AirObserverMain form = Track.Loaded(Track.Fix(0, 47.5, 8.25, 300, 100, 0), Track.Fix(1, 47.51, 8.26, 300, 100, 0));
            string dir = Track.TempDir();
            Priv.ClosingModals(() => Priv.Call(form, "generateKMLFile", dir, "same"));
            Assert.True(File.Exists(Path.Combine(dir, "same_Detailed.KML")));
        }

        [Fact]
        public void ExportWithNoTrackWritesNothing()
        {
            AirObserverMain form = new AirObserverMain();
            string dir = Track.TempDir();
            // With nothing loaded, the export raises a single Export Error dialog and writes no
            // file into the empty directory.
            List<string> boxes = Priv.ClosingModals(() => Priv.Call(form, "generateKMLFile", dir, "trk"));
            Assert.Equal(new[] { "Export Error" }, boxes);
            Assert.Empty(Directory.GetFiles(dir));
        }

        [Fact]
        public void GacExportWritesOneBRecordPerFixAndTheEvent()
        {
            AirObserverMain form = FourFixes();
            string dir = Track.TempDir();
            // GacExport leaves a non-modal GACForm open. It is found through Application.OpenForms
            // and saved by calling its handler, and only dialogs raised by saving need closing.
            Priv.Call(form, "GacExport", dir, "flight");
            Form gac = Application.OpenForms.OfType<GACForm>().Single();
            Priv.ClosingModals(() => Priv.Click(gac, "saveButton_Click"));

            string[] lines = File.ReadAllText(Path.Combine(dir, "flight.GAC")).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("AXXXTESTLOGGER1", lines[0]);
            Assert.Equal("HFDTE" + Track.Local(0).ToString("ddMMyy"), lines[1]);
            string[] b = lines.Where(l => l.StartsWith("B")).ToArray();
            Assert.Equal(4, b.Length);
            // A B record holds the local HHmmss time, then latitude as DDMMmmm (47.5 is 4730000N)
            // and longitude as DDDMMmmm. After that come A, five zero digits and 00300 for the 300
            // m point. 47.53 is 47 degrees 31.8 minutes, hence 4731800N.
            Assert.Equal("B" + Track.Local(0).ToString("HHmmss") + "4730000N00815000EA0000000300", b[0]);
            Assert.Equal("B" + Track.Local(3).ToString("HHmmss") + "4731800N00816800EA0000000330", b[3]);
            // Inputs stay set on points 1 and 2, but only point 1, where they switch on, gives an
            // E record.
            Assert.Equal(new[] { "E" + Track.Local(1).ToString("HHmmss") + "PEV" }, lines.Where(l => l.StartsWith("E")).ToArray());
            // Saving leaves the GAC form hidden.
            Assert.False(gac.Visible);
        }
    }
}
