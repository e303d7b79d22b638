/*
 * Checks that each rules menu item sets the main window's title, and that the choice is saved in
 * application settings. A new window built after Settings.Reload shows the saved mode.
 */
using System.Configuration;
using Xunit;

namespace MileNor.Tests
{
    public class ModeTests
    {
        [Fact]
        public void ModeMenuSetsTitleAndIsRestoredAtNextStart()
        {
            AirObserverMain form = new AirObserverMain();
            Priv.Click(form, "precisionToolStripMenuItem_Click");
            Assert.Equal("Air Observer : PRECISION RULES", form.Text);

            // Reload drops what is in memory and reads the saved settings back.
            ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(AirObserverMain).Assembly
                .GetType("MileNor.Properties.Settings").GetProperty("Default").GetValue(null);
            settings.Reload();
            Assert.Equal("Air Observer : PRECISION RULES", new AirObserverMain().Text);

            // Switching back on the first window also changes the title of a window created
            // afterwards.
            Priv.Click(form, "racingToolStripMenuItem_Click");
            Assert.Equal("Air Observer : RACING RULES", new AirObserverMain().Text);
        }
    }
}
