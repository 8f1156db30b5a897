/*
 * Builds the CEHZ XML document for either a monthly farm report or an animal transfer, and writes
 * it out by hand through IXmlSerializable. Each constructor fills the top-level codes, a header
 * object and a flat list of rows. Rows are numbered 1 to 15, and a page counter rises every 15
 * rows; rows generated from transfers share that numbering with the record rows. WriteXml emits
 * the fixed top-level elements, then serializes the header and each row through cached
 * XmlSerializer instances. Only writing is supported.
 */
using System;
using System.Linq;
using WeldeTia.db;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using WeldeTia.Enums;
using WeldeTia.ViewModels;

namespace WeldeTia.XML
{
    /// <summary>
    /// Because the class implements IXmlSerializable, XmlSerializer takes only the CEHZ root name
    /// from attributes; the member attributes below go unused, and WriteXml names every element
    /// itself.
    /// </summary>
    [XmlRoot("CEHZ")]
    public class XmlRootObject : IXmlSerializable
    {
        private XmlRootObject() { }

        public XmlRootObject(HlasenieViewModel vm)
        {
            DateTime now = DateTime.Now;
            // Hatchery farms get report type L and all other farms Z; the same test picks the row
            // type below.
            Typ = vm.Farma.IsLiahen() ? "L" : "Z";
            Datum = now.ToString("dd.MM.yyyy");
            // Combines the farm number, today's date as yyyy.MM.dd and the constant Druh, so the
            // code ends in "/HY/".
            Kod = string.Format("{0} {1}/{2}/", vm.Farma.Cislo, now.ToString("yyyy.MM.dd"), Druh);
            Hlavicka = new XmlHlasenieHlavicka(vm.Farma.Cislo, vm.Farma.Nazov, vm.Year, vm.Month);

            Riadky = new List<XmlRiadok>();

            int currentRiadok = 0;
            int currentStrana = 0;

            // The do-while bodies read Current before calling MoveNext, so the first move has to
            // happen here.
            var enumerator = vm.Records.GetEnumerator(); enumerator.MoveNext();

            if (vm.Farma.IsLiahen())
            {
                do
                {
                    HlasenieLiahneRecordViewModel recordVm = enumerator.Current as HlasenieLiahneRecordViewModel;
                    // A record of another type still takes a row slot; the export constructor
                    // would write "0", so the initializer blanks ExportPocet again.
                    XmlHlasenieLiahenRiadok xmlRecord = recordVm == null ? new XmlHlasenieLiahenRiadok(0, string.Empty) { ExportPocet = string.Empty } : new XmlHlasenieLiahenRiadok(recordVm);
                    // The increment runs before the modulo, so numbering starts at 1, and a count
                    // divisible by 15 maps to 15. For example, the 15th row gets 15 and the 16th
                    // gets 1.
                    xmlRecord.Riadok = ++currentRiadok % 15 == 0 ? 15 : currentRiadok % 15;
                    // currentStrana starts at 0 and is incremented when Riadok is 1, so the first
                    // row is on page 1 and the 16th on page 2.
                    xmlRecord.Strana = xmlRecord.Riadok == 1 ? ++currentStrana : currentStrana;

                    Riadky.Add(xmlRecord);

                    // The first transfer group fills the record's own export columns, and each
                    // further group gets a continuation row in the same numbering, so a record
                    // with three groups takes three rows.
                    if (recordVm != null && recordVm.PresunyGroup.Count() > 0)
                    {
                        Tuple<string, int> firstPresun = recordVm.PresunyGroup.First();
                        xmlRecord.ExportPocet = firstPresun.Item2.ToString();
                        xmlRecord.ExportStat = firstPresun.Item1;

                        foreach (Tuple<string, int> rowPresun in recordVm.PresunyGroup.Skip(1))
                        {
                            XmlHlasenieLiahenRiadok xmlPresunRecord = new XmlHlasenieLiahenRiadok(rowPresun.Item2, rowPresun.Item1);
                            xmlPresunRecord.Riadok = ++currentRiadok % 15 == 0 ? 15 : currentRiadok % 15;
                            xmlPresunRecord.Strana = xmlPresunRecord.Riadok == 1 ? ++currentStrana : currentStrana;

                            Riadky.Add(xmlPresunRecord);
                        }
                    }
                } while (enumerator.MoveNext());
            }
            else
            {
                do
                {
                    HlasenieChovuRecordViewModel recordVm = enumerator.Current as HlasenieChovuRecordViewModel;
                    XmlHlasenieChovRiadok xmlRecord = recordVm == null ? new XmlHlasenieChovRiadok() : new XmlHlasenieChovRiadok(recordVm);
                    xmlRecord.Riadok = ++currentRiadok % 15 == 0 ? 15 : currentRiadok % 15;
                    xmlRecord.Strana = xmlRecord.Riadok == 1 ? ++currentStrana : currentStrana;

                    Riadky.Add(xmlRecord);
                    // Unlike the hatchery branch, which keeps going, here a record of another type
                    // writes its placeholder row and ends the loop.
                    if (recordVm == null) break;

                    // pairing presun rows is the same as in PdfHlasenie.SetupChov()
                    // IEModels may have less rows than presunRows so we need to start with presunRows in joining
                    var vyvozyOrdered = recordVm.PresunyGroup
                        .Where(x => x.Item2 > 0)
                        .Select((Row, RowNumber) => new { RowNumber = RowNumber + 1, Row })
                        .OrderBy(x => x.Row.Item1);
                    var dovozyOrdered = recordVm.PresunyGroup
                        .Where(x => x.Item3 > 0)
                        .Select((Row, RowNumber) => new { RowNumber = RowNumber + 1, Row })
                        .OrderBy(x => x.Row.Item1);

                    // Pairs the nth export with the nth import by RowNumber. The objects with a
                    // null Row are passed for a side that has no entry, and the ?. in the
                    // projection turns that side into a null count and code.
                    var result = vyvozyOrdered.FullOuterJoin(dovozyOrdered, x => x.RowNumber, y => y.RowNumber,
                        (x, y, id) => new JoinedIEModel
                        {
                            Vyvoz = x.Row?.Item2,
                            VyvozKodKrajiny = x.Row?.Item1,
                            Dovoz = y.Row?.Item3,
                            DovozKodKrajiny = y.Row?.Item1
                        }, new { RowNumber = 0, Row = (System.Tuple<string, int, int>)null }, new { RowNumber = 0, Row = (System.Tuple<string, int, int>)null }, null);

                    if (recordVm != null && result.Count() > 0)
                    {
                        JoinedIEModel firstRow = result.First();

                        // A missing side becomes an empty element, so a row can carry an export
                        // without an import or the reverse.
                        xmlRecord.ExportPocet = firstRow.Vyvoz.HasValue ? firstRow.Vyvoz.Value.ToString() : string.Empty;
                        xmlRecord.ImportPocet = firstRow.Dovoz.HasValue ? firstRow.Dovoz.Value.ToString() : string.Empty;
                        xmlRecord.ExportStat = firstRow.VyvozKodKrajiny ?? string.Empty;
                        xmlRecord.ImportStat = firstRow.DovozKodKrajiny ?? string.Empty;

                        foreach (var rowIE in result.Skip(1))
                        {
                            // Continuation rows repeat the record's species, category and
                            // character but leave every stock column empty.
                            XmlHlasenieChovRiadok xmlPresunRecord = new XmlHlasenieChovRiadok(recordVm.Record.Druh.ToString(), recordVm.Record.Kategoria.ToString(), recordVm.Record.Charakter.ToString(), rowIE);
                            xmlPresunRecord.Riadok = ++currentRiadok % 15 == 0 ? 15 : currentRiadok % 15;
                            xmlPresunRecord.Strana = xmlPresunRecord.Riadok == 1 ? ++currentStrana : currentStrana;

                            Riadky.Add(xmlPresunRecord);
                        }
                    }
                } while (enumerator.MoveNext());
            }

            XmlRiadok.ResetCounter();
        }

