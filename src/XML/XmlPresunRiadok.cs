/*
 * Holds one RIADOK row of a transfer document: the register entry's species, category, character
 * and date, and the number of animals moved in the chosen direction.
 */
using System;
using WeldeTia.Enums;
using WeldeTia.Interfaces;
using WeldeTia.ViewModels;
using System.Xml.Serialization;

namespace WeldeTia.XML
{
    [Serializable]
    public class XmlPresunRiadok : XmlRiadok
    {
        private XmlPresunRiadok() : base(string.Empty, string.Empty, string.Empty)
        {
            // dummy do not use
        }

        public XmlPresunRiadok(PresunViewModel viewModel, PresunType presunType) : base(viewModel.Register.Druh.ToString(), viewModel.Register.Kategoria.ToString(), viewModel.Register.Charakter.ToString())
        {
            // Six digits: a two-digit day, month and year with no separators.
            Datum = viewModel.Register.Datum.ToString("ddMMyy");

            // Register must implement IExport for ODSUN and IImport otherwise, or the as-cast
            // gives null and the read throws.
            if (presunType == PresunType.ODSUN)
            {
                Pocet = (viewModel.Register as IExport).Odsun;
            }
            else
            {
                Pocet = (viewModel.Register as IImport).Prisun;
            }
        }

        [XmlElement("DATUM")]
        public string Datum { get; set; }

        [XmlElement("POCET")]
        public int Pocet { get; set; }
    }
}
