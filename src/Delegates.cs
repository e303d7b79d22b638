/*
 * Delegate signatures for download completion, cancellation and progress, form updates taking
 * variable arguments, and reading a course from a path.
 */
using System;

namespace MileNor
{
    public delegate void DownloadCompleteCallback(Object sender, DOWNLOADCOMPLETE_EVENTARGS e);
    internal delegate void updateFormDelegate(ProgressForm f, params object[] list);
    public delegate void cancelDownloadDelegate();
    public delegate void loggerDownloadDelegate(DownloadProgressForm form, string text, int progress);
    internal delegate void readCourseDelegate(string path);
}
