/*
 * Runs the Configure menu command: comms.detect probes the port in comportName, and unless it
 * returns "NO DEVICE" the returned name goes to a modal configForm.
 */
using System;
using ComponentFactory.Krypton.Toolkit;
using System.IO.Ports;
using System.Windows.Forms;
using Steema.TeeChart.Styles;

namespace MileNor
{
	public partial class AirObserverMain : KryptonForm
	{
		private void configureToolStripMenuItem_Click(object sender, EventArgs e)
		{
            string devName = comms.detect(comportName);

            if (devName == "NO DEVICE")
            {
                MessageBox.Show("No logger found to Configure!", "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                configForm conform = new configForm(comms, devName);
                conform.ShowDialog(this);
                // A form shown with ShowDialog is not disposed when it closes, so it is released
                // here.
                conform.Dispose();
            }            
		}

    }
}
