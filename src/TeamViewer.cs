using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace WeldeTia
{
    public static class TeamViewer
    {
        /// <summary>
        /// Starts TeamViewer QuickSupport from beside the executable, or else from the current
        /// directory, which the program treats as its folder elsewhere too.
        /// </summary>
        public static void Run()
        {
            string path = new[] { AppDomain.CurrentDomain.BaseDirectory, Environment.CurrentDirectory }
                .Select(x => Path.Combine(x, "TeamViewerQS.exe")).FirstOrDefault(File.Exists);
            if (path == null)
                MessageBox.Show("Program vzdialenej podpory (TeamViewerQS.exe) sa v priečinku programu nenašiel.", "Vzdialená podpora", MessageBoxButton.OK, MessageBoxImage.Error);
            else
                Process.Start(path);
        }
    }
}
