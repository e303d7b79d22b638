using System;

namespace MileNor
{
    /// <summary>
    /// A position: latitude and longitude in degrees, altitude in feet (or metres for a course
    /// point, as its file gives it).
    /// </summary>
    public struct wgs84Struct
    {
        public double latitude;
        public double longitude;
        public double altitude;
    }

    /// <summary>
    /// One logged fix. A struct has no parameterless constructor of its own in C#, so the argument
    /// only selects the constructor that clears every field.
    /// </summary>
    public struct gpsDataStruct
    {
        public int year;
        public byte month, day, hour, minute, second, eInputs, dop;
        public int speed;
        public wgs84Struct gps;

        public gpsDataStruct(int unused) : this()
        {
        }
    }

    /// <summary>
    /// A course point, marker or TOP/LDP gate: p1 and p2 are the gate's ends, length its half
    /// width in NM, direction the gate's course in degrees (TOP and LDP only).
    /// </summary>
    public struct dataCourseStruct
    {
        public wgs84Struct gps, p1, p2;
        public Turn_Direction turnDirection;
        public double length, direction;
        public string name;
        public int used, valueIndex;

        public dataCourseStruct(int unused) : this()
        {
        }
    }

    public struct dataSegmentStruct
    {
        public dataSegmentStruct(int unused) : this()
        {
        }
    }

    public delegate void updateStatisticListviewCallback(int i);

    public class pointOkayEventArgs : EventArgs
    {
    }

    public class ExportEventArgs : EventArgs
    {
    }

    public class DOWNLOADCOMPLETE_EVENTARGS : EventArgs
    {
        public DOWNLOADCOMPLETE_EVENTARGS(string filePath)
        {
            this.filePath = filePath;
        }

        /// <summary>The .G00 file the download was saved to.</summary>
        public string filePath;
    }

    /// <summary>
    /// Handed to the logger window, which fires it once a download is saved, so the main form can
    /// open the file.
    /// </summary>
    public class DownoadResult
    {
        public event DownloadCompleteCallback DownloadComplete;

        public void fireDownloadCompletEvent(string path)
        {
            if (DownloadComplete != null)
            {
                DownloadComplete(this, new DOWNLOADCOMPLETE_EVENTARGS(path));
            }
        }
    }
}
