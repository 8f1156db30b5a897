using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WeldeTia.Comparers;
using WeldeTia.db;
using WeldeTia.Enums;
using WeldeTia.Utils;
using WeldeTia.ViewModels;

namespace WeldeTia
{
    /// <summary>
    /// Singleton that wraps one data context for the whole application. Every SubmitChanges
    /// anywhere in this class writes all changes pending in that context, not only those of the
    /// calling method.
    /// </summary>
    public class DatabaseUtils
    {
        private static readonly object padlock = new object();

        private static DatabaseUtils instance;

        public static DatabaseUtils Instance
        {
            get
            {
                // The lock covers only creating the instance. Calls into the shared context are
                // not synchronised.
                lock (DatabaseUtils.padlock)
                {
                    if (DatabaseUtils.instance == null)
                    {
                        DatabaseUtils.instance = new DatabaseUtils();
                    }
                    return DatabaseUtils.instance;
                }
            }
        }

        /// <summary>
        /// Full path of the data file under the AppDomain DataDirectory. Restore also uses it as
        /// the target path of the data file.
        /// </summary>
        public static string DatabaseName
        {
            get
            {
                return $"{AppDomain.CurrentDomain.GetData("DataDirectory")}{Path.DirectorySeparatorChar}WeldeTiaDb.mdf";
            }
        }

        public static string LogFile
        {
            get
            {
                return $"{AppDomain.CurrentDomain.GetData("DataDirectory")}{Path.DirectorySeparatorChar}WeldeTiaDb_log.ldf";
            }
        }

        public static string BackupsFolderPath
        {
            get
            {
                return $"{AppDomain.CurrentDomain.GetData("DataDirectory")}{Path.DirectorySeparatorChar}backups{Path.DirectorySeparatorChar}";
            }
        }

        private WeldeTia.db.WeldeTiaDbDataContext db;

        private DatabaseUtils()
        {
            this.db = new WeldeTia.db.WeldeTiaDbDataContext();
        }

        public void AddFarma(WeldeTia.db.Farma farma)
        {
            // A farm with the same Cislo already in the database is silently skipped.
            if (!ContainsFarma(farma))
            {
                this.db.Farmas.InsertOnSubmit(farma);
                this.db.SubmitChanges();
            }
        }

