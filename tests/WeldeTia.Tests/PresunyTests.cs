using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using WeldeTia.db;
using WeldeTia.Enums;
using WeldeTia.Interfaces;
using WeldeTia.PDF;
using WeldeTia.ViewModels;
using WeldeTia.XML;
using Xunit;

namespace WeldeTia.Tests
{
    /// <summary>
    /// The transfers job the way PresunyPanel runs it: rows listed for a month, the intermediary
    /// saved, and the transfer documents built for the selected rows (the dialogs need WPF).
    /// </summary>
    [Collection("Databaza")]
    public class PresunyTests
    {
        static Farma Partner(string cislo)
        {
            var farma = new Farma { Cislo = cislo, Nazov = "Partner " + cislo, Licencia = false };
            farma.AddFarmaToDatabase();
            return farma;
        }

        /// <summary>
        /// A farm with an outgoing transfer on 5 March (30 to odberatel) and an incoming one on
        /// 6 March (20 from dodavatel); the month's transfer rows oldest first.
        /// </summary>
        static List<PresunViewModel> Presuny(string cislo, string odberatel, string dodavatel)
        {
            var farma = RegisterTests.NovaFarma(cislo, 100);
            Partner(odberatel); Partner(dodavatel);
            var odsun = RegisterTests.Den(farma, 5); odsun.Odsun = 30; odsun.RegCisloDO = odberatel;
            RegisterTests.Pridaj(farma, odsun);
            var prisun = RegisterTests.Den(farma, 6); prisun.Prisun = 20; prisun.RegCisloDO = dodavatel;
            RegisterTests.Pridaj(farma, prisun);
            var uhyn = RegisterTests.Den(farma, 7); uhyn.Uhyn = 1;
            RegisterTests.Pridaj(farma, uhyn);
            return farma.GetPresunyViewModel(2026, 3).OrderBy(x => x.Register.Datum).ToList();
        }

