using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WeldeTia.ViewModels;
using WPFCustomMessageBox;

namespace WeldeTia.CustomUserControls
{
    /// <summary>
    /// One month's report: its rows, its creation date and its XML and PDF files. The DataContext
    /// is a MonthNode of the hlásenia subtree.
    /// </summary>
    public partial class HlaseniePanel : UserControl, INotifyPropertyChanged
    {
        private HlasenieViewModel hlasenie;

        public HlaseniePanel()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public HlasenieViewModel Hlasenie
        {
            get => hlasenie;
            set
            {
                hlasenie = value;
                OnPropertyChanged();
            }
        }

        private async void wrapperControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var node = e.NewValue as FarmaNode.MonthNode;
            if (node != null)
            {
                WorkInProgressBar.Instance.SetWorkInProgress(true, "Načítavam hlásenie...");
                Hlasenie = await Task.Run(() =>
                {
                    var vm = new HlasenieViewModel(node.Farma, node.Year.Value, node.Month.Value, false);
                    // Read once here: every pass over the view model's own Records queries the
                    // database again, and the grid, XML and PDF each make several.
                    vm.Records = vm.Records.ToList();
                    return vm;
                });
                WorkInProgressBar.Instance.SetWorkInProgress(false, "Pracujem...");
            }
        }

        private void VytvoritXml(object sender, RoutedEventArgs e)
        {
            Vytvorit("XML", async () =>
            {
                var file = await Hlasenie.CreateXmlHlasenie();
                return file == null ? null : new FileInfo(file);
            });
        }

        private void VytvoritPdf(object sender, RoutedEventArgs e)
        {
            Vytvorit("PDF", async () => (await Hlasenie.CreatePdfHlasenie())?.File);
        }

        /// <summary>
        /// A null file means the save dialog was cancelled, or XmlWriter has already told the user
        /// of its failure. A written file stamps the report with the current date.
        /// </summary>
        private async void Vytvorit(string typ, Func<Task<FileInfo>> vytvorSubor)
        {
            WorkInProgressBar.Instance.SetWorkInProgress(true, $"Vytváram {typ} hlásenia...");
            try
            {
                var file = await vytvorSubor();
                if (file != null)
                {
                    Hlasenie.DatumVytvorenia = DateTime.Now;
                    Hlasenie.UpdateDatumVytvorenia();
                    // Otvoriť maps to Yes, Zobraziť v priečinku to No; Zrušiť does nothing.
                    var result = CustomMessageBox.ShowYesNoCancel("Súbor hlásenia úspešne vytvorený", "Hlásenie", "Otvoriť", "Zobraziť v priečinku", "Zrušiť", MessageBoxImage.Information);
                    if (result == MessageBoxResult.Yes)
                        file.OpenWithAssociatedApplication();
                    if (result == MessageBoxResult.No)
                        file.ShowInExplorer();
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                MessageBox.Show($"Pri vytváraní {typ} hlásenia nastala chyba", "Hlásenie", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            WorkInProgressBar.Instance.SetWorkInProgress(false, "Pracujem...");
        }
    }
}