        /// <summary>
        /// Runs on the scheduler of the calling synchronization context, so the query runs on that
        /// thread and not on the pool. Calling it from a thread without a synchronization context
        /// throws. Only farms with Licencia set are listed.
        /// </summary>
        public Task<System.Collections.ObjectModel.ObservableCollection<FarmaNode>> GetTreeViewFarmyAsync()
        {
            return Task<System.Collections.ObjectModel.ObservableCollection<FarmaNode>>.Factory.StartNew(
            () =>
            {
                return new System.Collections.ObjectModel.ObservableCollection<FarmaNode>(
                    from x in this.db.Farmas
                    where x.Licencia
                    select new FarmaNode(x));
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Finds all "Presun-record" years.
        /// </summary>
        ///<param name="farma">Reporting facility</param>
        /// <returns> All years of "Presun-records" for given facility</returns>
        public IEnumerable<int> GetPresunyYearGrouping(WeldeTia.db.Farma farma)
        {
            var presunList = this.db.Registers.Where(x => x.Farma == farma && x.Dodavatel_Odberatel != null);

            if (presunList == null)
            {
                return null;
            }

            return presunList.GroupBy(x => x.Datum.Year).Select(x => x.Key);
        }

        /// <summary>
        /// Finds all "Presun-record" months for the given year.
        /// </summary>
        ///<param name="farma">Reporting facility</param>
        ///<param name="year">Year from which to select months of records</param>
        /// <returns> All months of "Presun-records" for given facility and year</returns>
        public IEnumerable<int> GetPresunyMonthGrouping(WeldeTia.db.Farma farma, int year)
        {
            var presunList = this.db.Registers.Where(x => x.Farma == farma && x.Dodavatel_Odberatel != null && x.Datum.Year == year);

            if (presunList == null)
            {
                return null;
            }

            return presunList.GroupBy(x => x.Datum.Month).Select(x => x.Key);
        }

        /// <summary>
        /// Finds all register records years.
        /// </summary>
        ///<param name="farma">Reporting facility</param>
        /// <returns> All years of register for given facility</returns>
        public IEnumerable<int> GetRegisterYearGrouping(WeldeTia.db.Farma farma)
        {
            var registerList = this.db.Registers.Where(x => x.Farma == farma);

            if (registerList == null)
            {
                return null;
            }

            return registerList.GroupBy(x => x.Datum.Year).Select(x => x.Key);
        }

        /// <summary>
        /// Finds all register records months for given year.
        /// </summary>
        ///<param name="farma">Reporting facility</param>
        ///<param name="year">Year from which to select months of records</param>
        /// <returns> All months of register for given facility and year</returns>
        public IEnumerable<int> GetRegisterMonthGrouping(WeldeTia.db.Farma farma, int year)
        {
            var registerList = this.db.Registers.Where(x => x.Farma == farma && x.Datum.Year == year);

            if (registerList == null)
            {
                return null;
            }

            return registerList.GroupBy(x => x.Datum.Month).Select(x => x.Key);
        }

        /// <summary>
        /// Selects register record of liahen with given register ID.
        /// </summary>
        /// <param name="register_ID">Register ID of record</param>
        /// <returns>RegisterLiahne record which is associated with given register ID</returns>
        public WeldeTia.db.RegisterLiahne SelectRegisterLiahne(long register_ID)
        {
            return this.db.RegisterLiahnes.SingleOrDefault(x => x.Register_ID == register_ID);
        }

        /// <summary>
        /// Selects register record of chov with given register ID.
        /// </summary>
        /// <param name="register_ID">Register ID of record</param>
        /// <returns>RegisterChovu record which is associated with given register ID</returns>
        public WeldeTia.db.RegisterChovu SelectRegisterChovu(long register_ID)
        {
            return this.db.RegisterChovus.SingleOrDefault(x => x.Register_ID == register_ID);
        }

        /// <summary>
        /// Selects register records for given facility and for defined time period
        /// </summary>
        /// <param name="cisloFarmy">Registration number of facility</param>
        /// <param name="year">Year of records</param>
        /// <param name="month">Month of reocrds</param>
        /// <returns>All found Register records</returns>
        public IEnumerable<WeldeTia.db.Register> GetRegisterRecords(string cisloFarmy, int? year, int? month)
        {
            // A null year or month turns that part of the filter off. Example: a year with a null
            // month returns the whole year.
            return this.db.Registers.Where(register => register.CisloFarmy == cisloFarmy
                                        && (year.HasValue ? register.Datum.Year == year : true)
                                        && (month.HasValue ? register.Datum.Month == month : true));
        }

        public IEnumerable<WeldeTia.db.Presun> GetPresuny(string cisloFarmy, int? year, int? month)
        {
            return db.Presuns.Where(
                x => x.Register.CisloFarmy == cisloFarmy
                     && (year.HasValue ? x.Register.Datum.Year == year : true)
                     && (month.HasValue ? x.Register.Datum.Month == month : true));
        }

        /// <summary>
        /// Selects RegisterChovu records for given facility and for defined time period
        /// </summary>
        /// <param name="cisloFarmy">Registration number of facility</param>
        /// <param name="year">Year of records</param>
        /// <param name="month">Month of reocrds</param>
        /// <returns>All found RegisterChovu</returns>
        public IEnumerable<WeldeTia.db.RegisterChovu> GetRegisterChovuRecords(string cisloFarmy, int? year, int? month)
        {
            return GetRegisterChovuRecords(GetRegisterRecords(cisloFarmy, year, month));
        }

        public IEnumerable<WeldeTia.db.RegisterChovu> GetRegisterChovuRecords(IEnumerable<WeldeTia.db.Register> registerRecords)
        {
            return this.db.RegisterChovus.Where(register => registerRecords.Contains(register.Register));
        }

        /// <summary>
        /// Selects RegisterLiahne records for given facility and for defined time period
        /// </summary>
        /// <param name="cisloFarmy">Registration number of facility</param>
        /// <param name="year">Year of records</param>
        /// <param name="month">Month of reocrds</param>
        /// <returns>All found RegisterLiahne</returns>
        public IEnumerable<WeldeTia.db.RegisterLiahne> GetRegisterLiahneRecords(string cisloFarmy, int? year, int? month)
        {
            return GetRegisterLiahneRecords(GetRegisterRecords(cisloFarmy, year, month));
        }

        public IEnumerable<WeldeTia.db.RegisterLiahne> GetRegisterLiahneRecords(IEnumerable<WeldeTia.db.Register> registerRecords)
        {
            return this.db.RegisterLiahnes.Where(register => registerRecords.Contains(register.Register));
        }

        /// <summary>
        /// Selects RegisterChovu records for given facility and for specified year and month
        /// </summary>
        /// <param name="cisloFarmy">Registration number of facility</param>
        /// <param name="year">Year of records</param>
        /// <param name="month">Month of reocrds</param>
        /// <returns>All found RegisterChovu</returns>
        public IEnumerable<WeldeTia.db.RegisterChovu> GetChovHlasenieRecords(string cisloFarmy, int year, int month)
        {
            return GetRegisterChovuRecords(cisloFarmy, year, month);
        }

        /// <summary>
        /// Selects RegisterLiahne records for given facility and for specified year and month
        /// </summary>
        /// <param name="cisloFarmy">Registration number of facility</param>
        /// <param name="year">Year of records</param>
        /// <param name="month">Month of reocrds</param>
        /// <returns>All found RegisterLiahne</returns>
        public IEnumerable<WeldeTia.db.RegisterLiahne> GetLiahenHlasenieRecords(string cisloFarmy, int year, int month)
        {
            return GetRegisterLiahneRecords(cisloFarmy, year, month);
        }

        /// <summary>
        /// Returns starting count of hens for given facility and for specified year and month
        /// </summary>
        /// <param name="cisloFarmy">Registration number of facility</param>
        /// <param name="year">Year of records</param>
        /// <param name="month">Month of reocrds</param>
        /// <param name="druh">Druh slepic</param>
        /// <param name="kategoria">Kategoria slepic</param>
        /// <param name="charakter">Charakter slepic</param>
        /// <returns> Count of hens on beginning of month as defined in function parameters</returns>
        public int GetHlaseniePociatocnyStav(string cisloFarmy, int year, int month, int druh, char kategoria, string charakter)
        {
            var firstDayRecord = this.db.RegisterChovus.Where(x => x.Register.CisloFarmy == cisloFarmy && x.Register.Datum.Year == year && x.Register.Datum.Month == month && x.Register.Druh == druh && x.Register.Kategoria == kategoria && x.Register.Charakter == charakter.ToString()).ToList().OrderBy(x => x.Register, new RegisterComparer(WeldeTia.Enums.SortOrder.DESC)).Last();
            // The opening count of the month is the closing count of the oldest row minus
            // that row's own day change. Last throws when the month has no matching records.
            return firstDayRecord.Register.KonecnyStav + firstDayRecord.GetDaySummary() * -1;
        }

        public Tuple<int, int> GetHlasenieStavy(string cisloFarmy, int year, int month, int druh, char kategoria, string charakter)
        {
            var konecnyStav = 0;
            var result = this.db.Registers
                .Where(x => x.CisloFarmy == cisloFarmy && x.Datum.Year == year && x.Datum.Month == month && x.Druh == druh && x.Kategoria == kategoria && x.Charakter == charakter.ToString())
                .AsEnumerable().OrderBy(x => x, new RegisterComparer(WeldeTia.Enums.SortOrder.DESC));
            // Rows are listed newest first. Item1 is the closing count of the last listed row
            // minus its day change, with a missing summary counted as 0. Item2 is the closing
            // count of the first listed row. Last throws when the month has no matching records.
            var lastDayRecord = result.ToList().Last();
            var pociatocnyStav = lastDayRecord.KonecnyStav + (lastDayRecord.GetDaySummary() ?? 0) * -1;
            konecnyStav = result.First().KonecnyStav;
            return new Tuple<int, int>(pociatocnyStav, konecnyStav);
        }

        public DateTime? GetDatumVytvoreniaHlasenia(string cisloFarmy, DateTime datum)
        {
            return this.db.Hlasenies.SingleOrDefault(x => x.CisloFarmy == cisloFarmy && x.DatumHlasenia == datum)?.DatumVytvorenia;
        }

        /// <summary>
        /// Does nothing when the farm has no report for that exact date. With consecutiveMonths,
        /// every later report of the farm gets the same creation date, and null clears them all.
        /// </summary>
        public void UpdateDatumVytvoreniaHlasenia(string cisloFarmy, DateTime datumHlasenia, DateTime? datumVytvorenia, bool consecutiveMonths)
        {
            Hlasenie pHlasenie = this.db.Hlasenies.SingleOrDefault(x => x.CisloFarmy == cisloFarmy && x.DatumHlasenia == datumHlasenia);
            if (pHlasenie != null)
            {
                pHlasenie.DatumVytvorenia = datumVytvorenia;
                if (consecutiveMonths)
                {
                    // Update all records thereafter by same datumVytvorenia
                    this.db.Hlasenies.Where(x => x.CisloFarmy == cisloFarmy && x.DatumHlasenia > datumHlasenia).ToList().ForEach(x => x.DatumVytvorenia = datumVytvorenia);
                }
                this.db.SubmitChanges();
            }
        }

        /// <summary>
        /// Reports are keyed by the first day of the month, as InsertBlankHlasenie also stores
        /// them.
        /// </summary>
        public void UpdateDatumVytvoreniaHlasenia(string cisloFarmy, int year, int month, DateTime? datumVytvorenia, bool consecutiveMonths)
        {
            UpdateDatumVytvoreniaHlasenia(cisloFarmy, new DateTime(year, month, 1), datumVytvorenia, consecutiveMonths);
        }

        public void UpdateDatumVytvoreniaHlasenia(Register register, DateTime? datumVytvorenia, bool consecutiveMonths)
        {
            UpdateDatumVytvoreniaHlasenia(register.CisloFarmy, register.Datum.Year, register.Datum.Month, datumVytvorenia, consecutiveMonths);
        }

        /// <summary>
        /// List all months of given year for which record of "Hlasenie" is already created for given facility
        /// </summary>
        /// <param name="cisloFarmy">Farm for which months are found</param>
        /// <param name="year">Year selected</param>
        /// <returns>List of pairs month number and month name</returns>
        public IEnumerable<KeyValuePair<int, string>> GetCreatedHlasenia(bool isLiahen, string cisloFarmy, int year)
        {
            return this.db.Hlasenies
                .Where(x => x.CisloFarmy == cisloFarmy && x.DatumHlasenia.Year == year)
                .Select(x => x.DatumHlasenia.Month).ToList()
                .Select(x => new KeyValuePair<int, string>(x, MonthConverter.ToString(x)));
        }

        /// <summary>
        /// Get months of "Hlasenie" created in the current year for given farm (cisloFarmy) and months after the first one
        /// up to the current month that have no "Hlasenie" yet
        /// </summary>
        /// <param name="cisloFarmy">Farm for which months are found</param>
        /// <param name="year">Year for which months are found, must be the current year</param>
        /// <param name="blankHlasenieCandidates">Months without "Hlasenie"</param>
        /// <returns>Collection pairs month number and month name</returns>
        public IEnumerable<KeyValuePair<int, string>> GetCreatedHlasenia(bool isLiahen, string cisloFarmy, int year, out List<KeyValuePair<int, string>> blankHlasenieCandidates)
        {
            var today = DateTime.Today;
            if (today.Year != year)
            {
                throw new ArgumentException("Prázdne hlásenia možu byť vygenerované len pre aktuálny rok.");
            }

            blankHlasenieCandidates = new List<KeyValuePair<int, string>>();
            var lowerIntervalBorder = 1;
            // At least one report must exist for the farm in that year, because Min over no rows
            // throws.
            var firstHlasenie = this.db.Hlasenies.Where(x => x.CisloFarmy == cisloFarmy && x.DatumHlasenia.Year == year).Min(x => x.DatumHlasenia);
            lowerIntervalBorder = firstHlasenie.Month + 1;

            var existedHlaseniaMonths = this.db.Hlasenies.Where(x => x.CisloFarmy == cisloFarmy && x.DatumHlasenia.Year == year).Select(x => x.DatumHlasenia.Month);
            // Candidates run from the month after the earliest report up to the current month,
            // leaving out months that already have one. Example: reports for months 2 and 4 with
            // today in month 6 give 3, 5 and 6.
            var missingHlaseniaMonths = Enumerable.Range(1, 12).Where(x => x >= lowerIntervalBorder && x <= today.Month).Except(existedHlaseniaMonths);
            foreach (var missingMonth in missingHlaseniaMonths)
            {
                blankHlasenieCandidates.Add(new KeyValuePair<int, string>(missingMonth, MonthConverter.ToString(missingMonth)));
            }
            return existedHlaseniaMonths.ToList().Select(x => new KeyValuePair<int, string>(x, MonthConverter.ToString(x)));
        }

        public void InsertBlankHlasenie(string cisloFarmy, int year, int month, DateTime datumVytvorenia)
        {
            this.db.Hlasenies.InsertOnSubmit(new Hlasenie { CisloFarmy = cisloFarmy, DatumHlasenia = new DateTime(year, month, 1), DatumVytvorenia = datumVytvorenia });
            this.db.SubmitChanges();
        }

        /// <summary>
        /// Tests if database "PravnickaOsoba" already contains inserted item
        /// </summary>
        /// <param name="po">"PravnickaOsoba" to look for</param>
        /// <returns>"True" if database contains given instance, "False" otherwise</returns>
        public bool ContainsPO(WeldeTia.db.PravnickaOsoba po)
        {
            return this.db.PravnickaOsobas.Any(x => x.ICO == po.ICO);
        }

        /// <summary>
        /// Tests if database "FyzickaOsoba" already contains inserted item
        /// </summary>
        /// <param name="fo">"FyzickaOsoba" to look for</param>
        /// <returns>"True" if database contains given instance, "False" otherwise</returns>
        public bool ContainsFO(WeldeTia.db.FyzickaOsoba fo)
        {
            return this.db.FyzickaOsobas.Any(x => x.Meno == fo.Meno && x.Priezvisko == fo.Priezvisko && x.Titul_Pred == fo.Titul_Pred && x.Titul_Za == fo.Titul_Za && x.Adresa == fo.Adresa && x.Kontakt == fo.Kontakt);
        }

        /// <summary>
        /// Tests if database "Kontakt" already contains inserted item
        /// </summary>
        /// <param name="kontakt">"Kontakt" to look for</param>
        /// <returns>"True" if database contains given instance, "False" otherwise</returns>
        public bool ContainsKontakt(WeldeTia.db.Kontakt kontakt)
        {
            return this.db.Kontakts.Any(x => x.Mobil == kontakt.Mobil && x.Telefon == kontakt.Telefon &&
                                            x.Fax == kontakt.Fax && x.Email == kontakt.Email);
        }

        /// <summary>
        /// Tests if database "Adresa" already contains inserted item
        /// </summary>
        /// <param name="adresa">"Adresa" to look for</param>
        /// <returns>"True" if database contains given instance, "False" otherwise</returns>
        public bool ContainsAdresa(WeldeTia.db.Adresa adresa)
        {
            return this.db.Adresas.Any(x => x.Obec == adresa.Obec && x.Ulica == adresa.Ulica &&
                                            x.Cislo_Ulice == adresa.Cislo_Ulice && x.PSC == adresa.PSC);
        }

        /// <summary>
        /// Tests if database "Drzitel" already contains inserted item
        /// </summary>
        /// <param name="drzitel">"Drzitel" to look for</param>
        /// <returns>"True" if database contains given instance, "False" otherwise</returns>
        public bool ContainsDrzitel(WeldeTia.db.Drzitel drzitel)
        {
            // Both persons are reloaded through this context before comparing. A holder without a
            // natural or legal person matches stored holders that lack it too, because both sides
            // are null.
            var fo = drzitel.FyzickaOsoba != null ? SelectByID<WeldeTia.db.FyzickaOsoba>(drzitel.FyzickaOsoba.ID) : null;
            var po = drzitel.PravnickaOsoba != null ? this.SelectByID(drzitel.PravnickaOsoba.ICO) : null;
            return this.db.Drzitels.Any(x => Equals(x.FyzickaOsoba, fo) && Equals(x.PravnickaOsoba, po));
        }

        /// <summary>
        /// Tests if database "Farma" already contains inserted item
        /// </summary>
        /// <param name="farma">"Farma" to look for</param>
        /// <returns>"True" if database contains given instance, "False" otherwise</returns>
        public bool ContainsFarma(WeldeTia.db.Farma farma)
        {
            return this.db.Farmas.Any(x => x.Cislo == farma.Cislo);
        }

        /// <summary>
        /// Tests if database "Register" already contains a record with given values
        /// </summary>
        /// <returns>"True" if database contains such record, "False" otherwise</returns>
        public bool ContainsRegisterRecord(string cisloFarmy, DateTime date, int druh, char kategoria, string charakter, string regCisloDO, string kodKrajiny)
        {
            // The conditional makes a null argument translate to IS NULL. A plain equality with a
            // null parameter would match no row in LINQ to SQL.
            return this.db.Registers.Any(x => x.CisloFarmy == cisloFarmy && x.Datum == date &&
                                                   x.Druh == druh && x.Kategoria == kategoria && x.Charakter == charakter &&
                                                    (regCisloDO == null ? x.Dodavatel_Odberatel == null : x.Dodavatel_Odberatel == regCisloDO) &&
                                                   (kodKrajiny == null ? x.KodKrajiny == null : x.KodKrajiny == kodKrajiny));
        }

        /// <summary>
        /// Tests if database "Register" already contains inserted item
        /// </summary>
        /// <param name="record">"Register" to look for</param>
        /// <returns>"True" if database contains given instance, "False" otherwise</returns>
        public bool ContainsRegisterRecord(WeldeTia.db.RegisterLiahne record)
        {
            return this.db.RegisterLiahnes.Contains(record);
        }

        /// <summary>
        /// Tests if database "Register" already contains inserted item
        /// </summary>
        /// <param name="record">"Register" to look for</param>
        /// <returns>"True" if database contains given instance, "False" otherwise</returns>
        public bool ContainsRegisterRecord(WeldeTia.db.RegisterChovu record)
        {
            return this.db.RegisterChovus.Contains(record);
        }

        /// <summary>
        /// Finds "ID" of "FyzickaOsoba" inside the database
        /// </summary>
        /// <param name="fo">"FyzickaOsoba" to look for</param>
        /// <returns>"ID" if the database contains given instance, null otherwise</returns>
        public long? SelectID(WeldeTia.db.FyzickaOsoba fo)
        {
            var result = this.db.FyzickaOsobas.SingleOrDefault(
                x => x.Meno == fo.Meno && x.Priezvisko == fo.Priezvisko && x.Titul_Pred == fo.Titul_Pred && x.Titul_Za == fo.Titul_Za && x.Adresa == fo.Adresa && x.Kontakt == fo.Kontakt);

            if (result == null)
            {
                return null;
            }
            else
            {
                return result.ID;
            }
        }

        /// <summary>
        /// Finds "ID" of "Kontakt" inside the database
        /// </summary>
        /// <param name="pKontakt">"Kontakt" to look for</param>
        /// <returns>"ID" if the database contains given instance, null otherwise</returns>
        public long? SelectID(WeldeTia.db.Kontakt pKontakt)
        {
            var result = this.db.Kontakts.SingleOrDefault(
                x => x.Mobil == pKontakt.Mobil && x.Telefon == pKontakt.Telefon && x.Fax == pKontakt.Fax && x.Email == pKontakt.Email);
            if (result == null)
            {
                return null;
            }
            else
            {
                return result.ID;
            }
        }

        /// <summary>
        /// Finds "ID" of "Adresa" inside the database
        /// </summary>
        /// <param name="adresa">"Adresa" to look for</param>
        /// <returns>"ID" if the database contains given instance, null otherwise</returns>
        public long? SelectID(WeldeTia.db.Adresa adresa)
        {
            var result = this.db.Adresas.SingleOrDefault(
                x => x.Obec == adresa.Obec && x.Ulica == adresa.Ulica && x.Cislo_Ulice == adresa.Cislo_Ulice && x.PSC == adresa.PSC);
            if (result == null)
            {
                return null;
            }
            else
            {
                return result.ID;
            }
        }

        /// <summary>
        /// Finds "ID" of "Drzitel" inside the database
        /// </summary>
        /// <param name="drzitel">"Drzitel" to look for</param>
        /// <returns>"ID" if the database contains given instance, null otherwise</returns>
        public long? SelectID(WeldeTia.db.Drzitel drzitel)
        {
            var result =
                this.db.Drzitels.SingleOrDefault(x => x.FyzickaOsoba == drzitel.FyzickaOsoba && x.PravnickaOsoba == drzitel.PravnickaOsoba);
            if (result == null)
            {
                return null;
            }
            else
            {
                return result.ID;
            }
        }

        /// <summary>
        /// Counts number of register records
        /// </summary>
        /// <param name="cisloFarmy">Registration number of farm</param>
        /// <returns>Number of records for farm</returns>
        public int SelectRegisterCount(string cisloFarmy)
        {
            return this.SelectRegisterCount(cisloFarmy, default(int?));
        }

        /// <summary>
        /// Counts number of register records
        /// </summary>
        /// <param name="cisloFarmy">Registration number of farm</param>
        /// <param name="year">Year of records</param>
        /// <returns>Number of records for "year"</returns>
        public int SelectRegisterCount(string cisloFarmy, int? year)
        {
            return this.SelectRegisterCount(cisloFarmy, year, default(int?));
        }

        /// <summary>
        /// Counts number of register records
        /// </summary>
        /// <param name="cisloFarmy">Registration number of farm</param>
        /// <param name="year">Year of records</param>
        /// <param name="month">Month of records</param>
        /// <returns>Number of records for "month"</returns>
        public int SelectRegisterCount(string cisloFarmy, int? year, int? month)
        {
            return this.SelectRegisterCount(cisloFarmy, year, month, default(int?));
        }

        /// <summary>
        /// Counts number of register records
        /// </summary>
        /// <param name="cisloFarmy">Registration number of farm</param>
        /// <param name="year">Year of records</param>
        /// <param name="month">Month of records</param>
        /// <param name="day">Day of records</param>
        /// <returns>Number of records for "day"</returns>
        public int SelectRegisterCount(string cisloFarmy, int? year, int? month, int? day)
        {
            return db.Registers.Count(x => x.CisloFarmy == cisloFarmy
                                       && (year.HasValue ? x.Datum.Year == year : true)
                                       && (month.HasValue ? x.Datum.Month == month : true)
                                       && (day.HasValue ? x.Datum.Day == day : true));
        }

        /// <summary>
        /// Counts number of moves
        /// </summary>
        /// <param name="cisloFarmy">Registration number of farm</param>
        /// <returns>Number of records for farm</returns>
        public int SelectPresunyCount(string cisloFarmy)
        {
            return this.SelectPresunyCount(cisloFarmy, default(int?));
        }

        /// <summary>
        /// Counts number of moves
        /// </summary>
        /// <param name="cisloFarmy">Registration number of farm</param>
        /// <param name="year">Year of records</param>
        /// <returns>Number of records for "year"</returns>
        public int SelectPresunyCount(string cisloFarmy, int? year)
        {
            return this.SelectPresunyCount(cisloFarmy, year, default(int?));
        }

        /// <summary>
        /// Counts number of moves
        /// </summary>
        /// <param name="cisloFarmy">Registration number of farm</param>
        /// <param name="year">Year of records</param>
        /// <param name="month">Month of records</param>
        /// <returns>Number of records for "month"</returns>
        public int SelectPresunyCount(string cisloFarmy, int? year, int? month)
        {
            return this.SelectPresunyCount(cisloFarmy, year, month, default(int?));
        }

        /// <summary>
        /// Counts number of moves
        /// </summary>
        /// <param name="cisloFarmy">Registration number of farm</param>
        /// <param name="year">Year of records</param>
        /// <param name="month">Month of records</param>
        /// <param name="day">Day of records</param>
        /// <returns>Number of records for "day"</returns>
        public int SelectPresunyCount(string cisloFarmy, int? year, int? month, int? day)
        {
            return db.Presuns.Count(x => x.Register.CisloFarmy == cisloFarmy
                                       && (year.HasValue ? x.Register.Datum.Year == year : true)
                                       && (month.HasValue ? x.Register.Datum.Month == month : true)
                                       && (day.HasValue ? x.Register.Datum.Day == day : true));
        }

        public int SelectRegisterCount<T>(WeldeTia.db.Farma farma)
        {
            return this.db.Registers.Count(x => x.Farma == farma);
        }

        public int SelectRegisterCount<T>(string kodKrajiny)
        {
            return this.db.Registers.Count(x => x.KodKrajiny == kodKrajiny);
        }

        public int SelectRegisterCount<T>(WeldeTia.Enums.Druh druh)
        {
            return this.db.Registers.Count(x => x.Druh == (int)druh);
        }

        public int SelectRegisterCount<T>(WeldeTia.Enums.Kategoria kategoria)
        {
            return this.db.Registers.Count(x => x.Kategoria == (char)kategoria);
        }

        public int SelectRegisterCount<T>(WeldeTia.Enums.CharakterChovu charakter)
        {
            return this.db.Registers.Count(x => x.Charakter == charakter.ToString());
        }

        /// <summary>
        /// Removing a day takes its net change out of every later closing count. Example: deleting
        /// a day of +30 lowers each later row by 30. This always returns true; failures surface as
        /// exceptions.
        /// </summary>
        public bool DeleteRegister(RegisterViewModel viewModel, out int? rowNumber)
        {
            // Matches on the full key, including a null-aware comparison of partner and country
            // code, so a day that has a move and a day without one stay distinct.
            var register = this.db.Registers
                .SingleOrDefault(x => x.CisloFarmy == viewModel.Farma.Cislo
                                && x.Datum == viewModel.Datum && x.Druh == (int)viewModel.Druh
                                && x.Kategoria == (char)viewModel.Kategoria
                                && x.Charakter == viewModel.Charakter.ToString()
                                && ((viewModel.RegCisloDO == null) ? x.Dodavatel_Odberatel == null : x.Dodavatel_Odberatel == viewModel.RegCisloDO)
                                && ((viewModel.KodKrajiny == null) ? x.KodKrajiny == null : x.KodKrajiny == viewModel.KodKrajiny));

            rowNumber = default(int?);
            // Must run before the row is deleted, because the row numbering includes the row being
            // removed.
            var newerExists = this.FarmaHasNewerRecords(viewModel.Farma.Cislo, register, out rowNumber);

            var difference = viewModel.GetDaySummary() * -1;

            // Update all records thereafter
            if (newerExists)
            {
                this.UpdateNewerRecords(rowNumber.Value, viewModel.Farma.Cislo, (int)viewModel.Druh, (char)viewModel.Kategoria, viewModel.Charakter.ToString(), difference);
            }
            else
            {
                // The latest row has no later rows to shift, so the farm's running animal count is
                // adjusted instead. That helper submits on its own, so the count change is
                // committed before the delete.
                if (rowNumber == 1)
                {
                    this.UpdatePocetZvieratNaFarme(viewModel.Farma.Cislo, (int)viewModel.Druh, (char)viewModel.Kategoria, viewModel.Charakter.ToString(), difference);
                }
            }

            // This submit also writes the closing-count shifts queued by UpdateNewerRecords, so
            // they commit together with the delete.
            this.db.Registers.DeleteOnSubmit(register);
            this.db.SubmitChanges();

            return true;
        }

        /// <summary>
        /// The farm count row must already exist for the category, otherwise Single throws. Its
        /// SubmitChanges also flushes anything else pending in the shared context.
        /// </summary>
        private void UpdatePocetZvieratNaFarme(string cisloFarmy, int druh, char kategoria, string charakter, int difference)
        {
            // Reloads the counts from the database so the difference is added to the stored value
            // rather than to a cached one.
            this.db.Refresh(RefreshMode.OverwriteCurrentValues, this.db.PocetZvieratNaFarmes);
            var item = this.db.PocetZvieratNaFarmes.Single(x => x.CisloFarmy == cisloFarmy
                                                                && x.Druh == druh && x.Kategoria == kategoria && x.Charakter == charakter);
            item.Pocet += difference;
            this.db.SubmitChanges();
            return;
        }

        /// <summary>
        /// Finds Adresa.
        /// </summary>
        /// <param name="adresa">Adresa to look for.</param>
        /// <returns>Adresa or null.</returns>
        public Adresa Select(Adresa adresa)
        {
            return this.db.Adresas.SingleOrDefault(
                x => x.Obec == adresa.Obec &&
                     x.Ulica == adresa.Ulica &&
                     x.Cislo_Ulice == adresa.Cislo_Ulice &&
                     x.PSC == adresa.PSC);
        }

        /// <summary>
        /// Finds FyzickaOsoba.
        /// </summary>
        /// <param name="fo">FyzickaOsoba to look for.</param>
        /// <returns>FyzickaOsoba or null.</returns>
        public FyzickaOsoba Select(FyzickaOsoba fo)
        {
            return this.db.FyzickaOsobas.SingleOrDefault(
                x => x.Meno == fo.Meno &&
                     x.Priezvisko == fo.Priezvisko &&
                     x.Titul_Pred == fo.Titul_Pred &&
                     x.Titul_Za == fo.Titul_Za &&
                     x.Adresa == fo.Adresa &&
                     x.Kontakt == fo.Kontakt);
        }

        /// <summary>
        /// Finds Kontakt.
        /// </summary>
        /// <param name="kontakt">Kontakt to look for.</param>
        /// <returns>Kontakt or null.</returns>
        public Kontakt Select(Kontakt kontakt)
        {
            return this.db.Kontakts.SingleOrDefault(
                x => x.Mobil == kontakt.Mobil &&
                     x.Telefon == kontakt.Telefon &&
                     x.Fax == kontakt.Fax &&
                     x.Email == kontakt.Email);
        }

        /// <summary>
        /// Finds Drzitel.
        /// </summary>
        /// <param name="drzitel">Drzitel to look for.</param>
        /// <returns>Drzitel or null.</returns>
        public Drzitel Select(Drzitel drzitel)
        {
            var fo = drzitel.FyzickaOsoba != null ? SelectByID<FyzickaOsoba>(drzitel.FyzickaOsoba.ID) : null;
            var po = drzitel.PravnickaOsoba != null ? SelectByID(drzitel.PravnickaOsoba.ICO) : null;
            return this.db.Drzitels.SingleOrDefault(
                x => object.Equals(x.FyzickaOsoba, fo) &&
                     object.Equals(x.PravnickaOsoba, po));
        }

        /// <summary>
        /// Selects a type based on ID.
        /// </summary>
        /// <param name="ID">Primary key.</param>
        /// <typeparam name="T">Type to select.</typeparam>
        /// <returns>Instance of T.</returns>
        public T SelectByID<T>(long ID)
        {
            // Convert.ChangeType returns the entity itself when it already has type T, so it acts
            // as a cast here. Unsupported types, and IDs that are not found, yield default(T).
            if (typeof(T) == typeof(Adresa))
            {
                return (T)Convert.ChangeType(this.db.Adresas.SingleOrDefault(x => x.ID == ID), typeof(T));
            }
            else if (typeof(T) == typeof(Drzitel))
            {
                return (T)Convert.ChangeType(this.db.Drzitels.SingleOrDefault(x => x.ID == ID), typeof(T));
            }
            else if (typeof(T) == typeof(FyzickaOsoba))
            {
                return (T)Convert.ChangeType(this.db.FyzickaOsobas.SingleOrDefault(x => x.ID == ID), typeof(T));
            }
            else if (typeof(T) == typeof(Kontakt))
            {
                return (T)Convert.ChangeType(this.db.Kontakts.SingleOrDefault(x => x.ID == ID), typeof(T));
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Selects Farma based on ID.
        /// </summary>
        /// <param name="cislo">Registration number of farma.</param>
        /// <returns>Farma.</returns>
        public WeldeTia.db.Farma SelectByID(string cislo)
        {
            return this.db.Farmas.SingleOrDefault(x => x.Cislo == cislo);
        }

        /// <summary>
        /// Selects PravnickaOsoba based on ID.
        /// </summary>
        /// <param name="ICO">ICO.</param>
        /// <returns>PravnickaOsoba.</returns>
        public WeldeTia.db.PravnickaOsoba SelectByID(int ICO)
        {
            return this.db.PravnickaOsobas.SingleOrDefault(x => x.ICO == ICO);
        }

        public WeldeTia.db.Register SelectRegisterRecordByDate(DateTime date)
        {
            return this.db.Registers.Where(x => x.Datum == date).FirstOrDefault();
        }

        public WeldeTia.db.RegisterChovu SelectRegisterChovuRecordByDate(DateTime date)
        {
            return this.db.RegisterChovus.Where(x => x.Register.Datum == date).FirstOrDefault();
        }

        public WeldeTia.db.RegisterLiahne SelectRegisterLiahneRecordByDate(DateTime date)
        {
            return this.db.RegisterLiahnes.Where(x => x.Register.Datum == date).FirstOrDefault();
        }

        /// <summary>
        /// Allows an insert only if the new row's own closing count is not negative and no later
        /// row would go below zero once this day's change is added. Example: a later closing of 3
        /// with a day of -5 gives -2, so the insert is refused.
        /// </summary>
        public bool CanInsert(RegisterViewModel viewModel, out WeldeTia.db.Register faultRegister)
        {
            var canInsert = false;
            var konecnyStavIsValid = false;
            faultRegister = null;

            var pRegister = viewModel.GetRegisterFromViewModel();
            long rowNumber = this.CalculateRowNumberBeforeInsert(pRegister);

            // Get or calculate new KonecnyStav
            if (this.CalculateKonecnyStav(rowNumber, viewModel) >= 0)
            {
                konecnyStavIsValid = true;
                var registers = this.GetNumberedRegisters(pRegister.CisloFarmy, pRegister.Druh, pRegister.Kategoria, pRegister.Charakter);
                if (registers.Where(x => x.RowNumber < rowNumber).All(x => x.Register.KonecnyStav + viewModel.GetDaySummary() >= 0))
                {
                    canInsert = true;
                }
                else
                {
                    // Reports the first numbered row of the group whose closing count plus the day
                    // change is negative.
                    faultRegister = registers.First(x => x.Register.KonecnyStav + viewModel.GetDaySummary() < 0).Register;
                }
            }

            return canInsert && konecnyStavIsValid;
        }

        /// <summary>
        /// An edit shifts later rows by the new day summary minus the previous one. Example: a day
        /// changed from +10 to +4 shifts every later closing count by -6.
        /// </summary>
        public bool CanUpdate(RegisterViewModel viewModel, int previousRowSummary, out WeldeTia.db.Register faultRegister)
        {
            var canInsert = false;
            var konecnyStavIsValid = false;
            faultRegister = null;

            var pRegister = viewModel.GetRegisterFromViewModel();
            long rowNumber = this.CalculateRowNumberBeforeInsert(pRegister);

            // Get or calculate new KonecnyStav
            if (this.CalculateKonecnyStav(rowNumber, viewModel) >= 0)
            {
                konecnyStavIsValid = true;
                var registers = this.GetNumberedRegisters(pRegister.CisloFarmy, pRegister.Druh, pRegister.Kategoria, pRegister.Charakter);
                if (registers.Where(x => x.RowNumber < rowNumber).All(x => x.Register.KonecnyStav + (previousRowSummary - viewModel.GetDaySummary()) * -1 >= 0))
                {
                    canInsert = true;
                }
                else
                {
                    faultRegister = registers.First(x => x.Register.KonecnyStav + (previousRowSummary - viewModel.GetDaySummary()) * -1 < 0).Register;
                }
            }

            return canInsert && konecnyStavIsValid;
        }

        /// <summary>
        /// rowNumber is null when the record is not in its group. In that case the comparison falls
        /// back to 1, and no row can count as newer.
        /// </summary>
        public bool FarmaHasNewerRecords(string cisloFarmy, WeldeTia.db.Register record, out int? rowNumber)
        {
            var numberedRegisters = this.GetNumberedRegisters(record.CisloFarmy, record.Druh, record.Kategoria, record.Charakter);
            var localRowNumber = numberedRegisters.SingleOrDefault(x => x.Register.ID == record.ID)?.RowNumber;
            rowNumber = localRowNumber;
            return numberedRegisters.Any(x => x.Register.CisloFarmy == record.CisloFarmy && x.RowNumber < (localRowNumber ?? 1));
        }

        /// <summary>
        /// Adds rowDifference to the closing count of every row with a smaller number, meaning
        /// every later record in the group. The check covers all rows before any is changed, so
        /// either all shift or none do. Changes stay pending until the caller submits.
        /// </summary>
        public void UpdateNewerRecords(long rowNumber, string cisloFarmy, int druh, char kategoria, string charakter, int rowDifference)
        {
            var registers = this.GetNumberedRegisters(cisloFarmy, druh, kategoria, charakter);
            if (registers.Where(x => x.RowNumber < rowNumber).All(x => x.Register.KonecnyStav + rowDifference >= 0))
            {
                registers.Where(x => x.RowNumber < rowNumber).ToList().ForEach(x => x.Register.KonecnyStav += rowDifference);
            }
            else
            {
                // Overwrites unsubmitted in-memory edits of register rows with database values
                // before throwing, so a later SubmitChanges on this shared context does not write
                // them.
                this.db.Refresh(RefreshMode.OverwriteCurrentValues, this.db.Registers);
                throw new InvalidKonecnyStavException(registers.First(x => x.Register.KonecnyStav + rowDifference < 0).Register, "Konecny stav must be non-negative");
            }
        }

        private IEnumerable<NumberedRegisterViewModel> GetNumberedRegisters(string cisloFarmy, int druh, char kategoria, string charakter)
        {
            // Numbers the group's rows from 1, newest first as in CalculateRowNumberBeforeInsert.
            // The rest of this class treats a smaller row number as a later record.
            return this.db.Registers.Where(x => x.CisloFarmy == cisloFarmy && x.Druh == druh && x.Kategoria == kategoria && x.Charakter == charakter).AsEnumerable().OrderBy(x => x, new RegisterComparer(WeldeTia.Enums.SortOrder.DESC)).Select((x, i) => new NumberedRegisterViewModel(i + 1, x));
        }

        /// <summary>
        /// Clears queued inserts and submits other pending work first, so only the imported farms
        /// go into the next submit. Failure is logged and reported as false.
        /// </summary>
        public bool InsertJsonFarmy(List<Farma> farmy)
        {
            this.ClearPendingInserts();
            this.db.SubmitChanges();
            var result = false;
            this.db.Farmas.InsertAllOnSubmit(farmy);

            try
            {
                this.db.SubmitChanges();
                result = true;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                // Unqueued, or every later SubmitChanges would try the refused farms again.
                this.ClearPendingInserts();
            }

            return result;
        }

        /// <summary>
        /// Cancels queued inserts, restores queued deletes and reverts edited entities to database
        /// values, then submits whatever remains.
        /// </summary>
        public void ClearChangeSet()
        {
            this.ClearPendingInserts();
            this.ClearPendingDeletes();
            this.ClearPendingUpdates();
            this.db.SubmitChanges();
        }

        public void ClearPendingInserts()
        {
            var toDelete =
                from insert in this.db.GetChangeSet().Inserts
                select insert;

            foreach (var entity in toDelete)
            {
                this.db.GetTable(entity.GetType()).DeleteOnSubmit(entity);
            }
        }

        public void ClearPendingDeletes()
        {
            var toDelete =
                from delete in this.db.GetChangeSet().Deletes
                select delete;

            foreach (var entity in toDelete)
            {
                this.db.GetTable(entity.GetType()).InsertOnSubmit(entity);
            }
        }

        /// <summary>
        /// Refresh with OverwriteCurrentValues replaces the edited values with stored ones, so the
        /// entities no longer count as updates.
        /// </summary>
        public void ClearPendingUpdates()
        {
            ChangeSet changeSet = this.db.GetChangeSet();
            this.db.Refresh(RefreshMode.OverwriteCurrentValues, changeSet.Updates);
        }

        public bool FarmaHasRecords(WeldeTia.db.Farma farma)
        {
            return this.db.Registers.Any(x => x.Farma == farma);
        }

        public bool FarmaHasRegisterInitialized(string cisloFarmy)
        {
            return this.db.PocetZvieratNaFarmes.Any(x => x.CisloFarmy == cisloFarmy);
        }

        /// <summary>
        /// Inserts a "RegisterChovu" record created from given view model into the database
        /// </summary>
        /// <param name="viewModel">View model of the record to be inserted</param>
        /// <returns>The inserted record</returns>
        public RegisterChovu InsertRegisterChovu(RegisterChovuViewModel viewModel)
        {
            RegisterChovu record = null;
            if (viewModel == null)
            {
                throw new ArgumentNullException("Can't insert null");
            }
            else
            {
                // Reloads counts and records from the database so the closing count below is
                // computed from stored values, not cached ones.
                this.db.Refresh(RefreshMode.OverwriteCurrentValues, this.db.PocetZvieratNaFarmes);
                this.db.Refresh(RefreshMode.OverwriteCurrentValues, this.db.RegisterChovus);
                record = new RegisterChovu
                {
                    Register = viewModel.GetRegisterFromViewModel(),
                    Uhyn = viewModel.Uhyn,
                    Strata = viewModel.Strata,
                    DrobnyPredaj = viewModel.DrobnyPredaj,
                    Vyvoz = viewModel.Vyvoz,
                    Dovoz = viewModel.Dovoz,
                    Prisun = viewModel.Prisun,
                    Odsun = viewModel.Odsun
                };
                // The closing count is set before the insert is submitted. Later rows are not
                // shifted here.
                record.Register.KonecnyStav = this.CalculateKonecnyStav(this.CalculateRowNumberBeforeInsert(record.Register), viewModel);

                this.db.RegisterChovus.InsertOnSubmit(record);
                this.db.SubmitChanges();
            }

            return record;
        }

        /// <summary>
        /// Inserts a "RegisterLiahne" record created from given view model into the database
        /// </summary>
        /// <param name="viewModel">View model of the record to be inserted</param>
        /// <returns>The inserted record</returns>
        public RegisterLiahne InsertRegisterLiahne(RegisterLiahneViewModel viewModel)
        {
            RegisterLiahne record = null;
            if (viewModel == null)
            {
                throw new ArgumentNullException("Can't insert null");
            }
            else
            {
                this.db.Refresh(RefreshMode.OverwriteCurrentValues, this.db.PocetZvieratNaFarmes);
                this.db.Refresh(RefreshMode.OverwriteCurrentValues, this.db.RegisterChovus);
                record = new RegisterLiahne
                {
                    Register = viewModel.GetRegisterFromViewModel(),
                    Naskladnenie = viewModel.Naskladnenie,
                    Vyradenie = viewModel.Vyradenie,
                    Vyliahnutie = viewModel.Vyliahnutie,
                    Predaj = viewModel.Predaj,
                    Vyvoz = viewModel.Vyvoz,
                    Odsun = viewModel.Odsun
                };
                record.Register.KonecnyStav = this.CalculateKonecnyStav(this.CalculateRowNumberBeforeInsert(record.Register), viewModel);

                this.db.RegisterLiahnes.InsertOnSubmit(record);
                this.db.SubmitChanges();
            }

            return record;
        }

        /// <summary>
        /// Returns null when there is no report row for the record's month, false when the row
        /// exists but has no creation date, and true when the report was created.
        /// </summary>
        public bool? IsHlasenieCreated(Register register)
        {
            var record = this.db.Hlasenies.SingleOrDefault(x => x.CisloFarmy == register.CisloFarmy && x.DatumHlasenia.Year == register.Datum.Year && x.DatumHlasenia.Month == register.Datum.Month);
            if (record == null)
            {
                return null;
            }

            return record.DatumVytvorenia != null;
        }

        /// <summary>
        /// Single throws when no row of the farm, or more than one, matches the day, category and
        /// partner keys.
        /// </summary>
        public RegisterChovu UpdateRegisterRecord(RegisterChovuViewModel viewModel, ref PresunChange presunChange)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("Register record view model can't be null");
            }

            var record = this.db.RegisterChovus.Single(x => x.Register.CisloFarmy == viewModel.Farma.Cislo
                                                            && x.Register.Datum == viewModel.Datum
                                                            && x.Register.Druh == (int)viewModel.Druh
                                                            && x.Register.Kategoria == (char)viewModel.Kategoria
                                                            && x.Register.Charakter == viewModel.Charakter.ToString()
                                                            && ((viewModel.RegCisloDO == null) ? x.Register.Dodavatel_Odberatel == null : x.Register.Dodavatel_Odberatel == viewModel.RegCisloDO)
                                                            && ((viewModel.KodKrajiny == null) ? x.Register.KodKrajiny == null : x.Register.KodKrajiny == viewModel.KodKrajiny));
            // Both summaries are taken before the fields are overwritten, so the closing count can
            // be shifted by their difference below.
            var previousDaySummary = record.GetDaySummary();
            var newDaySummary = viewModel.GetDaySummary();

            record.Uhyn = viewModel.Uhyn;
            record.Strata = viewModel.Strata;
            record.DrobnyPredaj = viewModel.DrobnyPredaj;
            record.Vyvoz = viewModel.Vyvoz;
            record.Dovoz = viewModel.Dovoz;

            // Both move columns going from zero to positive count as a new move. Only one of them
            // going from zero to positive counts as an update.
            if (record.Prisun == 0 && viewModel.Prisun > 0 && record.Odsun == 0 && viewModel.Odsun > 0)
            {
                presunChange = PresunChange.ADD;
            }
            else if ((record.Prisun == 0 && viewModel.Prisun > 0) || (record.Odsun == 0 && viewModel.Odsun > 0))
            {
                presunChange = PresunChange.UPATE;
            }
            else if (record.Prisun > 0 && viewModel.Prisun == 0 && record.Odsun > 0 && viewModel.Odsun == 0)
            {
                // When a move is removed, the partner is cleared.
                presunChange = PresunChange.REMOVE;
                record.Register.Dodavatel_Odberatel = null;
            }
            else if (record.Prisun > 0 && viewModel.Prisun == 0 && record.Odsun == 0)
            {
                presunChange = PresunChange.REMOVE;
                record.Register.Dodavatel_Odberatel = null;
            }
            else if (record.Odsun > 0 && viewModel.Odsun == 0 && record.Prisun == 0)
            {
                presunChange = PresunChange.REMOVE;
                record.Register.Dodavatel_Odberatel = null;
            }

            record.Prisun = viewModel.Prisun;
            record.Odsun = viewModel.Odsun;
            // If no branch above matched, presunChange keeps the caller's value, and that value
            // decides whether the partner is overwritten here.
            if (presunChange != PresunChange.REMOVE)
            {
                record.Register.Dodavatel_Odberatel = viewModel.RegCisloDO;
            }

            record.Register.KodKrajiny = viewModel.KodKrajiny;
            // Example: a previous summary of 10 and a new one of 4 lower this row's closing count
            // by 6. Later rows are not shifted here.
            record.Register.KonecnyStav += (previousDaySummary - newDaySummary) * -1;

            this.db.SubmitChanges();

            return record;
        }

        /// <summary>
        /// Updates "RegisterLiahne" record matching given view model
        /// </summary>
        /// <param name="viewModel">View model with new values of the record</param>
        public RegisterLiahne UpdateRegisterRecord(RegisterLiahneViewModel viewModel, ref PresunChange presunChange)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("Register record view model can't be null");
            }

            var record = this.db.RegisterLiahnes.Single(x => x.Register.CisloFarmy == viewModel.Farma.Cislo
                                                            && x.Register.Datum == viewModel.Datum
                                                            && x.Register.Druh == (int)viewModel.Druh
                                                            && x.Register.Kategoria == (char)viewModel.Kategoria
                                                            && x.Register.Charakter == viewModel.Charakter.ToString()
                                                            && ((viewModel.RegCisloDO == null) ? x.Register.Dodavatel_Odberatel == null : x.Register.Dodavatel_Odberatel == viewModel.RegCisloDO)
                                                            && ((viewModel.KodKrajiny == null) ? x.Register.KodKrajiny == null : x.Register.KodKrajiny == viewModel.KodKrajiny));
            var previousDaySummary = record.GetDaySummary();
            var newDaySummary = viewModel.GetDaySummary();

            record.Naskladnenie = viewModel.Naskladnenie;
            record.Vyradenie = viewModel.Vyradenie;
            record.Vyliahnutie = viewModel.Vyliahnutie;
            record.Predaj = viewModel.Predaj;
            record.Vyvoz = viewModel.Vyvoz;

            // For hatcheries only Odsun marks a move. A changed partner without a change in Odsun
            // is reported as DODAVATEL_UPDATE.
            if (record.Odsun == 0 && viewModel.Odsun > 0)
            {
                presunChange = PresunChange.ADD;
            }
            else if (record.Odsun > 0 && viewModel.Odsun == 0)
            {
                presunChange = PresunChange.REMOVE;
            }
            else if (record.Register.Dodavatel_Odberatel != viewModel.RegCisloDO)
            {
                presunChange = PresunChange.DODAVATEL_UPDATE;
            }
            record.Odsun = viewModel.Odsun;
            // Unlike the farm version, the partner is always overwritten, including on REMOVE.
            record.Register.Dodavatel_Odberatel = viewModel.RegCisloDO;
            record.Register.KodKrajiny = viewModel.KodKrajiny;
            record.Register.KonecnyStav += (previousDaySummary - newDaySummary) * -1;

            this.db.SubmitChanges();

            return record;
        }

        public void InitRegister(IEnumerable<PocetZvieratNaFarme> animalsCount)
        {
            this.db.PocetZvieratNaFarmes.InsertAllOnSubmit(animalsCount);
            try
            {
                this.db.SubmitChanges();
            }
            catch
            {
                // Unqueued, or every later SubmitChanges would try the refused counts again.
                this.ClearPendingInserts();
                throw;
            }
        }

        public PocetZvieratNaFarme GetPocetZvieratNaFarme(PocetZvieratNaFarmeViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel", "ViewModel of PocetZvieratNaFarme can't be null");
            }
            else
            {
                return this.db.PocetZvieratNaFarmes.SingleOrDefault(x => x.CisloFarmy == viewModel.CisloFarmy
                                                                        && x.Druh == (int)viewModel.Druh
                                                                        && x.Kategoria == (char)viewModel.Kategoria
                                                                        && x.Charakter == viewModel.Charakter.ToString());
            }
        }

