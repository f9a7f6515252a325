/*
 * Records the application folder, which MainForm's config and project paths build on, then runs
 * MainForm on an STA thread.
 */
using System;
using System.Windows.Forms;
using JalvaLia;

namespace EBuilder
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            FileOperation.currentFilePath = AppDomain.CurrentDomain.BaseDirectory;
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