        /// <summary>
        /// Needs at least one view model: the header, Kod and direction come from the first element
        /// only.
        /// </summary>
        public XmlRootObject(List<PresunViewModel> viewModels, PresunType presunType, Boolean rusenie)
        {
            var enumerator = viewModels.GetEnumerator();
            enumerator.MoveNext();
            var viewModel = enumerator.Current;

            Farma zdroj = null;
            Farma ciel = null;

            // PRISUN takes FarmaDO as source and Farma as target, and ODSUN the reverse; any other
            // value leaves both null, which XmlPresunHlavicka cannot read.
            switch (presunType)
            {
                case PresunType.PRISUN:
                    zdroj = viewModel.Register.FarmaDO;
                    ciel = viewModel.Register.Farma;
                    break;
                case PresunType.ODSUN:
                    zdroj = viewModel.Register.Farma;
                    ciel = viewModel.Register.FarmaDO;
                    break;
            }

            DateTime now = DateTime.Now;
            Typ = "P";
            Datum = now.ToString("dd.MM.yyyy");
            // Always starts with Register.Farma's number and then RegCisloDO, whatever the
            // direction.
            Kod = string.Format("{0} {1} {2}/{3}/", viewModel.Register.Farma.Cislo, viewModel.Register.RegCisloDO, now.ToString("yyyy.MM.dd"), Druh);
            Hlavicka = new XmlPresunHlavicka(zdroj, ciel, viewModel.Sprostredkovatel, rusenie);

            Riadky = new List<XmlRiadok>();

            int currentRiadok = 0;
            int currentStrana = 0;

            // Each view model gives exactly one row, so 31 view models fill pages 1 to 3.
            do
            {
                XmlPresunRiadok xmlRecord = new XmlPresunRiadok(enumerator.Current, presunType);
                xmlRecord.Riadok = ++currentRiadok % 15 == 0 ? 15 : currentRiadok % 15;
                xmlRecord.Strana = xmlRecord.Riadok == 1 ? ++currentStrana : currentStrana;

                Riadky.Add(xmlRecord);
            } while (enumerator.MoveNext());

            XmlRiadok.ResetCounter();
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            throw new NotImplementedException("Deserialization is not supported!");
        }

