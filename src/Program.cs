using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace MileNor
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // The same fixed culture as the logger window, so numbers in files read and write alike.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new AirObserverMain());
        }
    }
}
