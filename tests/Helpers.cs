/*
 * Supplies the shared test plumbing. Priv reaches non-public form members by reflection, switches
 * to a decimal-comma culture, and closes modal dialogs by timer. Track builds logger records with
 * the program's own encoder and wraps them into .G00 files, and Track.Loaded chains the two by
 * feeding such a file to the form's reader through Priv.Call. Parallel test runs are turned off
 * for the assembly, since the dialog closer acts on every open form and one test expects a single
 * open GACForm.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MileNor.Tests
{
    /// <summary>Reaches the forms' own members the way their handlers do, and closes message boxes.</summary>
    static class Priv
    {
        /// <summary>
        /// These flags find public and private instance members, but no static ones.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Looks the method up by name alone, so an overloaded name throws AmbiguousMatchException
        /// and a missing one leaves null to call on. Reflection wraps whatever the method throws in
        /// TargetInvocationException, so the inner exception is rethrown for the test to see.
        /// </summary>
        public static object Call(object o, string name, params object[] args)
        {
            try
            {
                return o.GetType().GetMethod(name, All).Invoke(o, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Reads a field, not a property. The cast unboxes value types and throws
        /// InvalidCastException if T does not match.
        /// </summary>
        public static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, All).GetValue(o);
        }

        public static void Set(object o, string name, object value)
        {
            o.GetType().GetField(name, All).SetValue(o, value);
        }

        public static void Click(object form, string handler)
        {
            // Invokes the handler with a null sender and empty arguments.
            Call(form, handler, null, EventArgs.Empty);
        }

        /// <summary>Runs action under a culture whose numbers take a decimal comma.</summary>
        public static void InCommaCulture(Action action)
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as the decimal separator and a period for grouping.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                action();
            }
            finally
            {
                // The finally restores the culture even when the action throws, so later tests run
                // under the original one.
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        /// <summary>Runs action, closing every modal window it shows; returns their captions.</summary>
        public static List<string> ClosingModals(Action action)
        {
            List<string> closed = new List<string>();
            // A Windows Forms timer ticks through this thread's message loop, so it can only fire
            // while the action sits in a modal loop such as ShowDialog. An action that shows
            // nothing gets no ticks and returns an empty list.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // OpenForms is copied first because closing a form removes it from the collection
                // being walked.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.Modal)
                    {
                        closed.Add(f.Text);
                        f.Close();
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // The timer is stopped and disposed even on failure, so no later tick closes
                // another test's dialogs.
                timer.Stop();
                timer.Dispose();
            }
            return closed;
        }
    }

    /// <summary>Logger records and .G00 files, made with the program's own record encoder.</summary>
    static class Track
    {
        /// <summary>
        /// One shared encoder instance builds every record.
        /// </summary>
        public static readonly Communication Encoder = new Communication();

        public static gpsDataStruct Fix(int second, double lat, double lon, double altitudeM, int speed, byte inputs)
        {
            gpsDataStruct d = new gpsDataStruct(0);
            // Every point gets the same UTC date and time down to the minute, and only the second
            // differs.
            d.year = 2025; d.month = 9; d.day = 15; d.hour = 10; d.minute = 20; d.second = (byte)second;
            d.gps.latitude = lat; d.gps.longitude = lon; d.gps.altitude = altitudeM;
            d.speed = speed; d.eInputs = inputs;
            return d;
        }

        public static byte[] Record(gpsDataStruct d)
        {
            // Records are 18 bytes, filled in place by the encoder.
            byte[] buf = new byte[18];
            Encoder.MiniAir_EncodeGPS(ref d, buf);
            return buf;
        }

        /// <summary>The local time decodeGPS gives for a fix logged (in UTC) at 10:20:second.</summary>
        public static DateTime Local(int second)
        {
            // Treats the logged time as UTC and converts it to local time, so expected times
            // follow the test machine's time zone.
            return new DateTime(2025, 9, 15, 10, 20, second, DateTimeKind.Utc).ToLocalTime();
        }

        /// <summary>A .G00 file: the 32-byte header with the ID at 18, then the given bytes.</summary>
        public static string G00(string id, params byte[][] parts)
        {
            // The header is 32 zero bytes with the ID from offset 18, so an ID longer than 14
            // characters would index past the list and throw.
            List<byte> file = new List<byte>(new byte[32]);
            byte[] idBytes = System.Text.Encoding.ASCII.GetBytes(id);
            for (int i = 0; i < idBytes.Length; i++) file[18 + i] = idBytes[i];
            foreach (byte[] p in parts) file.AddRange(p);
            // A GUID name keeps files from different tests apart, and the files are not deleted.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".G00");
            File.WriteAllBytes(path, file.ToArray());
            return path;
        }

        public static AirObserverMain Loaded(params gpsDataStruct[] fixes)
        {
            List<byte[]> records = new List<byte[]>();
            foreach (gpsDataStruct f in fixes) records.Add(Record(f));
            AirObserverMain form = new AirObserverMain();
            // The points go through the same private reader that reads a .G00 file.
            Priv.Call(form, "ReadFlightLogExecute", G00("TESTLOGGER1", records.ToArray()));
            return form;
        }

        public static string TempDir()
        {
            // Creates a new empty directory, so a test can assert that nothing was written.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
