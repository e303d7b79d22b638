namespace MileNor
{
    partial class AirObserverMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.kryptonManager = new ComponentFactory.Krypton.Toolkit.KryptonManager(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openCourseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFlightLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.googleEarthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gacToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loggerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.precisionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.racingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tChart1 = new Steema.TeeChart.TChart();
            this.gpsSeries = new Steema.TeeChart.Styles.Points();
            this.courseSeries = new Steema.TeeChart.Styles.Line();
            this.markerSeries = new Steema.TeeChart.Styles.Points();
            this.append1 = new Steema.TeeChart.Styles.Line();
            this.append2 = new Steema.TeeChart.Styles.Line();
            this.append3 = new Steema.TeeChart.Styles.Line();
            this.append4 = new Steema.TeeChart.Styles.Line();
            this.append5 = new Steema.TeeChart.Styles.Line();
            this.rightPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.resultsListView = new System.Windows.Forms.ListView();
            this.pointColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.turnColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.gateColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.statisticsGroup = new System.Windows.Forms.GroupBox();
            this.statisticsTable = new System.Windows.Forms.TableLayoutPanel();
            this.latitudeLabel = new System.Windows.Forms.Label();
            this.longitudeLabel = new System.Windows.Forms.Label();
            this.altitudeLabel = new System.Windows.Forms.Label();
            this.timeLabel = new System.Windows.Forms.Label();
            this.dateLabel = new System.Windows.Forms.Label();
            this.pntNrLabel = new System.Windows.Forms.Label();
            this.speedLabel = new System.Windows.Forms.Label();
            this.trackLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.rightPanel)).BeginInit();
            this.rightPanel.SuspendLayout();
            this.statisticsGroup.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.exportToolStripMenuItem,
            this.loggerToolStripMenuItem,
            this.modeToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.TabIndex = 0;
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openCourseToolStripMenuItem,
            this.openFlightLogToolStripMenuItem});
            this.fileToolStripMenuItem.Text = "&File";
            this.openCourseToolStripMenuItem.Text = "Open &Course...";
            this.openCourseToolStripMenuItem.Click += new System.EventHandler(this.openCourseToolStripMenuItem_Click);
            this.openFlightLogToolStripMenuItem.Text = "Open &Flight Log...";
            this.openFlightLogToolStripMenuItem.Click += new System.EventHandler(this.openFlightLogToolStripMenuItem_Click);
            this.exportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.googleEarthToolStripMenuItem,
            this.gacToolStripMenuItem});
            this.exportToolStripMenuItem.Text = "&Export";
            this.googleEarthToolStripMenuItem.Text = "&Google Earth...";
            this.googleEarthToolStripMenuItem.Click += new System.EventHandler(this.googleEarthToolStripMenuItem_Click);
            this.gacToolStripMenuItem.Text = "G&AC...";
            this.gacToolStripMenuItem.Click += new System.EventHandler(this.gacToolStripMenuItem_Click);
            this.loggerToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.downloadToolStripMenuItem,
            this.configureToolStripMenuItem});
            this.loggerToolStripMenuItem.Text = "&Logger";
            this.downloadToolStripMenuItem.Text = "&Download...";
            this.downloadToolStripMenuItem.Click += new System.EventHandler(this.downloadToolStripMenuItem_Click);
            this.configureToolStripMenuItem.Text = "&Configure...";
            this.configureToolStripMenuItem.Click += new System.EventHandler(this.configureToolStripMenuItem_Click);
            this.modeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rallyToolStripMenuItem,
            this.precisionToolStripMenuItem,
            this.racingToolStripMenuItem});
            this.modeToolStripMenuItem.Text = "&Mode";
            this.rallyToolStripMenuItem.Text = "&Rally";
            this.rallyToolStripMenuItem.Click += new System.EventHandler(this.rallyToolStripMenuItem_Click);
            this.precisionToolStripMenuItem.Text = "&Precision";
            this.precisionToolStripMenuItem.Click += new System.EventHandler(this.precisionToolStripMenuItem_Click);
            this.racingToolStripMenuItem.Text = "R&acing";
            this.racingToolStripMenuItem.Click += new System.EventHandler(this.racingToolStripMenuItem_Click);
            // 
            // tChart1: the course line, the gates (append1 course points, append2 TOP, append3 LDP),
            // the markers and the track on top.
            // 
            this.courseSeries.Color = System.Drawing.Color.Blue;
            this.courseSeries.Width = 2;
            this.append1.Color = System.Drawing.Color.Red;
            this.append1.Width = 2;
            this.append2.Color = System.Drawing.Color.DarkOrange;
            this.append2.Width = 2;
            this.append3.Color = System.Drawing.Color.Purple;
            this.append3.Width = 2;
            this.markerSeries.Color = System.Drawing.Color.Magenta;
            this.markerSeries.Size = 8;
            this.gpsSeries.Color = System.Drawing.Color.Black;
            this.gpsSeries.Size = 4;
            this.tChart1.Series.Add(this.courseSeries);
            this.tChart1.Series.Add(this.append1);
            this.tChart1.Series.Add(this.append2);
            this.tChart1.Series.Add(this.append3);
            this.tChart1.Series.Add(this.append4);
            this.tChart1.Series.Add(this.append5);
            this.tChart1.Series.Add(this.markerSeries);
            this.tChart1.Series.Add(this.gpsSeries);
            this.tChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tChart1.Name = "tChart1";
            this.tChart1.TabIndex = 1;
            this.tChart1.ClickSeries += new Steema.TeeChart.SeriesEventHandler(this.tChart1_ClickSeries);
            this.tChart1.Zoomed += new System.EventHandler(this.tChart1_Zoomed);
            // 
            // rightPanel
            // 
            this.rightPanel.Controls.Add(this.resultsListView);
            this.rightPanel.Controls.Add(this.statisticsGroup);
            this.rightPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.rightPanel.Name = "rightPanel";
            this.rightPanel.Size = new System.Drawing.Size(280, 600);
            this.rightPanel.TabIndex = 2;
            // 
            // resultsListView
            // 
            this.resultsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.pointColumnHeader,
            this.turnColumnHeader,
            this.gateColumnHeader});
            this.resultsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resultsListView.FullRowSelect = true;
            this.resultsListView.GridLines = true;
            this.resultsListView.HideSelection = false;
            this.resultsListView.MultiSelect = false;
            this.resultsListView.Name = "resultsListView";
            this.resultsListView.TabIndex = 0;
            this.resultsListView.UseCompatibleStateImageBehavior = false;
            this.resultsListView.View = System.Windows.Forms.View.Details;
            this.resultsListView.SelectedIndexChanged += new System.EventHandler(this.resultsListView_SelectedIndexChanged);
            this.pointColumnHeader.Text = "Point";
            this.pointColumnHeader.Width = 120;
            this.turnColumnHeader.Text = "Turn";
            this.turnColumnHeader.Width = 50;
            this.gateColumnHeader.Text = "Gate (NM)";
            this.gateColumnHeader.Width = 80;
            // 
            // statisticsGroup
            // 
            this.statisticsGroup.Controls.Add(this.statisticsTable);
            this.statisticsGroup.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statisticsGroup.Name = "statisticsGroup";
            this.statisticsGroup.Size = new System.Drawing.Size(280, 200);
            this.statisticsGroup.TabIndex = 1;
            this.statisticsGroup.TabStop = false;
            this.statisticsGroup.Text = "Statistics";
            this.statisticsTable.ColumnCount = 2;
            this.statisticsTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statisticsTable.Name = "statisticsTable";
            this.addStatistic("Latitude:", this.latitudeLabel);
            this.addStatistic("Longitude:", this.longitudeLabel);
            this.addStatistic("Altitude:", this.altitudeLabel);
            this.addStatistic("Time:", this.timeLabel);
            this.addStatistic("Date:", this.dateLabel);
            this.addStatistic("Point Nr:", this.pntNrLabel);
            this.addStatistic("Speed:", this.speedLabel);
            this.addStatistic("Track:", this.trackLabel);
            // 
            // AirObserverMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.tChart1);
            this.Controls.Add(this.rightPanel);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "AirObserverMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.rightPanel)).EndInit();
            this.rightPanel.ResumeLayout(false);
            this.statisticsGroup.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Adds one row of the statistics group: its caption and the label that shows the value.
        /// </summary>
        private void addStatistic(string caption, System.Windows.Forms.Label valueLabel)
        {
            System.Windows.Forms.Label captionLabel = new System.Windows.Forms.Label();
            captionLabel.Text = caption;
            captionLabel.AutoSize = true;
            valueLabel.AutoSize = true;
            valueLabel.Text = " ";
            this.statisticsTable.Controls.Add(captionLabel);
            this.statisticsTable.Controls.Add(valueLabel);
        }

        #endregion

        private ComponentFactory.Krypton.Toolkit.KryptonManager kryptonManager;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openCourseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openFlightLogToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem googleEarthToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gacToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loggerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downloadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem modeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rallyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem precisionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem racingToolStripMenuItem;
        private Steema.TeeChart.TChart tChart1;
        private Steema.TeeChart.Styles.Points gpsSeries;
        private Steema.TeeChart.Styles.Line courseSeries;
        private Steema.TeeChart.Styles.Points markerSeries;
        private Steema.TeeChart.Styles.Line append1;
        private Steema.TeeChart.Styles.Line append2;
        private Steema.TeeChart.Styles.Line append3;
        private Steema.TeeChart.Styles.Line append4;
        private Steema.TeeChart.Styles.Line append5;
        private ComponentFactory.Krypton.Toolkit.KryptonPanel rightPanel;
        private System.Windows.Forms.ListView resultsListView;
        private System.Windows.Forms.ColumnHeader pointColumnHeader;
        private System.Windows.Forms.ColumnHeader turnColumnHeader;
        private System.Windows.Forms.ColumnHeader gateColumnHeader;
        private System.Windows.Forms.GroupBox statisticsGroup;
        private System.Windows.Forms.TableLayoutPanel statisticsTable;
        private System.Windows.Forms.Label latitudeLabel;
        private System.Windows.Forms.Label longitudeLabel;
        private System.Windows.Forms.Label altitudeLabel;
        private System.Windows.Forms.Label timeLabel;
        private System.Windows.Forms.Label dateLabel;
        private System.Windows.Forms.Label pntNrLabel;
        private System.Windows.Forms.Label speedLabel;
        private System.Windows.Forms.Label trackLabel;
    }
}