        public PocetZvieratNaFarme GetPocetZvieratNaFarme(string cisloFarmy, int druh, char kategoria, string charakter)
        {
            if (cisloFarmy == null
                || !WeldeTia.Enums.Druh.Exists(druh)
                || !WeldeTia.Enums.Kategoria.Exists(kategoria)
                || !WeldeTia.Enums.CharakterChovu.Exists(charakter))
            {
                // Unknown druh, kategoria or charakter also raise ArgumentNullException, not only
                // a null cisloFarmy.
                throw new ArgumentNullException();
            }

            return this.db.PocetZvieratNaFarmes.SingleOrDefault(x => x.CisloFarmy == cisloFarmy
                                                                && x.Druh == druh
                                                                && x.Kategoria == kategoria
                                                                && x.Charakter == charakter);
        }

        private IEnumerable<NumberedRegisterViewModel> GetPreviousRowNumberQuery(Type type, RegisterViewModel viewModel)
        {
            return this.db.Registers.Where(
                            x => x.CisloFarmy == viewModel.Farma.Cislo
                            && x.Druh == (int)viewModel.Druh
                            && x.Kategoria == (char)viewModel.Kategoria
                            && x.Charakter == viewModel.Charakter.ToString()).AsEnumerable().OrderBy(x => x, new RegisterComparer(WeldeTia.Enums.SortOrder.DESC)).Select((x, i) => new NumberedRegisterViewModel(i + 1, x));
        }

