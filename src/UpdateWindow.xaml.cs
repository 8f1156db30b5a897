using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows;

namespace WeldeTia
{
    /// <summary>
    /// The update server (setting UpdateServerUrl) serves the newest version as plain text in
    /// verzia.txt and its installer as WeldeTia.msi.
    /// </summary>
    public partial class UpdateWindow : Window
    {
        private readonly WebClient webClient = new WebClient();

        /// <summary>
        /// Set only after a complete download, when the window closes with DialogResult true.
        /// </summary>
        public string InstallerPath { get; private set; }

        public UpdateWindow()
        {
            InitializeComponent();
            webClient.DownloadProgressChanged += (s, e) =>
            {
                progressBar.Value = e.ProgressPercentage;
                progressText.Text = $"Stiahnuté {e.BytesReceived / 1024} z {e.TotalBytesToReceive / 1024} kB";
            };
        }

        private static string ServerUrl => Properties.Settings.Default.UpdateServerUrl.TrimEnd('/') + "/";

        /// <summary>
        /// True when the server's version is newer than this assembly's. A 404 comes out as the
        /// WebException that MainWindow.Update reads as no update, and no answer within ten
        /// seconds as OperationCanceledException.
        /// </summary>
        public bool CheckForUpdate()
        {
            var request = WebRequest.Create(ServerUrl + "verzia.txt");
            request.Timeout = 10000;
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    return new Version(reader.ReadToEnd().Trim()) > Assembly.GetExecutingAssembly().GetName().Version;
                }
            }
            catch (WebException ex) when (ex.Status == WebExceptionStatus.Timeout)
            {
                throw new OperationCanceledException(ex.Message, ex);
            }
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string path = Path.Combine(Path.GetTempPath(), "WeldeTia.msi");
            try
            {
                await webClient.DownloadFileTaskAsync(ServerUrl + "WeldeTia.msi", path);
                InstallerPath = path;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // A window closed by the user has already cancelled the download.
                if (!IsVisible)
                    return;
                Log.Exception(ex);
                MessageBox.Show("Aktualizáciu sa nepodarilo stiahnuť.", "Aktualizácia", MessageBoxButton.OK, MessageBoxImage.Error);
                DialogResult = false;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            webClient.CancelAsync();
        }
    }
}
