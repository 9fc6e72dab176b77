using System;
using System.Windows.Forms;

namespace RetroAction.Windows
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            MainForm form = new MainForm();
            // the game loop pumps messages with DoEvents, which under Mono takes the quit message Application.Run waits for
            form.FormClosed += (_sender, _e) => Application.ExitThread();
            Application.Run(form);
        }
    }
}