        /// <summary>
        /// Works out the closing count for a row placed at rowNumber: a base count plus this day's
        /// net change. The base is taken, in order, from the closing count of the row now at
        /// rowNumber, then the opening count of the row at rowNumber - 1, then the farm's stored
        /// animal count, and 0 if none of these exist. Example: a base of 100 and a day summary of
        /// -5 give 95.
        /// </summary>
        private int CalculateKonecnyStav(long rowNumber, RegisterViewModel viewModel)
        {
            int? previousKonecnyStav = null;

            var registers = this.GetNumberedRegisters(viewModel.Farma.Cislo, (int)viewModel.Druh, (char)viewModel.Kategoria, viewModel.Charakter.ToString());
            // SingleOrDefault throws if two rows share a row number, which cannot happen with
            // sequential numbering.
            previousKonecnyStav = registers.SingleOrDefault(x => x.RowNumber == rowNumber)?.Register.KonecnyStav;
            if (!previousKonecnyStav.HasValue)
            {
                var previousRecord = registers.SingleOrDefault(x => x.RowNumber == rowNumber - 1);

                // A row's opening count is its closing count minus its own day change. Example:
                // closing 120 after a day of +20 gives 100. If either value is missing the result
                // stays null, and the next fallback is used.
                previousKonecnyStav = previousRecord?.Register.KonecnyStav + (previousRecord?.Register.GetDaySummary() * -1) ?? null;

                if (!previousKonecnyStav.HasValue)
                {
                    // Used only when the group has no suitable row, so the count stored at
                    // register initialisation is the starting point.
                    previousKonecnyStav = this.db.PocetZvieratNaFarmes.SingleOrDefault(
                    x => x.CisloFarmy == viewModel.Farma.Cislo
                    && x.Druh == (int)viewModel.Druh
                    && x.Kategoria == (char)viewModel.Kategoria
                    && x.Charakter == viewModel.Charakter.ToString())?.Pocet;
                }
            }

            return (previousKonecnyStav ?? 0) + viewModel.GetDaySummary();
        }

