using System;
using System.Windows.Forms;

namespace RetroAction.Windows
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
