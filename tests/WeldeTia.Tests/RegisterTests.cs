using System;
using System.IO;
using System.Linq;
using WeldeTia.db;
using WeldeTia.Enums;
using WeldeTia.Interfaces;
using WeldeTia.ViewModels;
using Xunit;

namespace WeldeTia.Tests
{
    /// <summary>
    /// The register job through DatabaseUtils and the extension methods, in the order
    /// RegisterPanel calls them (the panel itself needs WPF).
    /// </summary>
    [Collection("Databaza")]
    public class RegisterTests
    {
        static readonly DateTime Marec = new DateTime(2026, 3, 1);

        internal static Farma NovaFarma(string cislo, int pocet)
        {
            var farma = new Farma { Cislo = cislo, Nazov = "Farma " + cislo, Licencia = true };
            farma.AddFarmaToDatabase();
            farma.InitRegister(new[] { new PocetZvieratNaFarmeViewModel { CisloFarmy = cislo, Druh = Druh.KURY, Kategoria = Kategoria.MASOVA_LINIA, Charakter = CharakterChovu.ODCHOV, Pocet = (uint)pocet } });
            return farma;
        }

        internal static RegisterChovuViewModel Den(Farma farma, int den) =>
            new RegisterChovuViewModel(null, farma) { Datum = Marec.AddDays(den - 1), Druh = Druh.KURY, Kategoria = Kategoria.MASOVA_LINIA, Charakter = CharakterChovu.ODCHOV };

        static RegisterLiahneViewModel DenLiahne(Farma farma, int den) =>
            new RegisterLiahneViewModel(null, farma) { Datum = Marec.AddDays(den - 1), Druh = Druh.KURY, Kategoria = Kategoria.MASOVA_LINIA, Charakter = CharakterChovu.ODCHOV };

        /// <summary>
        /// Potvrdit_Clicked for a new day: CanInsert, InsertRegister's insert, then the newer rows
        /// shifted by the day's summary and the context submitted.
        /// </summary>
        internal static IRegister Pridaj(Farma farma, RegisterViewModel vm)
        {
            Assert.True(farma.CanInsert(vm, out Register fault));
            IRegister zaznam = farma.IsLiahen()
                ? (IRegister)DatabaseUtils.Instance.InsertRegisterLiahne(vm as RegisterLiahneViewModel)
                : DatabaseUtils.Instance.InsertRegisterChovu(vm as RegisterChovuViewModel);
            if (farma.HasNewerRecords(zaznam.Register, out int? index) && index.HasValue)
                farma.UpdateNewerRecords(index.Value, zaznam.Register, vm.GetDaySummary());
            DatabaseUtils.Instance.SubmitChanges();
            return zaznam;
        }

        /// <summary>
        /// Potvrdit_Clicked for a stored day: CanUpdate against the stored summary, the update, and
        /// the newer rows shifted by the difference.
        /// </summary>
        static void Uprav(Farma farma, RegisterViewModel povodny, RegisterViewModel vm)
        {
            Assert.True(farma.ContainsRecord(vm));
            Assert.True(farma.CanUpdate(vm, povodny.GetDaySummary(), out Register fault));
            var presunChange = PresunChange.NONE;
            IRegister zaznam = farma.IsLiahen()
                ? (IRegister)DatabaseUtils.Instance.UpdateRegisterRecord(vm as RegisterLiahneViewModel, ref presunChange)
                : DatabaseUtils.Instance.UpdateRegisterRecord(vm as RegisterChovuViewModel, ref presunChange);
            int rozdiel = (povodny.GetDaySummary() - vm.GetDaySummary()) * -1;
            if (farma.HasNewerRecords(zaznam.Register, out int? index) && index.HasValue)
                farma.UpdateNewerRecords(index.Value, zaznam.Register, rozdiel);
            DatabaseUtils.Instance.SubmitChanges();
        }

        internal static int[] Stavy(Farma farma) =>
            farma.GetRegisterRecordsVM(2026, 3).OrderBy(x => x.Datum).Select(x => x.KonecnyStav).ToArray();

        [Fact]
        public void FarmDaysKeepClosingCountsOfLaterDays()
        {
            var farma = NovaFarma("100001", 100);
            Assert.True(farma.IsRegisterInitialized());
            // A count the database refuses is not left queued for the next save.
            Assert.ThrowsAny<Exception>(() => farma.InitRegister(new[] { new PocetZvieratNaFarmeViewModel { CisloFarmy = "100001", Druh = Druh.KURY, Kategoria = Kategoria.MASOVA_LINIA, Charakter = CharakterChovu.ODCHOV, Pocet = 1 } }));

            var den10 = Den(farma, 10); den10.Uhyn = 5;
            Assert.Equal(95, Pridaj(farma, den10).Register.KonecnyStav);
            var den12 = Den(farma, 12); den12.Prisun = 20; den12.RegCisloDO = "200002";
            Pridaj(farma, den12);
            // An older day entered later takes its opening count from the day before it and
            // shifts the newer day.
            var den11 = Den(farma, 11); den11.Uhyn = 10;
            Assert.Equal(85, Pridaj(farma, den11).Register.KonecnyStav);
            Assert.Equal(new[] { 95, 85, 105 }, Stavy(farma));

            // Another farm's day of the same date and kind is left alone by the edit below.
            var druha = NovaFarma("100002", 50);
            var druhaDen10 = Den(druha, 10); druhaDen10.Uhyn = 5;
            Pridaj(druha, druhaDen10);

            // Editing day 10 from -5 to -15 lowers it and both later days by 10.
            var uprava = Den(farma, 10); uprava.Uhyn = 15;
            Uprav(farma, den10, uprava);
            Assert.Equal(new[] { 85, 75, 95 }, Stavy(farma));
            Assert.Equal(new[] { 45 }, Stavy(druha));

            // A day that would push a later day below zero is refused, naming that day.
            var den9 = Den(farma, 9); den9.Uhyn = 80;
            Assert.False(farma.CanInsert(den9, out Register fault));
            Assert.Equal(Marec.AddDays(10), fault.Datum);
            // A day whose own closing count would be negative is refused without a row.
            var den13 = Den(farma, 13); den13.Uhyn = 200;
            Assert.False(farma.CanInsert(den13, out fault));
            Assert.Null(fault);
        }