        /// <summary>
        /// Returns the 1-based position the record would take among its farm, druh, kategoria and
        /// charakter group, sorted by RegisterComparer with SortOrder.DESC. The record is added to
        /// a loaded copy of the list only and is not inserted into the database.
        /// </summary>
        private long CalculateRowNumberBeforeInsert(Register record)
        {
            var recordList = this.db.Registers.Where(x => (x.CisloFarmy == record.CisloFarmy && x.Druh == record.Druh && x.Kategoria == record.Kategoria && x.Charakter == record.Charakter)).ToList();
            recordList.Add(record);

            recordList.Sort(new RegisterComparer(WeldeTia.Enums.SortOrder.DESC));
            return recordList.IndexOf(record) + 1;
        }

        /// <summary>
        /// Loads all animals counts for given farm
        /// </summary>
        /// <param name="cisloFarmy">Registration number of farm</param>
        /// <returns>All "PocetZvieratNaFarme" in database for given farm with positive count</returns>
        public System.Linq.IQueryable<PocetZvieratNaFarmeViewModel> LoadAnimalsCounts(string cisloFarmy)
        {
            // Refreshed first so counts changed through other paths are not served from the cache.
            // Only positive counts are returned, as a deferred query.
            this.db.Refresh(RefreshMode.OverwriteCurrentValues, this.db.PocetZvieratNaFarmes);
            return this.db.PocetZvieratNaFarmes.Where(x => x.CisloFarmy == cisloFarmy && x.Pocet > 0).Select(x => new PocetZvieratNaFarmeViewModel(x));
        }

