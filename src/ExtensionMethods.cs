/*
 * Extension methods that let WPF views and view models reach the database, file exports and a few
 * general helpers through short calls on their own objects. Most Farma helpers call IsLiahen
 * first, which checks for a leading "L" in the farm number. They then forward to the matching
 * Liahne or Chovu method of the DatabaseUtils.Instance singleton, the one piece of state shared by
 * all database calls, and wrap the returned entities in the matching view-model type. The XML and
 * PDF exporters show a SaveFileDialog on the calling thread and run only the writing on the thread
 * pool, handing back a Task. The remaining helpers compute a record's net daily change, copy count
 * columns between entities and view models, compare records by their key fields, walk the visual
 * tree, and format addresses and holders as one line.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WeldeTia.db;
using WeldeTia.Enums;
using WeldeTia.Interfaces;
using WeldeTia.ViewModels;
using WeldeTia.Utils;

namespace WeldeTia
{
    /// <summary>
    /// Holds no fields; every database helper runs synchronously on the caller's thread, and only
    /// the export methods move work off it.
    /// </summary>
    public static class ExtensionMethods
    {
        #region VisualTreeExtensions
        /// <summary>
        /// Walks up the visual tree from the element's parent until it finds an object whose
        /// runtime type is exactly T, so a subclass of T is passed over. When the root is reached
        /// without a match, parent is null and that null is what gets converted and returned.
        /// </summary>
        public static T GetParent<T>(this DependencyObject child)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            while (parent != null && parent.GetType() != typeof(T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return (T)Convert.ChangeType(parent, typeof(T));

        }

        /// <summary>
        /// Yields matches lazily in depth-first pre-order: a child is yielded before anything
        /// beneath it, and the search only runs as the caller enumerates. A null root yields
        /// nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    // Recursion also enters children that already matched, so matches nested
                    // inside other matches are returned too.
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the overload above, this one looks only at the direct children of depObj and
        /// returns the first of type T whose Name equals childName, or null when none does.
        /// </summary>
        public static T FindVisualChildren<T>(this DependencyObject depObj, string childName) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    // The name is read through FrameworkElement.NameProperty, so elements without
                    // a Name set are compared by the string form of that property's value.
                    if (child != null && child is T && child.GetValue(FrameworkElement.NameProperty).ToString() == childName)
                    {
                        return child as T;
                    }
                }
            }
            return null;
        }



        #endregion


        #region Farma
        public static bool IsInDB(this Farma farma)
        {
            return DatabaseUtils.Instance.ContainsFarma(farma);
        }

        public static void AddFarmaToDatabase(this Farma farma)
        {
            DatabaseUtils.Instance.AddFarma(farma);
        }

        public static bool IsLiahen(this Farma farma)
        {
            // This prefix test decides the record kind for every Farma helper below: a number
            // starting with "L" selects the Liahne tables and view models, anything else the Chovu
            // ones.
            return farma.Cislo.StartsWith("L");
        }

        /// <summary>
        /// Loads the farm's register rows for the optional year and month and wraps each row in the
        /// view-model type that matches the farm kind. The query is run and materialized here into
        /// a new collection.
        /// </summary>
        public static ObservableCollection<RegisterViewModel> GetRegisterRecordsVM(this Farma farma, int? year, int? month)
        {
            ObservableCollection<RegisterViewModel> collection = null;

            if (IsLiahen(farma))
            {
                collection = new ObservableCollection<RegisterViewModel>(DatabaseUtils.Instance.GetRegisterLiahneRecords(farma.Cislo, year, month)
                    .Select(x => new RegisterLiahneViewModel(x)));
            }
            else
            {
                collection = new ObservableCollection<RegisterViewModel>(DatabaseUtils.Instance.GetRegisterChovuRecords(farma.Cislo, year, month)
                    .Select(x => new RegisterChovuViewModel(x)));
            }

            return collection;
        }

        /// <summary>
        /// Builds a new observable collection of PresunViewModel from the farm's Presun rows for
        /// the optional year and month, fully enumerating the query at call time.
        /// </summary>
        public static ObservableCollection<PresunViewModel> GetPresunyViewModel(this Farma farma, int? year, int? month)
        {
            return new ObservableCollection<PresunViewModel>(
                DatabaseUtils.Instance.GetPresuny(farma.Cislo, year, month)
                .Select(x => new PresunViewModel(x)));
        }

        public static bool HasRecords(this Farma farma)
        {
            return DatabaseUtils.Instance.FarmaHasRecords(farma);
        }

        public static bool IsRegisterInitialized(this Farma farma)
        {
            return DatabaseUtils.Instance.FarmaHasRegisterInitialized(farma.Cislo);
        }

        #endregion


        #region DbContext

        #region Select
        public static Farma GetFarma(this string cisloFarmy)
        {
            return DatabaseUtils.Instance.SelectByID(cisloFarmy);
        }

        /// <summary>
        /// Looks up the record dated DateTime.Today in the table chosen by IsLiahen and wraps it
        /// together with the farm in the matching view model.
        /// </summary>
        public static RegisterViewModel SelectTodaysRecord(this Farma farma)
        {
            RegisterViewModel recordVM = null;

            if (IsLiahen(farma))
            {
                recordVM = new RegisterLiahneViewModel(DatabaseUtils.Instance.SelectRegisterLiahneRecordByDate(DateTime.Today), farma);
            }
            else
            {
                recordVM = new RegisterChovuViewModel(DatabaseUtils.Instance.SelectRegisterChovuRecordByDate(DateTime.Today), farma);
            }

            return recordVM;
        }
        #endregion

        #region Insert
        /// <summary>
        /// Passes the view model to the insert method for the farm's kind; the view model must be
        /// of the matching subtype, because the 'as' cast gives null otherwise.
        /// </summary>
        public static IRegister InsertRegister(this Farma farma, RegisterViewModel viewModel)
        {
            IRegister entity = null;

            try
            {
                if (IsLiahen(farma))
                {
                    entity = DatabaseUtils.Instance.InsertRegisterLiahne(viewModel as RegisterLiahneViewModel);
                }
                else
                {
                    entity = DatabaseUtils.Instance.InsertRegisterChovu(viewModel as RegisterChovuViewModel);
                }
            }
            catch (Exception e)
            {
                // Insert failures are logged and reported in a message box instead of being
                // thrown, so a null return is how callers learn that the insert failed.
                Log.Exception(e);
                MessageBox.Show("Pri pridávaní nového záznamu do databázy nastala chyba", "Register - Nový záznam", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            return entity;
        }

        #endregion

        #region Update
        /// <summary>
        /// The null check sits before the try block so that a null view model throws to the caller
        /// rather than being logged and shown as a database error. presunChange is passed through
        /// by reference, so whatever the database update writes into it reaches the caller.
        /// </summary>
        public static IRegister UpdateRecord(this Farma farma, RegisterViewModel viewModel, ref PresunChange presunChange)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException();
            }

            try
            {
                IRegister entity = null;

                if (IsLiahen(farma))
                {
                    entity = DatabaseUtils.Instance.UpdateRegisterRecord(viewModel as RegisterLiahneViewModel, ref presunChange);
                }
                else
                {
                    entity = DatabaseUtils.Instance.UpdateRegisterRecord(viewModel as RegisterChovuViewModel, ref presunChange);
                }

                return entity;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                MessageBox.Show("Pri zmene údajov v databáze nastala chyba", "Register - Aktualizácia záznamu", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Reached only after an exception was logged and shown; callers must treat null as a
            // failed update.
            return null; 
        }
        #endregion

        #region Delete
        /// <summary>
        /// Refuses records that were never stored by throwing before any database work. The boolean
        /// result and rowNumber come straight from DatabaseUtils.DeleteRegister.
        /// </summary>
        public static bool Delete(this RegisterViewModel vm, out int? rowNumber)
        {
            if (!vm.Exists)
            {
                throw new ArgumentException("Record does not exist in database");
            }

            //return false, if record can't be deleted
            return DatabaseUtils.Instance.DeleteRegister(vm, out rowNumber);
        }
        #endregion

        #region Validation
        /// <summary>
        /// <strong>Note: This method has to be called before calling any other method of farma's DbContext!</strong>
        /// </summary>
        public static bool CanInsert(this Farma farma, RegisterViewModel viewModel, out Register faultRegister)
        {
            return DatabaseUtils.Instance.CanInsert(viewModel, out faultRegister);
        }

        /// <summary>
        /// <strong>Note: This method has to be called before calling any other method of farma's DbContext!</strong>
        /// </summary>
        public static bool CanUpdate(this Farma farma, RegisterViewModel viewModel, int previousRowSummary, out Register faultRegister)
        {
            return DatabaseUtils.Instance.CanUpdate(viewModel, previousRowSummary, out faultRegister);
        }

        /// <summary>
        /// <strong>Note: This method has to be called before calling any other method of farma's DbContext!</strong>
        /// </summary>
        public static bool ContainsRecord(this Farma farma, RegisterViewModel registerRecordVM)
        {
            // The enum values are converted the same way as in GetRegisterFromViewModel (Druh to
            // int, Kategoria to char, Charakter to its name), so the lookup matches the stored key
            // columns.
            return DatabaseUtils.Instance.ContainsRegisterRecord(farma.Cislo, registerRecordVM.Datum, (int)registerRecordVM.Druh,
                (char)registerRecordVM.Kategoria, registerRecordVM.Charakter.ToString(), registerRecordVM.RegCisloDO, registerRecordVM.KodKrajiny);
        }
        #endregion

        #region Grouping
        /// <summary>
        /// Counts the farm's register rows, optionally narrowed by year, then month, then day in
        /// the overloads below; all of them forward to SelectRegisterCount with the farm number.
        /// </summary>
        public static int RegisterCount(this Farma farma)
        {
            return DatabaseUtils.Instance.SelectRegisterCount(farma.Cislo);
        }

        public static int RegisterCount(this Farma farma, int? year)
        {
            return DatabaseUtils.Instance.SelectRegisterCount(farma.Cislo, year);
        }

        public static int RegisterCount(this Farma farma, int? year, int? month)
        {
            return DatabaseUtils.Instance.SelectRegisterCount(farma.Cislo, year, month);
        }

        public static int RegisterCount(this Farma farma, int? year, int? month, int? day)
        {
            return DatabaseUtils.Instance.SelectRegisterCount(farma.Cislo, year, month, day);
        }

        /// <summary>
        /// Same pattern as RegisterCount, applied to Presun rows through SelectPresunyCount.
        /// </summary>
        public static int PresunyCount(this Farma farma)
        {
            return DatabaseUtils.Instance.SelectPresunyCount(farma.Cislo);
        }

        public static int PresunyCount(this Farma farma, int? year)
        {
            return DatabaseUtils.Instance.SelectPresunyCount(farma.Cislo, year);
        }
        public static int PresunyCount(this Farma farma, int? year, int? month)
        {
            return DatabaseUtils.Instance.SelectPresunyCount(farma.Cislo, year, month);
        }

        public static int PresunyCount(this Farma farma, int? year, int? month, int? day)
        {
            return DatabaseUtils.Instance.SelectPresunyCount(farma.Cislo, year, month, day);
        }


        /// <summary>
        /// Return the distinct years, or the months within one year, that hold Presun or register
        /// rows for the farm, as produced by DatabaseUtils.
        /// </summary>
        public static IEnumerable<int> GetPresunyYearGroups(this Farma farma)
        {
            return DatabaseUtils.Instance.GetPresunyYearGrouping(farma);
        }

        public static IEnumerable<int> GetPresunyMonthGroups(this Farma farma, int year)
        {
            return DatabaseUtils.Instance.GetPresunyMonthGrouping(farma, year);
        }

        public static IEnumerable<int> GetRegisterYearGroups(this Farma farma)
        {
            return DatabaseUtils.Instance.GetRegisterYearGrouping(farma);
        }

        public static IEnumerable<int> GetRegisterMonthGroups(this Farma farma, int year)
        {
            return DatabaseUtils.Instance.GetRegisterMonthGrouping(farma, year);
        }

        #endregion

        #region Newer Records
        /// <summary>
        /// <strong>Note: This method has to be called before calling any other method of register's DbContext!</strong>
        /// </summary>
        /// <param name="record">record to be updated</param>
        public static bool HasNewerRecords(this Farma farma, Register record, out int? rowNumber)
        {
            if (record == null)
            {
                throw new ArgumentNullException("recordVM", "Register record view-model can't be null.");
            }

            return DatabaseUtils.Instance.FarmaHasNewerRecords(farma.Cislo, record, out rowNumber);
        }

        /// <summary>
        /// <strong>Note: This method has to be called before calling any other method of register's DbContext!</strong>
        /// </summary>
        public static void UpdateNewerRecords(this Farma farma, long startingRowNumber, Register register, int recordSummary)
        {
            // Only the key fields Druh, Kategoria and Charakter of the given register are read;
            // together with the farm number and the starting row they pick the rows that
            // DatabaseUtils updates with recordSummary.
            DatabaseUtils.Instance.UpdateNewerRecords(startingRowNumber, farma.Cislo, register.Druh, register.Kategoria, register.Charakter, recordSummary);
        }
        #endregion

        #region Register Initialisation
        /// <summary>
        /// Converts each starting animal count view model into a PocetZvieratNaFarme entity. It
        /// uses the same enum conversions as the other key columns: Druh to int, Kategoria to char,
        /// Charakter to its name. The whole sequence goes to DatabaseUtils in one call.
        /// </summary>
        public static void InitRegister(this Farma farma, IEnumerable<PocetZvieratNaFarmeViewModel> animalsCount)
        {
            DatabaseUtils.Instance.InitRegister(animalsCount.Select(x => new PocetZvieratNaFarme()
            {
                CisloFarmy = x.CisloFarmy,
                Druh = (int)x.Druh,
                Kategoria = (char)x.Kategoria,
                Charakter = x.Charakter.ToString(),
                Pocet = (int)x.Pocet
            }));
        }

        public static IEnumerable<PocetZvieratNaFarmeViewModel> LoadAnimalsCounts(this Farma farma)
        {
            return DatabaseUtils.Instance.LoadAnimalsCounts(farma.Cislo);
        }
        #endregion

        #region Hlasenie
        /// <summary>
        /// Lazy iterator, so no database query runs until the result is enumerated, and each
        /// enumeration queries again. Rows for the month are grouped by the parent register's Druh,
        /// Kategoria and Charakter, and each group yields one report line. Every group costs one
        /// extra GetHlasenieStavy query.
        /// </summary>
        public static IEnumerable<IHlasenieRecord> GetGroupedRecordsForHlasenie(this Farma farma, int year, int month)
        {
            if (IsLiahen(farma))
            {
                var liahenRecords = DatabaseUtils.Instance.GetLiahenHlasenieRecords(farma.Cislo, year, month);

                foreach (var group in liahenRecords.GroupBy(x => new { x.Register.Druh, x.Register.Kategoria, x.Register.Charakter }))
                {
                    var stavy = DatabaseUtils.Instance.GetHlasenieStavy(farma.Cislo, year, month, group.Key.Druh, group.Key.Kategoria, group.Key.Charakter);

                    // Movement columns are summed over the group, and the closing count comes from
                    // stavy.Item2. PresunyGroup sums Vyvoz per KodKrajiny, drops empty codes and
                    // zero totals, and sorts by code. For example, rows ("A", 3), ("A", 2), ("",
                    // 4) and ("B", 0) become just ("A", 5).
                    yield return new HlasenieLiahneRecordViewModel()
                    {
                        Record = new RegisterLiahneViewModel()
                        {
                            Druh = (Druh)group.Key.Druh,
                            Kategoria = (Kategoria)group.Key.Kategoria,
                            Charakter = (CharakterChovu)group.Key.Charakter,
                            Vyvoz = group.Sum(x => x.Vyvoz),
                            Odsun = group.Sum(x => x.Odsun),
                            Naskladnenie = group.Sum(x => x.Naskladnenie),
                            Vyradenie = group.Sum(x => x.Vyradenie),
                            Vyliahnutie = group.Sum(x => x.Vyliahnutie),
                            Predaj = group.Sum(x => x.Predaj),
                            KonecnyStav = stavy.Item2
                        },
                        PresunyGroup = group.GroupBy(x => x.Register.KodKrajiny)
                            .Select(x => new Tuple<string, int>(x.Key, x.Sum(y => y.Vyvoz)))
                            .Where(x => !String.IsNullOrEmpty(x.Item1) && x.Item2 > 0).OrderBy(x => x.Item1)
                    };
                }
            }
            else
            {
                var chovRecords = DatabaseUtils.Instance.GetChovHlasenieRecords(farma.Cislo, year, month);

                foreach (var group in chovRecords.GroupBy(x => new { x.Register.Druh, x.Register.Kategoria, x.Register.Charakter }))
                {
                    var stavy = DatabaseUtils.Instance.GetHlasenieStavy(farma.Cislo, year, month, group.Key.Druh, group.Key.Kategoria, group.Key.Charakter);

                    // Same grouping for Chovu farms. Here stavy.Item1 also fills PociatocnyStav,
                    // and PresunyGroup carries both Vyvoz and Dovoz sums per country code. A code
                    // is kept when either sum is above zero.
                    yield return new HlasenieChovuRecordViewModel()
                    {
                        Record = new RegisterChovuViewModel()
                        {
                            Druh = (Druh)group.Key.Druh,
                            Kategoria = (Kategoria)group.Key.Kategoria,
                            Charakter = (CharakterChovu)group.Key.Charakter,
                            Uhyn = group.Sum(x => x.Uhyn),
                            Strata = group.Sum(x => x.Strata),
                            DrobnyPredaj = group.Sum(x => x.DrobnyPredaj),
                            KonecnyStav = stavy.Item2
                        },
                        PociatocnyStav = stavy.Item1,
                        PresunyGroup = group.GroupBy(x => x.Register.KodKrajiny)
                            .Select(x => new Tuple<string, int, int>(x.Key, x.Sum(y => y.Vyvoz), x.Sum(y => y.Dovoz)))
                            .Where(x => !String.IsNullOrEmpty(x.Item1) && (x.Item2 > 0 || x.Item3 > 0)).OrderBy(x => x.Item1)
                    };
                }
            }
        }

        #endregion

        #region Dátum Vytvorenia
        /// <summary>
        /// Returns the stored creation date of the report for this farm and report date, or null as
        /// DatabaseUtils yields it.
        /// </summary>
        public static DateTime? GetDatumVytvorenia(this HlasenieViewModel vm)
        {
            return DatabaseUtils.Instance.GetDatumVytvoreniaHlasenia(vm.Farma.Cislo, vm.Datum);
        }
        #endregion

        #region Create XML Hlasenie
        /// <summary>
        /// Only the file writing is moved to the thread pool; the dialog must be shown from the UI
        /// thread that calls this method.
        /// </summary>
        public static System.Threading.Tasks.Task<String> CreateXmlHlasenie(this HlasenieViewModel vm)
        {
            // The XML object is built from the view model before the dialog and the worker thread,
            // so the background task never reads the view model itself.
            var xmlObject = new XML.XmlRootObject(vm);

            var saveDialog = new Microsoft.Win32.SaveFileDialog();
            saveDialog.Title = "Vytvorenie hlásenia";
            saveDialog.FileName = String.Format("{0} {1} {2}_HY.xml",
                vm.Farma.Cislo, vm.Year.ToString(), vm.StringMonth);
            saveDialog.Filter = "xml files | *.xml";
            saveDialog.AddExtension = true;
            // Starts in an "XML" folder under the "WeldeTia dokumenty" folder in the user's
            // Personal folder; the path is built by plain string concatenation.
            saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\WeldeTia dokumenty\\XML\\";

            if (saveDialog.ShowDialog() == true)
            {
                return System.Threading.Tasks.Task.Run<string>(() =>
                {
                    return XML.XmlWriter.Write(xmlObject, saveDialog.FileName, vm.Farma.IsLiahen() ? XML.XmlDoctype.HLASENIE_LIAHEN : XML.XmlDoctype.HLASENIE_CHOV);
                });
            }

            // A cancelled dialog gives a completed task whose result is null, so awaiting callers
            // must check for null.
            return System.Threading.Tasks.Task.FromResult<string>(null);
        }
        #endregion

        #region Create PDF Hlasenie
        /// <summary>
        /// The PdfHlasenie constructor runs on the thread pool with the live view model, so the
        /// view model should not be changed until the task completes. A cancelled dialog yields a
        /// completed task with a null result.
        /// </summary>
        public static System.Threading.Tasks.Task<PDF.PdfHlasenie> CreatePdfHlasenie(this HlasenieViewModel viewModel)
        {
            var saveDialog = new Microsoft.Win32.SaveFileDialog();
            saveDialog.Title = "Vytvorenie hlásenia";
            saveDialog.FileName = String.Format("{0} {1} {2}_HY.pdf",
                viewModel.Farma.Cislo, viewModel.Year.ToString(), viewModel.StringMonth);
            saveDialog.Filter = "pdf files | *.pdf";
            saveDialog.AddExtension = true;
            saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\WeldeTia dokumenty\\PDF\\";

            bool? state = saveDialog.ShowDialog();

            if (state.HasValue && state.Value)
            {
                return System.Threading.Tasks.Task.Run<PDF.PdfHlasenie>(() =>
                {
                    return new PDF.PdfHlasenie(saveDialog.FileName, viewModel);
                });
            }

            return System.Threading.Tasks.Task.FromResult<PDF.PdfHlasenie>(null);
        }
        #endregion

        #region Hlasenie Update Values
        /// <summary>
        /// DatumVytvorenia must already be set: .Value throws InvalidOperationException when it is
        /// null. The farm number and report date pick the row to update.
        /// </summary>
        public static void UpdateDatumVytvorenia(this HlasenieViewModel vm)
        {
            DatabaseUtils.Instance.UpdateDatumVytvoreniaHlasenia(vm.Farma.Cislo, vm.Datum, vm.DatumVytvorenia.Value, false);
        }

        public static void InsertBlankHlasenie(this HlasenieViewModel vm)
        {
            // Also requires DatumVytvorenia to be set. Stores a report row for the view model's
            // year and month that carries only that creation date.
            DatabaseUtils.Instance.InsertBlankHlasenie(vm.Farma.Cislo, vm.Year, vm.Month, vm.DatumVytvorenia.Value);
        }
        #endregion

        #region Hlasenie Created Months
        /// <summary>
        /// Returns list of created months in specified year. Key is number of month in specified year
        /// </summary>
        /// <returns>KeyValuePair&lt;int, string&gt;: int - month number, string - created date</returns>
        public static IEnumerable<KeyValuePair<int, string>> GetCreatedHlasenia(this FarmaNode.YearNode yearNode)
        {
            // Only a YearNode whose ParentType is HlaseniaNode is accepted, because the lookup
            // needs the farm kind, its number and the node's year. Year must have a value or
            // .Value throws.
            if (yearNode.ParentType != typeof(FarmaNode.HlaseniaNode))
            {
                throw new ArgumentException("YearNode has to be HlasenieNode's child");
            }

            return DatabaseUtils.Instance.GetCreatedHlasenia(yearNode.Farma.IsLiahen(), yearNode.Farma.Cislo, yearNode.Year.Value);
        }

        /// <summary>
        /// Returns list of created months in specified year and list of blank hlasenia candidate months. 
        /// Key is int - month number in specified year.
        /// </summary>
        /// <returns>KeyValuePair string - created date</returns>
        public static IEnumerable<KeyValuePair<int, string>> GetCreatedHlasenia(this FarmaNode.YearNode yearNode, out List<KeyValuePair<int, string>> blankHlaseniaCandidateMonths)
        {
            // Same checks as the overload above; the out list comes from DatabaseUtils as well.
            if (yearNode.ParentType != typeof(FarmaNode.HlaseniaNode))
            {
                throw new ArgumentException("YearNode has to be HlasenieNode's child");
            }

            return DatabaseUtils.Instance.GetCreatedHlasenia(yearNode.Farma.IsLiahen(), yearNode.Farma.Cislo, yearNode.Year.Value, out blankHlaseniaCandidateMonths);
        }
        #endregion

        #region Files
        /// <summary>
        /// The "/select," switch makes Explorer open the containing folder with the file
        /// highlighted, and the quotes keep paths with spaces as one argument. A missing file
        /// throws FileNotFoundException instead.
        /// </summary>
        public static void ShowInExplorer(this FileInfo fileInfo)
        {
            if (fileInfo.Exists)
            {
                Process.Start("explorer.exe", String.Format("/select, \"{0}\"", fileInfo.FullName));
                return;
            }

            throw new FileNotFoundException("Subor neexistuje");
        }

        /// <summary>
        /// Starts the quoted full path itself, so the shell opens it with whatever program is
        /// associated with the file type. Missing files throw FileNotFoundException.
        /// </summary>
        public static void OpenWithAssociatedApplication(this FileInfo fileInfo)
        {
            if (fileInfo.Exists)
            {
                Process.Start("\"" + fileInfo.FullName + "\"");
                return;
            }

            throw new FileNotFoundException("Subor neexistuje");
        }
        #endregion

        #region Create XML Presun
        /// <summary>
        /// Every view model must share the same Sprostredkovatel, FarmaDO and Farma, or an
        /// ArgumentException is thrown. An empty list passes that check but then fails in First().
        /// </summary>
        public static System.Threading.Tasks.Task<String> CreateXmlPresunu(this Farma zdroj, List<PresunViewModel> viewModels, PresunType presunType, bool rusenie)
        {
            #region Check
            if (viewModels.GroupBy(x => new { x.Sprostredkovatel, x.Register.FarmaDO, x.Register.Farma }).Count() > 1)
            {
                throw new ArgumentException("Presuny musia mat rovnakeho dodavatela/odberatela a sprostredkovatela");
            }
            #endregion

            Farma cielovaFarma = null;

            // For PRISUN the other farm in the file name is the register's Farma; for ODSUN it is
            // FarmaDO.
            if (presunType == PresunType.PRISUN)
            {
                cielovaFarma = viewModels.First().Register.Farma;
            }
            else if (presunType == PresunType.ODSUN)
            {
                cielovaFarma = viewModels.First().Register.FarmaDO;
            }


            XML.XmlRootObject xmlObject;

            xmlObject = new XML.XmlRootObject(viewModels, presunType, rusenie);

            var currentDateTime = DateTime.Today;
            var saveDialog = new Microsoft.Win32.SaveFileDialog();
            saveDialog.Title = "Vytvorenie súboru presunu";
            // The name is an optional "RUSENIE_" prefix, then source and target farm numbers, then
            // the current year and month from MonthConverter. For example rusenie with farms S and
            // T gives "RUSENIE_S-T <year>-<month>_PRESUN_HY.xml".
            saveDialog.FileName = String.Format("{0}{1}-{2} {3}-{4}_PRESUN_HY.xml", rusenie ? "RUSENIE_" : String.Empty, zdroj.Cislo, cielovaFarma.Cislo,
                currentDateTime.Year.ToString(), MonthConverter.ToString(currentDateTime.Month));
            saveDialog.Filter = "xml files | *.xml";
            saveDialog.AddExtension = true;
            saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\WeldeTia dokumenty\\XML\\";

            // Only XmlWriter.Write runs on the thread pool; the XML object was built beforehand on
            // the calling thread.
            if (saveDialog.ShowDialog() == true)
            {
                return System.Threading.Tasks.Task.Run<string>(() =>
                {
                    return XML.XmlWriter.Write(xmlObject, saveDialog.FileName, XML.XmlDoctype.PRESUN);
                });
            }

            // When the dialog is cancelled this method returns null itself rather than a completed
            // task, so callers must check the task for null before awaiting it.
            return null;
        }
        #endregion

        #region Create PDF Presun
        /// <summary>
        /// Uses the same grouping check as CreateXmlPresunu, so all view models must share Farma,
        /// FarmaDO and Sprostredkovatel.
        /// </summary>
        public static System.Threading.Tasks.Task<PDF.PdfPresun> CreatePdfPresun(this Farma zdroj, List<PresunViewModel> viewModels, PresunType presunType, bool rusenie)
        {
            #region Check
            if (viewModels.GroupBy(x => new { x.Register.Farma, x.Register.FarmaDO, x.Sprostredkovatel }).Count() > 1)
            {
                throw new ArgumentException("Presuny musia byt pre rovnaky typ zvierat s rovnakym dodavatelom/odberatelom a sprostredkovatelom");
            }
            #endregion

            Farma cielovaFarma = null;

            if (presunType == PresunType.PRISUN)
            {
                // Distinct().Single() relies on the check above having left one group; an empty
                // list makes Single() throw InvalidOperationException.
                cielovaFarma = viewModels.Select(x => x.Register.Farma).Distinct().Single();
            }
            else if (presunType == PresunType.ODSUN)
            {
                cielovaFarma = viewModels.Select(x => x.Register.FarmaDO).Distinct().Single();
            }

            var currentDateTime = DateTime.Today;
            var saveDialog = new Microsoft.Win32.SaveFileDialog();
            saveDialog.Title = "Vytvorenie tlačiva presunu";
            saveDialog.FileName = String.Format("{0}{1}-{2} {3}-{4}_PRESUN_HY.pdf", rusenie ? "RUSENIE_" : String.Empty, zdroj.Cislo, cielovaFarma.Cislo,
                currentDateTime.Year.ToString(), MonthConverter.ToString(currentDateTime.Month));
            saveDialog.Filter = "pdf files | *.pdf";
            saveDialog.AddExtension = true;
            saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\WeldeTia dokumenty\\PDF\\";

            bool? state = saveDialog.ShowDialog();

            if (state.HasValue && state.Value)
            {
                // The PdfPresun constructor runs on the thread pool and uses the caller's list
                // directly, so the list should stay unchanged until the task finishes.
                return System.Threading.Tasks.Task.Run<PDF.PdfPresun>(() =>
                {
                    return new PDF.PdfPresun(saveDialog.FileName, viewModels, presunType, rusenie);
                });
            }

            // As in CreateXmlPresunu, cancelling returns null instead of a task.
            return null;
        }
        #endregion

        #region Register
        /// <summary>
        /// The collection must hold at least one record: Min and Max on an empty sequence of
        /// DateTime throw InvalidOperationException.
        /// </summary>
        public static System.Threading.Tasks.Task<PDF.PdfRegister> CreatePdfRegister(this Farma farma, IList<RegisterViewModel> collection)
        {
            DateTime minDatum = collection.Min(x => x.Datum);
            DateTime maxDatum = collection.Max(x => x.Datum);

            var saveDialog = new Microsoft.Win32.SaveFileDialog();
            saveDialog.Title = "Vytvorenie tlačiva registra";
            // Months are zero-padded to two digits, so records spanning month 3 to month 11 of a
            // year N give "<farm> 03.N-11.N_Register_HY.pdf".
            saveDialog.FileName = String.Format("{0} {1}.{2}-{3}.{4}_Register_HY.pdf",
                farma.Cislo, minDatum.Month.ToString().PadLeft(2, '0'), minDatum.Year, maxDatum.Month.ToString().PadLeft(2, '0'), maxDatum.Year);
            saveDialog.Filter = "pdf files | *.pdf";
            saveDialog.AddExtension = true;
            saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\WeldeTia dokumenty\\PDF\\";

            bool? state = saveDialog.ShowDialog();

            if (state.HasValue && state.Value)
            {
                return System.Threading.Tasks.Task.Run<PDF.PdfRegister>(() =>
                {
                    // ToList runs inside the task, so the copy of the collection is taken on the
                    // worker thread when the task starts, not when this method returns.
                    return new PDF.PdfRegister(saveDialog.FileName, collection.ToList());
                });
            }
            else
            {
                return System.Threading.Tasks.Task.FromResult<PDF.PdfRegister>(null);
            }
        }
        #endregion

        #region Update Presuny Values
        /// <summary>
        /// Sends the whole list to DatabaseUtils.UpdatePresuny in one call.
        /// </summary>
        public static void UpdatePresunyValues(this List<PresunViewModel> presuny)
        {
            DatabaseUtils.Instance.UpdatePresuny(presuny);
        }
        #endregion

        #region IDescription
        /// <summary>
        /// Finds the field named by GetName for the value's string form. It returns the Description
        /// of the field's first custom attribute, or the plain string form when the field has no
        /// attributes. The first attribute must be a DescriptionAttribute, since the 'as' cast
        /// would otherwise give null.
        /// </summary>
        public static string GetDescription(this IDruhKatChar value)
        {
            var attributes = value.GetType().GetField(value.GetName(value.ToString())).
                GetCustomAttributes(true);

            if (attributes.Length == 0)
            {
                return value.ToString();
            }

            return (attributes[0] as DescriptionAttribute).Description;
        }
        #endregion

        #region Day Summary
        /// <summary>
        /// Picks the child record that matches the farm kind. The ?. makes the result null when
        /// that child record is missing, instead of throwing.
        /// </summary>
        public static int? GetDaySummary(this Register record)
        {
            int? daySummary = null;

            if (IsLiahen(record.Farma))
            {
                daySummary = record.RegisterLiahne?.GetDaySummary();
            }
            else
            {
                daySummary = record.RegisterChovu?.GetDaySummary();
            }

            return daySummary;
        }

        /// <summary>
        /// Net change for a Chovu day: Dovoz and Prisun add, every other column subtracts. For
        /// example Uhyn 2, Strata 1, DrobnyPredaj 0, Vyvoz 3, Dovoz 5, Prisun 4 and Odsun 1 give
        /// -2-1-0-3+5+4-1 = 2.
        /// </summary>
        public static int GetDaySummary(this RegisterChovu record)
        {
            return -record.Uhyn - record.Strata - record.DrobnyPredaj - record.Vyvoz
                + record.Dovoz + record.Prisun - record.Odsun;
        }

        /// <summary>
        /// Net change for a Liahne day: only Naskladnenie adds. For example Naskladnenie 100,
        /// Vyradenie 5, Vyliahnutie 80, Predaj 0, Vyvoz 10 and Odsun 0 give 5.
        /// </summary>
        public static int GetDaySummary(this RegisterLiahne record)
        {
            return record.Naskladnenie - record.Vyradenie - record.Vyliahnutie -
                record.Predaj - record.Vyvoz - record.Odsun;
        }


        /// <summary>
        /// Dispatches on the exact runtime type; any view model that isn't exactly
        /// RegisterChovuViewModel takes the Liahne branch.
        /// </summary>
        public static int GetDaySummary(this RegisterViewModel viewModel)
        {
            if (viewModel.GetType() == typeof(RegisterChovuViewModel))
            {
                return (viewModel as RegisterChovuViewModel).GetDaySummary();
            }
            else
            {
                return (viewModel as RegisterLiahneViewModel).GetDaySummary();
            }
        }

        /// <summary>
        /// Same formula as the RegisterChovu entity overload, so a view model and its stored entity
        /// give the same day summary.
        /// </summary>
        public static int GetDaySummary(this RegisterChovuViewModel viewModel)
        {
            return -viewModel.Uhyn - viewModel.Strata - viewModel.DrobnyPredaj - viewModel.Vyvoz
                + viewModel.Dovoz + viewModel.Prisun - viewModel.Odsun;
        }

        /// <summary>
        /// Same formula as the RegisterLiahne entity overload, written in a different order.
        /// </summary>
        public static int GetDaySummary(this RegisterLiahneViewModel viewModel)
        {
            return -viewModel.Vyvoz - viewModel.Odsun + viewModel.Naskladnenie - viewModel.Vyradenie -
                viewModel.Vyliahnutie - viewModel.Predaj;
        }


        #endregion

        #region Compare
        /// <summary>
        /// Two registers count as the same record when their key fields match: date, Druh,
        /// Kategoria, Charakter, supplier or buyer, and country code. Count columns and the farm
        /// are not compared.
        /// </summary>
        public static bool IsEquivalentTo(this Register x, Register y)
        {
            return x.Datum == y.Datum && x.Druh == y.Druh && x.Kategoria == y.Kategoria && x.Charakter == y.Charakter &&
                x.Dodavatel_Odberatel == y.Dodavatel_Odberatel && x.KodKrajiny == y.KodKrajiny;
        }

        /// <summary>
        /// Converts the view model to a key-only Register first, so both sides are compared in
        /// entity form.
        /// </summary>
        public static bool IsEquivalentTo(this Register x, RegisterViewModel y)
        {
            return x.IsEquivalentTo(y.GetRegisterFromViewModel());
        }



        /// <summary>
        /// View-model form of the same key comparison, with RegCisloDO in place of
        /// Dodavatel_Odberatel.
        /// </summary>
        public static bool IsEquivalentTo(this RegisterViewModel x, RegisterViewModel y)
        {
            return x.Datum == y.Datum && x.Druh == y.Druh && x.Kategoria == y.Kategoria && x.Charakter == y.Charakter &&
                x.RegCisloDO == y.RegCisloDO && x.KodKrajiny == y.KodKrajiny;
        }

        /// <summary>
        /// Copies counts only when both view models have the same exact type; mixed or other types
        /// are left unchanged without an error.
        /// </summary>
        public static void UpdateValues(this RegisterViewModel x, RegisterViewModel y)
        {
            if (x.GetType() == typeof(RegisterChovuViewModel) && y.GetType() == typeof(RegisterChovuViewModel))
            {
                (x as RegisterChovuViewModel).UpdateValues(y as RegisterChovuViewModel);
            }
            else if (x.GetType() == typeof(RegisterLiahneViewModel) && y.GetType() == typeof(RegisterLiahneViewModel))
            {
                (x as RegisterLiahneViewModel).UpdateValues(y as RegisterLiahneViewModel);
            }
        }

        /// <summary>
        /// Copies the seven Chovu movement columns from the entity.
        /// </summary>
        public static void UpdateValues(this RegisterChovuViewModel x, RegisterChovu y)
        {
            x.Uhyn = y.Uhyn;
            x.Strata = y.Strata;
            x.DrobnyPredaj = y.DrobnyPredaj;
            x.Dovoz = y.Dovoz;
            x.Prisun = y.Prisun;
            x.Odsun = y.Odsun;
            x.Vyvoz = y.Vyvoz;

            // The closing count lives on the parent Register, not on RegisterChovu, so y.Register
            // must be loaded.
            x.KonecnyStav = y.Register.KonecnyStav;
        }

        public static void UpdateValues(this RegisterChovuViewModel x, RegisterChovuViewModel y)
        {
            x.Uhyn = y.Uhyn;
            x.Strata = y.Strata;
            x.DrobnyPredaj = y.DrobnyPredaj;
            x.Dovoz = y.Dovoz;
            x.Prisun = y.Prisun;
            x.Odsun = y.Odsun;
            x.Vyvoz = y.Vyvoz;

            x.KonecnyStav = y.KonecnyStav;
        }

        /// <summary>
        /// Copies only the six Liahne movement columns; KonecnyStav is not touched by either Liahne
        /// overload.
        /// </summary>
        public static void UpdateValues(this RegisterLiahneViewModel x, RegisterLiahne y)
        {
            x.Naskladnenie = y.Naskladnenie;
            x.Vyradenie = y.Vyradenie;
            x.Vyliahnutie = y.Vyliahnutie;
            x.Predaj = y.Predaj;
            x.Odsun = y.Odsun;
            x.Vyvoz = y.Vyvoz;
        }

        public static void UpdateValues(this RegisterLiahneViewModel x, RegisterLiahneViewModel y)
        {
            x.Naskladnenie = y.Naskladnenie;
            x.Vyradenie = y.Vyradenie;
            x.Vyliahnutie = y.Vyliahnutie;
            x.Predaj = y.Predaj;
            x.Odsun = y.Odsun;
            x.Vyvoz = y.Vyvoz;
        }
        #endregion

        #region Zeroes
        /// <summary>
        /// True only when every movement column that feeds GetDaySummary is zero, so such a record
        /// changes no count.
        /// </summary>
        public static bool AllIsZero(this RegisterChovuViewModel viewModel)
        {
            return (viewModel.Uhyn == 0 && viewModel.Strata == 0 && viewModel.DrobnyPredaj == 0
                && viewModel.Vyvoz == 0 && viewModel.Dovoz == 0 && viewModel.Prisun == 0 && viewModel.Odsun == 0);
        }

        public static bool AllIsZero(this RegisterLiahneViewModel viewModel)
        {
            return (viewModel.Naskladnenie == 0 && viewModel.Vyradenie == 0 && viewModel.Vyliahnutie == 0
                && viewModel.Predaj == 0 && viewModel.Vyvoz == 0 && viewModel.Odsun == 0);
        }

        /// <summary>
        /// Types other than the two exact view-model types return false.
        /// </summary>
        public static bool AllIsZero(this RegisterViewModel viewModel)
        {
            if (viewModel.GetType() == typeof(RegisterChovuViewModel))
            {
                return (viewModel as RegisterChovuViewModel).AllIsZero();
            }
            else if (viewModel.GetType() == typeof(RegisterLiahneViewModel))
            {
                return (viewModel as RegisterLiahneViewModel).AllIsZero();
            }

            return false;
        }
        #endregion

        #region ObservableCollection sort
        /// <summary>
        /// Linear insertion before the first element that is not less than item, so equal items go
        /// in front of existing ones. With 1, 3, 5 and item 3, i stops at 1 and the list becomes 1,
        /// 3(new), 3, 5. Without a comparer, Comparer.Default needs RegisterViewModel to be
        /// comparable or Compare throws.
        /// </summary>
        public static void AddSorted<T>(this ObservableCollection<RegisterViewModel> list, RegisterViewModel item, IComparer<RegisterViewModel> comparer = null)
        {
            if (comparer == null)
                comparer = Comparer<RegisterViewModel>.Default;

            int i = 0;
            while (i < list.Count && comparer.Compare(list[i], item) < 0)
                i++;

            list.Insert(i, item);
        }
        #endregion

        /// <summary>
        /// Builds a detached Register holding only key columns and no counts, using the same enum
        /// conversions as ContainsRecord and InitRegister.
        /// </summary>
        public static Register GetRegisterFromViewModel(this RegisterViewModel viewModel)
        {
            return new Register()
            {
                CisloFarmy = viewModel.Farma.Cislo,
                Datum = viewModel.Datum,
                Druh = (int)viewModel.Druh,
                Kategoria = (char)viewModel.Kategoria,
                Charakter = viewModel.Charakter.ToString(),
                Dodavatel_Odberatel = viewModel.RegCisloDO,
                KodKrajiny = viewModel.KodKrajiny
            };
        }

        /// <summary>
        /// The cast to the base type makes the call bind to the RegisterViewModel overload; without
        /// it this overload would call itself.
        /// </summary>
        public static Register GetRegisterFromViewModel(this RegisterChovuViewModel viewModel)
        {
            return ((RegisterViewModel)viewModel).GetRegisterFromViewModel();
        }

        public static Register GetRegisterFromViewModel(this RegisterLiahneViewModel viewModel)
        {
            return ((RegisterViewModel)viewModel).GetRegisterFromViewModel();
        }

        #region Collections
        public static void Remove<T>(this IList<T> collection, Func<T, bool> func)
        {
            // SingleOrDefault throws InvalidOperationException when more than one element matches,
            // and nothing is removed when no element matches.
            T item = collection.SingleOrDefault(func);

            if (item != null)
            {
                collection.Remove(item);
            }
        }

        /// <summary>
        /// Replaces each element in place with the function's result.
        /// </summary>
        public static void ForEach<T>(this IList<T> collection, Func<T, T> func)
        {
            for (int i = 0; i < collection.Count; ++i)
            {
                collection[i] = func(collection[i]);
            }

        }

        /// <summary>
        /// Calls the function on each element for its side effects and ignores its result; the list
        /// is not changed.
        /// </summary>
        public static void ForEach<T, TOut>(this IList<T> collection, Func<T, TOut> func)
        {
            for (int i = 0; i < collection.Count; ++i)
            {
                func(collection[i]);
            }

        }

        /// <summary>
        /// Shortens count so the range stops at the end of the list. With 10 items, index 8 and
        /// count 5, 9 &lt; 13 so count becomes 2 and items 8 and 9 are returned. An index past the
        /// end still makes GetRange throw.
        /// </summary>
        public static List<T> GetMaxPossibleRange<T>(this List<T> list, int index, int count)
        {
            if ((list.Count - 1) < index + count)
            {
                count = list.Count - index;
            }

            return list.GetRange(index, count);
        }

        /// <summary>
        /// Returns collection of FullOuterJoins.
        /// </summary>
        public static IEnumerable<TResult> FullOuterJoin<TA, TB, TKey, TResult>(
    this IEnumerable<TA> a,
    IEnumerable<TB> b,
    Func<TA, TKey> selectKeyA,
    Func<TB, TKey> selectKeyB,
    Func<TA, TB, TKey, TResult> projection,
    TA defaultA = default(TA),
    TB defaultB = default(TB),
    IEqualityComparer<TKey> cmp = null)
        {
            // The lookups are built right away, but the joined sequence is lazy: projection only
            // runs when the result is enumerated.
            cmp = cmp ?? EqualityComparer<TKey>.Default;
            var alookup = a.ToLookup(selectKeyA, cmp);
            var blookup = b.ToLookup(selectKeyB, cmp);

            // Keys come from both sides, so a key on only one side still produces output. For
            // example a keys {1, 2} and b keys {2, 3} give 1 paired with defaultB, 3 with
            // defaultA, and 2 once for every combination of its a and b items.
            var keys = new HashSet<TKey>(alookup.Select(p => p.Key), cmp);
            keys.UnionWith(blookup.Select(p => p.Key));

            var join = from key in keys
                       from xa in alookup[key].DefaultIfEmpty(defaultA)
                       from xb in blookup[key].DefaultIfEmpty(defaultB)
                       select projection(xa, xb, key);

            return join;
        }
        #endregion

        #region Print
        /// <summary>
        /// Joins street, number, town and postal code with ", " separators.
        /// </summary>
        public static string ToAppendedString(this Adresa adresa)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("{0}, ", adresa.Ulica);
            builder.AppendFormat("{0}, ", adresa.Cislo_Ulice);
            builder.AppendFormat("{0}, ", adresa.Obec);
            builder.AppendFormat("{0} ", adresa.PSC);

            // Trimming spaces and commas at both ends removes the separators left by empty fields
            // at the start or end; empty fields in the middle still leave ", ," in the text.
            return builder.ToString().Trim(new char[] { ' ', ',' });
        }

        /// <summary>
        /// A natural person takes precedence over a legal person; when neither is set the result is
        /// null.
        /// </summary>
        public static string ToAppendedString(this Drzitel drzitel)
        {
            string retVal = null;

            if (drzitel.FyzickaOsoba != null)
            {
                retVal = ToAppendedString(drzitel.FyzickaOsoba);
            }
            else if (drzitel.PravnickaOsoba != null)
            {
                retVal = ToAppendedString(drzitel.PravnickaOsoba);
            }

            return retVal;
        }

        /// <summary>
        /// Joins the title before, first name, surname and title after, trimming empty titles at
        /// either end the same way as addresses.
        /// </summary>
        public static string ToAppendedString(this FyzickaOsoba fo)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("{0}, ", fo.Titul_Pred);
            builder.AppendFormat("{0}, ", fo.Meno);
            builder.AppendFormat("{0}, ", fo.Priezvisko);
            builder.AppendFormat("{0} ", fo.Titul_Za);

            return builder.ToString().Trim(new char[] { ' ', ',' });
        }

        /// <summary>
        /// Prefixes the ICO with the label "IČO - " and appends the name.
        /// </summary>
        public static string ToAppendedString(this PravnickaOsoba po)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("IČO - {0}, ", po.ICO);
            builder.AppendFormat("{0}, ", po.Nazov);

            return builder.ToString().Trim(new char[] { ' ', ',' });
        }
        #endregion

        /// <summary>
        /// Forwards the register to DatabaseUtils.DeleteOnSubmit.
        /// </summary>
        public static void DeleteOnSubmit(this Register register)
        {
            DatabaseUtils.Instance.DeleteOnSubmit(register);
        }

        /// <summary>
        /// The IImport side uses ?., so a view model that isn't an IImport gives null, and null
        /// &gt; 0 is false; then only Odsun decides.
        /// </summary>
        public static bool HasPresun(this RegisterViewModel viewModel)
        {
            return (viewModel as IExport).Odsun > 0 || (viewModel as IImport)?.Prisun > 0;
        }

        /// <summary>
        /// Same pattern as HasPresun, for Vyvoz on the export side and Dovoz on the import side.
        /// </summary>
        public static bool HasImportExport(this RegisterViewModel viewModel)
        {
            return (viewModel as IExport).Vyvoz > 0 || (viewModel as IImport)?.Dovoz > 0;
        }

        /// <summary>
        /// Projects each element and drops duplicates using the default equality of TResult.
        /// </summary>
        public static IEnumerable<TResult> SelectDistinct<T, TResult>(this IEnumerable<T> collection, Func<T, TResult> func)
        {
            return collection.Select(func).Distinct();
        }

        /// <summary>
        /// Asks DatabaseUtils whether a report exists for the record's month or any later month.
        /// </summary>
        public static bool IsHlasenieCreated(this RegisterViewModel viewModel)
        {
            return DatabaseUtils.Instance.IsCurrentOrFollowingHlaseniaCreated(viewModel);
        }

        /// <summary>
        /// Returns the nullable result of DatabaseUtils.IsHlasenieCreated for this register.
        /// </summary>
        public static bool? IsHlasenieCreated(this Register register)
        {
            return DatabaseUtils.Instance.IsHlasenieCreated(register);
        }

        /// <summary>
        /// Passes the new date, which may be null, and the consecutiveMonths flag through to
        /// DatabaseUtils unchanged.
        /// </summary>
        public static void UpdateDatumVytvoreniaHlasenia(this Register register, DateTime? newValue, bool consecutiveMonths)
        {
            DatabaseUtils.Instance.UpdateDatumVytvoreniaHlasenia(register, newValue, consecutiveMonths);
        }

        /// <summary>
        /// Other view-model types return false.
        /// </summary>
        public static bool HasChangesForHlasenie(this RegisterViewModel viewModel)
        {
            bool retVal = false;

            if (viewModel is RegisterChovuViewModel)
            {
                retVal = InnerHasChangesForHlasenie(viewModel as RegisterChovuViewModel);
            }
            else if (viewModel is RegisterLiahneViewModel)
            {
                retVal = InnerHasChangesForHlasenie(viewModel as RegisterLiahneViewModel);
            }

            return retVal;
        }

        /// <summary>
        /// Only death, loss, small sale, export and import count; Prisun and Odsun alone don't
        /// count as a change for the report.
        /// </summary>
        private static bool InnerHasChangesForHlasenie(this RegisterChovuViewModel viewModel)
        {
            return viewModel.Uhyn > 0 || viewModel.Strata > 0 || viewModel.DrobnyPredaj > 0 || viewModel.Vyvoz > 0 || viewModel.Dovoz > 0;
        }

        /// <summary>
        /// Odsun is not checked here, so a Liahne record with only Odsun set returns false.
        /// </summary>
        private static bool InnerHasChangesForHlasenie(this RegisterLiahneViewModel viewModel)
        {
            return viewModel.Naskladnenie > 0 || viewModel.Vyradenie > 0 || viewModel.Vyliahnutie > 0 || viewModel.Predaj > 0 || viewModel.Vyvoz > 0;
        }
        #endregion
    }
}
