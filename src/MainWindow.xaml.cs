/*
 * The main window checks the licence and looks for updates during construction, then loads a tree
 * of farms from the database and binds itself as the data context. Each farm node has three
 * positional branches (index 0 register, 1 hlasenia, 2 presuny), each grouping year nodes with
 * month nodes under them. The record handlers keep those year and month nodes in step with added
 * or deleted records and changed presuny, using the farm's own counts to decide what to prune.
 * Tree clicks set SelectedFarm and CurrentContent, which the bound UI displays. Menu handlers
 * import farms from a hash-checked JSON file, back up or restore the database, open folders and
 * run the updater. Closing asks about a backup unless OfferBackupOnClose was cleared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Threading;
using System.Net.Http;
using Newtonsoft.Json;
using WeldeTia.ViewModels;
using WeldeTia.Interfaces;
using WeldeTia.Enums;
using WeldeTia.db;
using WeldeTia.CustomUserControls;
using WPFCustomMessageBox;

namespace WeldeTia
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Read by MainWindow_Closing to decide whether to ask about a backup. It is cleared when
        /// the licence check fails and before shutting down to run an installer, so no backup
        /// prompt appears on those exits.
        /// </summary>
        private bool offerBackupOnClose = true;

        ObservableCollection<FarmaNode> farmy;
        /// <summary>
        /// Root of the farm tree. The setter raises PropertyChanged, so replacing the whole
        /// collection (as LoadFarmy does) rebinds the tree. Adds and removes inside it rely on the
        /// ObservableCollection's own notifications.
        /// </summary>
        public ObservableCollection<FarmaNode> Farmy
        {
            get { return farmy; }
            set
            {
                farmy = value;
                OnPropertyChanged(nameof(Farmy));
            }
        }

        object currentContent = null;
        /// <summary>
        /// Whatever the main content area shows. This code assigns tree nodes, a Farma, a
        /// MonthNode, a new PrehladFariemPanel or null. It also checks for a RegisterPanel so that
        /// one can be reloaded in place instead of replaced.
        /// </summary>
        public object CurrentContent
        {
            get { return currentContent; }
            set
            {
                currentContent = value;
                OnPropertyChanged(nameof(CurrentContent));
            }
        }

        Farma selectedFarm;
        /// <summary>
        /// Set from tree clicks. ShowLastHlasenie and AddBlankHlasenie find the farm node whose
        /// Farma equals this value, so it must be a farm that is present in Farmy.
        /// </summary>
        public Farma SelectedFarm
        {
            get { return selectedFarm; }
            set
            {
                selectedFarm = value;
                OnPropertyChanged(nameof(SelectedFarm));
            }
        }

        /// <summary>
        /// Raises no change notification; it is only a switch read when the window closes.
        /// </summary>
        public bool OfferBackupOnClose
        {
            get { return offerBackupOnClose; }
            set { offerBackupOnClose = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the caller's name when no argument is passed; every call here
        /// passes nameof explicitly. With no subscribers the null check makes this a no-op.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The sender must be a RegisterViewModel. The method makes sure the record's year and
        /// month exist in all three branches. Farmy.Single throws unless exactly one node holds the
        /// record's farm. Example: a record dated March 2023 when the register branch already has
        /// 2023 with only January adds MonthNode(3, 2023) there. If 2023 is missing, only a new
        /// YearNode is added; this method adds no MonthNode in that case.
        /// </summary>
        private void RegisterPanel_RecordAdded(object sender, RoutedEventArgs e)
        {
            var registerZaznam = (sender as RegisterViewModel);
            var farmaNode = Farmy.Single(x => x.Farma == registerZaznam.Farma);

            // The branches are found by position, so the child order 0 register, 1 hlasenia, 2
            // presuny must hold; `as` yields null for any other layout.
            FarmaNode.RegisterNode registerNode = farmaNode.ChildNodes[0] as FarmaNode.RegisterNode;
            var registerYears = (ObservableCollection<FarmaNode.YearNode>)registerNode.Years.Source;
            FarmaNode.YearNode registerTopMostNode;
            // Year is nullable (see `.Value` below), so this comparison is the lifted one and a
            // null Year never matches.
            if (!registerYears.Any(x => x.Year == registerZaznam.Datum.Year))
            {
                registerTopMostNode = new FarmaNode.YearNode(registerZaznam.Datum.Year, farmaNode, typeof(FarmaNode.RegisterNode));
                registerYears.Add(registerTopMostNode);
            }
            else
            {
                registerTopMostNode = registerYears.SingleOrDefault(x => x.Year.Value == registerZaznam.Datum.Year);
                var registerMonths = (ObservableCollection<FarmaNode.MonthNode>)registerTopMostNode.Months.Source;
                if (!registerMonths.Any(x => x.Month == registerZaznam.Datum.Month))
                {
                    registerMonths.Add(new FarmaNode.MonthNode(registerZaznam.Datum.Month, registerZaznam.Datum.Year, registerZaznam.Farma, typeof(FarmaNode.RegisterNode)));
                }
            }


            // The hlasenia branch mirrors the register branch with no condition, so every added
            // record also gets its year and month there.
            FarmaNode.HlaseniaNode hlaseniaNode = farmaNode.ChildNodes[1] as FarmaNode.HlaseniaNode;
            var hlaseniaYears = (ObservableCollection<FarmaNode.YearNode>)hlaseniaNode.Years.Source;
            FarmaNode.YearNode hlaseniaTopMostNode;
            if (!hlaseniaYears.Any(x => x.Year == registerZaznam.Datum.Year))
            {
                hlaseniaTopMostNode = new FarmaNode.YearNode(registerZaznam.Datum.Year, farmaNode, typeof(FarmaNode.HlaseniaNode));
                hlaseniaYears.Add(hlaseniaTopMostNode);
            }
            else
            {
                hlaseniaTopMostNode = hlaseniaYears.SingleOrDefault(x => x.Year.Value == registerZaznam.Datum.Year);
                var hlaseniaMonths = (ObservableCollection<FarmaNode.MonthNode>)hlaseniaTopMostNode.Months.Source;
                if (!hlaseniaMonths.Any(x => x.Month == registerZaznam.Datum.Month))
                {
                    hlaseniaMonths.Add(new FarmaNode.MonthNode(registerZaznam.Datum.Month, registerZaznam.Datum.Year, registerZaznam.Farma, typeof(FarmaNode.HlaseniaNode)));
                }
            }

            FarmaNode.PresunyNode presunyNode = farmaNode.ChildNodes[2] as FarmaNode.PresunyNode;
            var presunyYears = (ObservableCollection<FarmaNode.YearNode>)presunyNode.Years.Source;
            FarmaNode.YearNode presunyTopMostNode;
            // A presun node is created only when RegCisloDO is non-empty; a record without it adds
            // nothing to this branch.
            if (!presunyYears.Any(x => x.Year == registerZaznam.Datum.Year) && !string.IsNullOrEmpty(registerZaznam.RegCisloDO))
            {
                presunyTopMostNode = new FarmaNode.YearNode(registerZaznam.Datum.Year, farmaNode, typeof(FarmaNode.PresunyNode));
                presunyYears.Add(presunyTopMostNode);
            }
            else if(!string.IsNullOrEmpty(registerZaznam.RegCisloDO))
            {
                presunyTopMostNode = presunyYears.SingleOrDefault(x => x.Year.Value == registerZaznam.Datum.Year);
                var presunyMonths = (ObservableCollection<FarmaNode.MonthNode>)presunyTopMostNode.Months.Source;
                if (!presunyMonths.Any(x => x.Month == registerZaznam.Datum.Month))
                {
                    presunyMonths.Add(new FarmaNode.MonthNode(registerZaznam.Datum.Month, registerZaznam.Datum.Year, registerZaznam.Farma, typeof(FarmaNode.PresunyNode)));
                }
            }
        }

        /// <summary>
        /// The sender must implement IRegister. ADD follows the same year-then-month logic as
        /// RecordAdded, but is gated on Dodavatel_Odberatel instead of RegCisloDO. REMOVE prunes
        /// using the farm's counts: year count 0 removes the whole year node; otherwise month count
        /// 0 removes just that month node. Example: the last May 2023 presun goes while June 2023
        /// ones remain, so the year count is nonzero, May's count is 0, and only the May node is
        /// dropped. Any other PresunChange value does nothing.
        /// </summary>
        private void RegisterPanel_PresunUpdated(object sender, PresunChange e)
        {
            Register model = (sender as IRegister).Register;
            var farmaNode = Farmy.Single(x => x.Farma == model.Farma);
            
            FarmaNode.PresunyNode presunyNode = farmaNode.ChildNodes[2] as FarmaNode.PresunyNode;
            var presunyYears = (ObservableCollection<FarmaNode.YearNode>)presunyNode.Years.Source;
            FarmaNode.YearNode presunTopMostNode;
            if(e == PresunChange.ADD)
            {
                if (!presunyYears.Any(x => x.Year == model.Datum.Year) && !string.IsNullOrEmpty(model.Dodavatel_Odberatel))
                {
                    presunTopMostNode = new FarmaNode.YearNode(model.Datum.Year, farmaNode, typeof(FarmaNode.PresunyNode));
                    presunyYears.Add(presunTopMostNode);
                }
                else if (!string.IsNullOrEmpty(model.Dodavatel_Odberatel))
                {
                    presunTopMostNode = presunyYears.SingleOrDefault(x => x.Year.Value == model.Datum.Year);
                    var presunMonths = (ObservableCollection<FarmaNode.MonthNode>)presunTopMostNode.Months.Source;
                    if (!presunMonths.Any(x => x.Month == model.Datum.Month))
                    {
                        presunMonths.Add(new FarmaNode.MonthNode(model.Datum.Month, model.Datum.Year, model.Farma, typeof(FarmaNode.PresunyNode)));
                    }
                }
            }
            else if(e == PresunChange.REMOVE)
            {
                // The year and month nodes are looked up first so either one can be removed once
                // the counts are known.
                presunTopMostNode = presunyYears.SingleOrDefault(x => x.Year == model.Datum.Year);
                var presunMonths = (ObservableCollection<FarmaNode.MonthNode>)presunTopMostNode.Months.Source;
                var presunChild = presunMonths.SingleOrDefault(x => x.Month == model.Datum.Month);
                if (model.Farma.PresunyCount(model.Datum.Year) == 0)
                    presunyYears.Remove(presunTopMostNode);
                else if(model.Farma.PresunyCount(model.Datum.Year, model.Datum.Month) == 0)
                    presunMonths.Remove(presunChild);
            }
        }

        /// <summary>
        /// Pruning is driven by the farm's RegisterCount and PresunyCount, not by the tree's
        /// contents. If the year has no records left, that year is removed from all three branches.
        /// Otherwise, if only the month is empty, the month is removed from register and hlasenia.
        /// Presuny is checked again separately, because a period that still has register records
        /// can have no presuny. Example: the last March 2023 record is deleted while April 2023
        /// records remain, so the March nodes go and the 2023 nodes stay.
        /// </summary>
        private void RegisterPanel_RecordDeleted(object sender, RoutedEventArgs e)
        {
            var registerZaznam = (sender as RegisterViewModel);
            var farmaNode = Farmy.Single(x => x.Farma == registerZaznam.Farma);

            FarmaNode.RegisterNode registerNode = farmaNode.ChildNodes[0] as FarmaNode.RegisterNode;
            FarmaNode.HlaseniaNode hlaseniaNode = farmaNode.ChildNodes[1] as FarmaNode.HlaseniaNode;
            FarmaNode.PresunyNode presunyNode = farmaNode.ChildNodes[2] as FarmaNode.PresunyNode;

            var registerYears = (ObservableCollection<FarmaNode.YearNode>)registerNode.Years.Source;
            var hlaseniaYears = (ObservableCollection<FarmaNode.YearNode>)hlaseniaNode.Years.Source;
            var presunyYears = (ObservableCollection<FarmaNode.YearNode>)presunyNode.Years.Source;

            if (registerZaznam.Farma.RegisterCount(registerZaznam.Datum.Year) == 0)
            {
                // The predicate overload of Remove drops the node matching the deleted record's
                // year.
                registerYears.Remove(x => x.Year == registerZaznam.Datum.Year);
                hlaseniaYears.Remove(x => x.Year == registerZaznam.Datum.Year);
                presunyYears.Remove(x => x.Year == registerZaznam.Datum.Year);
            }
            else if(registerZaznam.Farma.RegisterCount(registerZaznam.Datum.Year, registerZaznam.Datum.Month) == 0)
            {
                var registerTopMostYear = registerYears.SingleOrDefault(x => x.Year == registerZaznam.Datum.Year);
                var hlaseniaTopMostYear = hlaseniaYears.SingleOrDefault(x => x.Year == registerZaznam.Datum.Year);

                ((ObservableCollection<FarmaNode.MonthNode>)registerTopMostYear?.Months.Source)?.Remove(x => x.Year == registerZaznam.Datum.Year && x.Month == registerZaznam.Datum.Month);
                ((ObservableCollection<FarmaNode.MonthNode>)hlaseniaTopMostYear?.Months.Source)?.Remove(x => x.Year == registerZaznam.Datum.Year && x.Month == registerZaznam.Datum.Month);
            }

            // Runs even when the year was already removed above; removing a year that is absent
            // has no match.
            if (registerZaznam.Farma.PresunyCount(registerZaznam.Datum.Year) == 0)
                presunyYears.Remove(x => x.Year == registerZaznam.Datum.Year);
            else if (registerZaznam.Farma.PresunyCount(registerZaznam.Datum.Year, registerZaznam.Datum.Month) == 0)
            {
                var presunyMonths = (ObservableCollection<FarmaNode.MonthNode>)presunyYears.SingleOrDefault(x => x.Year == registerZaznam.Datum.Year)?.Months.Source;
                presunyMonths?.Remove(x => x.Year == registerZaznam.Datum.Year && x.Month == registerZaznam.Datum.Month);
            }
        }

        /// <summary>
        /// Startup order matters: set the data directory, check the licence, run a silent update
        /// check, build the UI and bind it, then load the farms.
        /// </summary>
        public MainWindow()
        {
            // AppDomain "DataDirectory" is the value ADO.NET substitutes for |DataDirectory| in
            // connection strings, so it has to be set before any database access.
            AppDomain.CurrentDomain.SetData("DataDirectory", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\RALRATRO\\WeldeTia");

            // On an invalid licence the window shows an error, clears the backup prompt and
            // requests shutdown. The return skips InitializeComponent and everything after it.
            if (!LicenceChecker.CheckLicenseValidity())
            {
                MessageBox.Show("Vypršala Vám platnosť licencie!", "Licencia", MessageBoxButton.OK, MessageBoxImage.Error);
                offerBackupOnClose = false;
                Application.Current.Shutdown();
                return;
            }
            else if (LicenceChecker.DaysLeft < 30)
            {
                MessageBox.Show($"Ostáva Vám posledných {LicenceChecker.DaysLeft} dní do uplynutia platnosti licencie.", "Licencia", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            // Passing false suppresses error and "no updates" messages, so a startup check with no
            // network only logs.
            Update(false);

            this.InitializeComponent();
            // Bindings to Farmy, CurrentContent and SelectedFarm resolve against this window.
            RootPanel.DataContext = this;

            // LoadFarmy is async void and not awaited, so the constructor finishes and logs
            // startup while the farms may still be loading.
            LoadFarmy();

            Log.Date(LogType.Startup);
        }

        /// <summary>
        /// Shows the progress bar, awaits the farm tree from the database, then assigns it through
        /// the Farmy setter so the tree rebinds, and hides the bar.
        /// </summary>
        private async void LoadFarmy()
        {
            WorkInProgressBar.Instance.SetWorkInProgress(true, "Načítavam farmy...");
            Farmy = await DatabaseUtils.Instance.GetTreeViewFarmyAsync();
            WorkInProgressBar.Instance.SetWorkInProgress(false, "Pracujem...");
            OnPropertyChanged(nameof(Farmy));
        }

        /// <summary>
        /// Returns false when the dialog is cancelled or any farm fails the hash check. The check
        /// runs over all farms before any insert, so one bad farm aborts the whole import. Read and
        /// deserialize errors are thrown synchronously from this non-async method, inside the
        /// caller's try block.
        /// </summary>
        private Task<bool> AddJsonFarma()
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "json files | *.json";
            openFileDialog.RestoreDirectory = true;

            // ShowDialog returns bool?, so `== true` treats both false and null as cancel.
            if (openFileDialog.ShowDialog() == true)
            {
                WorkInProgressBar.Instance.SetWorkInProgress(true, "Pridávam farmy...");
                var file = File.ReadAllText(openFileDialog.FileName, Encoding.UTF8);
                Farm.JsonFarma rootObject = JsonConvert.DeserializeObject<Farm.JsonFarma>(file);

                //Kontrola integrity fariem
                foreach (Farma item in rootObject.Farmy)
                {
                    if (!Farm.JsonFarma.VerifyHash(item.Cislo, item.Hash))
                    {
                        MessageBox.Show("Niektorú z fariem nie je možné pridať. Proces zrušený.", "Pridanie farmy", MessageBoxButton.OK, MessageBoxImage.Error);
                        return Task.FromResult(false);
                    }
                }

                // The database insert runs on the thread pool so the UI thread stays free;
                // InsertJsonFarmy's result becomes the task's result.
                return Task.Run(() =>
                {
                    return DatabaseUtils.Instance.InsertJsonFarmy(rootObject.Farmy);
                });
            }
            return Task.FromResult(false);
        }

        /// <summary>
        /// The returned bool is ignored. LoadFarmy always runs afterwards, even on cancel or error,
        /// which refreshes the tree. It is also the call that turns off the progress bar
        /// AddJsonFarma switched on.
        /// </summary>
        private async void AddFarma_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await AddJsonFarma();
            }
            catch (Exception ex)
            {
                // A file that is not a valid farms file.
                Log.Exception(ex);
                // Deserialize errors, hash-check input errors and insert errors surfacing at the
                // await all end here.
                MessageBox.Show("Súbor s farmami nie je možné načítať. Proces zrušený.", "Pridanie farmy", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            LoadFarmy();
        }

        private void ShowCiselniky(object sender, RoutedEventArgs e)
        {
            new CiselnikyWindow().Show();
        }

        private void ShowAboutWindow(object sender, RoutedEventArgs e)
        {
            new AboutWindow().ShowDialog();
        }

        private void RunTeamViewer(object sender, RoutedEventArgs e)
        {
            TeamViewer.Run();
        }

        /// <summary>
        /// Finds the realized TreeViewItem of SelectedFarm and treats its Items[1] as the hlasenia
        /// branch. It takes the first year and that year's first month in their collection views'
        /// order, so the result follows however those views are sorted.
        /// </summary>
        private void ShowLastHlasenie(object sender, RoutedEventArgs e)
        {
            WorkInProgressBar.Instance.SetWorkInProgress(true, "Pracujem...");

            var topLevelNode = treeView.FindVisualChildren<TreeViewItem>().Where(x => x.DataContext is FarmaNode).SingleOrDefault(x => (x.DataContext as FarmaNode).Farma == SelectedFarm);
            var lastYear = (topLevelNode.Items[1] as FarmaNode.HlaseniaNode).Years.View.Cast<FarmaNode.YearNode>().FirstOrDefault();
            if (lastYear != null)
            {
                var monthToSelect = lastYear.Months.View.Cast<FarmaNode.MonthNode>().First();

                /**
                 * Chcem sa dostat ku prvej polozke hlaseniaNode a nie na jej dieta
                 */
                topLevelNode.IsExpanded = true;
                // Expansion has to come before SelectMonth, which searches realized TextBlocks;
                // collapsed items have no generated month containers to find.
                ExpandTopMostYear(topLevelNode, typeof(FarmaNode.HlaseniaNode));
                
                SelectMonth(monthToSelect);
            }
            else
            {
                MessageBox.Show("Táto farma ešte nemá žiadne hlásenia", "Hlásenie", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            WorkInProgressBar.Instance.SetWorkInProgress(false, "Pracujem...");
        }

        /// <summary>
        /// Matches the branch item by exact DataContext type, so a derived type would not match.
        /// Each UpdateLayout forces the just-expanded item to generate its child containers, so the
        /// following search can find the first year's item and that year's months become realized.
        /// A non-farm item throws ArgumentException.
        /// </summary>
        private void ExpandTopMostYear(TreeViewItem topLevel, Type nodeType)
        {
            if (topLevel.DataContext is FarmaNode)
            {
                TreeViewItem topMostNode = topLevel.FindVisualChildren<TreeViewItem>().Where(x => x.DataContext.GetType() == nodeType).First();

                topMostNode.IsExpanded = true;
                topLevel.UpdateLayout(); // Using this to force "generation" of child controls
                TreeViewItem yearItem = topLevel.FindVisualChildren<TreeViewItem>().Single(x => x.DataContext == topMostNode.Items[0]);
                yearItem.IsExpanded = true;
                topLevel.UpdateLayout();
            }
            else throw new ArgumentException("TreeViewItem is not TopLevel");
        }

        /// <summary>
        /// The sender must be a TextBlock inside a TreeViewItem. A collapsed item with children is
        /// expanded and the item is selected. For a ChildNode, a RegisterPanel already on screen
        /// reloads its records for the clicked node instead of being replaced; any other content is
        /// replaced by the node. Any other DataContext is treated as a FarmaNode and shows its
        /// Farma.
        /// </summary>
        private void TreeViewMouseLeftDown(object sender, MouseButtonEventArgs e)
        {
            var textBlock = sender as TextBlock;
            var item = textBlock.GetParent<TreeViewItem>();
            if (item.HasItems && !item.IsExpanded)
                item.IsExpanded = true;

            item.IsSelected = true;
            if (textBlock.DataContext is FarmaNode.ChildNode)
            {
                var node = textBlock.DataContext as FarmaNode.ChildNode;
                SelectedFarm = node.Farma;
                if (CurrentContent is RegisterPanel)
                {
                    (CurrentContent as RegisterPanel).ReloadRecords(node);
                }
                else CurrentContent = node;
            }
            else
            {
                var node = textBlock.DataContext as FarmaNode;
                SelectedFarm = node.Farma;
                CurrentContent = node.Farma;
            }
        }

        /// <summary>
        /// Single throws unless exactly one realized TextBlock has this month as DataContext, so
        /// the month's parents must already be expanded and laid out.
        /// </summary>
        public void SelectMonth(FarmaNode.MonthNode monthToSelect)
        {
            CurrentContent = monthToSelect;
            var treeViewItemToSelect = treeView.FindVisualChildren<TextBlock>().Single(x => x.DataContext == monthToSelect).GetParent<TreeViewItem>();

            treeViewItemToSelect.IsSelected = true;
        }

        /// <summary>
        /// Needs SelectedFarm's hlasenia branch to already contain the given year, or Single
        /// throws. It adds the month without checking for an existing one, so calling it twice adds
        /// two nodes.
        /// </summary>
        public void AddBlankHlasenie(int year, int month)
        {
            var farmNode = Farmy.Single(x => x.Farma == SelectedFarm);
            var hlaseniaTopNode = farmNode.ChildNodes[1] as FarmaNode.HlaseniaNode;
            var yearNode = ((ObservableCollection<FarmaNode.YearNode>)hlaseniaTopNode.Years.Source).Single(x => x.Year == year);

            ((ObservableCollection<FarmaNode.MonthNode>)yearNode.Months.Source).Add(new FarmaNode.MonthNode(month, year, SelectedFarm, typeof(FarmaNode.HlaseniaNode)));
        }

        /// <summary>
        /// The success message shows only if Backup returns without throwing; a failure is reported
        /// and logged.
        /// </summary>
        private void BackupDatabase_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                DatabaseUtils.Instance.Backup();
                MessageBox.Show("Databáza úspešne zálohovaná", "Záloha databázy", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch(Exception ex)
            {
                MessageBox.Show("Pri zálohovaní databázy nastala chyba", "Záloha databázy", MessageBoxButton.OK, MessageBoxImage.Error);
                Log.Exception(ex);
            }
        }

        /// <summary>
        /// The dialog starts in the "backup" folder under the current working directory and picks
        /// one existing file. After a restore, CurrentContent is cleared so no panel keeps showing
        /// objects from the old data, and LoadFarmy is started on the UI context. That task ends
        /// when LoadFarmy reaches its first await, so the success message can appear before the
        /// tree is refilled.
        /// </summary>
        private async void RestoreDatabase_Clicked(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Title = "Obnova databázy";
            openFileDialog.CheckFileExists = true;
            openFileDialog.DefaultExt = ".bak";
            openFileDialog.Multiselect = false;
            openFileDialog.InitialDirectory = $"{Environment.CurrentDirectory}{System.IO.Path.DirectorySeparatorChar}backup";

            if (openFileDialog.ShowDialog() == true)
            {
                try
                {
                    DatabaseUtils.Instance.Restore(openFileDialog.FileName);

                    CurrentContent = null;
                    await Task.Factory.StartNew(() => LoadFarmy(), CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
                    MessageBox.Show("Databáza úspešne obnovená", "Obnova databázy", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Pri obnovovaní databázy nastala chyba", "Obnova databázy", MessageBoxButton.OK, MessageBoxImage.Error);
                    Log.Exception(ex);
                }
            }
        }

        private void Update_Clicked(object sender, RoutedEventArgs e)
        {
            Update(true);
        }

        /// <summary>
        /// A timeout (OperationCanceledException) is reported only on a manual check. A
        /// WebException whose response is 404 is treated as "no update" and also silences messages.
        /// The check uses the exact WebException type, so subclasses fall through as generic
        /// errors. Example: a manual check hitting a 404 ends with hasUpdate false and showInfo
        /// false, so no message appears at all. Other errors leave hasUpdate null and nothing
        /// further happens.
        /// </summary>
        private void Update(bool showInfo)
        {
            UpdateWindow updateWindow = new UpdateWindow();
            bool? hasUpdate = null;
            try
            {
                hasUpdate = updateWindow.CheckForUpdate();
            }
            catch(OperationCanceledException ex)
            {
                if(showInfo)
                {
                    MessageBox.Show("Sťahovanie aktualizácie trvalo príliš dlho. " +
                        "Skontrolujte svoje pripojenie na internet a opakujte akciu neskôr.", "Aktualizácia", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                Log.Exception(ex);
            }
            catch (Exception ex)
            {
                if (ex.GetType() == typeof(WebException))
                {
                    var res = (ex as WebException).Response as HttpWebResponse;
                    if (res != null && res.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        hasUpdate = false;
                        showInfo = false;
                    }
                }

                if(showInfo)
                {
                    MessageBox.Show("Aktualizáciu nie je možné v tomto momente stiahnuť a nainštalovať." + Environment.NewLine + 
                    "Skontrolujte Vaše pripojenie na internet a operáciu opakujte neskôr.", "Aktualizácia", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                Log.Exception(ex);
            }
            if (hasUpdate == true)
            {
                // When the update dialog is accepted, the backup prompt is disabled and shutdown
                // is requested. The downloaded installer is then started with Windows Installer
                // options for a quiet, no-restart install, logging errors to InstallErrorLog.txt
                // in the working directory.
                if (updateWindow.ShowDialog() == true)
                {
                    OfferBackupOnClose = false; //necakame na user prompt o zalohovani databazy

                    Application.Current.Shutdown(); //zavieram program a spustam updater
                    Process.Start(new ProcessStartInfo(updateWindow.InstallerPath, $"/quiet /qb+ /norestart /le \"{Environment.CurrentDirectory}{System.IO.Path.DirectorySeparatorChar}InstallErrorLog.txt\""));
                }
            }
            else if(hasUpdate == false && showInfo)
            {
                MessageBox.Show("Nenašli sa žiadne aktualizácie", "Aktualizácia", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Yes backs up and lets the window close, No closes without a backup, and Cancel sets
        /// e.Cancel so the window stays open.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(OfferBackupOnClose)
            {
                var res = CustomMessageBox.ShowYesNoCancel("Zálohovať databázu?", "Záloha", "Áno", "Nie", "Zrušiť", MessageBoxImage.Question);
                if(res == MessageBoxResult.Yes)
                {
                    DatabaseUtils.Instance.Backup();
                    MessageBox.Show("Databáza úspešne zálohovaná", "Záloha databázy", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else if(res == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        private void ShowBackupFolder(object sender, RoutedEventArgs e)
        {
            // The backup folder path comes from DatabaseUtils, unlike the restore dialog's
            // starting folder.
            OpenFolder(DatabaseUtils.BackupsFolderPath);
        }

        private void ShowXmlFiles(object sender, RoutedEventArgs e)
        {
            // The XML and PDF folders are fixed subfolders under the user's Documents folder.
            OpenFolder(System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\WeldeTia dokumenty\\XML\\");
        }

        private void ShowPdfFiles(object sender, RoutedEventArgs e)
        {
            OpenFolder(System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\WeldeTia dokumenty\\PDF\\");
        }

        /// <summary>
        /// An existing directory is passed to Process.Start to open it; a missing one gets an error
        /// message instead.
        /// </summary>
        private void OpenFolder(string path)
        {
            if (Directory.Exists(path))
            {
                Process.Start(path);
            }
            else
            {
                MessageBox.Show("Priečinok neexistuje.", "Weldetia", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Creates the panel only when it is not already shown, so repeated clicks keep the
        /// existing instance and its state.
        /// </summary>
        private void OpenPrehladFariem(object sender, RoutedEventArgs e)
        {
            if (!(CurrentContent is PrehladFariemPanel))
                CurrentContent = new PrehladFariemPanel();
        }
    }
}
