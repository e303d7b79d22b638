/*
 * Declares the export format list, plus callback signatures for point-okay and export events.
 */
using System;

namespace MileNor
{
    public delegate void pointOkayEventCallback(Object sender, pointOkayEventArgs e);

    public enum ExportType
    {
        GAC, FUGAWI, OZIEXPLORE, PCX5, FLITEMAP, CIMA, GOOGLEEARTH, GPX
    }

    public delegate void ExportEventHandler(Object sender, ExportEventArgs e);
}