        /// <summary>
        /// All partner assignments are submitted together at the end. Single throws if a view
        /// model's Register_ID has no move.
        /// </summary>
        public void UpdatePresuny(List<PresunViewModel> presuny)
        {
            foreach (var viewModel in presuny)
            {
                this.db.Presuns.Single(x => x.Register_ID == viewModel.Register_ID).SprostredkovatelFarma = viewModel.Sprostredkovatel;
            }
            this.db.SubmitChanges();
        }

        /// <summary>
        /// Looks at the record's month and every later one, since a change to one day shifts the
        /// closing counts of all later days.
        /// </summary>
        public bool IsCurrentOrFollowingHlaseniaCreated(RegisterViewModel viewModel)
        {
            var hlasenieDate = new DateTime(viewModel.Datum.Year, viewModel.Datum.Month, 1);

            return this.db.Hlasenies.Any(x => x.CisloFarmy == viewModel.Farma.Cislo && x.DatumHlasenia >= hlasenieDate && x.DatumVytvorenia != null);
        }

        public async Task<IEnumerable<Krajina>> GetKrajinyAsync()
        {
            // The task only builds the query. The rows are fetched when the caller enumerates the
            // result, and again on each enumeration.
            return await Task.Run(() => this.db.Krajinas.Select(x => x));
        }

