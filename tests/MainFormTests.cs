using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ActiveMenu.Tests
{
    public class MainFormTests : IDisposable
    {
        private MainForm form = new MainForm();

        public MainFormTests()
        {
            form.Show();
            Pump();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private static void Pump()
        {
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private CMenuTitlePanelControl Title
        {
            get { return form.Controls.OfType<CMenuTitlePanelControl>().Single(); }
        }

        private IEnumerable<string> VisibleItems()
        {
            CMenuScreenControl screen = form.Controls.OfType<CMenuPanelControl>().Single().Controls.OfType<CMenuScreenControl>().Single();
            return screen.Controls.OfType<CMenuButtonColtrol>().Where(b => b.Visible).Select(b => b.Text);
        }

        [Fact]
        public void ShowsTheTopMenu()
        {
            Assert.Equal("Main Menu", Title.TitleText);
            Assert.Equal(new[] { "Date Stamp", "Date", "Tools", "Restart" }, VisibleItems());
        }
    }
}
