/*
 * Holds one RIADOK row of a livestock report, with every count stored as a string so that a zero
 * can be written as an empty element. The view-model constructor fills the stock columns of a
 * record's own row. The JoinedIEModel constructor builds a continuation row that carries only one
 * export/import pair under the same species, category and character. XmlRootObject creates these
 * rows, sets their row and page numbers, and overwrites the export and import columns of a
 * record's own row with its first pair.
 */
using System;
using WeldeTia.Enums;
using WeldeTia.ViewModels;
using System.Xml.Serialization;

namespace WeldeTia.XML
{
    [Serializable]
    public class XmlHlasenieChovRiadok : XmlRiadok
    {
        /// <summary>
        /// Placeholder row with every column empty; XmlRootObject adds it for a record that is not
        /// a HlasenieChovuRecordViewModel.
        /// </summary>
        public XmlHlasenieChovRiadok() : base(string.Empty, string.Empty, string.Empty)
        {
            PociatocnyStav = string.Empty;
            Uhyn = string.Empty;
            Strata = string.Empty;
            DrobnyPredaj = string.Empty;
            KonecnyStav = string.Empty;
            ExportPocet = string.Empty;
            ExportStat = string.Empty;
            ImportPocet = string.Empty;
            ImportStat = string.Empty;
        }

        /// <summary>
        /// Requires vm.Record to be a RegisterChovuViewModel and vm.PociatocnyStav to have a value,
        /// otherwise the reads below throw.
        /// </summary>
        public XmlHlasenieChovRiadok(HlasenieChovuRecordViewModel vm) : base(vm.Record.Druh.ToString(), vm.Record.Kategoria.ToString(), vm.Record.Charakter.ToString())
        {
            RegisterChovuViewModel rvm = vm.Record as RegisterChovuViewModel;
            PociatocnyStav = vm.PociatocnyStav.Value.ToString();
            // Zero loss counts become empty elements (0 gives "", 3 gives "3"), but the start and
            // end stock are written even when zero.
            Uhyn = rvm.Uhyn == 0 ? string.Empty : rvm.Uhyn.ToString();
            Strata = rvm.Strata == 0 ? string.Empty : rvm.Strata.ToString();
            DrobnyPredaj = rvm.DrobnyPredaj == 0 ? string.Empty : rvm.DrobnyPredaj.ToString();
            KonecnyStav = vm.Record.KonecnyStav.ToString();

            ExportPocet = string.Empty;
            ExportStat = string.Empty;
            ImportPocet = string.Empty;
            ImportStat = string.Empty;
        }

        public XmlHlasenieChovRiadok(string druh, string kategoria, string charakter, JoinedIEModel joinedIEModel) : base(druh, kategoria, charakter)
        {
            PociatocnyStav = string.Empty;
            Uhyn = string.Empty;
            Strata = string.Empty;
            DrobnyPredaj = string.Empty;
            KonecnyStav = string.Empty;
            // A null, zero or negative count blanks both the count and the country, so a country
            // code is never written without its count.
            if (joinedIEModel.Vyvoz.GetValueOrDefault(0) > 0)
            {
                ExportPocet = joinedIEModel.Vyvoz.Value.ToString();
                ExportStat = joinedIEModel.VyvozKodKrajiny;
            }
            else
            {
                ExportPocet = string.Empty;
                ExportStat = string.Empty;
            }

            if (joinedIEModel.Dovoz.GetValueOrDefault(0) > 0)
            {
                ImportPocet = joinedIEModel.Dovoz.Value.ToString();
                ImportStat = joinedIEModel.DovozKodKrajiny;
            }
            else
            {
                ImportPocet = string.Empty;
                ImportStat = string.Empty;
            }
        }

        [XmlElement("STAV_ZACIATOK")]
        public string PociatocnyStav { get; set; }

        [XmlElement("UHYN")]
        public string Uhyn { get; set; }

        [XmlElement("STRATA")]
        public string Strata { get; set; }

        [XmlElement("DROBNY_PREDAJ")]
        public string DrobnyPredaj { get; set; }

        [XmlElement("EXPORT_POCET")]
        public string ExportPocet { get; set; }

        [XmlElement("EXPORT_STAT")]
        public string ExportStat { get; set; }

        [XmlElement("IMPORT_POCET")]
        public string ImportPocet { get; set; }

        [XmlElement("IMPORT_STAT")]
        public string ImportStat { get; set; }

        [XmlElement("STAV_KONIEC")]
        public string KonecnyStav { get; set; }
    }
}