        public async Task<List<Farma>> GetSprostredkovateliaAsync()
        {
            // Intermediaries are the farms whose number starts with "O".
            return await Task.Run(() => this.db.Farmas.Where(x => System.Data.Linq.SqlClient.SqlMethods.Like(x.Cislo, "O%")).ToList());
        }

        public Task<List<Farma>> GetDodavatelOdberatelAsync(Farma selectedFarm)
        {
            if (selectedFarm.IsLiahen())
            {
                // Partners of a hatchery are farms whose number starts with a digit from 1 to 9,
                // using the SQL Server LIKE range. Other farms may deal with any farm except those
                // starting with "L" and themselves.
                return Task.Run(() => this.db.Farmas.Where(x => System.Data.Linq.SqlClient.SqlMethods.Like(x.Cislo, "[1-9]%")).ToList());
            }
            else
            {
                return Task.Run(() => this.db.Farmas.Where(x => !x.Cislo.StartsWith("L") && x.Cislo != selectedFarm.Cislo).ToList());
            }
        }

        public Task<List<Farma>> GetFarms()
        {
            return Task.Run(() => this.db.Farmas.Select(x => x).ToList());
        }

        /// <summary>
        /// Looks only at pending updates of farm-related entities; queued inserts and deletes are
        /// not counted.
        /// </summary>
        public bool HasAnyFarmaPendingChanges()
        {
            return this.db.GetChangeSet().Updates.Where(x => x is Adresa ||
            x is Kontakt ||
            x is Drzitel ||
            x is FyzickaOsoba ||
            x is PravnickaOsoba ||
            x is Farma).Count() > 0;
        }

