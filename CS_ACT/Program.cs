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
            // the game loop runs in Shown until the window closes, pumping messages with DoEvents; under Mono that takes
            // the quit message of Application.Run(form), so run a plain loop and end it once the game loop is over
            form.Shown += (_sender, _e) => Application.ExitThread();
            form.Show();
            // Returns once the Shown handler calls ExitThread, after the game loop has finished.
            Application.Run();
        }
    }
}
