/*
 * Drives the monthly report path end to end on the shared test database. Farms and register days
 * come from RegisterTests' NovaFarma, Den and Pridaj. A HlasenieViewModel sums one month, and that
 * same view model is then serialised to XML and rendered to PDF by helpers that repeat the export
 * steps without dialogs. The XML is parsed back into an XDocument and the PDF is turned into text
 * with pdftotext, so the assertions compare the cells each format writes for the same numbers.
 * Each test uses its own farm numbers, because the database persists across the collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using iTextSharp.text.pdf;
using WeldeTia.db;
using WeldeTia.Enums;
using WeldeTia.PDF;
using WeldeTia.ViewModels;
using WeldeTia.XML;
using Xunit;
using static WeldeTia.Tests.RegisterTests;

namespace WeldeTia.Tests
{
    /// <summary>
    /// The monthly report job in the order HlaseniePanel and HlasenieYearPanel go through it (the
    /// panels and the save dialogs need WPF).
    /// </summary>
    [Collection("Databaza")]
    public class HlaseniaTests
    {
        /// <summary>
        /// HlaseniePanel: the month's view model with its rows read once.
        /// </summary>
        static HlasenieViewModel Hlasenie(Farma farma, int rok, int mesiac)
        {
            var vm = new HlasenieViewModel(farma, rok, mesiac, false);
            // Materialising Records means every later Cast, Single or serialisation sees the same
            // row objects rather than running the enumeration again.
            vm.Records = vm.Records.ToList();
            return vm;
        }

        /// <summary>
        /// CreateXmlHlasenie after the dialog: XmlWriter.Write's serialisation, without the
        /// version comment (WMI) and the checksum appended to the file.
        /// </summary>
        static XDocument Xml(HlasenieViewModel vm)
        {
            // The farm-or-hatchery choice of doctype below must agree with the kind of rows
            // XmlRootObject built from the view model.
            var xmlObject = new XmlRootObject(vm);
            var stream = new MemoryStream();
            // CloseOutput keeps its default of false, so disposing the writer flushes it but
            // leaves the MemoryStream open for reading back.
            using (var writer = System.Xml.XmlWriter.Create(stream, new XmlWriterSettings() { Indent = true, Encoding = Encoding.UTF8 }))
            {
                var doctype = vm.Farma.IsLiahen() ? XmlDoctype.HLASENIE_LIAHEN : XmlDoctype.HLASENIE_CHOV;
                writer.WriteDocType("CEHZ", "-//CEHZ Mapping DTD 1.0//EN", doctype.ToString(), null);
                var ns = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
                // its default xsi and xsd declarations to the root.
                ns.Add("", "");
                new XmlSerializer(xmlObject.GetType()).Serialize(writer, xmlObject, ns);
            }
            stream.Position = 0;
            // DtdProcessing.Parse is needed because the document carries a DOCTYPE, which the
            // default Prohibit setting rejects. A null XmlResolver keeps the reader from fetching
            // the system identifier.
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null }))
                return XDocument.Load(reader);
        }

        /// <summary>
        /// A cast of a missing element gives null, so an expected "" in the rows below means the
        /// element is written empty, not left out.
        /// </summary>
        static string[] Riadok(XElement riadok, params string[] prvky) => prvky.Select(x => (string)riadok.Element(x)).ToArray();

        /// <summary>
        /// Joins the three classification codes so the PDF expectations can be built from the XML
        /// instead of hard-coding the codes.
        /// </summary>
        static string Klasifikacia(XElement riadok) => string.Concat(Riadok(riadok, "DRUH_HYDINY", "KATEGORIA_HYDINY", "CHARAKTER_CHOVU"));

        /// <summary>
        /// CreatePdfHlasenie after the dialog; the written file's text lines, without the spaces
        /// between the one-digit cells.
        /// </summary>
        static string[] Pdf(HlasenieViewModel vm)
        {
            string subor = Path.GetTempFileName();
            // The constructor writes the whole PDF to the path it is given.
            new PdfHlasenie(subor, vm);
            // The BT/ET structure is checked before text extraction, so a malformed page fails
            // here rather than as missing text.
            TextVBlokoch(subor);
            var pdftotext = Process.Start(new ProcessStartInfo("pdftotext", $"-layout \"{subor}\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            // Standard output is read to the end before WaitForExit, so a full pipe buffer cannot
            // stall pdftotext.
            string text = pdftotext.StandardOutput.ReadToEnd();
            pdftotext.WaitForExit();
            File.Delete(subor);
            // Removing all whitespace joins each line's cells, for example "96 3 1 2" becomes
            // "96312", so expectations do not depend on column spacing.
            return text.Split('\n').Select(x => string.Concat(x.Where(c => !char.IsWhiteSpace(c)))).ToArray();
        }

        /// <summary>
        /// Every text operator of every page stands inside a BT/ET text object, or viewers may
        /// drop the text.
        /// </summary>
        internal static void TextVBlokoch(string subor)
        {
            var reader = new PdfReader(subor);
            for (int strana = 1; strana <= reader.NumberOfPages; strana++)
            {
                var parser = new PdfContentParser(new PrTokeniser(reader.GetPageContent(strana)));
                var operandy = new List<PdfObject>();
                bool vBloku = false;
                // Parse fills operandy with a command's operands followed by its operator and
                // returns that list. The list is empty at the end of the content stream.
                while (parser.Parse(operandy).Count > 0)
                {
                    string op = operandy.Last().ToString();
                    // BT opens a text object and ET closes it. The flag records whether the
                    // current operator lies between them.
                    if (op == "BT" || op == "ET")
                        vBloku = op == "BT";
                    else if (op == "Tj" || op == "TJ" || op == "Tm" || op == "Td")
                        Assert.True(vBloku, $"{op} mimo BT/ET na strane {strana}");
                }
            }
            reader.Close();
        }

        [Fact]
        public void FarmReportSumsTheMonthAndPairsCountries()
        {
            // NovaFarma gives this farm an opening count of 100.
            var farma = NovaFarma("300001", 100);
            // February's death of 4 falls before the month, so March opens at 96.
            var februar = Den(farma, -5); februar.Uhyn = 4;
            Pridaj(farma, februar);
            var den3 = Den(farma, 3); den3.Uhyn = 3; den3.Strata = 1;
            var den5 = Den(farma, 5); den5.Dovoz = 50; den5.KodKrajiny = "CZ";
            var den8 = Den(farma, 8); den8.Vyvoz = 20; den8.KodKrajiny = "HU";
            var den9 = Den(farma, 9); den9.Vyvoz = 5; den9.KodKrajiny = "AT";
            var den12 = Den(farma, 12); den12.Odsun = 10; den12.RegCisloDO = "300002";
            var den20 = Den(farma, 20); den20.DrobnyPredaj = 2;
            // April's death of 7 falls after the month and must not reach March's sums.
            var april = Den(farma, 33); april.Uhyn = 7;
            // InitRegister adds a MORKY group with 30 animals, which becomes the second report
            // row's opening count.
            farma.InitRegister(new[] { new PocetZvieratNaFarmeViewModel { CisloFarmy = farma.Cislo, Druh = Druh.MORKY, Kategoria = Kategoria.MASOVA_LINIA, Charakter = CharakterChovu.ODCHOV, Pocet = 30 } });
            var morky = Den(farma, 4); morky.Druh = Druh.MORKY; morky.Uhyn = 6;
            foreach (var den in new[] { den3, den5, den8, den9, den12, den20, april, morky })
                Pridaj(farma, den);

            var vm = Hlasenie(farma, 2026, 3);
            Assert.Null(vm.DatumVytvorenia);
            // One row per druh, kategória and charakter, each with its own counts.
            var skupiny = vm.Records.Cast<HlasenieChovuRecordViewModel>().ToList();
            Assert.Equal(new[] { Druh.KURY, Druh.MORKY }, skupiny.Select(x => x.Record.Druh));
            var zaznam = skupiny[0];
            var sucty = (RegisterChovuViewModel)zaznam.Record;
            // Opening count after February's day, closing count before April's.
            Assert.Equal(96, zaznam.PociatocnyStav);
            // Traced: 96 − 3 deaths − 1 loss + 50 import − 20 − 5 exports − 10 odsun − 2 retail
            // sales = 105. The odsun counts here although no row column below shows it.
            Assert.Equal(105, sucty.KonecnyStav);
            Assert.Equal(new[] { 3, 1, 2 }, new[] { sucty.Uhyn, sucty.Strata, sucty.DrobnyPredaj });
            // Each tuple is (country, export, import), ordered by country code.
            Assert.Equal(new[] { Tuple.Create("AT", 5, 0), Tuple.Create("CZ", 0, 50), Tuple.Create("HU", 20, 0) }, zaznam.PresunyGroup);
            // The MORKY group's count is 30 − 6 = 24.
            Assert.Equal(new[] { 30, 6, 24 }, new[] { skupiny[1].PociatocnyStav.Value, ((RegisterChovuViewModel)skupiny[1].Record).Uhyn, skupiny[1].Record.KonecnyStav });

            var xml = Xml(vm);
            Assert.Equal("CEHZ", xml.DocumentType.Name);
            Assert.Equal(XmlDoctype.HLASENIE_CHOV.ToString(), xml.DocumentType.SystemId);
            Assert.Equal("Z", (string)xml.Root.Element("TYP"));
            var hlavicka = xml.Root.Element("HLAVICKA");
            Assert.Equal(new[] { "300001", "Farma 300001", "3", "2026" }, Riadok(hlavicka, "REG_CISLO", "NAZOV", "MESIAC", "ROK"));
            var riadky = xml.Root.Element("RIADKY").Elements("RIADOK").ToList();
            // KURY takes two rows because it has two export countries, and MORKY takes the third.
            Assert.Equal(3, riadky.Count);
            // The first export pairs with the first import in the counts' row; the second export
            // goes on a row of its own that repeats the classification.
            string[] stlpce = { "LIST", "CISLO_RIADKU", "STAV_ZACIATOK", "UHYN", "STRATA", "DROBNY_PREDAJ", "EXPORT_POCET", "EXPORT_STAT", "IMPORT_POCET", "IMPORT_STAT", "STAV_KONIEC" };
            Assert.Equal(new[] { "1", "1", "96", "3", "1", "2", "5", "AT", "50", "CZ", "105" }, Riadok(riadky[0], stlpce));
            Assert.Equal(new[] { "1", "2", "", "", "", "", "20", "HU", "", "", "" }, Riadok(riadky[1], stlpce));
            Assert.Equal(Klasifikacia(riadky[0]), Klasifikacia(riadky[1]));
            // Row numbers run on across groups, so the MORKY row is 3 on sheet 1. Its strata and
            // retail cells are empty.
            Assert.Equal(new[] { "1", "3", "30", "6", "", "", "", "", "", "", "24" }, Riadok(riadky[2], stlpce));
            Assert.Equal("2", (string)riadky[2].Element("DRUH_HYDINY"));

            var pdf = Pdf(vm);
            Assert.Contains("Názovaadresachovu:Farma300001", pdf);
            // After whitespace is stripped, this is row 1, the classification, then 96, 3, 1, 2, 5
            // AT, 50 CZ and 105.
            Assert.Contains($"1{Klasifikacia(riadky[0])}963125AT50CZ105", pdf);
            Assert.Contains($"2{Klasifikacia(riadky[0])}20HU", pdf);
            // "3060024" reads 30, 6, 0, 0, 24: the PDF prints zeros where the XML leaves cells
            // empty.
            Assert.Contains($"3{Klasifikacia(riadky[2])}3060024", pdf);
        }

        /// <summary>
        /// The day is counted in March 2026, with the same KURY classification on every record.
        /// </summary>
        static RegisterLiahneViewModel DenLiahne(Farma farma, int den) =>
            new RegisterLiahneViewModel(null, farma) { Datum = new DateTime(2026, 3, den), Druh = Druh.KURY, Kategoria = Kategoria.MASOVA_LINIA, Charakter = CharakterChovu.ODCHOV };

        [Fact]
        public void HatcheryReportSumsTheMonthAndListsExports()
        {
            var farma = NovaFarma("L30001", 50);
            var den2 = DenLiahne(farma, 2); den2.Naskladnenie = 1000;
            var den6 = DenLiahne(farma, 6); den6.Vyliahnutie = 800;
            var den9 = DenLiahne(farma, 9); den9.Vyvoz = 100; den9.KodKrajiny = "HU";
            var den10 = DenLiahne(farma, 10); den10.Vyvoz = 30; den10.KodKrajiny = "AT";
            var den14 = DenLiahne(farma, 14); den14.Odsun = 20; den14.RegCisloDO = "L30002";
            var den15 = DenLiahne(farma, 15); den15.Predaj = 10;
            var den16 = DenLiahne(farma, 16); den16.Vyradenie = 5;
            foreach (var den in new[] { den2, den6, den9, den10, den14, den15, den16 })
                Pridaj(farma, den);

            var vm = Hlasenie(farma, 2026, 3);
            var zaznam = Assert.IsType<HlasenieLiahneRecordViewModel>(Assert.Single(vm.Records));
            var sucty = (RegisterLiahneViewModel)zaznam.Record;
            // Traced from the opening 50: + 1000 set − 5 culled − 800 hatched − 10 sold − 130
            // exported − 20 odsun = 85. Hatching moves eggs out of this count.
            Assert.Equal(new[] { 1000, 5, 800, 10, 130, 20, 85 }, new[] { sucty.Naskladnenie, sucty.Vyradenie, sucty.Vyliahnutie, sucty.Predaj, sucty.Vyvoz, sucty.Odsun, sucty.KonecnyStav });
            // The month's movements lead from the opening count to the closing one.
            Assert.Equal(50, sucty.PociatocnyStav);
            // Each tuple is (country, count), ordered by country code, so AT's 30 comes before
            // HU's 100.
            Assert.Equal(new[] { Tuple.Create("AT", 30), Tuple.Create("HU", 100) }, zaznam.PresunyGroup);

            var xml = Xml(vm);
            Assert.Equal(XmlDoctype.HLASENIE_LIAHEN.ToString(), xml.DocumentType.SystemId);
            Assert.Equal("L", (string)xml.Root.Element("TYP"));
            Assert.Equal("L30001", (string)xml.Root.Element("HLAVICKA").Element("REG_CISLO"));
            var riadky = xml.Root.Element("RIADKY").Elements("RIADOK").ToList();
            // Each further export country gets a row of its own, without the classification.
            string[] stlpce = { "CISLO_RIADKU", "DRUH_HYDINY", "POCET_INKUBATOR", "POCET_INKUBACIA", "POCET_VYLIAHNUTE", "DROBNY_PREDAJ", "EXPORT_POCET", "EXPORT_STAT" };
            Assert.Equal(2, riadky.Count);
            // POCET_INKUBACIA holds the closing count 85, DROBNY_PREDAJ holds Predaj, and the
            // first export country is AT.
            Assert.Equal(new[] { "1", "1", "1000", "85", "800", "10", "30", "AT" }, Riadok(riadky[0], stlpce));
            Assert.Equal(new[] { "2", "", "", "", "", "", "100", "HU" }, Riadok(riadky[1], stlpce));

            var pdf = Pdf(vm);
            Assert.Contains("Názovaadresaliahne:FarmaL30001", pdf);
            // The PDF row follows the XML row: 1000, 85, 800, 10, then 30 AT.
            Assert.Contains($"1{Klasifikacia(riadky[0])}1000858001030AT", pdf);
            Assert.Contains($"2{Klasifikacia(riadky[0])}100HU", pdf);
        }

        [Fact]
        public void CreationDateIsKeptAndCarriedToLaterMonths()
        {
            // Days −5, 3 and 33 put a record in February, March and April, so each of those months
            // has a report.
            var farma = NovaFarma("300003", 100);
            foreach (int den in new[] { -5, 3, 33 })
                Pridaj(farma, Den(farma, den));
            // A new view model on each call reads the stored date, giving default when a month has
            // none.
            DateTime Vytvorene(int mesiac) => Hlasenie(farma, 2026, mesiac).DatumVytvorenia.GetValueOrDefault();

            // HlaseniePanel after a written file.
            var marec = Hlasenie(farma, 2026, 3);
            marec.DatumVytvorenia = DateTime.Now;
            marec.UpdateDatumVytvorenia();
            // Only March got a date. The date part is compared because the stored value carries
            // DateTime.Now's time.
            Assert.Equal(new[] { default, DateTime.Today, default }, new[] { 2, 3, 4 }.Select(x => Vytvorene(x).Date));

            var datum = new DateTime(2026, 5, 6);
            // With true, the date set on February is carried to the later months too, overwriting
            // the date March already had.
            DatabaseUtils.Instance.UpdateDatumVytvoreniaHlasenia(farma.Cislo, 2026, 2, datum, true);
            Assert.Equal(new[] { datum, datum, datum }, new[] { 2, 3, 4 }.Select(x => Vytvorene(x)));
        }

        /// <summary>
        /// HlasenieYearPanel offers the months after the first report up to the current one, and a
        /// blank report of such a month is opened and written like any other.
        /// </summary>
        [Fact]
        public void BlankReportsFillTheMonthsWithoutRecords()
        {
            // The expected months depend on the day the test runs: a run in March, for example,
            // expects candidates 2 and 3.
            int rok = DateTime.Today.Year, mesiac = DateTime.Today.Month;
            foreach (var farma in new[] { NovaFarma("300004", 10), NovaFarma("L30003", 10) })
            {
                // The cast gives both branches of the conditional a common type.
                var januar = farma.IsLiahen() ? (RegisterViewModel)DenLiahne(farma, 1) : Den(farma, 1);
                januar.Datum = new DateTime(rok, 1, 1);
                Pridaj(farma, januar);

                var vytvorene = DatabaseUtils.Instance.GetCreatedHlasenia(farma.IsLiahen(), farma.Cislo, rok, out var kandidati);
                Assert.Equal(new[] { 1 }, vytvorene.Select(x => x.Key));
                // Enumerable.Range(2, mesiac − 1) yields February up to the current month. In
                // January the count is 0 and no candidate is expected.
                Assert.Equal(Enumerable.Range(2, mesiac - 1), kandidati.Select(x => x.Key));
                foreach (var kandidat in kandidati)
                    new HlasenieViewModel(farma, rok, kandidat.Key, true).InsertBlankHlasenie();
                vytvorene = DatabaseUtils.Instance.GetCreatedHlasenia(farma.IsLiahen(), farma.Cislo, rok, out kandidati);
                // The blank reports are added after January's report, so the keys are sorted
                // before comparing.
                Assert.Equal(Enumerable.Range(1, mesiac), vytvorene.Select(x => x.Key).OrderBy(x => x));
                Assert.Empty(kandidati);

                // February has no records; in January it is not yet a candidate and gets no blank report.
                var prazdne = Hlasenie(farma, rok, 2);
                Assert.Empty(prazdne.Records);
                // A blank report gets today's date. In January, February has no report, so the
                // value is default.
                Assert.Equal(mesiac > 1 ? DateTime.Today : default, prazdne.DatumVytvorenia.GetValueOrDefault().Date);
                var riadok = Assert.Single(Xml(prazdne).Root.Element("RIADKY").Elements("RIADOK"));
                Assert.Equal("1", (string)riadok.Element("CISLO_RIADKU"));
                // Every element after the first two of the blank row is written empty.
                Assert.All(riadok.Elements().Skip(2), x => Assert.Equal("", x.Value));
                // The month is printed with two digits, so February appears as "02".
                Assert.Contains(Pdf(prazdne), x => x.StartsWith($"Registračnéčíslo{(farma.IsLiahen() ? "liahne" : "chovu")}:{farma.Cislo}Hláseniezamesiac:02"));
            }
        }
    }
}