        [Fact]
        public void DeletingADayThatLaterDaysNeedIsRefused()
        {
            var farma = NovaFarma("100003", 10);
            var den5 = Den(farma, 5); den5.Dovoz = 50; den5.KodKrajiny = "CZ";
            Pridaj(farma, den5);
            var den6 = Den(farma, 6); den6.Uhyn = 40;
            Pridaj(farma, den6);
            var den7 = Den(farma, 7); den7.Uhyn = 5;
            Pridaj(farma, den7);
            Assert.Equal(new[] { 60, 20, 15 }, Stavy(farma));

            var ulozeny = farma.GetRegisterRecordsVM(2026, 3).Single(x => x.Datum.Day == 5);
            var chyba = Assert.Throws<InvalidKonecnyStavException>(() => ulozeny.Delete(out int? riadok));
            // The newest day is the first to go below zero.
            Assert.Equal(Marec.AddDays(6), chyba.Register.Datum);
            Assert.Equal(3, farma.RegisterCount(2026, 3));

            // Deleting day 6 (-40) raises day 7 by 40.
            var den6Ulozeny = farma.GetRegisterRecordsVM(2026, 3).Single(x => x.Datum.Day == 6);
            Assert.True(den6Ulozeny.Delete(out int? cislo));
            Assert.Equal(new[] { 60, 55 }, Stavy(farma));
        }

        [Fact]
        public void HatcheryDaysAndTheirEdit()
        {
            var farma = NovaFarma("L00001", 50);
            Assert.True(farma.IsLiahen());
            var den10 = DenLiahne(farma, 10); den10.Naskladnenie = 1000;
            Assert.Equal(1050, Pridaj(farma, den10).Register.KonecnyStav);
            var den12 = DenLiahne(farma, 12); den12.Vyliahnutie = 800;
            Pridaj(farma, den12);
            Assert.Equal(new[] { 1050, 250 }, Stavy(farma));

            var druha = NovaFarma("L00002", 50);
            var druhaDen10 = DenLiahne(druha, 10); druhaDen10.Naskladnenie = 100;
            Pridaj(druha, druhaDen10);

            var uprava = DenLiahne(farma, 10); uprava.Naskladnenie = 900;
            Uprav(farma, den10, uprava);
            Assert.Equal(new[] { 950, 150 }, Stavy(farma));
            Assert.Equal(new[] { 150 }, Stavy(druha));
        }

        [Fact]
        public void TreeGroupingsAndCountsFollowTheRecords()
        {
            var farma = NovaFarma("100004", 100);
            var den3 = Den(farma, 3); den3.Uhyn = 1;
            Pridaj(farma, den3);
            var presun = Den(farma, 40); presun.Odsun = 10; presun.RegCisloDO = "100005";
            Pridaj(farma, presun);

            Assert.Equal(new[] { 2026 }, farma.GetRegisterYearGroups().ToArray());
            Assert.Equal(new[] { 3, 4 }, farma.GetRegisterMonthGroups(2026).OrderBy(x => x).ToArray());
            Assert.Equal(new[] { 4 }, farma.GetPresunyMonthGroups(2026).ToArray());
            Assert.Equal(2, farma.RegisterCount(2026));
            Assert.Equal(1, farma.RegisterCount(2026, 3));
            Assert.Equal(1, farma.PresunyCount(2026));
            Assert.Equal(0, farma.PresunyCount(2026, 3));
        }

        [Fact]
        public void RestoreBringsBackTheRowsOfTheBackup()
        {
            var farma = NovaFarma("100006", 100);
            var den1 = Den(farma, 1); den1.Uhyn = 1;
            Pridaj(farma, den1);
            Assert.True(DatabaseUtils.Instance.Backup());
            string zaloha = Directory.GetFiles(DatabaseUtils.BackupsFolderPath, "*.bak").Single();

            var den2 = Den(farma, 2); den2.Uhyn = 2;
            Pridaj(farma, den2);
            Assert.Equal(2, farma.RegisterCount(2026, 3));

            Assert.True(DatabaseUtils.Instance.Restore(zaloha));
            Assert.Equal(1, farma.RegisterCount(2026, 3));
            File.Delete(zaloha);
        }
    }
}
