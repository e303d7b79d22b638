// Stand-in for the Google.KML library, which no registry serves: the KML object model that the
// Google Earth export builds, written out as KML 2.2 by geKML.ToKML().
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Google.KML
{
    public enum geAltitudeModeEnum { clampToGround, relativeToGround, absolute }
    public enum geStyleStateEnum { normal, highlight }

    public class geKML
    {
        private readonly geDocument document;

        public geKML(geDocument document)
        {
            this.document = document;
        }

        public byte[] ToKML()
        {
            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (XmlWriter w = XmlWriter.Create(stream, settings))
            {
                w.WriteStartDocument();
                w.WriteStartElement("kml", "http://www.opengis.net/kml/2.2");
                document.Write(w);
                w.WriteEndElement();
                w.WriteEndDocument();
            }
            return stream.ToArray();
        }

        internal static string Num(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        internal static string Num(float value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }
    }

    public abstract class geFeature
    {
        protected geFeature()
        {
            StyleSelectors = new List<geStyleSelector>();
        }

        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string StyleUrl { get; set; }
        public bool Visibility { get; set; }
        public bool Open { get; set; }
        public List<geStyleSelector> StyleSelectors { get; private set; }

        protected abstract string Tag { get; }

        protected virtual void WriteContent(XmlWriter w)
        {
        }

        internal void Write(XmlWriter w)
        {
            w.WriteStartElement(Tag);
            if (ID != null) w.WriteAttributeString("id", ID);
            if (Name != null) w.WriteElementString("name", Name);
            w.WriteElementString("visibility", Visibility ? "1" : "0");
            w.WriteElementString("open", Open ? "1" : "0");
            if (Description != null) w.WriteElementString("description", Description);
            if (StyleUrl != null) w.WriteElementString("styleUrl", StyleUrl);
            foreach (geStyleSelector s in StyleSelectors) s.Write(w);
            WriteContent(w);
            w.WriteEndElement();
        }
    }

    public class geFolder : geFeature
    {
        public geFolder()
        {
            Features = new List<geFeature>();
        }

        public List<geFeature> Features { get; private set; }

        protected override string Tag { get { return "Folder"; } }

        protected override void WriteContent(XmlWriter w)
        {
            foreach (geFeature f in Features) f.Write(w);
        }
    }

    public class geDocument : geFolder
    {
        protected override string Tag { get { return "Document"; } }
    }

    public class gePlacemark : geFeature
    {
        public geGeometry Geometry { get; set; }

        protected override string Tag { get { return "Placemark"; } }

        protected override void WriteContent(XmlWriter w)
        {
            if (Geometry != null) Geometry.Write(w);
        }
    }

    public class geAngle90
    {
        public geAngle90(double degrees)
        {
            Degrees = degrees;
        }

        public double Degrees { get; private set; }
    }

    public class geAngle180
    {
        public geAngle180(double degrees)
        {
            Degrees = degrees;
        }

        public double Degrees { get; private set; }
    }

    public class geCoordinates
    {
        public geCoordinates(geAngle90 latitude, geAngle180 longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public geAngle90 Latitude { get; private set; }
        public geAngle180 Longitude { get; private set; }
        public float Altitude { get; set; }

        public override string ToString()
        {
            return geKML.Num(Longitude.Degrees) + "," + geKML.Num(Latitude.Degrees) + "," + geKML.Num(Altitude);
        }
    }

    public abstract class geGeometry
    {
        public geAltitudeModeEnum AltitudeMode { get; set; }
        public bool Extrude { get; set; }
        public bool Tessellate { get; set; }

        protected abstract string Tag { get; }
        protected abstract IEnumerable<geCoordinates> Coordinates { get; }

        internal void Write(XmlWriter w)
        {
            w.WriteStartElement(Tag);
            w.WriteElementString("extrude", Extrude ? "1" : "0");
            w.WriteElementString("tessellate", Tessellate ? "1" : "0");
            w.WriteElementString("altitudeMode", AltitudeMode.ToString());
            w.WriteElementString("coordinates", string.Join(" ", Coordinates));
            w.WriteEndElement();
        }
    }

    public class gePoint : geGeometry
    {
        private readonly geCoordinates coordinates;

        public gePoint(geCoordinates coordinates)
        {
            this.coordinates = coordinates;
        }

        protected override string Tag { get { return "Point"; } }
        protected override IEnumerable<geCoordinates> Coordinates { get { return new[] { coordinates }; } }
    }

    public class geLineString : geGeometry
    {
        private readonly List<geCoordinates> coordinates;

        public geLineString(List<geCoordinates> coordinates)
        {
            this.coordinates = coordinates;
        }

        protected override string Tag { get { return "LineString"; } }
        protected override IEnumerable<geCoordinates> Coordinates { get { return coordinates; } }
    }

    /// <summary>A colour; KML writes it as aabbggrr.</summary>
    public class geColor
    {
        public Color SysColor { get; set; }

        internal static void Write(XmlWriter w, geColor color)
        {
            if (color == null) return;
            Color c = color.SysColor;
            w.WriteElementString("color", string.Format("{0:x2}{1:x2}{2:x2}{3:x2}", c.A, c.B, c.G, c.R));
        }

        /// <summary>Styles keep the colour value they are given, not the caller's reusable object.</summary>
        internal static geColor Copy(geColor color)
        {
            return color == null ? null : new geColor { SysColor = color.SysColor };
        }
    }

    public abstract class geColorStyle
    {
        private geColor color;

        public geColor Color
        {
            get { return color; }
            set { color = geColor.Copy(value); }
        }

        protected abstract string Tag { get; }

        protected virtual void WriteContent(XmlWriter w)
        {
        }

        internal void Write(XmlWriter w)
        {
            w.WriteStartElement(Tag);
            geColor.Write(w, color);
            WriteContent(w);
            w.WriteEndElement();
        }
    }

    public class geLineStyle : geColorStyle
    {
        public float Width { get; set; }

        protected override string Tag { get { return "LineStyle"; } }

        protected override void WriteContent(XmlWriter w)
        {
            w.WriteElementString("width", geKML.Num(Width));
        }
    }

    public class gePolyStyle : geColorStyle
    {
        protected override string Tag { get { return "PolyStyle"; } }
    }

    public class geLabelStyle : geColorStyle
    {
        public geLabelStyle()
        {
            Scale = 1;
        }

        public float Scale { get; set; }

        protected override string Tag { get { return "LabelStyle"; } }

        protected override void WriteContent(XmlWriter w)
        {
            w.WriteElementString("scale", geKML.Num(Scale));
        }
    }

    public class geIcon
    {
        public geIcon(string href)
        {
            Href = href;
        }

        public string Href { get; private set; }
    }

    public class geHotSpot
    {
        public double x;
        public double y;
    }

    public class geIconStyle : geColorStyle
    {
        public geIconStyle()
        {
            Scale = 1;
            HotSpot = new geHotSpot();
        }

        public float Scale { get; set; }
        public geIcon Icon { get; set; }
        public geHotSpot HotSpot { get; private set; }

        protected override string Tag { get { return "IconStyle"; } }

        protected override void WriteContent(XmlWriter w)
        {
            w.WriteElementString("scale", geKML.Num(Scale));
            if (Icon != null)
            {
                w.WriteStartElement("Icon");
                w.WriteElementString("href", Icon.Href);
                w.WriteEndElement();
            }
            w.WriteStartElement("hotSpot");
            w.WriteAttributeString("x", geKML.Num(HotSpot.x));
            w.WriteAttributeString("y", geKML.Num(HotSpot.y));
            w.WriteAttributeString("xunits", "fraction");
            w.WriteAttributeString("yunits", "fraction");
            w.WriteEndElement();
        }
    }

    public class geBaloonStyle
    {
        public string Text { get; set; }
    }

    public abstract class geStyleSelector
    {
        public string ID { get; set; }

        internal abstract void Write(XmlWriter w);
    }

    public class geStyle : geStyleSelector
    {
        public geStyle(string id)
        {
            ID = id;
        }

        public geLineStyle LineStyle { get; set; }
        public gePolyStyle PolyStyle { get; set; }
        public geIconStyle IconStyle { get; set; }

        public geLabelStyle LabelStyle { get; set; }
        public geBaloonStyle BaloonStyle { get; set; }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("Style");
            if (!string.IsNullOrEmpty(ID)) w.WriteAttributeString("id", ID);
            if (IconStyle != null) IconStyle.Write(w);
            if (LabelStyle != null) LabelStyle.Write(w);
            if (LineStyle != null) LineStyle.Write(w);
            if (PolyStyle != null) PolyStyle.Write(w);
            if (BaloonStyle != null)
            {
                w.WriteStartElement("BalloonStyle");
                w.WriteElementString("text", BaloonStyle.Text);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }

    public class geStyleMap : geStyleSelector
    {
        public geStyleMap(gePair pair, string id)
        {
            ID = id;
            Pairs = new List<gePair> { pair };
        }

        public List<gePair> Pairs { get; private set; }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("StyleMap");
            w.WriteAttributeString("id", ID);
            foreach (gePair p in Pairs)
            {
                w.WriteStartElement("Pair");
                w.WriteElementString("key", p.Key.ToString());
                w.WriteElementString("styleUrl", p.StyleUrl);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        public class gePair
        {
            public gePair(geStyleStateEnum key, string styleUrl)
            {
                Key = key;
                StyleUrl = styleUrl;
            }

            public geStyleStateEnum Key { get; private set; }
            public string StyleUrl { get; private set; }
        }
    }
}
