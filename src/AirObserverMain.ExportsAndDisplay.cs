/*
 * Turns the loaded track in GPSData (numPoints entries) into two Google Earth KML files and hands
 * it to a GAC form. It also keeps the form's statistics labels, list views, progress dialog, rules
 * mode and chart zoom in step with that track. The detailed export builds a geDocument with a
 * speed legend, one coloured segment per consecutive pair of points and one styled placemark per
 * point; the basic export writes KML text by hand. Each of the three export methods refuses to run
 * when numPoints is zero or less, which is the state ChangeMode leaves after clearing the loaded
 * track. The three update methods re-invoke themselves on the UI thread when called from another
 * thread.
 */
using System;
using ComponentFactory.Krypton.Toolkit;
using System.IO;
using System.IO.Ports;
using Google.KML;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Globalization;
using System.Security;
using FTD2XX_NET;
using Steema.TeeChart.Styles;
using System.Management;

namespace MileNor
{
    public partial class AirObserverMain : KryptonForm
    {
        /// <summary>
        /// Writes fDir\fname_Detailed.KML; for example, fDir "out" and fname "flight" give
        /// out\flight_Detailed.KML. Every colour comes from calc2Color applied to a speed within
        /// this track's minimum-to-maximum range, so the colours are relative to this flight alone.
        /// Any exception, including a bad date field in GPSData, is reported in a message box and
        /// the method returns.
        /// </summary>
        private void generateKMLFile(string fDir, string fname)
        {
            // An empty or unset track stops here, before any array is sized or any file is
            // touched.
            if (numPoints <= 0)
            {
                MessageBox.Show("\n\nNo track loaded!\t\t\n\n", "Export Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            string kmlPath;

            try
            {
                kmlPath = String.Format("{0:G}\\{1:G}_Detailed.KML", fDir, fname);

                geKML kmlfile;

                int[] speedArray = new int[numPoints];
                double speedMax, speedMin, speedMid, speedMidHigh, speedMidLow, speed1, speed2, speed3, speed4;

                int speed;

                int i;

                // Speeds are copied into a plain int array so GetMax and GetMin can scan them.
                for (i = 0; i < numPoints; i++)
                {
                    speedArray[i] = GPSData[i].speed;
                }

                // speedMin and speedMax bound every calc2Color call below, for the legend, the
                // path segments and the points.
                speedMax = GetMax(speedArray);
                speedMin = GetMin(speedArray);
                speedMid = (speedMax - speedMin) / 2;
                speedMidLow = (speedMid - speedMin) / 2;

                // Define new KML Document
                geDocument newDocument = new geDocument();

                // Turn on the visibility and open the Document
                newDocument.Visibility = true;
                newDocument.Open = true;

                geColor color;
                color = new geColor();
                color.SysColor = Color.White;

                // Create the Legend
                speed4 = (speedMax - speedMin) / 5;
                // speed4 first holds one fifth of the range and is overwritten with the fourth
                // step only on the last of these lines, so their order matters. With speedMin 40
                // and speedMax 140 the step is 20, giving speed1 60, speed2 80, speed3 100 and
                // speed4 120.
                speed1 = speedMin + speed4;
                speed2 = speedMin + 2 * speed4;
                speed3 = speedMin + 3 * speed4;
                speed4 = speedMin + 4 * speed4;

                // The legend is a folder of six placemarks with no geometry set, added from
                // speedMax down to speedMin, so it reads from highest speed to lowest.
                geFolder folder = new geFolder();
                folder.ID = "Legend";
                folder.Name = "Legend: Speed [est.] (kt)";
                newDocument.Features.Add(folder);

                gePlacemark placemarkMax = new gePlacemark();
                // The speed is cast to int for the colour but printed in full in the label.
                // BitConverter.ToString renders the R, G, B bytes as "RR-GG-BB", and removing the
                // dashes leaves the six hex digits the CSS colour needs; bytes 255, 128, 0 become
                // FF8000.
                Color colorMax = calc2Color((int)speedMax, 255, speedMin, speedMax);
                placemarkMax.Name = String.Format("<span style=\"color:#{0:G};\"><b>{1:G}</b></span>", BitConverter.ToString(new byte[] { colorMax.R, colorMax.G, colorMax.B }).Replace("-", ""), speedMax);
                // Every legend entry points at the document style gv_Legend, defined further down,
                // which supplies its icon.
                placemarkMax.StyleUrl = "#gv_Legend";
                placemarkMax.Visibility = true;
                folder.Features.Add(placemarkMax);

                gePlacemark placemarkSpd4 = new gePlacemark();
                Color colorSpd4 = calc2Color((int)speed4, 255, speedMin, speedMax);
                placemarkSpd4.Name = String.Format("<span style=\"color:#{0:G};\"><b>{1:G}</b></span>", BitConverter.ToString(new byte[] { colorSpd4.R, colorSpd4.G, colorSpd4.B }).Replace("-", ""), speed4);
                placemarkSpd4.StyleUrl = "#gv_Legend";
                placemarkSpd4.Visibility = true;
                folder.Features.Add(placemarkSpd4);

                gePlacemark placemarkSpd3 = new gePlacemark();
                Color colorSpd3 = calc2Color((int)speed3, 255, speedMin, speedMax);
                placemarkSpd3.Name = String.Format("<span style=\"color:#{0:G};\"><b>{1:G}</b></span>", BitConverter.ToString(new byte[] { colorSpd3.R, colorSpd3.G, colorSpd3.B }).Replace("-", ""), speed3);
                placemarkSpd3.StyleUrl = "#gv_Legend";
                placemarkSpd3.Visibility = true;
                folder.Features.Add(placemarkSpd3);

                gePlacemark placemarkSpd2 = new gePlacemark();
                Color colorSpd2 = calc2Color((int)speed2, 255, speedMin, speedMax);
                placemarkSpd2.Name = String.Format("<span style=\"color:#{0:G};\"><b>{1:G}</b></span>", BitConverter.ToString(new byte[] { colorSpd2.R, colorSpd2.G, colorSpd2.B }).Replace("-", ""), speed2);
                placemarkSpd2.StyleUrl = "#gv_Legend";
                placemarkSpd2.Visibility = true;
                folder.Features.Add(placemarkSpd2);

                gePlacemark placemarkSpd1 = new gePlacemark();
                Color colorSpd1 = calc2Color((int)speed1, 255, speedMin, speedMax);
                placemarkSpd1.Name = String.Format("<span style=\"color:#{0:G};\"><b>{1:G}</b></span>", BitConverter.ToString(new byte[] { colorSpd1.R, colorSpd1.G, colorSpd1.B }).Replace("-", ""), speed1);
                placemarkSpd1.StyleUrl = "#gv_Legend";
                placemarkSpd1.Visibility = true;
                folder.Features.Add(placemarkSpd1);

                // speedMin is added last, so it sits at the bottom of the legend.
                gePlacemark placemarkMin = new gePlacemark();
                Color colorMin = calc2Color((int)speedMin, 255, speedMin, speedMax);
                placemarkMin.Name = String.Format("<span style=\"color:#{0:G};\"><b>{1:G}</b></span>", BitConverter.ToString(new byte[] { colorMin.R, colorMin.G, colorMin.B }).Replace("-", ""), speedMin);
                placemarkMin.StyleUrl = "#gv_Legend";
                placemarkMin.Visibility = true;
                folder.Features.Add(placemarkMin);

                // Placemarks for Tracks
                geFolder track = new geFolder();
                // Tracks is attached to the document before its Paths and Points subfolders are
                // filled; it starts collapsed but visible.
                track.ID = "Tracks";
                track.Name = fname;
                track.Open = false;
                track.Visibility = true;
                newDocument.Features.Add(track);

                // Create New Folder  : Line (Path)
                geFolder trackPath = new geFolder();
                trackPath.ID = "track paths";
                trackPath.Name = "Paths";

                // Runs to numPoints - 1 because each placemark joins point i to point i + 1. n
                // points give n - 1 segments, and a single point gives none. Each segment is
                // coloured by the speed at its starting point.
                for (i = 0; i < numPoints - 1; i++)
                {
                    speed = GPSData[i].speed;

                    // A fresh placemark and geStyle are made for every segment, so each segment
                    // carries its own colour inline.
                    gePlacemark placem = new gePlacemark();

                    // Create new line string styles
                    geStyle style = new geStyle("");
                    style.LineStyle = new geLineStyle();
                    style.PolyStyle = new gePolyStyle();

                    // Set the color and width of the line
                    color.SysColor = calc2Color(speed, 76, speedMin, speedMax);
                    style.LineStyle.Color = color;
                    style.LineStyle.Width = 4;

                    // Set the fill color of the area beneath the linestring.
                    color.SysColor = calc2Color(speed, 76, speedMin, speedMax);
                    // The fill beneath the extruded line is computed from the same speed and
                    // arguments as the line itself.
                    style.PolyStyle.Color = color;

                    // Create a list of coordinates, and add each lat/long coordinate to the KML list
                    List<geCoordinates> listCoordinates = new List<geCoordinates>();
                    // geAngle90 takes the latitude and geAngle180 the longitude of each endpoint.
                    geCoordinates coordinatesStart = new geCoordinates(new geAngle90(GPSData[i].gps.latitude), new geAngle180(GPSData[i].gps.longitude));
                    coordinatesStart.Altitude = (float)(GPSData[i].gps.altitude / 3.28084);

                    geCoordinates coordinatesEnd = new geCoordinates(new geAngle90(GPSData[i + 1].gps.latitude), new geAngle180(GPSData[i + 1].gps.longitude));
                    coordinatesEnd.Altitude = (float)(GPSData[i + 1].gps.altitude / 3.28084);

                    listCoordinates.Add(coordinatesStart);
                    listCoordinates.Add(coordinatesEnd);
                    geLineString linestring = new geLineString(listCoordinates);
                    // Altitude mode is absolute, so the logged feet are divided by 3.28084 into
                    // metres, as in the basic export.
                    linestring.AltitudeMode = geAltitudeModeEnum.absolute;

                    // Extrude - to tether to the ground
                    linestring.Extrude = true;
                    linestring.Tessellate = false;

                    // Add the linestring to the placemark
                    placem.Geometry = linestring;
                    // Segment names carry the index of their starting point, the same number that
                    // the Points folder gives that point in its description.
                    placem.Name = String.Format("<span style=\"color:#E60000\"> trkpt {0:G}</span>", i);
                    placem.StyleSelectors.Add(style);

                    trackPath.Features.Add(placem);
                }

                track.Features.Add(trackPath);

                // Create New Folder  : trackPoints
                geFolder trackPoints = new geFolder();
                trackPoints.ID = "track points";
                trackPoints.Name = "Points";

                // Unlike the path loop, this one covers every point, including the last.
                for (i = 0; i < numPoints; i++)
                {
                    // The DateTime built next throws for an out-of-range field such as month 0,
                    // which aborts the whole export through the catch below.
                    speed = GPSData[i].speed;

                    // Convert int to datetime format
                    DateTime trackDate = new DateTime(GPSData[i].year, GPSData[i].month, GPSData[i].day, GPSData[i].hour, GPSData[i].minute, GPSData[i].second);

                    // Specify the coordinate
                    geCoordinates point = new geCoordinates(new geAngle90(GPSData[i].gps.latitude), new geAngle180(GPSData[i].gps.longitude));
                    point.Altitude = (float)(GPSData[i].gps.altitude / 3.28084);

                    // Turn the coordinate into a placemark
                    gePoint gpoint = new gePoint(point);
                    gpoint.AltitudeMode = geAltitudeModeEnum.absolute;
                    gpoint.Extrude = true;

                    gePlacemark placemark = new gePlacemark();
                    // StyleUrl refers to the gv_trackpoint style map built at the end, while the
                    // inline style added below carries the per-speed colours.
                    placemark.StyleUrl = "#gv_trackpoint";
                    placemark.Visibility = true;

                    placemark.Geometry = gpoint;
                    // The name shows the speed, for example "85kt". The description reports
                    // elevation in the logged feet, unconverted, while the placemark itself is
                    // placed at the metre altitude.
                    placemark.Name = String.Format("{0:G}kt", GPSData[i].speed);
                    placemark.Description = String.Format("<b>trackpoint #{0:G}</b><br/><i>Time:</i> {1:G}<br/> <i>Latitude:</i> {2:G}&#176;<br/> <i>Longitude:</i> {3:G}&#176;<br/> <i>Elevation:<i/> {4:G} ft", i, trackDate.ToString(), GPSData[i].gps.latitude, GPSData[i].gps.longitude, (float)GPSData[i].gps.altitude);

                    // Create new trackpoint styles
                    geStyle trackpointStyle = new geStyle("");
                    color.SysColor = calc2Color(speed, 255, speedMin, speedMax);
                    trackpointStyle.IconStyle = new geIconStyle();
                    trackpointStyle.LabelStyle = new geLabelStyle();
                    trackpointStyle.LineStyle = new geLineStyle();

                    // Set label scale to 0 to not see the label
                    trackpointStyle.IconStyle.Scale = 0.25f;
                    trackpointStyle.LabelStyle.Scale = 0.0f;
                    color.SysColor = calc2Color(speed, 255, speedMin, speedMax);
                    trackpointStyle.LabelStyle.Color = color;
                    trackpointStyle.IconStyle.Color = color;
                    trackpointStyle.LabelStyle.Color = color;
                    // The line style's colour comes from calc2Color with 99 as its second
                    // argument, where the icon and label colours use 255.
                    color.SysColor = calc2Color(speed, 99, speedMin, speedMax);
                    trackpointStyle.LineStyle.Color = color;
                    trackpointStyle.LineStyle.Width = 2;

                    // Add style to the place
                    placemark.StyleSelectors.Add(trackpointStyle);

                    // Add the placemark
                    trackPoints.Features.Add(placemark);
                }

                track.Features.Add(trackPoints);

                // Style
                color.SysColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);

                // Each style gets its own geIconStyle, so that a style which keeps the reference
                // does not take on the icon, scale and hotspot set for a later style.
                geIconStyle iconstyleLegend = new geIconStyle();
                iconstyleLegend.Icon = new geIcon("http://maps.google.com/mapfiles/kml/pal2/icon26.png");

                // Each style's ID matches its constructor string, and placemarks reach it through
                // "#" plus that id, as the legend does with "#gv_Legend".
                geStyle stylewLegend = new geStyle("gv_Legend");
                stylewLegend.ID = "gv_Legend";
                stylewLegend.IconStyle = iconstyleLegend;
                newDocument.StyleSelectors.Add(stylewLegend);

                // Normal waypoint style.
                geStyle stylewptn = new geStyle("gv_waypoint_normal");
                stylewptn.ID = "gv_waypoint_normal";
                stylewptn.BaloonStyle = new geBaloonStyle();
                // $[name] and $[description] are KML entity replacements, so each balloon shows
                // the placemark's own name and HTML description.
                stylewptn.BaloonStyle.Text = "<p align=\"left\" style=\"white-space:nowrap;\"><font size=\"+1\"><b>$[name]</b></font></p> <p align=\"left\">$[description]</p>";

                iconstyleLegend = new geIconStyle();
                iconstyleLegend.Icon = new geIcon("http://maps.google.com/mapfiles/kml/pal4/icon56.png");
                iconstyleLegend.Color = color;
                iconstyleLegend.HotSpot.x = 0.5;
                iconstyleLegend.HotSpot.y = 0.5;
                stylewptn.IconStyle = iconstyleLegend;

                stylewptn.LabelStyle = new geLabelStyle();
                stylewptn.LabelStyle.Color = color;
                newDocument.StyleSelectors.Add(stylewptn);

                // The new waypoint style.
                geStyle stylewpth = new geStyle("gv_waypoint_highlight");
                stylewpth.ID = "gv_waypoint_highlight";
                stylewpth.BaloonStyle = new geBaloonStyle();
                stylewpth.BaloonStyle.Text = "<p align=\"left\" style=\"white-space:nowrap;\"><font size=\"+1\"><b>$[name]</b></font></p> <p align=\"left\">$[description]</p>";
                iconstyleLegend = new geIconStyle();
                iconstyleLegend.Icon = new geIcon("http://maps.google.com/mapfiles/kml/pal4/icon56.png");
                color.SysColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);  //set icon color fff
                iconstyleLegend.Color = color;
                iconstyleLegend.HotSpot.x = 0.5;
                iconstyleLegend.HotSpot.y = 0.5;

                iconstyleLegend.Scale = 1.2f;
                stylewpth.IconStyle = iconstyleLegend;
                stylewpth.LabelStyle = new geLabelStyle();
                color.SysColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);  //set icon color fff
                stylewpth.LabelStyle.Color = color;
                stylewpth.LabelStyle.Scale = 1.0f;
                newDocument.StyleSelectors.Add(stylewpth);

                // Normal trackpoint style.
                geStyle styletpn = new geStyle("gv_trackpoint_normal");
                styletpn.ID = "gv_trackpoint_normal";
                styletpn.BaloonStyle = new geBaloonStyle();
                styletpn.BaloonStyle.Text = "<p align=\"left\" style=\"white-space:nowrap;\"><font size=\"+1\"><b>$[name]</b></font></p> <p align=\"left\">$[description]</p>";
                iconstyleLegend = new geIconStyle();
                iconstyleLegend.Icon = new geIcon("http://maps.google.com/mapfiles/kml/pal2/icon26.png");
                iconstyleLegend.HotSpot.x = 0;
                iconstyleLegend.HotSpot.y = 0;
                iconstyleLegend.Scale = 0.3f;
                styletpn.IconStyle = iconstyleLegend;

                styletpn.LabelStyle = new geLabelStyle();
                styletpn.LabelStyle.Scale = 0.0f;
                newDocument.StyleSelectors.Add(styletpn);

                // The new trackpoint style.
                geStyle styletph = new geStyle("gv_trackpoint_highlight");
                styletph.ID = "gv_trackpoint_highlight";
                styletph.BaloonStyle = new geBaloonStyle();
                styletph.BaloonStyle.Text = "<p align=\"left\" style=\"white-space:nowrap;\"><font size=\"+1\"><b>$[name]</b></font></p> <p align=\"left\">$[description]</p>";
                iconstyleLegend = new geIconStyle();
                iconstyleLegend.Icon = new geIcon("http://maps.google.com/mapfiles/kml/pal2/icon26.png");
                iconstyleLegend.HotSpot.x = 0;
                iconstyleLegend.HotSpot.y = 0;
                // The highlight trackpoint style differs from the normal one in scale: the icon
                // grows from 0.3 to 0.4, and the label goes from hidden (scale 0) to scale 1.
                iconstyleLegend.Scale = 0.4f;
                styletph.IconStyle = iconstyleLegend;

                styletph.LabelStyle = new geLabelStyle();
                styletph.LabelStyle.Scale = 1.0f;
                newDocument.StyleSelectors.Add(styletph);

                // Style for waypoints.
                geStyleMap.gePair pairwn = new geStyleMap.gePair(geStyleStateEnum.normal, "#gv_waypoint_normal");
                geStyleMap.gePair pairwh = new geStyleMap.gePair(geStyleStateEnum.highlight, "#gv_waypoint_highlight");

                // Style for trackpoints.
                geStyleMap.gePair pairtn = new geStyleMap.gePair(geStyleStateEnum.normal, "#gv_trackpoint_normal");
                geStyleMap.gePair pairth = new geStyleMap.gePair(geStyleStateEnum.highlight, "#gv_trackpoint_highlight");

                // Create need style map
                geStyleMap stylemapw = new geStyleMap(pairwn, "gv_waypoint");
                stylemapw.Pairs.Add(pairwh);
                newDocument.StyleSelectors.Add(stylemapw);

                geStyleMap stylemapt = new geStyleMap(pairtn, "gv_trackpoint");
                stylemapt.Pairs.Add(pairth);
                newDocument.StyleSelectors.Add(stylemapt);

                // Save the KML
                kmlfile = new geKML(newDocument);

                // Any earlier export with the same name is removed before the serialized bytes
                // from ToKML are written.
                if (File.Exists(kmlPath))
                {
                    File.Delete(kmlPath);
                }
                File.WriteAllBytes(kmlPath, kmlfile.ToKML());

                MessageBox.Show("\t\t\n" + kmlPath + "\n\nSuccesfully Created!\t\t\n\n", "Google Earth Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Any failure from building or writing ends here with the exception text; the file
                // may then be missing or left from an earlier run.
                MessageBox.Show("\t\t\nFailed to Export to Google Earth !!\n\n" + ex.Message + "\t\t\n\n", "Google Earth Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Writes fDir\fname_Basic.KML as hand-built KML 2.0 text with two line placemarks over the
        /// same points. One is a ground track with style khStyle603 and width 2; the other is a 3D
        /// path with style khStyle611 and width 4 at absolute altitude.
        /// </summary>
        private void kmlExport(string fDir, string fname)
        {
            if (numPoints <= 0)
            {
                MessageBox.Show("\n\nNo track loaded!\t\t\n\n", "Export Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            StringBuilder builder = new StringBuilder();
            string kmlPath;
            try
            {
                kmlPath = String.Format("{0:G}\\{1:G}_Basic.KML", fDir, fname);
                builder.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://earth.google.com/kml/2.0\">");

                builder.AppendLine("<Document>");
                // The file name is escaped, so characters such as & or < in it keep the XML well
                // formed.
                builder.AppendFormat("<name>{0:G}</name>\n", SecurityElement.Escape(fname));
                builder.AppendLine("<open>1</open>");
                builder.AppendLine("<Style id=\"khStyle603\">");
                builder.AppendLine("<IconStyle id=\"khIconStyle605\"/>");
                builder.AppendLine("<LabelStyle id=\"khLabelStyle607\"/>");
                builder.AppendLine("<LineStyle id=\"khLineStyle608\">");
                builder.AppendLine("<color>ff000000</color>");
                builder.AppendLine("<width>2</width>");
                builder.AppendLine("</LineStyle>");
                builder.AppendLine("</Style>");

                builder.AppendLine("<Style id=\"khStyle611\">");
                builder.AppendLine("<IconStyle id=\"khIconStyle613\"/>");
                builder.AppendLine("<LabelStyle id=\"khLabelStyle615\"/>");
                builder.AppendLine("<LineStyle id=\"khLineStyle616\">");
                builder.AppendLine("<color>ff00ffff</color>");
                builder.AppendLine("<width>4</width>");
                builder.AppendLine("</LineStyle>");
                builder.AppendLine("</Style>");


                // This LineString sets no altitudeMode, so viewers apply the KML default and clamp
                // it to the ground, even though altitudes are still written.
                builder.AppendLine("<Folder>");
                builder.AppendLine("<name>Ground Track</name>");
                builder.AppendLine("<Placemark>");
                builder.AppendLine("<name>Track 2D</name>");
                builder.AppendLine("<styleUrl>#khStyle603</styleUrl>");
                builder.AppendLine("<LineString>");
                builder.AppendLine("<coordinates>");
                // Coordinates are written longitude first, as KML requires, as space-separated
                // triples. The altitude is in metres truncated to an integer: 1000 ft gives 304.8
                // and is written as 304.
                for (int i = 0; i < numPoints; i++)
                {
                    // The invariant culture keeps the decimal point whatever the system's culture.
                    builder.AppendFormat(CultureInfo.InvariantCulture, "{0:G},{1:G},{2:G} ", GPSData[i].gps.longitude, GPSData[i].gps.latitude, (int)(GPSData[i].gps.altitude / 3.28084));
                }
                builder.AppendLine("</coordinates>");
                builder.AppendLine("</LineString>");
                builder.AppendLine("</Placemark>");
                builder.AppendLine("</Folder>"); //Ground Track

                builder.AppendLine("<Folder>");
                builder.AppendLine("<name>3D Track</name>");
                builder.AppendLine("<open>1</open>");
                builder.AppendLine("<Placemark>");
                builder.AppendLine("<name>Path</name>");
                builder.AppendLine("<styleUrl>#khStyle611</styleUrl>");
                builder.AppendLine("<Style>");
                builder.AppendLine("<IconStyle>");
                builder.AppendLine("<Icon>");
                builder.AppendLine("<href>root://icons/palette-2.png</href>");
                builder.AppendLine("<x>194</x>");
                builder.AppendLine("<y>160</y>");
                builder.AppendLine("<w>32</w>");
                builder.AppendLine("<h>32</h>");
                builder.AppendLine("</Icon>");
                builder.AppendLine("</IconStyle>");
                builder.AppendLine("</Style>");
                builder.AppendLine("<MultiGeometry>");
                // altitudeMode absolute is set on both the MultiGeometry and its LineString, so
                // the path is drawn at its logged height.
                builder.AppendLine("<altitudeMode>absolute</altitudeMode>");
                builder.AppendLine("<LineString>");
                builder.AppendLine("<altitudeMode>absolute</altitudeMode>");

                builder.AppendLine("<coordinates>");
                for (int i = 0; i < numPoints; i++)
                {
                    // Longitude and latitude here are rounded to 5 decimal places, so 10.1234567
                    // becomes 10.12346, whereas the ground track keeps full precision.
                    builder.AppendFormat(CultureInfo.InvariantCulture, "{0:G},{1:G},{2:G} ", Math.Round(GPSData[i].gps.longitude, 5), Math.Round(GPSData[i].gps.latitude, 5), (int)(GPSData[i].gps.altitude / 3.28084));
                }
                builder.AppendLine("</coordinates>");

                builder.AppendLine("</LineString>");
                builder.AppendLine("</MultiGeometry>");
                builder.AppendLine("</Placemark>");
                builder.AppendLine("</Folder>"); //3D Track
                builder.AppendLine("</Document>");
                builder.Append("</kml>");

                // FileInfo.OpenWrite does not truncate an existing file, so deleting it first
                // stops a shorter export from keeping leftover bytes from the old one.
                if (File.Exists(kmlPath))
                {
                    File.Delete(kmlPath);
                }
                FileInfo info = new FileInfo(kmlPath);
                FileStream stream = info.OpenWrite();
                // StreamWriter's default encoding is UTF-8 without a byte-order mark, matching the
                // encoding the header declares; closing the writer first flushes its buffer into
                // the stream.
                StreamWriter writer = new StreamWriter(stream);
                writer.Write(builder.ToString());
                writer.Close();
                stream.Close();

                MessageBox.Show("\t\t\n" + kmlPath + "\n\nSuccesfully Created!\t\t\n\n", "Google Earth Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("\t\t\nFailed to Export to Google Earth !!\n\n" + ex.Message + "\t\t\n\n", "Google Earth Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Hands the loaded track, its point count, e_events and a four-entry simInfo array (fdir,
        /// fname, loggerSerialNo, loggerVerNo, in that order) to a GACForm.
        /// </summary>
        private void GacExport(string fdir, string fname)
        {
            string[] simInfo = new string[4];
            simInfo[0] = fdir;
            simInfo[1] = fname;
            simInfo[2] = loggerSerialNo;
            simInfo[3] = loggerVerNo;

            if (numPoints <= 0)
            {
                MessageBox.Show("\n\nNo track loaded!\t\t\n\n", "Export Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            GACForm gacForm = new GACForm(GPSData, numPoints, simInfo, e_events);
            // Show rather than ShowDialog returns at once and leaves the GACForm open with this
            // form as its owner; it is not disposed here.
            gacForm.Show(this);
        }

        /// <summary>
        /// Fills the statistics labels for point i. Off the UI thread, the method calls itself
        /// through base.Invoke, which blocks until the UI thread has run the else branch with the
        /// same i.
        /// </summary>
        private void updateStatisticListview(int i)
        {
            if (statisticsGroup.InvokeRequired)
            {
                updateStatisticListviewCallback mycallback = new updateStatisticListviewCallback(updateStatisticListview);
                base.Invoke(mycallback, new object[] { i });
            }
            else
            {
                latitudeLabel.Text = String.Format("{0:G}", degToString(GPSData[i].gps.latitude));
                longitudeLabel.Text = String.Format("{0:G}", degToString(GPSData[i].gps.longitude));
                // The cast truncates, so an altitude of 1234.9 shows as "1234 feet".
                altitudeLabel.Text = String.Format("{0:G} feet", (int)GPSData[i].gps.altitude);
                // Each field is zero-padded to two digits: hour 9, minute 5, second 7 give
                // "09H05:07".
                timeLabel.Text = String.Format("{0,2:00}H{1,2:00}:{2,2:00}", GPSData[i].hour, GPSData[i].minute, GPSData[i].second);
                dateLabel.Text = String.Format("{0,2:00}/{1,2:00}/{2,4:0000}", GPSData[i].day, GPSData[i].month, GPSData[i].year);
                pntNrLabel.Text = String.Format("{0:G}", i);
                // Course needs a previous point. For point 0 the track label reads Unknown and the
                // speed label keeps whatever text it already had.
                if (i > 0)
                {
                    // The speed number is printed unchanged, and only its unit text depends on
                    // AGRI_OBS. It is padded to three digits, so 85 shows as "085".
                    if (AGRI_OBS == 1)
                    {
                        speedLabel.Text = String.Format("{0,3:000} km/h", GPSData[i].speed);
                    }
                    else
                    {
                        speedLabel.Text = String.Format("{0,3:000} kts", GPSData[i].speed);
                    }

                    // The course runs from point i - 1 to point i and is padded to three whole
                    // digits, so 45 shows as "045.0".
                    trackLabel.Text = String.Format("{0,5:000.0} deg", (float)course(GPSData[i - 1].gps, GPSData[i].gps));
                }
                else
                {
                    trackLabel.Text = "Unknown";
                }
            }
        }

        private void statisticListView_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Appends one row to view, with pName as the item text followed by tt and st as its two
        /// sub-items, marshalling to the UI thread first when needed.
        /// </summary>
        private void updateListView(ListView view, string pName, string tt, string st)
        {
            if (view.InvokeRequired)
            {
                updateListViewCallback mycallback = new updateListViewCallback(updateListView);
                base.Invoke(mycallback, new object[] { view, pName, tt, st });
            }
            else
            {
                ListViewItem item = new ListViewItem(pName);
                item.SubItems.Add(new ListViewItem.ListViewSubItem(item, tt));
                item.SubItems.Add(new ListViewItem.ListViewSubItem(item, st));
                view.Items.Add(item);
            }
        }

        /// <summary>
        /// Applies each entry of list to the progress form in order: true closes it, a string
        /// replaces label1's text, and false or any other type is ignored. f and list are wrapped
        /// in a new object[] so Invoke passes list as a single argument rather than spreading its
        /// items.
        /// </summary>
        private void updateForm(ProgressForm f, params object[] list)
        {
            if (f.InvokeRequired)
            {
                updateFormDelegate callback = new updateFormDelegate(updateForm);
                f.Invoke(callback, new object[] { f, list });
            }
            else
            {
                foreach (object ob in list)
                {
                    // Exact type comparison, so only boxed bool and string values have any effect.
                    if (ob.GetType() == typeof(bool))
                    {
                        bool isDone = (bool)ob;
                        if (isDone == true)
                        {
                            f.Close();
                        }
                    }
                    else if (ob.GetType() == typeof(string))
                    {
                        f.label1.Text = (string)ob;
                    }
                }
            }
        }
        /// <summary>
        /// Switches the rules mode, retitles the form and discards the loaded track, so the exports
        /// refuse to run until a new log is loaded. The new mode is stored in the application
        /// settings and saved immediately.
        /// </summary>
        private void ChangeMode(int newMode)
        {
            RPMode = newMode;
            switch (newMode)
            {
                case 0:
                    {
                        this.Text = "Air Observer : RALLY RULES";
                        break;
                    }
                case 1:
                    {
                        this.Text = "Air Observer : PRECISION RULES";
                        break;
                    }
                case 2:
                    {
                        this.Text = "Air Observer : RACING RULES";
                        break;
                    }
                // Any mode other than 0, 1 or 2 is still stored in RPMode and saved, but it leaves
                // the title empty.
                default:
                    {
                        this.Text = "";
                        break;
                    }
            }

            // Setting numPoints to zero is what makes the export guards report "No track loaded!";
            // the chart series and append series are cleared alongside it.
            numPoints = 0;
            gpsSeries.Clear();
            courseSeries.Clear();
            markerSeries.Clear();
            append1.Clear();
            append2.Clear();
            append3.Clear();
            append4.Clear();
            append5.Clear();

            COURSEData.Initialize();
            GPSData.Initialize();
            SEGMENTData.Initialize();

            FLIGHT_LOG_LOADED = false;
            // Setting this to -1 means no chart point is remembered as clicked.
            prevClickedPointer = -1;

            tChart1.Header.Lines[1] = "";
            Properties.Settings.Default.previousMode = RPMode.ToString();
            Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Zooms the chart onto the course point picked in resultsListView, first undoing the zooms
        /// that zoomCount records.
        /// </summary>
        private void resultsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int rowIndex = -1;
                // With an empty selection, SelectedIndices[0] throws; the empty catch below
                // absorbs it, so clearing the selection leaves the chart and selectedIndex
                // unchanged.
                rowIndex = resultsListView.SelectedIndices[0];
                selectedIndex = rowIndex;

                // Only rows below coursePoints map to entries in COURSEData; any other row just
                // restores the unzoomed view.
                if ((rowIndex >= 0) && (rowIndex < coursePoints))
                {
                    wgs84Struct point = COURSEData[rowIndex].gps;

                    // Each Undo reverses one zoom step, so undoing zoomCount times returns to the
                    // view before them.
                    for (int i = 0; i < zoomCount; i++)
                    {
                        tChart1.Zoom.Undo();
                    }

                    zoomCount = 0;

                    // The chart is redrawn at the restored scale before pixel positions are taken
                    // from the axes.
                    tChart1.Refresh();

                    int cx, cy;

                    // Longitude is plotted on the bottom axis and latitude on the left axis.
                    cx = tChart1.Axes.Bottom.CalcXPosValue(point.longitude);
                    cy = tChart1.Axes.Left.CalcYPosValue(point.latitude);

                    // Zooms into a 60 by 60 pixel square centred on the point; a point at pixel
                    // (400, 250) gives a rectangle from (370, 220) to (430, 280).
                    tChart1.Zoom.ZoomRect(new Rectangle(cx - 30, cy - 30, 60, 60));
                }
                else
                {
                    for (int i = 0; i < zoomCount; i++)
                    {
                        tChart1.Zoom.Undo();
                    }

                    zoomCount = 0;

                    tChart1.Refresh();
                }
            }
            catch (Exception e1)
            {

            }
        }
    }
}
