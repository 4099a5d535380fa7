using System;
using System.Windows.Forms;

namespace ActiveMenu
{
    static class Program
    {
        [MTAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
