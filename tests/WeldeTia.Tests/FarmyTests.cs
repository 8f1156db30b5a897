/*
 * Runs farm import, lookup and editing against the shared test database. String helpers build farm
 * JSON, and Importuj puts it through the import's own steps: read the file, check each hash, then
 * insert. Each test then reads rows back through a fresh WeldeTiaDbDataContext. Every test uses
 * its own 4000xx farm numbers, because the database and DatabaseUtils.Instance last for the whole
 * Databaza collection and no test removes what it stores.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using WeldeTia.db;
using Xunit;

namespace WeldeTia.Tests
{
    /// <summary>
    /// Farmy > Pridať farmy after its file dialog, Prehľad fariem's pending changes, and a new
    /// counterpart farm the way NewFarmaWindow adds it (the windows themselves need WPF).
    /// </summary>
    [Collection("Databaza")]
    public class FarmyTests
    {
        /// <summary>
        /// Gives the lower-case hex MD5 of the farm number with a fixed suffix appended, which is
        /// the value the import's hash check accepts. Each byte becomes two hex digits, so the
        /// result has 32 characters.
        /// </summary>
        static string Hash(string cislo) =>
            string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(cislo + "weldetia")).Select(b => b.ToString("x2")));

        /// <summary>
        /// PSC is written as a JSON number, so "1001" arrives without its leading zero, and the
        /// assertions expect it back as the five-character "01001".
        /// </summary>
        static string Adresa(string obec, string psc) => $@"{{""Obec"":""{obec}"",""Ulica"":""Hlavná"",""Cislo_Ulice"":""12A"",""PSC"":{psc}}}";

        static string Kontakt(string mobil) => $@"{{""Mobil"":""{mobil}"",""Telefon"":""041123"",""Fax"":null,""Email"":""{mobil}@farma.sk""}}";

        /// <summary>
        /// The mobile number ends in the length of the first name: "Ján" gives "09053" and "Mária"
        /// gives "09055". This lets a test tell which person's contact was stored.
        /// </summary>
        static string Osoba(string meno, string priezvisko, string obec) =>
            $@"{{""Meno"":""{meno}"",""Priezvisko"":""{priezvisko}"",""Titul_Pred"":""Ing."",""Titul_Za"":null,""Adresa"":{Adresa(obec, "1001")},""Kontakt"":{Kontakt("0905" + meno.Length)}}}";

        /// <summary>A farm held by a legal person (ICO given) or by a natural person.</summary>
        static string Farma(string cislo, string hash, int? ico) =>
            $@"{{""Cislo"":""{cislo}"",""Nazov"":""Farma {cislo}"",""Licencia"":true,""Hash"":""{hash}"",""Adresa"":{Adresa("Žilina", "1001")},""Kontakt"":{Kontakt("0900" + cislo)},""Drzitel"":" +
            (ico.HasValue
                ? $@"{{""PravnickaOsoba"":{{""ICO"":{ico},""Nazov"":""Hydina s.r.o."",""Adresa"":{Adresa("Martin", "3601")},""Kontakt"":{Kontakt("0911" + cislo)},""FyzickaOsoba"":{Osoba("Ján", "Kováč", "Turany")}}}}}}}"
                : $@"{{""FyzickaOsoba"":{Osoba("Mária", "Hudecová", "Poprad")}}}}}");

        /// <summary>What AddJsonFarma does with the chosen file: read, check every hash, insert.</summary>
        static bool Importuj(params string[] farmy)
        {
            // The JSON goes through a real UTF-8 file, so the diacritics in names and towns take
            // the same round trip as in an import.
            string subor = Path.GetTempFileName();
            File.WriteAllText(subor, $@"{{""Farmy"":[{string.Join(",", farmy)}]}}", Encoding.UTF8);
            var rootObject = JsonConvert.DeserializeObject<Farm.JsonFarma>(File.ReadAllText(subor, Encoding.UTF8));
            File.Delete(subor);
            // Every hash is checked before anything is inserted, so one bad hash returns false
            // with no farm of the file stored.
            foreach (Farma item in rootObject.Farmy)
                if (!WeldeTia.Farm.JsonFarma.VerifyHash(item.Cislo, item.Hash))
                    return false;
            // InsertJsonFarmy's own result is passed on. It is false when the file is refused, as
            // ARefusedImportLeavesNothingQueued shows for a farm that is already stored.
            return DatabaseUtils.Instance.InsertJsonFarmy(rootObject.Farmy);
        }

        [Fact]
        public void ImportedFarmsAreStoredWithTheirHoldersAndListed()
        {
            // The second farm's hash is upper-cased and the import must still pass, so the hash
            // comparison has to ignore letter case.
            Assert.True(Importuj(Farma("400001", Hash("400001"), 36512345), Farma("400002", Hash("400002").ToUpper(), null)));
            // GetFarms also returns farms stored by other tests, so only a subset is checked.
            Assert.Subset(DatabaseUtils.Instance.GetFarms().Result.Select(x => x.Cislo).ToHashSet(), new[] { "400001", "400002" }.ToHashSet());
            Assert.Equal("Farma 400001", "400001".GetFarma().Nazov);

            // Read back through a context of its own, so the values come from the database.
            using (var db = new WeldeTiaDbDataContext())
            {
                var po = db.Farmas.Single(x => x.Cislo == "400001");
                Assert.True(po.Licencia);
                Assert.Equal(new[] { "Žilina", "Hlavná", "12A", "01001" }, new[] { po.Adresa.Obec, po.Adresa.Ulica, po.Adresa.Cislo_Ulice, po.Adresa.PSC });
                Assert.Equal("0900400001", po.Kontakt.Mobil);
                // With a legal-person holder, Drzitel.FyzickaOsoba stays null. The FyzickaOsoba
                // nested inside PravnickaOsoba in the JSON is stored as that legal person's
                // Konatel, as the asserts below check.
                Assert.Null(po.Drzitel.FyzickaOsoba);
                var pravnicka = po.Drzitel.PravnickaOsoba;
                // An eight-digit ICO is kept exactly.
                Assert.Equal(36512345, pravnicka.ICO);
                Assert.Equal("Hydina s.r.o.", pravnicka.Nazov);
                Assert.Equal(new[] { "Martin", "03601" }, new[] { pravnicka.Adresa.Obec, pravnicka.Adresa.PSC });
                Assert.Equal("0911400001@farma.sk", pravnicka.Kontakt.Email);
                Assert.Equal(new[] { "Ing.", "Ján", "Kováč" }, new[] { pravnicka.Konatel.Titul_Pred, pravnicka.Konatel.Meno, pravnicka.Konatel.Priezvisko });
                Assert.Equal("Turany", pravnicka.Konatel.Adresa.Obec);
                Assert.Equal("09053", pravnicka.Konatel.Kontakt.Mobil);

                var fo = db.Farmas.Single(x => x.Cislo == "400002");
                Assert.Null(fo.Drzitel.PravnickaOsoba);
                Assert.Equal("Hudecová", fo.Drzitel.FyzickaOsoba.Priezvisko);
                Assert.Equal("Poprad", fo.Drzitel.FyzickaOsoba.Adresa.Obec);
                Assert.Equal("09055", fo.Drzitel.FyzickaOsoba.Kontakt.Mobil);
            }
        }

        [Fact]
        public void OneWrongHashStoresNoFarmOfTheFile()
        {
            // Both farms carry the hash of 400003, so the second fails. The first, although valid,
            // must not be stored either.
            Assert.False(Importuj(Farma("400003", Hash("400003"), null), Farma("400004", Hash("400003"), null)));
            Assert.DoesNotContain(DatabaseUtils.Instance.GetFarms().Result, x => x.Cislo == "400003" || x.Cislo == "400004");
        }

        [Fact]
        public void FarmsOfOneCompanyShareItsLegalPerson()
        {
            Assert.True(Importuj(Farma("400005", Hash("400005"), 36500001), Farma("400006", Hash("400006"), 36500001)));
            // A later file with another farm of the same company.
            Assert.True(Importuj(Farma("400007", Hash("400007"), 36500001)));
            using (var db = new WeldeTiaDbDataContext())
            {
                Assert.Equal(new[] { 36500001, 36500001, 36500001 }, new[] { "400005", "400006", "400007" }.Select(c => db.Farmas.Single(x => x.Cislo == c).Drzitel.PravnickaOsoba.ICO));
                // Single throws if the two files created more than one legal person with ICO
                // 36500001, so the insert must reuse the stored one by its ICO.
                Assert.Equal("Ján", db.PravnickaOsobas.Single(x => x.ICO == 36500001).Konatel.Meno);
            }
        }

        [Fact]
        public void ARefusedImportLeavesNothingQueued()
        {
            Assert.True(Importuj(Farma("400008", Hash("400008"), null)));
            // The farm is stored already: the file is refused.
            Assert.False(Importuj(Farma("400008", Hash("400008"), null), Farma("400009", Hash("400009"), null)));
            // 400009 is valid on its own but belongs to the refused file, so it must be absent.
            Assert.Null("400009".GetFarma());
            // A later add must still work and find no part of the refused batch queued in
            // DatabaseUtils.Instance.
            new Farma { Cislo = "400010" }.AddFarmaToDatabase();
            Assert.NotNull("400010".GetFarma());
        }

        [Fact]
        public void FarmEditIsPendingUntilSavedOrDiscarded()
        {
            // NewFarmaWindow's Uložiť for a new counterpart farm.
            var farma = new Farma { Cislo = "400011" };
            farma.Adresa = new Adresa { Obec = "Nitra", PSC = "94901" };
            farma.Kontakt = new Kontakt { Telefon = "037111" };
            farma.AddFarmaToDatabase();
            // AddFarmaToDatabase saves at once, so nothing is pending afterwards.
            Assert.False(DatabaseUtils.Instance.HasAnyFarmaPendingChanges());

            // Prehľad fariem: an edit, then No to "Chcete uložiť Vaše zmeny?".
            farma = DatabaseUtils.Instance.GetFarms().Result.Single(x => x.Cislo == "400011");
            farma.Adresa.Obec = "Levice";
            Assert.True(DatabaseUtils.Instance.HasAnyFarmaPendingChanges());
            // ClearChangeSet drops the tracked edit and restores the loaded value on the same
            // object, as the next two asserts check.
            DatabaseUtils.Instance.ClearChangeSet();
            Assert.False(DatabaseUtils.Instance.HasAnyFarmaPendingChanges());
            Assert.Equal("Nitra", farma.Adresa.Obec);

            // Uložiť.
            farma.Adresa.Obec = "Levice";
            // The fresh context below confirms that Obec changed while PSC and Telefon from the
            // add survived.
            DatabaseUtils.Instance.SubmitChanges();
            using (var db = new WeldeTiaDbDataContext())
            {
                var ulozena = db.Farmas.Single(x => x.Cislo == "400011");
                Assert.Equal(new[] { "Levice", "94901", "037111" }, new[] { ulozena.Adresa.Obec, ulozena.Adresa.PSC, ulozena.Kontakt.Telefon });
            }
        }
    }
}
