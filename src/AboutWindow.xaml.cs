/*
 * Shows the program's version and the time its folder was last written, as read-only properties.
 * Both are filled before InitializeComponent, and the window then makes itself the data context of
 * Root so the XAML bindings can read them.
 */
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
            // The program's own folder, whatever folder it was started from.
            lastUpdateTime = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).LastWriteTime;

            InitializeComponent();

            Root.DataContext = this;
        }
    }
}
