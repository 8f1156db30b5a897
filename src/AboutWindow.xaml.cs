using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.IO;
using Microsoft.SqlServer.Management.Smo;

namespace WeldeTia
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        private string appVersion;
        private DateTime lastUpdateTime;

        public string AppVersion { get { return appVersion;} }

        public DateTime LastUpdateTime { get { return lastUpdateTime; } }

        public AboutWindow()
        {
            appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(2);
            // Uses the process working directory, not the executable's folder, so the date depends
            // on where the program was started from.
            lastUpdateTime = new DirectoryInfo(Environment.CurrentDirectory).LastWriteTime;

            InitializeComponent();

            // Root exists only after InitializeComponent.
            Root.DataContext = this;
        }
    }
}