        /// <summary>
        /// Writes the top-level elements in a fixed order with the user, count and timing fields
        /// always empty, then the header, then every row inside one RIADKY element.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Mapping the empty prefix to the empty namespace keeps XmlSerializer from adding
            // xmlns:xsi and xmlns:xsd to each nested HLAVICKA and RIADOK element.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            writer.WriteElementString("DRUH", Druh);
            writer.WriteElementString("TYP", Typ);
            writer.WriteElementString("DATUM", Datum);
            writer.WriteElementString("KOD", Kod);
            writer.WriteElementString("REPORT_ID", string.Empty);
            writer.WriteElementString("UZIVATEL", string.Empty);
            writer.WriteElementString("POCET_RIADKOV", string.Empty);
            writer.WriteElementString("POCET_ZNAKOV", string.Empty);
            writer.WriteElementString("DATUM_START", string.Empty);
            writer.WriteElementString("DATUM_KONIEC", string.Empty);
            writer.WriteElementString("DOBA_ZADAVANIA", string.Empty);
            writer.WriteElementString("UZIVATEL_2", string.Empty);
            writer.WriteElementString("POCET_RIADKOV_2", string.Empty);
            writer.WriteElementString("POCET_ZNAKOV_2", string.Empty);
            writer.WriteElementString("DATUM_START_2", string.Empty);
            writer.WriteElementString("DATUM_KONIEC_2", string.Empty);
            writer.WriteElementString("DOBA_ZADAVANIA_2", string.Empty);

            // The header is serialized by its runtime type, so each header class keeps its own
            // element names under the HLAVICKA root.
            XmlSerializer headerSerializer = GetSerializer(Hlavicka.GetType(), "HLAVICKA");
            headerSerializer.Serialize(writer, Hlavicka, ns);

            writer.WriteStartElement("RIADKY");

            // One serializer, chosen from the first row's type, writes every row, so all rows must
            // share that type. Each constructor adds at least one row, which First needs, and adds
            // rows of a single class.
            XmlSerializer recordSerializer = GetSerializer(Riadky.First().GetType(), "RIADOK");
            foreach (XmlRiadok row in Riadky)
            {
                recordSerializer.Serialize(writer, row, ns);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// A serializer built with a root attribute generates an assembly of its own that is never
        /// unloaded, so one is built per type and kept.
        /// </summary>
        private static XmlSerializer GetSerializer(Type type, string root)
        {
            // The cache key is the type alone, so a type must always be requested with the same
            // root name; header types use only HLAVICKA and row types only RIADOK.
            if (!serializers.TryGetValue(type, out XmlSerializer serializer))
            {
                serializer = new XmlSerializer(type, new XmlRootAttribute(root));
                serializers.Add(type, serializer);
            }
            return serializer;
        }

        private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

        /// <summary>
        /// Constant HY, written as the DRUH element and at the end of Kod.
        /// </summary>
        [XmlElement("DRUH")]
        public string Druh { get { return "HY"; } }

        [XmlElement("TYP")]
        public string Typ { get; set; }

        [XmlElement("DATUM")]
        public string Datum { get; set; }

        [XmlElement("KOD")]
        public string Kod { get; set; }

        [XmlElement("HLAVICKA")]
        public XmlHlavicka Hlavicka { get; set; }

        [XmlArray("RIADKY")]
        [XmlArrayItem("RIADOK")]
        public List<XmlRiadok> Riadky { get; set; }
    }
}