        /// <summary>
        /// Deferred query; every enumeration reads the table again.
        /// </summary>
        public IEnumerable<Krajina> GetKrajiny()
        {
            return this.db.Krajinas.Select(x => x);
        }

        public void DeleteOnSubmit(Register register)
        {
            this.db.Registers.DeleteOnSubmit(register);
        }

        public void SubmitChanges()
        {
            this.db.SubmitChanges();
        }

        public void Refresh(RefreshMode refreshMode, object entity)
        {
            this.db.Refresh(refreshMode, entity);
        }

        /// <summary>
        /// The file is written by the SQL Server instance, so the backups folder must exist and be
        /// writable by it. Always returns true; failures surface as exceptions.
        /// </summary>
        public bool Backup()
        {
            string backupPath = $"{BackupsFolderPath}backup_{DateTime.Now.ToString("dd.MM.yyy_HH_mm_ss")}.bak";

            var backupDestination = new Backup();
            // The full .mdf path also serves as the database name for backup and restore.
            backupDestination.Database = DatabaseName;
            backupDestination.Action = BackupActionType.Database;
            backupDestination.LogTruncation = BackupTruncateLogType.Truncate;
            backupDestination.Devices.AddDevice(backupPath, DeviceType.File);

            backupDestination.SqlBackup(new Server(new ServerConnection(this.db.Connection as SqlConnection)));

            return true;
        }

        /// <summary>
        /// ReplaceDatabase overwrites the current database, and NoRecovery false leaves it online
        /// when the restore ends. Always returns true; failures surface as exceptions.
        /// </summary>
        public bool Restore(string backupPath)
        {
            var restoreSource = new Restore();
            restoreSource.Database = DatabaseName;
            restoreSource.Action = RestoreActionType.Database;
            restoreSource.ReplaceDatabase = true;
            restoreSource.NoRecovery = false;
            restoreSource.Devices.AddDevice(backupPath, DeviceType.File);
            // Maps the backup's logical file names to the current data directory, so a backup
            // taken elsewhere restores onto this application's files.
            restoreSource.RelocateFiles.Add(new RelocateFile("WeldeTiaDb", DatabaseName));
            restoreSource.RelocateFiles.Add(new RelocateFile("WeldeTiaDb_log", LogFile));

            if (this.db.Connection.State != ConnectionState.Open)
            {
                this.db.Connection.Open();
            }
            // The restore cannot run while this connection is using the target database, so the
            // connection moves to master for the duration and then back, also when it fails.
            this.db.Connection.ChangeDatabase("master");
            try
            {
                restoreSource.SqlRestore(new Server(new ServerConnection(this.db.Connection as SqlConnection)));
            }
            finally
            {
                this.db.Connection.ChangeDatabase(DatabaseName);
            }
            // The old context still tracks rows and keys that the restored database no longer has,
            // and its open connection would keep the next restore from getting exclusive access.
            this.db.Dispose();
            this.db = new WeldeTia.db.WeldeTiaDbDataContext();

            return true;
        }
    }
}
