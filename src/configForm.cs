/*
 * The form keeps no logger values of its own. Every field is read through the shared Communication
 * object on Load. Write sends whatever the fields hold at that moment. Edits that are never
 * written are lost when the form closes.
 */
using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace MileNor
{
    /// <summary>
    /// Shows the logger's ID, version, log interval and GMT offset, read over the given link
    /// ("USB" or "SERIAL"), and writes the edited ID, interval and offset back.
    /// </summary>
    public partial class configForm : KryptonForm
    {
        private Communication comms;
        private string commsType;

        public configForm(Communication c, string commsType)
        {
            InitializeComponent();
            comms = c;
            this.commsType = commsType;
        }

        private void configForm_Load(object sender, EventArgs e)
        {
            // The ID can come back padded to its fixed width with NUL bytes or spaces, so both are
            // trimmed before it is shown.
            idTextBox.Text = comms.readLoggerID(commsType).Trim('\0', ' ');
            versionTextBox.Text = comms.readVersion(commsType);
            // readGPSParameters gives the log interval and the GMT offset, or empty strings when
            // the logger does not answer.
            string[] parameters = comms.readGPSParameters(commsType);
            decimal value;
            // An empty or non-numeric answer fails TryParse and leaves the control at its previous
            // value instead of showing zero.
            if (decimal.TryParse(parameters[0], out value)) intervalUpDown.Value = value;
            if (decimal.TryParse(parameters[1], out value)) offsetUpDown.Value = value;
        }

        private void writeButton_Click(object sender, EventArgs e)
        {
            // The decimal up-down values are cast to int, which drops any fraction. Only the
            // result of writeLoggerConfig decides which message box appears.
            if (comms.writeLoggerConfig((int)intervalUpDown.Value, (int)offsetUpDown.Value, idTextBox.Text, commsType))
                MessageBox.Show("\n\nLogger Successfully Configured\t\t\n\n", "Configure Logger", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show("\n\nLogger NOT Configured!!\t\t\n\n", "Configure Logger", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.kryptonPanel = new KryptonPanel();
            this.titleLabel = new KryptonLabel();
            this.idTextBox = new TextBox();
            this.versionTextBox = new TextBox();
            this.intervalUpDown = new NumericUpDown();
            this.offsetUpDown = new NumericUpDown();
            this.writeButton = new KryptonButton();
            this.closeButton = new KryptonButton();
            this.kryptonPanel.SuspendLayout();
            this.SuspendLayout();
            this.titleLabel.LabelStyle = LabelStyle.TitlePanel;
            this.titleLabel.Location = new System.Drawing.Point(60, 3);
            this.titleLabel.Values.Text = "Logger Configuration";
            this.addRow("Logger ID", this.idTextBox, 40);
            this.idTextBox.MaxLength = 11;
            this.addRow("Version", this.versionTextBox, 70);
            this.versionTextBox.ReadOnly = true;
            this.addRow("Log Interval (s)", this.intervalUpDown, 100);
            this.intervalUpDown.Maximum = 65535;
            this.addRow("GMT Offset (min)", this.offsetUpDown, 130);
            this.offsetUpDown.Maximum = 7650;
            this.offsetUpDown.Increment = 30;
            this.writeButton.Location = new System.Drawing.Point(40, 170);
            this.writeButton.Size = new System.Drawing.Size(90, 25);
            this.writeButton.Values.Text = "Write";
            this.writeButton.Click += new EventHandler(this.writeButton_Click);
            this.closeButton.Location = new System.Drawing.Point(160, 170);
            this.closeButton.Size = new System.Drawing.Size(90, 25);
            this.closeButton.Values.Text = "Close";
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            this.kryptonPanel.Controls.Add(this.titleLabel);
            this.kryptonPanel.Controls.Add(this.writeButton);
            this.kryptonPanel.Controls.Add(this.closeButton);
            this.kryptonPanel.Dock = DockStyle.Fill;
            this.ClientSize = new System.Drawing.Size(290, 210);
            this.Controls.Add(this.kryptonPanel);
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Configure Logger";
            this.Load += new EventHandler(this.configForm_Load);
            this.kryptonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Puts a caption at x=15 and its field at x=130 on one row. The label sits 3 pixels lower
        /// so its text lines up with the field's: for example, top 40 gives the label y 43 and the
        /// field y 40.
        /// </summary>
        private void addRow(string caption, Control field, int top)
        {
            KryptonLabel label = new KryptonLabel();
            label.Location = new System.Drawing.Point(15, top + 3);
            label.Values.Text = caption;
            field.Location = new System.Drawing.Point(130, top);
            field.Size = new System.Drawing.Size(140, 20);
            this.kryptonPanel.Controls.Add(label);
            this.kryptonPanel.Controls.Add(field);
        }

        private KryptonPanel kryptonPanel;
        private KryptonLabel titleLabel;
        private TextBox idTextBox;
        private TextBox versionTextBox;
        private NumericUpDown intervalUpDown;
        private NumericUpDown offsetUpDown;
        private KryptonButton writeButton;
        private KryptonButton closeButton;
    }
}
