/*
 * Shows and edits the register records of one farm for the year and month of the
 * FarmaNode.ChildNode that is set as its DataContext or passed to ReloadRecords. Both of those
 * paths set SelectedFarm, year and month and then run LoadRecords, which builds a live-sorted
 * CollectionViewSource, takes today's record from the farm as CurrentRecord and loads
 * AnimalsCounts; every handler below relies on that state. For a register that is not yet
 * initialized, the init panel collects starting counts in InitPanelRows and saves them through
 * InitRegister. Saving and deleting go through the Farma and view-model methods, then patch
 * KonecnyStav values in the list and the matching count row in memory so they agree with the
 * database without a reload. Events tell the host when a record was added or deleted or when its
 * presun changed, and the shown rows can be exported to a PDF and opened.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using WeldeTia.Comparers;
using WeldeTia.db;
using WeldeTia.Enums;
using WeldeTia.Interfaces;
using WeldeTia.PDF;
using WeldeTia.ViewModels;
using WPFCustomMessageBox;

namespace WeldeTia.CustomUserControls
{
    public partial class RegisterPanel : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Wraps the farm's register rows. Its Source is the collection that the save and delete
        /// handlers cast back and edit, while its View holds the live-sorted order that those
        /// handlers use for positional updates.
        /// </summary>
        private CollectionViewSource records;
        private Farma selectedFarm;
        private RegisterViewModel currentRecord;
        /// <summary>
        /// Year and month of the selected tree node, passed unchanged to GetRegisterRecordsVM; both
        /// are reset on each DataContext change and each ReloadRecords call.
        /// </summary>
        private int? year;
        private int? month;
        private bool isRegisterInitialized;
        private ObservableCollection<InitPanelRow> initPanelRows;
        private ObservableCollection<PocetZvieratNaFarmeViewModel> animalsCounts;
        private IEnumerable<Krajina> krajiny;
        private List<Farma> doFarms;

        /// <summary>
        /// Raised after a successful insert, but only when shouldUpdateTreeView was set, with the
        /// saved record as sender.
        /// </summary>
        public event RoutedEventHandler RecordAdded;
        /// <summary>
        /// Raised with the removed view model as sender, just before that row leaves the list.
        /// </summary>
        public event RoutedEventHandler RecordDeleted;
        /// <summary>
        /// Raised after an update whose presun change is ADD or REMOVE, with the updated IRegister
        /// as sender.
        /// </summary>
        public event EventHandler<PresunChange> PresunUpdated;
        public event PropertyChangedEventHandler PropertyChanged;

        public RegisterPanel()
        {
            // Starts the async loads of Krajiny and DOFarms before InitializeComponent. Being
            // async void, it runs here only up to its first pending await and finishes later
            // through the property setters, which notify the bindings.
            LoadKrajinyAndDOFarmy();
            InitializeComponent();
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters below call this
        /// with no argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private async void LoadRecords(int? year, int? month)
        {
            // The lambda that builds the view is scheduled on the UI synchronization context
            // because the CollectionViewSource and its sort descriptions feed the bindings. The
            // continuation then returns today's record from the farm, which becomes CurrentRecord.
            CurrentRecord = await Task.Factory.StartNew(() =>
            {
                Records = new CollectionViewSource { Source = SelectedFarm.GetRegisterRecordsVM(year, month) };
                // Live sorting keeps the view in order when row values change later. Rows sort
                // newest Datum first, then ascending by the other keys, and the save and delete
                // handlers depend on this newest-first order when they walk view indexes.
                Records.IsLiveSortingRequested = true;
                Records.SortDescriptions.Add(new SortDescription("Datum", ListSortDirection.Descending));
                Records.SortDescriptions.Add(new SortDescription("Druh", ListSortDirection.Ascending));
                Records.SortDescriptions.Add(new SortDescription("Kategoria", ListSortDirection.Ascending));
                Records.SortDescriptions.Add(new SortDescription("Charakter", ListSortDirection.Ascending));
                Records.SortDescriptions.Add(new SortDescription("RegCisloDO", ListSortDirection.Ascending));
                Records.SortDescriptions.Add(new SortDescription("KodKrajiny", ListSortDirection.Ascending));
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext())
            .ContinueWith(x => SelectedFarm.SelectTodaysRecord(), TaskScheduler.FromCurrentSynchronizationContext());

            // Counts load on a pool thread after the records; clearing the progress bar here ends
            // the busy state that ReloadRecords and the DataContext handler turn on.
            AnimalsCounts = await LoadAnimalsCounts();
            WorkInProgressBar.Instance.SetWorkInProgress(false, "Pracujem...");
        }

        private Task<ObservableCollection<PocetZvieratNaFarmeViewModel>> LoadAnimalsCounts()
        {
            // Wraps the farm's counts in a new ObservableCollection, so the caller replaces
            // AnimalsCounts as a whole.
            return Task.Run(() => new ObservableCollection<PocetZvieratNaFarmeViewModel>(SelectedFarm.LoadAnimalsCounts()));
        }

        private async void LoadKrajinyAndDOFarmy()
        {
            Krajiny = await DatabaseUtils.Instance.GetKrajinyAsync();
            DOFarms = await DatabaseUtils.Instance.GetDodavatelOdberatelAsync(SelectedFarm);
        }

        private Task<RegisterViewModel> SelectTodaysRecord()
        {
            // Runs on the UI context like the load in LoadRecords; Potvrdit_Clicked awaits it to
            // put a fresh record in the form after an insert.
            return Task.Factory.StartNew(() => SelectedFarm.SelectTodaysRecord(),
                CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void CharakterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Kategorie depends on the selected charakter, so raising its change makes the bound
            // kategória list read the getter again.
            OnPropertyChanged("Kategorie");
        }

        public void ReloadRecords(FarmaNode.ChildNode registerNode)
        {
            // Same setup as the DataContext handler, but it leaves the init-panel state alone; the
            // progress bar stays on until LoadRecords finishes.
            year = registerNode.Year;
            month = registerNode.Month;
            SelectedFarm = registerNode.Farma;
            WorkInProgressBar.Instance.SetWorkInProgress(true, "Načítavam údaje z registra...");
            LoadRecords(year, month);
        }

        private bool FormHasErrors()
        {
            // Every check runs instead of stopping at the first failure, so each invalid field is
            // marked at once; the result is true if any check failed.
            bool hasErrors = false;
            if (CurrentRecord.Druh == null)
            {
                this.MarkInvalid<ComboBox>("druhComboBox", Selector.SelectedItemProperty);
                hasErrors = true;
            }
            if (CurrentRecord.Kategoria == null)
            {
                this.MarkInvalid<ComboBox>("kategoriaComboBox", Selector.SelectedItemProperty);
                hasErrors = true;
            }
            if (CurrentRecord.Charakter == null)
            {
                this.MarkInvalid<ComboBox>("charakterComboBox", Selector.SelectedItemProperty);
                hasErrors = true;
            }
            // Text boxes report their own binding validation; one error is enough, so the scan
            // stops there.
            foreach (LabelledTextBox textBox in registerPanelContent.FindVisualChildren<LabelledTextBox>())
            {
                if (Validation.GetHasError(textBox))
                {
                    hasErrors = true;
                    break;
                }
            }
            // With a presun, RegCisloDO must have at least six characters or the box is marked. A
            // value of exactly six characters goes to InsertNewFarma, which may set hasErrors
            // itself. For example, five characters with a presun are an error, while a value
            // longer than six passes both branches with no lookup.
            if (CurrentRecord.HasPresun() && (string.IsNullOrWhiteSpace(CurrentRecord.RegCisloDO) || CurrentRecord.RegCisloDO.Length < 6))
            {
                this.MarkInvalid<AutoCompleteBox>("regCisloTextBox", AutoCompleteBox.TextProperty);
                hasErrors = true;
            }
            else if (!string.IsNullOrEmpty(CurrentRecord.RegCisloDO) && CurrentRecord.RegCisloDO.Length == 6)
            {
                InsertNewFarma(ref hasErrors);
            }
            // Import and export rows need a country code in kodKrajinyComboBox.
            if (CurrentRecord.HasImportExport() && string.IsNullOrEmpty(CurrentRecord.KodKrajiny))
            {
                this.MarkInvalid<ComboBox>("kodKrajinyComboBox", Selector.SelectedValueProperty);
                hasErrors = true;
            }
            return hasErrors;
        }

        /// <summary>
        /// Called from FormHasErrors with its flag passed by reference, so a rejected number counts
        /// as a form error.
        /// </summary>
        private void InsertNewFarma(ref bool hasError)
        {
            Farma farma = new Farma { Cislo = CurrentRecord.RegCisloDO };
            // The number is wrapped in a new Farma only so IsLiahen and IsInDB can be asked. If it
            // is a liaheň, the message text depends on whether the selected farm is one too, and
            // the box is marked in both cases.
            if (farma.IsLiahen())
            {
                if (SelectedFarm.IsLiahen())
                {
                    MessageBox.Show("Presun z liahne môže byť vykonaný len na chov.", "Presun", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    MessageBox.Show("Presun nie je možné realizovať na liaheň.", "Presun", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                this.MarkInvalid<AutoCompleteBox>("regCisloTextBox", AutoCompleteBox.TextProperty);
                hasError = true;
                return;
            }
            if (!farma.IsInDB())
            {
                bool? dialogResult = new NewFarmaWindow(farma, "Dodávateľ/Odberateľ").ShowDialog();
                if (!dialogResult.HasValue || !dialogResult.Value)
                {
                    farma.AddFarmaToDatabase();
                }
            }
        }

        /// <summary>
        /// Marks the named control's binding as failed with a DataErrorValidationRule, so WPF shows
        /// its usual error template on that control. SingleOrDefault throws if two visual children
        /// share the name.
        /// </summary>
        private void MarkInvalid<T>(string controlName, DependencyProperty controlProperty) where T : FrameworkElement
        {
            T control = registerPanelContent.FindVisualChildren<T>().SingleOrDefault(x => x.Name == controlName);
            BindingExpression bindingExpression = control.GetBindingExpression(controlProperty);
            Validation.MarkInvalid(bindingExpression, new ValidationError(new DataErrorValidationRule(), bindingExpression));
        }

        /// <summary>
        /// An existing row is found in Records.Source with IsEquivalentTo, and its stored day
        /// summary lets CanUpdate weigh the change; a new row goes to CanInsert. faultRegister
        /// names the offending row when there is one.
        /// </summary>
        private bool CanInsertOrUpdate(bool containsRecord, out Register faultRegister)
        {
            bool canInsertOrUpdate = false;
            if (containsRecord)
            {
                RegisterViewModel originalRecord = ((IList<RegisterViewModel>)Records.Source).SingleOrDefault(x => x.IsEquivalentTo(CurrentRecord));
                canInsertOrUpdate = SelectedFarm.CanUpdate(CurrentRecord, originalRecord.GetDaySummary(), out faultRegister);
            }
            else
            {
                canInsertOrUpdate = SelectedFarm.CanInsert(CurrentRecord, out faultRegister);
            }
            return canInsertOrUpdate;
        }

        /// <summary>
        /// difference is the new day summary minus the stored one: stored 10 and edited 14 give (10
        /// - 14) * -1 = 4. For a new row it is the whole summary. A nonzero difference sets
        /// affectsFollowingMonths, and the result is true only when a hlásenie already exists and
        /// either the difference is nonzero or HasChangesForHlasenie reports a change.
        /// </summary>
        private bool AffectsHlasenie(bool containsRecord, out bool affectsFollowingMonths)
        {
            bool hlasenieCreated = CurrentRecord.IsHlasenieCreated();
            int difference = 0;
            if (containsRecord)
            {
                RegisterViewModel originalRecord = ((IList<RegisterViewModel>)Records.Source).SingleOrDefault(x => x.IsEquivalentTo(CurrentRecord));
                difference = (originalRecord.GetDaySummary() - CurrentRecord.GetDaySummary()) * -1;
            }
            else
            {
                difference = CurrentRecord.GetDaySummary();
            }
            affectsFollowingMonths = difference != 0;
            return hlasenieCreated && (affectsFollowingMonths || CurrentRecord.HasChangesForHlasenie());
        }

        /// <summary>
        /// Validates, checks that no konečný stav would go negative, warns about hlásenia, then
        /// updates or inserts and mirrors the effect in the list and the counts before
        /// SubmitChanges. The early returns still pass through finally, which clears the progress
        /// bar.
        /// </summary>
        private async void Potvrdit_Clicked(object sender, RoutedEventArgs e)
        {
            WorkInProgressBar.Instance.SetWorkInProgress(true, "Kontrolujem zadané hodnoty...");
            try
            {
                if (FormHasErrors())
                {
                    MessageBox.Show("Nevyplnili ste všetky povinné polia!", "Register farmy", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                Register faultRegister;
                // containsRecord decides between update and insert for the rest of the handler.
                bool containsRecord = SelectedFarm.ContainsRecord(CurrentRecord);
                bool canInsertOrUpdate = CanInsertOrUpdate(containsRecord, out faultRegister);
                if (!canInsertOrUpdate && faultRegister != null)
                {
                    // The value in the message is the faulting row's KonecnyStav minus its own day
                    // summary (null counts as 0) plus the current record's summary; for example 5
                    // with a day summary of 3 and a current summary of -10 gives 5 - 3 - 10 = -8.
                    int? faultDaySummary = faultRegister.GetDaySummary();
                    int finalState = faultRegister.KonecnyStav + faultDaySummary.GetValueOrDefault(0) * -1 + CurrentRecord.GetDaySummary();
                    MessageBox.Show(string.Format("Touto akciou by ste prešli do mínusového konečného stavu ({0}) na riadku {1}-{2}{3}{4} {5} {6}",
                        finalState,
                        faultRegister.Datum.ToString("dd.MM.yyyy"),
                        faultRegister.Druh,
                        faultRegister.Kategoria,
                        faultRegister.Charakter,
                        faultRegister.Dodavatel_Odberatel,
                        faultRegister.KodKrajiny), "Register farmy", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // A refusal without a faultRegister gets the general message instead.
                if (!canInsertOrUpdate)
                {
                    MessageBox.Show("Záznam nie je možné pridať/aktualizovať nakoľko by konečný stav bol záporný", "Register farmy", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                bool affectsFollowingMonths = false;
                // The warning is informational only; saving continues once it is closed.
                bool affectsHlasenie = AffectsHlasenie(containsRecord, out affectsFollowingMonths);
                if (affectsHlasenie)
                {
                    string action = containsRecord ? "Aktualizácia" : "Pridanie";
                    MessageBox.Show(string.Format("{0} tohto záznamu pozmení hlásenia ktoré budete musieť nanovo vytvoriť a odoslať", action), "Register farmy", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                WorkInProgressBar.Instance.SetWorkInProgress("Ukladám zadané hodnoty do databázy...");

                if (containsRecord)
                {
                    // The list row is looked up before UpdateRecord and keeps its stored values
                    // until UpdateValues below, so the difference is computed from them.
                    RegisterViewModel originalRecord = ((IList<RegisterViewModel>)Records.Source).SingleOrDefault(x => x.IsEquivalentTo(CurrentRecord));
                    PresunChange presunChange = PresunChange.NONE;
                    // presunChange starts as NONE, and UpdateRecord reports through the ref
                    // whether a presun was added or removed.
                    IRegister updatedRecord = SelectedFarm.UpdateRecord(CurrentRecord, ref presunChange);
                    if (affectsHlasenie)
                    {
                        // The hlásenie date is changed only when the saved register still has a
                        // hlásenie created.
                        bool? updatedHlasenieCreated = updatedRecord.Register.IsHlasenieCreated();
                        if (updatedHlasenieCreated.HasValue && updatedHlasenieCreated.Value)
                        {
                            updatedRecord.Register.UpdateDatumVytvoreniaHlasenia(null, affectsFollowingMonths);
                        }
                    }
                    // A removed presun clears RegCisloDO on both the list row and the form record.
                    if (presunChange == PresunChange.REMOVE)
                    {
                        originalRecord.RegCisloDO = null;
                        CurrentRecord.RegCisloDO = null;
                    }

                    int? newerIndex = 0;
                    // newerIndex is the position UpdateNewerRecords starts from; it is used only
                    // when hasNewer is true and the index has a value.
                    bool hasNewer = SelectedFarm.HasNewerRecords(updatedRecord.Register, out newerIndex);
                    int difference = (originalRecord.GetDaySummary() - CurrentRecord.GetDaySummary()) * -1;
                    if (difference != 0)
                    {
                        // Single needs exactly one count row for this farm and the original druh,
                        // kategória and charakter; any other number of matches throws, and the
                        // outer catch reports it.
                        AnimalsCounts.Single(x => x.CisloFarmy == SelectedFarm.Cislo
                            && x.Druh == originalRecord.Druh
                            && x.Kategoria == originalRecord.Kategoria
                            && x.Charakter == originalRecord.Charakter).Pocet += (uint)difference;
                        if (hasNewer && newerIndex.HasValue)
                        {
                            // The database rows newer than the edit are shifted by the difference.
                            // The loop below does the same for the rows shown in the list, but
                            // only for a RegisterChovu.
                            SelectedFarm.UpdateNewerRecords(newerIndex.Value, updatedRecord.Register, difference);
                            if (updatedRecord is RegisterChovu && hasNewer)
                            {
                                List<RegisterViewModel> viewRecords = Records.View.Cast<RegisterViewModel>()
                                    .Where(x => x.Druh == originalRecord.Druh && x.Kategoria == originalRecord.Kategoria && x.Charakter == originalRecord.Charakter)
                                    .ToList();
                                // The view is newest first, so indexes below the edited row are
                                // newer rows of its druh, kategória and charakter. Each of them
                                // has its KonecnyStav shifted by the difference.
                                for (int i = viewRecords.IndexOf(originalRecord) - 1; i >= 0; i--)
                                {
                                    viewRecords[i].KonecnyStav += difference;
                                }
                            }
                        }
                    }
                    if (presunChange == PresunChange.ADD || presunChange == PresunChange.REMOVE)
                    {
                        PresunUpdated(updatedRecord, presunChange);
                    }
                    if (originalRecord != null)
                    {
                        // The list row takes the form's values and the KonecnyStav that the
                        // database update computed, so it matches what is saved.
                        originalRecord.UpdateValues(CurrentRecord);
                        originalRecord.KonecnyStav = updatedRecord.Register.KonecnyStav;
                    }
                    // Changes are submitted only after all in-memory updates; an exception before
                    // this point skips the submit and goes to the error message.
                    DatabaseUtils.Instance.SubmitChanges();
                    MessageBox.Show("Riadok aktualizovaný", "Aktualizácia záznamu", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                bool shouldUpdateTreeView = false;
                // Both tree-view conditions are checked before InsertRegister, so they see the
                // state without the new row: no register rows yet for that month, or a row with a
                // RegCisloDO while the farm counts no presuny.
                if (SelectedFarm.RegisterCount(CurrentRecord.Datum.Year, CurrentRecord.Datum.Month) == 0)
                {
                    shouldUpdateTreeView = true;
                }
                else if (!string.IsNullOrEmpty(CurrentRecord.RegCisloDO) && SelectedFarm.PresunyCount() == 0)
                {
                    shouldUpdateTreeView = true;
                }

                IRegister insertedRecord = SelectedFarm.InsertRegister(CurrentRecord);
                if (affectsHlasenie)
                {
                    bool? insertedHlasenieCreated = insertedRecord.Register.IsHlasenieCreated();
                    if (insertedHlasenieCreated.HasValue && insertedHlasenieCreated.Value)
                    {
                        insertedRecord.Register.UpdateDatumVytvoreniaHlasenia(null, affectsFollowingMonths);
                    }
                }

                int? newerRecordIndex = 0;
                bool hasNewerRecords = false;
                // The day summary is read once and reused for the database shift, the count row
                // and the list shift.
                int currentRecordSummary = CurrentRecord.GetDaySummary();
                hasNewerRecords = SelectedFarm.HasNewerRecords(insertedRecord.Register, out newerRecordIndex);
                // The new row takes the KonecnyStav set by InsertRegister before it joins the
                // list, where live sorting places it.
                CurrentRecord.KonecnyStav = insertedRecord.Register.KonecnyStav;
                ((ObservableCollection<RegisterViewModel>)Records.Source).Add(CurrentRecord);
                if (currentRecordSummary != 0)
                {
                    if (hasNewerRecords && newerRecordIndex.HasValue)
                    {
                        SelectedFarm.UpdateNewerRecords(newerRecordIndex.Value, insertedRecord.Register, currentRecordSummary);
                    }
                    // The register keeps raw field values, so the count row's druh, kategória and
                    // charakter are cast or turned into a string before comparing. With no
                    // matching row, the whole collection is reloaded instead.
                    PocetZvieratNaFarmeViewModel animalsCount = AnimalsCounts.SingleOrDefault(x => x.CisloFarmy == SelectedFarm.Cislo
                        && (int)x.Druh == insertedRecord.Register.Druh
                        && (char)x.Kategoria == insertedRecord.Register.Kategoria
                        && x.Charakter.ToString() == insertedRecord.Register.Charakter);
                    if (animalsCount != null)
                    {
                        animalsCount.Pocet += (uint)currentRecordSummary;
                    }
                    else
                    {
                        AnimalsCounts = await LoadAnimalsCounts().ConfigureAwait(true);
                    }
                    // As in the update branch, each newer row of the same kind in the newest-first
                    // view gets the summary added; the new row's own index is taken after live
                    // sorting has placed it.
                    if (hasNewerRecords && insertedRecord is RegisterChovu)
                    {
                        List<RegisterViewModel> sameKindRecords = Records.View.Cast<RegisterViewModel>()
                            .Where(x => x.Druh == CurrentRecord.Druh && x.Kategoria == CurrentRecord.Kategoria && x.Charakter == CurrentRecord.Charakter)
                            .ToList();
                        for (int i = sameKindRecords.IndexOf(CurrentRecord) - 1; i >= 0; i--)
                        {
                            sameKindRecords[i].KonecnyStav += currentRecordSummary;
                        }
                    }
                }

                if (shouldUpdateTreeView)
                {
                    // RecordAdded fires before CurrentRecord is replaced, so its sender is the
                    // saved record.
                    RecordAdded(CurrentRecord, new RoutedEventArgs());
                }
                // The saved record is marked as existing, then the form moves on to today's record
                // from the farm; SubmitChanges follows that swap.
                CurrentRecord.Exists = true;
                CurrentRecord = await SelectTodaysRecord();
                DatabaseUtils.Instance.SubmitChanges();
            }
            catch (Exception ex)
            {
                // Any exception in the save path is logged and reported with one general message.
                MessageBox.Show("Pri ukladaní údajov nastala chyba", "Register", MessageBoxButton.OK, MessageBoxImage.Error);
                Log.Exception(ex);
            }
            finally
            {
                WorkInProgressBar.Instance.SetWorkInProgress(false, "Pracujem...");
            }
        }

        /// <summary>
        /// Initialization needs every row valid, each druh, kategória and charakter combination at
        /// most once, and an explicit Yes. Duplicates are found by grouping: rows (A,B,C), (A,B,C)
        /// and (A,D,C) make two groups for three rows, so the save is refused.
        /// </summary>
        private async void InitNewRegister_ButtonClicked(object sender, RoutedEventArgs e)
        {
            if (!InitPanelRows.All(x => x.ViewModel.IsValid))
            {
                MessageBox.Show("Nevyplnili ste všetky polia.", "Inicializácia registra", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (InitPanelRows.GroupBy(x => new { x.ViewModel.Druh, x.ViewModel.Kategoria, x.ViewModel.Charakter }).Count() != InitPanelRows.Count)
            {
                MessageBox.Show("Každú kombináciu (druhu, kategórie a charakteru) možete zadať maximálne 1 krát.", "Inicializácia registra", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (MessageBox.Show("Naozaj chcete inicializovať register so zadanými hodnotami? Akcia nejde vrátiť späť!", "Inicializácia registra", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                // The row view models become the initial counts once each gets the selected farm's
                // number; the same list later becomes AnimalsCounts, so no reload is needed.
                List<PocetZvieratNaFarmeViewModel> initialRegisterAnimalCounts = InitPanelRows.Select(x => x.ViewModel).ToList();
                initialRegisterAnimalCounts.ForEach(x => x.CisloFarmy = SelectedFarm.Cislo);
                WorkInProgressBar.Instance.SetWorkInProgress(true, "Ukladám zadané hodnoty do databázy...");
                // InitRegister runs off the UI thread. The continuation updates the bound
                // properties on the UI thread, and setting IsRegisterInitialized switches the
                // template to the form; a failed save leaves the rows for another try.
                await Task.Run(() =>
                {
                    SelectedFarm.InitRegister(initialRegisterAnimalCounts);
                }).ContinueWith(x =>
                {
                    if (x.IsFaulted)
                    {
                        Log.Exception(x.Exception);
                        MessageBox.Show("Pri ukladaní údajov nastala chyba", "Inicializácia registra", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    IsRegisterInitialized = true;
                    InitPanelRows = null;
                    AnimalsCounts = new ObservableCollection<PocetZvieratNaFarmeViewModel>(initialRegisterAnimalCounts);
                }, TaskScheduler.FromCurrentSynchronizationContext());
                // Reached after the continuation ends, whether the save failed or not, so the
                // progress bar clears on both outcomes.
                WorkInProgressBar.Instance.SetWorkInProgress(false, "Pracujem...");
            }
        }

        private void AddInitPanelRow_Click(object sender, RoutedEventArgs e)
        {
            // Each click adds one blank row to the init panel.
            InitPanelRows.Add(new InitPanelRow());
        }

        private void RemoveInitPanelRow_Click(object sender, RoutedEventArgs e)
        {
            // Removes the last row; an empty collection is left as it is.
            if (InitPanelRows.Any())
            {
                InitPanelRows.Remove(InitPanelRows.Last());
            }
        }

        private void WrapperControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null new DataContext changes nothing here.
            if (e.NewValue != null)
            {
                FarmaNode.ChildNode registerNode = e.NewValue as FarmaNode.ChildNode;
                year = registerNode.Year;
                month = registerNode.Month;
                SelectedFarm = registerNode.Farma;
                // Init rows follow the register state. An uninitialized register, or one whose
                // collection is null, gets a fresh collection with one blank row; an initialized
                // register with leftover rows has them cleared; an initialized register with an
                // empty collection keeps it.
                IsRegisterInitialized = SelectedFarm.IsRegisterInitialized();
                if (!IsRegisterInitialized || InitPanelRows == null)
                {
                    InitPanelRows = new ObservableCollection<InitPanelRow> { new InitPanelRow() };
                }
                else if (InitPanelRows.Any())
                {
                    InitPanelRows = null;
                }
                WorkInProgressBar.Instance.SetWorkInProgress(true, "Načítavam údaje z registra...");
                LoadRecords(year, month);
            }
        }

        /// <summary>
        /// Replacing the view source raises PropertyChanged, so the bindings pick up the new
        /// collection.
        /// </summary>
        public CollectionViewSource Records
        {
            get { return records; }
            set
            {
                records = value;
                OnPropertyChanged();
            }
        }

        public CharakterChovu[] Charaktery
        {
            get { return CharakterChovu.GetValues(); }
        }

        public Druh[] Druhy
        {
            get { return Druh.GetValues(); }
        }

        /// <summary>
        /// Filters the kategória choices by the charakter picked in charakterComboBox, which is
        /// found by name in the content's visual tree. With no content or no selection, every
        /// Kategoria is offered.
        /// </summary>
        public Kategoria[] Kategorie
        {
            get
            {
                if (registerPanelContent.Content != null)
                {
                    ComboBox charakterComboBox = registerPanelContent.FindVisualChildren<ComboBox>().SingleOrDefault(x => x.Name == "charakterComboBox");
                    if (charakterComboBox != null && charakterComboBox.SelectedIndex >= 0)
                    {
                        return (charakterComboBox.SelectedItem as CharakterChovu).PouzitelneKategorie;
                    }
                }
                return Kategoria.GetValues();
            }
        }

        public Farma SelectedFarm
        {
            get { return selectedFarm; }
            set
            {
                selectedFarm = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Bound to the form; replaced after each load and after each insert.
        /// </summary>
        public RegisterViewModel CurrentRecord
        {
            get { return currentRecord; }
            set
            {
                currentRecord = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The DataTrigger swaps the form template for the init panel when it is false.
        /// </summary>
        public bool IsRegisterInitialized
        {
            get { return isRegisterInitialized; }
            set
            {
                isRegisterInitialized = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<InitPanelRow> InitPanelRows
        {
            get { return initPanelRows; }
            set
            {
                initPanelRows = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replaced as a whole on load, on init and when a count row is missing; otherwise single
        /// entries are edited in place.
        /// </summary>
        public ObservableCollection<PocetZvieratNaFarmeViewModel> AnimalsCounts
        {
            get { return animalsCounts; }
            set
            {
                animalsCounts = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<Krajina> Krajiny
        {
            get { return krajiny; }
            set
            {
                krajiny = value;
                OnPropertyChanged();
            }
        }

        public List<Farma> DOFarms
        {
            get { return doFarms; }
            set
            {
                doFarms = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Prefix match on the farm number for the AutoCompleteBox; StartsWith with a string
        /// argument compares using the current culture.
        /// </summary>
        public AutoCompleteFilterPredicate<object> DOFarmsFilter
        {
            get
            {
                return (searchText, farma) => (farma as Farma).Cislo.StartsWith(searchText);
            }
        }

        private void RegisterRowDelete_Clicked(object sender, RoutedEventArgs e)
        {
            // The menu item's DataContext is the list row it was opened on.
            DeleteRecord((sender as MenuItem).DataContext as RegisterViewModel);
        }

        /// <summary>
        /// Deletes one row through its view model, then mirrors the effect in memory: it removes
        /// the row from the list, shifts the KonecnyStav of the rows before it in the view, and
        /// adjusts or reloads the count.
        /// </summary>
        private async void DeleteRecord(RegisterViewModel viewModel)
        {
            int? deletedIndex = null;
            try
            {
                bool deleted = false;
                try
                {
                    deleted = viewModel.Delete(out deletedIndex);
                }
                catch (InvalidKonecnyStavException konecnyStavException)
                {
                    Log.Exception(konecnyStavException);
                    // If the delete would leave a negative konečný stav, the message shows the
                    // faulting row's KonecnyStav minus the deleted row's day summary, for example
                    // 4 - 6 = -2. deleted stays false, so nothing else changes.
                    int finalState = konecnyStavException.Register.KonecnyStav + viewModel.GetDaySummary() * -1;
                    MessageBox.Show(string.Format("Touto akciou by ste prešli do mínusového konečného stavu ({0}) na riadku {1} {2} {3} {4} {5} {6}",
                        finalState,
                        konecnyStavException.Register.Datum,
                        konecnyStavException.Register.Druh,
                        konecnyStavException.Register.Kategoria,
                        konecnyStavException.Register.Charakter,
                        konecnyStavException.Register.Dodavatel_Odberatel,
                        konecnyStavException.Register.KodKrajiny), "Odstránenie záznamu", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                if (deleted)
                {
                    RecordDeleted(viewModel, new RoutedEventArgs());
                    ((ObservableCollection<RegisterViewModel>)Records.Source).Remove(viewModel);
                    // A null deletedIndex, or one of 0 or 1, skips the loop. With deletedIndex 4
                    // the loop walks view positions 2, 1 and 0 and subtracts the deleted day
                    // summary from each; by then the view no longer holds the deleted row.
                    if (deletedIndex > 1)
                    {
                        for (int i = deletedIndex.Value - 2; i >= 0; i--)
                        {
                            Records.View.Cast<RegisterViewModel>().ElementAt(i).KonecnyStav += viewModel.GetDaySummary() * -1;
                        }
                    }
                    PocetZvieratNaFarmeViewModel animalsCount = AnimalsCounts.SingleOrDefault(x => x.CisloFarmy == SelectedFarm.Cislo
                        && x.Druh == viewModel.Druh
                        && x.Kategoria == viewModel.Kategoria
                        && x.Charakter == viewModel.Charakter);
                    // A matching count row is adjusted in place and the method ends; otherwise the
                    // counts are reloaded.
                    if (animalsCount != null)
                    {
                        animalsCount.Pocet += (uint)(viewModel.GetDaySummary() * -1);
                        return;
                    }
                    AnimalsCounts = await LoadAnimalsCounts().ConfigureAwait(true);
                }
            }
            catch (ArgumentException ex)
            {
                // Only ArgumentException is reported here; other exceptions from the delete are
                // not caught in this method.
                Log.Exception(ex);
                MessageBox.Show("Pri odstraňovaní záznamu došlo k chybe.", "Odstránenie záznamu", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private async void CreateRegisterPdf(object sender, RoutedEventArgs e)
        {
            // The rows of the current view are sorted with RegisterComparer in DESC order and then
            // reversed, so the PDF gets them in the opposite order.
            List<RegisterViewModel> orderedRecords = Records.View.Cast<RegisterViewModel>()
                .OrderBy(x => x, new RegisterComparer(SortOrder.DESC))
                .ToList();
            orderedRecords.Reverse();
            PdfRegister pdfRegister = await SelectedFarm.CreatePdfRegister(orderedRecords);
            // A null result means no file was produced, and nothing is shown.
            if (pdfRegister != null)
            {
                ShowFile(pdfRegister.File);
            }
        }

        private void ShowFile(FileInfo file)
        {
            // The three custom buttons map to Yes (open), No (show in folder) and Cancel
            // (nothing). The file is checked again before opening, since time passes while the
            // dialog is up.
            if (file != null && file.Exists)
            {
                MessageBoxResult result = CustomMessageBox.ShowYesNoCancel("Súbor úspešne vytvorený", "Register farmy", "Otvoriť", "Zobraziť v priečinku", "Zrušiť", MessageBoxImage.Information);
                if (result == MessageBoxResult.Yes && file.Exists)
                {
                    file.OpenWithAssociatedApplication();
                    return;
                }
                if (result == MessageBoxResult.No)
                {
                    file.ShowInExplorer();
                }
            }
        }

        private void AutoCompleteEnterDown(object sender, KeyEventArgs e)
        {
            // Enter with the drop-down closed is passed to the access-key manager as a carriage
            // return, which WPF routes to a default button; marking it handled keeps the box from
            // using the key. With the drop-down open, Enter stays with the box to pick a
            // suggestion.
            if (e.Key == Key.Return && !((AutoCompleteBox)sender).IsDropDownOpen)
            {
                AccessKeyManager.ProcessKey(null, "\r", false);
                e.Handled = true;
            }
        }
    }
}
