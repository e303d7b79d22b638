/*
 * Checks reading and decoding of logger data. A .G00 file built by Track is read through the
 * form's private reader, bad stretches are dropped, and the remaining points fill GPSData, the
 * event list, the chart series and the header. Decode calls the private decodeGPS on one 18-byte
 * record via reflection and reads its by-reference result back from the argument array. Other
 * tests click the chart to select a point and check the labels, and exercise the decoder's
 * checksum, month, latitude and speed rules, including speed state kept between calls on one form.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Steema.TeeChart;
using Steema.TeeChart.Styles;
using Xunit;

namespace MileNor.Tests
{
    public class FlightLogTests
    {
        [Fact]
        public void G00FileGivesTheGoodFixesInOrderWithTheLoggerID()
        {
            // Flipping bits in the final byte of an 18-byte record breaks its checksum.
            byte[] badChecksum = Track.Record(Track.Fix(2, 47.6, 8.6, 300, 100, 0));
            badChecksum[17] ^= 0x5A;
            // A three-byte fragment and the corrupted record sit between good records, and only
            // the four good records are expected to load.
            string path = Track.G00("TESTLOGGER1",
                Track.Record(Track.Fix(0, 47.5, 8.25, 300, 100, 0)),
                new byte[] { 0x00, 0x13, 0xFF },
                Track.Record(Track.Fix(1, 47.51, 8.26, 310, 100, 1)),
                badChecksum,
                Track.Record(Track.Fix(3, 47.52, 8.27, 320, 100, 1)),
                Track.Record(Track.Fix(4, 47.53, 8.28, 330, 100, 0)));
            AirObserverMain form = new AirObserverMain();
            Priv.Call(form, "ReadFlightLogExecute", path);

            Assert.Equal(4, Priv.Get<int>(form, "numPoints"));
            Assert.True(Priv.Get<bool>(form, "FLIGHT_LOG_LOADED"));
            Assert.Equal("TESTLOGGER1", Priv.Get<string>(form, "loggerSerialNo"));
            gpsDataStruct[] fixes = Priv.Get<gpsDataStruct[]>(form, "GPSData");
            Assert.Equal(new[] { 47.5, 47.51, 47.52, 47.53 }, new[] { fixes[0].gps.latitude, fixes[1].gps.latitude, fixes[2].gps.latitude, fixes[3].gps.latitude });
            // The third stored point is the one logged at second 3, so the corrupted record is
            // dropped rather than kept in its slot.
            Assert.Equal(Track.Local(3).Second, fixes[2].second);
            // With the corrupt record (inputs 0) gone, stored points 1 and 2 both have inputs set.
            // Only index 1, where they switch on, counts as an event.
            Assert.Equal(new List<int> { 1 }, Priv.Get<List<int>>(form, "e_events"));
            Assert.Equal(4, Priv.Get<Series>(form, "gpsSeries").Count);
            Assert.Equal("Flight Log-> " + path, Priv.Get<TChart>(form, "tChart1").Header.Lines[1]);
        }

        [Fact]
        public void ClickingATrackPointShowsThatFix()
        {
            AirObserverMain form = Track.Loaded(
                Track.Fix(0, 47.5, 8.25, 300, 100, 0),
                Track.Fix(5, 47.6, 8.35, 400, 100, 0),
                Track.Fix(10, 47.7, 8.35, 500, 100, 0));
            TChart chart = Priv.Get<TChart>(form, "tChart1");
            // OnMouseClick is protected, so it is invoked by reflection to raise the click as a
            // real mouse press would.
            MethodInfo click = typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic);
            // The click lands 2 pixels right and 1 pixel up from the pixel of (8.35, 47.7). The
            // nearest point is index 2, not index 1, which shares the longitude.
            click.Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.Left, 1, chart.Axes.Bottom.CalcXPosValue(8.35) + 2, chart.Axes.Left.CalcYPosValue(47.7) - 1, 0) });

            Assert.Equal("2", Priv.Get<Label>(form, "pntNrLabel").Text);
            Assert.Equal("47° 42.000'", Priv.Get<Label>(form, "latitudeLabel").Text);
            Assert.Equal("8° 21.000'", Priv.Get<Label>(form, "longitudeLabel").Text);
            // Labels show degrees and decimal minutes, so 47.7 is 47 degrees 42.000 minutes. 500 m
            // shows as 1640 feet, since 500 × 3.28084 = 1640.4.
            Assert.Equal("1640 feet", Priv.Get<Label>(form, "altitudeLabel").Text);
            Assert.Equal(Track.Local(10).ToString("HH'H'mm:ss"), Priv.Get<Label>(form, "timeLabel").Text);
            // An encoded speed of 100 decodes as 99, just as 9 decodes as 8 in the speed test.
            // Track 000.0 matches the due-north step from point 1, which has the same longitude.
            Assert.Equal("099 kts", Priv.Get<Label>(form, "speedLabel").Text);
            Assert.Equal("000.0 deg", Priv.Get<Label>(form, "trackLabel").Text);
            Assert.Equal(2, Priv.Get<int>(form, "prevClickedPointer"));
        }

        /// <summary>
        /// Invoke writes decodeGPS's by-reference result back into args[1], so it is copied out
        /// after the call. 0 means a good record and -1 a rejected one.
        /// </summary>
        static int Decode(AirObserverMain form, byte[] record, out gpsDataStruct d)
        {
            object[] args = { record, new gpsDataStruct(0) };
            int result = (int)form.GetType().GetMethod("decodeGPS", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
            d = (gpsDataStruct)args[1];
            return result;
        }

        [Fact]
        public void DecodeRejectsBadChecksumMonthAndZeroLatitude()
        {
            AirObserverMain form = new AirObserverMain();
            gpsDataStruct d;
            byte[] good = Track.Record(Track.Fix(0, 47.5, 8.25, 300, 100, 0));
            Assert.Equal(0, Decode(form, good, out d));
            // Changing a single bit of the last byte makes the record fail its check.
            good[17] ^= 1;
            Assert.Equal(-1, Decode(form, good, out d));
            gpsDataStruct badMonth = Track.Fix(0, 47.5, 8.25, 300, 100, 0);
            badMonth.month = 13;
            Assert.Equal(-1, Decode(form, Track.Record(badMonth), out d));
            // A latitude of exactly zero is rejected too.
            Assert.Equal(-1, Decode(form, Track.Record(Track.Fix(0, 0, 8.25, 300, 100, 0)), out d));
        }

        [Fact]
        public void DecodeReadsPointCoordinatesUnderACommaCulture()
        {
            AirObserverMain form = new AirObserverMain();
            gpsDataStruct d = new gpsDataStruct(0);
            int result = 0;
            Priv.InCommaCulture(() => result = Decode(form, Track.Record(Track.Fix(0, 47.5, 8.25, 300, 100, 0)), out d));
            Assert.Equal(0, result);
            Assert.Equal(new[] { 47.5, 8.25 }, new[] { d.gps.latitude, d.gps.longitude });
        }

        [Fact]
        public void SpeedWrapsPast255AfterASpeedOf220OrMore()
        {
            // One form decodes all five records because the speed wrap is state carried from one
            // record to the next, and a fresh form starts without it.
            AirObserverMain form = new AirObserverMain();
            gpsDataStruct d;
            int[] speeds = { 9, 200, 9, 130, 9 };
            int[] decoded = new int[speeds.Length];
            for (int i = 0; i < speeds.Length; i++)
            {
                Decode(form, Track.Record(Track.Fix(i, 47.5, 8.25, 300, speeds[i], 0)), out d);
                decoded[i] = d.speed;
            }
            // Raw bytes 10, 230, 10, 149, 10: after 230 a low byte reads as 256 more, until 149 clears it.
            Assert.Equal(new[] { 8, 199, 230, 129, 8 }, decoded);
        }
    }
}
