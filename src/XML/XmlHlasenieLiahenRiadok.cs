/*
 * Holds one RIADOK row of a hatchery report with counts stored as strings. One constructor fills
 * the stock columns from a record; the other builds a continuation row carrying only one export
 * count and country. XmlRootObject sets the row and page numbers and writes a record's first
 * export into the record's own row.
 */
using System;
using System.Xml.Serialization;
using WeldeTia.Enums;
using WeldeTia.ViewModels;

namespace WeldeTia.XML
{
    [Serializable]
    public class XmlHlasenieLiahenRiadok : XmlRiadok
    {
        /// <summary>
        /// Only for XmlSerializer, which needs a parameterless constructor.
        /// </summary>
        private XmlHlasenieLiahenRiadok() : base(string.Empty, string.Empty, string.Empty)
        {
            // dummy do not use
        }

        /// <summary>
        /// Requires vm.Record to be a RegisterLiahneViewModel; zero counts for stocking, hatching
        /// and sales become empty, while KonecnyStav is always written.
        /// </summary>
        public XmlHlasenieLiahenRiadok(HlasenieLiahneRecordViewModel vm) : base(vm.Record.Druh.ToString(), vm.Record.Kategoria.ToString(), vm.Record.Charakter.ToString())
        {
            RegisterLiahneViewModel rvm = vm.Record as RegisterLiahneViewModel;

            Naskladnenie = rvm.Naskladnenie == 0 ? string.Empty : rvm.Naskladnenie.ToString();
            KonecnyStav = rvm.KonecnyStav.ToString();
            Vyliahnutie = rvm.Vyliahnutie == 0 ? string.Empty : rvm.Vyliahnutie.ToString();
            Predaj = rvm.Predaj == 0 ? string.Empty : rvm.Predaj.ToString();
        }

        /// <summary>
        /// Species, category and character stay empty, so the row shows only the export pair; an
        /// exportPocet of 0 is written as "0".
        /// </summary>
        public XmlHlasenieLiahenRiadok(int exportPocet, string exportStat) : base(string.Empty, string.Empty, string.Empty)
        {
            Naskladnenie = string.Empty;
            KonecnyStav = string.Empty;
            Vyliahnutie = string.Empty;
            Predaj = string.Empty;
            ExportPocet = exportPocet.ToString();
            ExportStat = exportStat;
        }

        [XmlElement("POCET_INKUBATOR")]
        public string Naskladnenie
        {
            get; set;
        }

        [XmlElement("POCET_INKUBACIA")]
        public string KonecnyStav
        {
            get; set;
        }

        [XmlElement("POCET_VYLIAHNUTE")]
        public string Vyliahnutie
        {
            get; set;
        }

        [XmlElement("DROBNY_PREDAJ")]
        public string Predaj
        {
            get; set;
        }

        [XmlElement("EXPORT_POCET")]
        public string ExportPocet
        {
            get; set;
        }

        [XmlElement("EXPORT_STAT")]
        public string ExportStat
        {
            get; set;
        }
    }
}