        /// <summary>What XmlWriter.Write serialises before it adds its comments.</summary>
        static XDocument Xml(XmlRootObject xml)
        {
            var stream = new MemoryStream();
            var writer = System.Xml.XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 });
            writer.WriteDocType("CEHZ", "-//CEHZ Mapping DTD 1.0//EN", XmlDoctype.PRESUN.ToString(), null);
            var ns = new XmlSerializerNamespaces(); ns.Add("", "");
            new XmlSerializer(typeof(XmlRootObject)).Serialize(writer, xml, ns);
            writer.Flush();
            stream.Position = 0;
            return XDocument.Load(stream);
        }

        static string PdfText(string file)
        {
            HlaseniaTests.TextVBlokoch(file);
            var p = Process.Start(new ProcessStartInfo("pdftotext", $"-layout \"{file}\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            string text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            File.Delete(file);
            return Regex.Replace(text, @"\s+", " ");
        }

        /// <summary>The words of one page with their left edges, as pdftotext -bbox gives them.</summary>
        static List<Tuple<string, double>> Slova(string file, int strana)
        {
            var p = Process.Start(new ProcessStartInfo("pdftotext", $"-bbox -f {strana} -l {strana} \"{file}\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            string html = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return Regex.Matches(html, "<word xMin=\"([0-9.]+)\"[^>]*>([^<]*)</word>").Cast<Match>()
                .Select(m => Tuple.Create(WebUtility.HtmlDecode(m.Groups[2].Value), double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture))).ToList();
        }

        [Fact]
        public void DaysWithACounterpartAreTransfersAndKeepTheirIntermediary()
        {
            var presuny = Presuny("500001", "500002", "500003");
            Assert.Equal(new[] { 5, 6 }, presuny.Select(x => x.Register.Datum.Day));
            Assert.Equal(new[] { "500002", "500003" }, presuny.Select(x => x.Register.FarmaDO.Cislo));
            // An outgoing day keeps its counterpart number when loaded.
            Assert.Equal(new[] { "500002", "500003" }, presuny.Select(x => x.Register.RegCisloDO));
            Assert.Equal(30, ((IExport)presuny[0].Register).Odsun);
            Assert.Equal(20, ((IImport)presuny[1].Register).Prisun);
            Assert.All(presuny, x => Assert.Null(x.Sprostredkovatel));

            // Aktualizovat_clicked: every selected row gets the intermediary and is saved.
            var sprostredkovatel = Partner("500004");
            presuny.ForEach(x => x.Sprostredkovatel = sprostredkovatel);
            presuny.UpdatePresunyValues();
            using (var db = new WeldeTiaDbDataContext())
                Assert.All(presuny, x => Assert.Equal("500004", db.Presuns.Single(p => p.Register_ID == x.Register_ID).Sprostredkovatel));

            // A hatchery's outgoing day is listed with the hatchery's view model.
            var liahen = RegisterTests.NovaFarma("L50001", 50);
            RegisterTests.Pridaj(liahen, new RegisterLiahneViewModel(null, liahen) { Datum = new DateTime(2026, 3, 5), Druh = Druh.KURY, Kategoria = Kategoria.MASOVA_LINIA, Charakter = CharakterChovu.ODCHOV, Odsun = 20, RegCisloDO = "500002" });
            var odsun = (RegisterLiahneViewModel)liahen.GetPresunyViewModel(2026, 3).Single().Register;
            Assert.Equal(20, odsun.Odsun);
            Assert.Equal("500002", odsun.RegCisloDO);
        }

        [Fact]
        public void XmlOfTransfersAndOfTheirCancellation()
        {
            var presuny = Presuny("500011", "500012", "500013");
            presuny[1].Sprostredkovatel = Partner("500014");
            // Odsun: the farm sends to its counterpart.
            var odsun = Xml(new XmlRootObject(presuny.Take(1).ToList(), PresunType.ODSUN, false)).Root;
            Assert.Equal("P", odsun.Element("TYP").Value);
            Assert.StartsWith("500011 500012 ", odsun.Element("KOD").Value);
            var hlavicka = odsun.Element("HLAVICKA");
            Assert.Equal(new[] { "500011", "Farma 500011", "500012", "Partner 500012", "", "", "false" }, hlavicka.Elements().Select(x => x.Value));
            var riadok = odsun.Element("RIADKY").Element("RIADOK");
            Assert.Equal("050326", riadok.Element("DATUM").Value);
            Assert.Equal("30", riadok.Element("POCET").Value);

            // Zrušenie prísunu: the counterpart sends to the farm, through the intermediary.
            var prisun = Xml(new XmlRootObject(presuny.Skip(1).ToList(), PresunType.PRISUN, true)).Root;
            Assert.Equal(new[] { "500013", "Partner 500013", "500011", "Farma 500011", "500014", "Partner 500014", "true" }, prisun.Element("HLAVICKA").Elements().Select(x => x.Value));
            riadok = prisun.Element("RIADKY").Element("RIADOK");
            Assert.Equal("060326", riadok.Element("DATUM").Value);
            Assert.Equal("20", riadok.Element("POCET").Value);
        }

        [Fact]
        public void PdfsOfTransfersAndOfTheRegister()
        {
            var presuny = Presuny("500021", "500022", "500023");
            string file = Path.GetTempFileName();
            new PdfPresun(file, presuny.Take(1).ToList(), PresunType.ODSUN, false);
            string text = PdfText(file);
            // Sender, then receiver, each number digit by digit; the row: date ddMMyy and count.
            Assert.Matches("5 0 0 0 2 1 .*Farma 500021 .*5 0 0 0 2 2 .*Partner 500022 .* 1 0 5 0 3 2 6 3 0 1 M 0 4 2 3 ", text);
            new PdfPresun(file, presuny.Skip(1).ToList(), PresunType.PRISUN, true);
            Assert.Matches("5 0 0 0 2 3 .*Partner 500023 .*5 0 0 0 2 1 .*Farma 500021 .* 1 0 6 0 3 2 6 2 0 1 M 0 4 2 3 ", PdfText(file));

            // Transfers with different counterparts make no document.
            Assert.Throws<ArgumentException>(() => new PdfPresun(file, presuny, PresunType.ODSUN, false));

            // Vytvoriť PDF: the shown days oldest first, with opening and closing counts.
            var farma = "500021".GetFarma();
            farma.Kontakt = new Kontakt { Telefon = "041111", Fax = "041222", Email = "chov@farma.sk" };
            DatabaseUtils.Instance.SubmitChanges();
            new PdfRegister(file, farma.GetRegisterRecordsVM(2026, 3).OrderBy(x => x.Datum).ToList());
            // The second page's contacts stand under their labels.
            var slova = Slova(file, 2);
            double X(string slovo, string dalsie = null) => slova.Where((x, i) => x.Item1 == slovo && (dalsie == null || slova[i + 1].Item1 == dalsie)).Single().Item2;
            Assert.InRange(X("041222") - X("číslo", "faxu:"), -1, 1);
            Assert.InRange(X("chov@farma.sk") - X("e-mailová"), -1, 1);
            Assert.Matches("Register hydiny a bežcov v chove č.: 500021 Mesiac: 03 Rok: 2026 .*" +
                " 1 1 M 04 05.03.26 100 0 0 0 0 0 0 30 500022 70 2 1 M 04 06.03.26 70 0 0 0 0 0 20 0 500023 90 3 1 M 04 07.03.26 90 1 0 0 0 0 0 0 89 4 ", PdfText(file));
        }

        /// <summary>
        /// More transfers than one sheet holds go on further sheets, each numbering its rows from
        /// 1: 15 rows a sheet in the XML, 25 in the PDF.
        /// </summary>
        [Fact]
        public void ManyTransfersFillFurtherSheets()
        {
            var farma = RegisterTests.NovaFarma("500031", 100);
            Partner("500032");
            for (int den = 1; den <= 26; den++)
            {
                var odsun = RegisterTests.Den(farma, den); odsun.Odsun = 1; odsun.RegCisloDO = "500032";
                RegisterTests.Pridaj(farma, odsun);
            }
            var presuny = farma.GetPresunyViewModel(2026, 3).OrderBy(x => x.Register.Datum).ToList();

            var riadky = Xml(new XmlRootObject(presuny, PresunType.ODSUN, false)).Root.Element("RIADKY").Elements("RIADOK").ToList();
            Assert.Equal(Enumerable.Range(1, 15).Concat(Enumerable.Range(1, 11)).Select(x => x.ToString()), riadky.Select(x => x.Element("CISLO_RIADKU").Value));
            Assert.Equal(Enumerable.Repeat("1", 15).Concat(Enumerable.Repeat("2", 11)), riadky.Select(x => x.Element("LIST").Value));

            string file = Path.GetTempFileName();
            new PdfPresun(file, presuny, PresunType.ODSUN, false);
            // The 26th transfer is the first row of the second sheet, which ends with row 25.
            Assert.Matches("List č.: 2 .* 1 2 6 0 3 2 6 1 1 M 0 4 2 3 .* 24 25 ", PdfText(file));
        }
    }
}
