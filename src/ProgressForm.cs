using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace MileNor
{
    /// <summary>
    /// A small window showing what a long task is doing; updateForm sets label1 and closes it.
    /// </summary>
    public class ProgressForm : KryptonForm
    {
        public Label label1;

        public ProgressForm()
        {
            label1 = new Label();
            label1.Dock = DockStyle.Fill;
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            Controls.Add(label1);
            ClientSize = new System.Drawing.Size(300, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Please wait";
        }
    }

    public class DownloadProgressForm : KryptonForm
    {
    }
}
