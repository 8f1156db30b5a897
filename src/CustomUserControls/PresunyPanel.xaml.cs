/*
 * Shows the presuny of the farm picked in a tree node, lets the user set a sprostredkovatel on
 * selected grid rows, and writes PDF or XML files for prisuny, odsuny or their rusenie. When the
 * DataContext becomes a FarmaNode.ChildNode, the panel stores its year, month and farm, and
 * LoadRecords builds a sorted CollectionViewSource. HasPresuny then reports whether any rows came
 * back. The format flags decide which files the Odsuny, Prisuny and Rusenie handlers ask for. Each
 * request goes through FileOutput, which checks the grid selection, filters rows, gets the file
 * from the farm and hands it to ShowFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WeldeTia.CustomUserControls
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    using db;
    using Enums;

    using Xceed.Wpf.Toolkit;

    using WPFCustomMessageBox;

    using ViewModels;

    using WeldeTia;

    using MessageBox = System.Windows.MessageBox;

    /// <summary>
    /// Interaction logic for PresunyPanel.xaml
    /// </summary>
    public partial class PresunyPanel : UserControl, INotifyPropertyChanged
    {
        private DateTime? datumRealizacie;
        private string sprostredkovatel;

        /// <summary>
        /// Replaced with a new instance on every load rather than refilled, so bindings pick up the
        /// change through the Records notification.
        /// </summary>
        private CollectionViewSource records;

        private Farma selectedFarm;

        /// <summary>
        /// year and month come from the last ChildNode set as DataContext and are passed on to
        /// GetPresunyViewModel.
        /// </summary>
        private int? year;

        private int? month;
        private bool hasPresuny;
        /// <summary>
        /// The six format flags are only read by the Odsuny, Prisuny and Rusenie handlers. Each
        /// PresunType has its own PDF and XML pair, and rusenie reuses the pair of the type it
        /// cancels.
        /// </summary>
        private bool isXmlPrisuny;
        private bool isPdfPrisuny;
        private bool isXmlOdsuny;
        private bool isPdfOdsuny;
        private bool isXmlRusenie;
        private bool isPdfRusenie;

        public PresunyPanel()
        {
            // Sprostredkovatelia stays null until this query completes, so the suggestion box
            // starts without items; a failed query is logged.
            DatabaseUtils.Instance.GetSprostredkovateliaAsync().ContinueWith(x =>
            {
                // On failure Sprostredkovatelia stays null for the life of the panel; nothing
                // retries the query.
                if (x.IsFaulted)
                    Log.Exception(x.Exception);
                else
                    this.Sprostredkovatelia = x.Result;
            });
            this.InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The on property changed.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The task is scheduled on the current synchronization context, so the view is built on
        /// the UI thread, which a CollectionViewSource needs. Awaiting it makes sure Records exists
        /// before the progress bar is cleared and HasPresuny is computed.
        /// </summary>
        private async void LoadRecords(int? year, int? month)
        {
           await Task.Factory.StartNew(
                () =>
                    {
                        this.Records = new CollectionViewSource() { Source = this.SelectedFarm.GetPresunyViewModel(year, month) };
                        // With live sorting on, rows move to their new place when a sorted
                        // property changes, without rebuilding the view.
                        this.Records.IsLiveSortingRequested = true;
                        // Newest Datum comes first, and rows on the same date are ordered by Druh,
                        // Kategoria, Charakter, then RegCisloDO, all ascending. For example, two
                        // rows dated the same day with Druh "A" and "B" appear as A then B.
                        this.Records.SortDescriptions.Add(new SortDescription("Register.Datum", ListSortDirection.Descending));
                        this.Records.SortDescriptions.Add(new SortDescription("Register.Druh", ListSortDirection.Ascending));
                        this.Records.SortDescriptions.Add(new SortDescription("Register.Kategoria", ListSortDirection.Ascending));
                        this.Records.SortDescriptions.Add(new SortDescription("Register.Charakter", ListSortDirection.Ascending));
                        this.Records.SortDescriptions.Add(new SortDescription("Register.RegCisloDO", ListSortDirection.Ascending));
                    },
                CancellationToken.None,
                TaskCreationOptions.None,
                TaskScheduler.FromCurrentSynchronizationContext());

            WorkInProgressBar.Instance.SetWorkInProgress(false, "Pracujem...");
            // This depends on GetPresunyViewModel returning an
            // ObservableCollection<PresunViewModel>. Any other source type makes the cast yield
            // null and this line throw.
            this.HasPresuny = (this.Records.Source as ObservableCollection<PresunViewModel>).Count > 0;
        }

        public CollectionViewSource Records
        {
            get => this.records;

            set
            {
                this.records = value;
                this.OnPropertyChanged("Records");
            }
        }

        public Farma SelectedFarm
        {
            get => this.selectedFarm;

            set
            {
                this.selectedFarm = value;
                this.OnPropertyChanged("SelectedFarm");
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no PropertyChanged.
        /// </summary>
        public DateTime? DatumRealizacie
        {
            get => this.datumRealizacie;

            set
            {
                this.datumRealizacie = value;
            }
        }

        public string Sprostredkovatel
        {
            get => this.sprostredkovatel;

            set
            {
                this.sprostredkovatel = value;
                this.OnPropertyChanged("Sprostredkovatel");
            }
        }

        public bool HasPresuny
        {
            get => this.hasPresuny;

            // Only LoadRecords sets this, after each load completes.
            private set
            {
                this.hasPresuny = value;
                this.OnPropertyChanged("HasPresuny");
            }
        }

        public bool IsXmlPrisuny
        {
            get => this.isXmlPrisuny;

            set
            {
                this.isXmlPrisuny = value;
                this.OnPropertyChanged("IsXmlPrisuny");
            }
        }

        public bool IsPdfPrisuny
        {
            get => this.isPdfPrisuny;

            set
            {
                this.isPdfPrisuny = value;
                this.OnPropertyChanged("IsPdfPrisuny");
            }
        }

        public bool IsXmlOdsuny
        {
            get => this.isXmlOdsuny;

            set
            {
                this.isXmlOdsuny = value;
                this.OnPropertyChanged("IsXmlOdsuny");
            }
        }

        public bool IsPdfOdsuny
        {
            get => this.isPdfOdsuny;

            set
            {
                this.isPdfOdsuny = value;
                this.OnPropertyChanged("IsPdfOdsuny");
            }
        }

        public bool IsXmlRusenie
        {
            get => this.isXmlRusenie;

            set
            {
                this.isXmlRusenie = value;
                this.OnPropertyChanged("IsXmlRusenie");
            }
        }

        public bool IsPdfRusenie
        {
            get => this.isPdfRusenie;

            set
            {
                this.isPdfRusenie = value;
                this.OnPropertyChanged("IsPdfRusenie");
            }
        }

        private List<Farma> sprostredkovatelia = null;

        public List<Farma> Sprostredkovatelia
        {
            get => this.sprostredkovatelia;

            set
            {
                this.sprostredkovatelia = value;
                this.OnPropertyChanged("Sprostredkovatelia");
            }
        }

        /// <summary>
        /// Matches suggestions by a case-sensitive prefix of Cislo. Typing "12" offers "123456" but
        /// not "012345". Every item must be a Farma or the cast throws.
        /// </summary>
        public AutoCompleteFilterPredicate<object> SprostredkovatelFilter =>
            (searchText, farma) => ((Farma)farma).Cislo.StartsWith(searchText);

        private void wrapperControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null DataContext is ignored, so the previous farm and records stay on screen.
            if (e.NewValue != null)
            {
                // Any non-null DataContext is expected to be a ChildNode. Another type leaves node
                // null, and the next line throws.
                var node = e.NewValue as FarmaNode.ChildNode;

                this.year = node.Year;
                this.month = node.Month;
                this.SelectedFarm = node.Farma;

                // The progress bar switched on here is switched off by LoadRecords once the
                // records are in place.
                WorkInProgressBar.Instance.SetWorkInProgress(true, "Načítavam presuny...");

                this.LoadRecords(this.year, this.month);
            }
        }

        private void Aktualizovat_clicked(object sender, RoutedEventArgs e)
        {
            // Only a non-empty number shorter than 6 characters is rejected. For example, "12345"
            // stops here, while an empty box or a 7-character entry passes on.
            if (!string.IsNullOrEmpty(this.sprostredkovatel) && this.sprostredkovatel.Length < 6)
            {
                MessageBox.Show($"Číslo spotredkovateľa presunu musí mať 6 znakov", "Realizácia presunu", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Single requires exactly one DataGrid inside contentControl; zero or several throw.
            var dataGrid = this.contentControl.FindVisualChildren<DataGrid>().Single();
            var sprostredkovatelFarma = this.Sprostredkovatel.GetFarma();
            // A number with no matching farm gets a new Farma with that Cislo, which is opened in
            // NewFarmaWindow for editing.
            if (sprostredkovatelFarma == null)
            {
                sprostredkovatelFarma = new Farma { Cislo = this.Sprostredkovatel };
                bool? result = new NewFarmaWindow(sprostredkovatelFarma, "Sprostredkovateľ").ShowDialog();
                if (result == null || result == false)
                {
                    sprostredkovatelFarma.AddFarmaToDatabase();
                }
            }

            var items = dataGrid.SelectedItems.Cast<PresunViewModel>().ToList();
            // Every selected row gets the same Farma instance before the update is written. On
            // success the text box is cleared; on failure the error is logged and reported.
            items.ForEach(x => x.Sprostredkovatel = sprostredkovatelFarma);
            try
            {
                items.UpdatePresunyValues();
                this.Sprostredkovatel = string.Empty;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                MessageBox.Show("Nepodarilo sa aktualizovať údaje presunov v databáze", "Aktualizácia presunov", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Callers do not await this async void method. When both formats are ticked, the PDF and
        /// XML requests run interleaved, each showing its own messages.
        /// </summary>
        private async void FileOutput(FileType fileType, PresunType presunType, bool rusenie = false)
        {
            IEnumerable<PresunViewModel> selectedItems;
            if (this.CheckSelectedItemsForFileGeneration(out selectedItems))
            {
                List<PresunViewModel> presuny = null;
                Farma farma = null;
                switch (presunType)
                {
                    case PresunType.PRISUN:
                        // Keeps only rows whose Register, cast to IImport, has Prisun above 0. The
                        // target farm is FarmaDO of the first kept row, since
                        // CheckSelectedItemsForFileGeneration has already limited the selection to
                        // one FarmaDO.
                        presuny = selectedItems.Where(x => ((Interfaces.IImport)x.Register).Prisun > 0).ToList();
                        farma = presuny.FirstOrDefault()?.Register.FarmaDO;
                        break;
                    case PresunType.ODSUN:
                        // Odsun rows are filtered through IExport, and the file is produced for
                        // the farm shown in this panel rather than for a farm taken from the rows.
                        presuny = selectedItems.Where(x => ((Interfaces.IExport)x.Register).Odsun > 0).ToList();
                        farma = this.SelectedFarm;
                        break;
                    default:
                        // Any other PresunType yields an empty list and falls into the message
                        // below.
                        presuny = new List<PresunViewModel>();
                        break;
                }

                if (presuny.Count == 0 || farma == null)
                {
                    MessageBox.Show("Neoznačili ste žiadne odsuny", "Súbor presunov", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                else
                {
                    switch (fileType)
                    {
                        case FileType.PDF:
                            // The ?? covers a null task from CreatePdfPresun, and ?. covers a null
                            // result. Only a returned file reaches ShowFile, with the option to
                            // open it.
                            var pdfFile = (await (farma.CreatePdfPresun(presuny, presunType, rusenie) ?? Task.FromResult<PDF.PdfPresun>(null)))?.File;
                            if (pdfFile != null)
                            {
                                this.ShowFile(pdfFile, true);
                            }

                            break;
                        case FileType.XML:
                            // XML generation returns a path. An empty or null path shows nothing,
                            // and a file that does exist is offered only in its folder.
                            var xmlFile = await (farma.CreateXmlPresunu(presuny, presunType, rusenie) ?? Task.FromResult<string>(null));
                            if (!string.IsNullOrEmpty(xmlFile))
                            {
                                this.ShowFile(new FileInfo(xmlFile), false);
                            }

                            break;
                    }
                }
            }
        }

        private void ShowFile(FileInfo file, bool offerOpenFile)
        {
            // Nothing is shown when the file is null or no longer on disk.
            if (file != null && file.Exists)
            {
                var resultMessageBox = MessageBoxResult.None;
                if (offerOpenFile)
                {
                    // For PDFs, Yes opens the file, No shows it in its folder, and Cancel does
                    // nothing.
                    resultMessageBox = WPFCustomMessageBox.CustomMessageBox.ShowYesNoCancel("Súbor úspešne vytvorený", "Súbor presunu", "Otvoriť", "Zobraziť v priečinku", "Zrušiť", MessageBoxImage.Asterisk);
                }
                else
                {
                    resultMessageBox = WPFCustomMessageBox.CustomMessageBox.ShowOKCancel("Súbor úspešne vytvorený", "Súbor presunu", "Zobraziť v priečinku", "Zrušiť", MessageBoxImage.Asterisk);
                }

                if (resultMessageBox == MessageBoxResult.Yes)
                {
                    if (file.Exists)
                        file.OpenWithAssociatedApplication();
                }

                // OK can only come from the two-button XML dialog, so OK and No both lead to the
                // folder view.
                if (resultMessageBox == MessageBoxResult.No || resultMessageBox == MessageBoxResult.OK)
                {
                    file.ShowInExplorer();
                }
            }
        }

        /// <summary>
        /// selectedItems is a lazy query over the grid's live SelectedItems. FileOutput enumerates
        /// it again later.
        /// </summary>
        private bool CheckSelectedItemsForFileGeneration(out IEnumerable<PresunViewModel> selectedItems)
        {
            var dataGrid = this.contentControl.FindVisualChildren<DataGrid>().Single();

            selectedItems = dataGrid.SelectedItems.Cast<PresunViewModel>();

            // Rows belong together only if they share FarmaDO, Sprostredkovatel and Zruseny. For
            // example, two rows alike except that one is Zruseny form 2 groups and are rejected.
            // An empty selection gives 0 groups and passes, so FileOutput reports it instead.
            int groups = selectedItems.GroupBy(x => new { Dodavatel = x.Register.FarmaDO, Odberatel = x.Sprostredkovatel, Zruseny = x.Zruseny }).Count();
            if (groups > 1)
            {
                MessageBox.Show("Súbor presunu može byť vytvorený len pre presuny s rovnakým dodávateľom/odberateľom a sprostredkovateľom", "Generovanie súboru presunu", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            return true;
        }

        private void PresunSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItems = ((DataGrid)e.Source).SelectedItems;
            // With one row selected, the box shows that row's sprostredkovatel number, or null if
            // it has none.
            if (selectedItems.Count == 1)
            {
                this.Sprostredkovatel = selectedItems.Cast<PresunViewModel>().Single().Sprostredkovatel?.Cislo;
            }
            else
            {
                // With several rows, the box is cleared only when their sprostredkovatelia differ.
                // If they all match, or nothing is selected, the current text is left as it is.
                var distinctCount = selectedItems.Cast<PresunViewModel>().SelectDistinct(x => x.Sprostredkovatel).Count();
                if (distinctCount > 1)
                {
                    this.Sprostredkovatel = null;
                }
            }
        }

        #region "File generation"

        private void Odsuny(object sender, RoutedEventArgs e)
        {
            // At least one format must be ticked. PDF is requested before XML, but the two
            // requests are not awaited, so they may finish in any order.
            if (!this.IsXmlOdsuny && !this.IsPdfOdsuny)
            {
                MessageBox.Show("Neoznačili ste žiadnu možnosť.", "Súbor presunov", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (this.IsPdfOdsuny)
            {
                this.FileOutput(FileType.PDF, PresunType.ODSUN);
            }

            if (this.IsXmlOdsuny)
            {
                this.FileOutput(FileType.XML, PresunType.ODSUN);
            }
        }

        private void Prisuny(object sender, RoutedEventArgs e)
        {
            if (!this.IsXmlPrisuny && !this.IsPdfPrisuny)
            {
                MessageBox.Show("Neoznačili ste žiadnu možnosť.", "Súbor presunov", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (this.IsPdfPrisuny)
            {
                this.FileOutput(FileType.PDF, PresunType.PRISUN);
            }

            if (this.IsXmlPrisuny)
            {
                this.FileOutput(FileType.XML, PresunType.PRISUN);
            }
        }

        private void Rusenie(object sender, RoutedEventArgs e)
        {
            // The clicked button's Tag must hold a PresunType, or the cast throws. It picks which
            // pair of format flags applies, and each file is requested with rusenie set to true.
            PresunType presunType = (PresunType)((Button)sender).Tag;
            switch (presunType)
            {
                case PresunType.PRISUN:
                    if (!this.IsPdfPrisuny && !this.IsXmlPrisuny)
                    {
                        MessageBox.Show("Neoznačili ste žiadnu možnosť.", "Súbor presunov", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        if (this.IsPdfPrisuny)
                            this.FileOutput(FileType.PDF, presunType, true);

                        if (this.IsXmlPrisuny)
                            this.FileOutput(FileType.XML, presunType, true);
                    }

                    break;
                case PresunType.ODSUN:
                    if (!this.IsPdfOdsuny && !this.IsXmlOdsuny)
                    {
                        MessageBox.Show("Neoznačili ste žiadnu možnosť.", "Súbor presunov", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        if (this.IsPdfOdsuny)
                            this.FileOutput(FileType.PDF, presunType, true);

                        if (this.IsXmlOdsuny)
                            this.FileOutput(FileType.XML, presunType, true);
                    }

                    break;
            }
        }

        #endregion

        private void AutoCompleteEnterDown(object sender, KeyEventArgs e)
        {
            // Enter is handled here only while the suggestion list is closed; with the list open,
            // Enter is left to the AutoCompleteBox to accept a suggestion.
            if (e.Key == Key.Return && !((AutoCompleteBox)sender).IsDropDownOpen)
            {
                // Processing "\r" as an access key with a null scope invokes whichever element is
                // registered for Enter, such as a default button, so Enter in the box acts like
                // clicking it.
                AccessKeyManager.ProcessKey(null, "\r", false);
                e.Handled = true;
            }
        }
    }
}
