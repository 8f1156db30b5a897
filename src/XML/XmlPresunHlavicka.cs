/*
 * Header of a transfer document, naming the source, target and optional intermediary farm by
 * registration number and name, plus a cancellation flag.
 */
using System;
using WeldeTia.db;
using System.Xml.Serialization;

namespace WeldeTia.XML
{
    [Serializable]
    public class XmlPresunHlavicka : XmlHlavicka
    {
        private XmlPresunHlavicka() { }

        /// <summary>
        /// zdroj and ciel must not be null; a null obchodnik writes empty OBCH_ elements instead.
        /// </summary>
        public XmlPresunHlavicka(Farma zdroj, Farma ciel, Farma obchodnik, Boolean rusenie)
        {
            CisloFarmy_Zdroj = zdroj.Cislo;
            NazovFarmy_Zdroj = zdroj.Nazov;
            CisloFarmy_Ciel = ciel.Cislo;
            NazovFarmy_Ciel = ciel.Nazov;
            CisloFarmy_Obch = obchodnik != null ? obchodnik.Cislo : string.Empty;
            NazovFarmy_Obch = obchodnik != null ? obchodnik.Nazov : string.Empty;
            Rusenie = rusenie;
        }

        /// <summary>
        /// The overrides give the base header's source fields the names ZDROJ_REG_CISLO and
        /// ZDROJ_NAZOV.
        /// </summary>
        [XmlElement(ElementName = "ZDROJ_REG_CISLO")]
        public override string CisloFarmy_Zdroj { get; set; }

        [XmlElement(ElementName = "ZDROJ_NAZOV")]
        public override string NazovFarmy_Zdroj { get; set; }

        [XmlElement(ElementName = "CIEL_REG_CISLO")]
        public string CisloFarmy_Ciel { get; set; }

        [XmlElement(ElementName = "CIEL_NAZOV")]
        public string NazovFarmy_Ciel { get; set; }

        [XmlElement(ElementName = "OBCH_REG_CISLO")]
        public string CisloFarmy_Obch { get; set; }

        [XmlElement(ElementName = "OBCH_NAZOV")]
        public string NazovFarmy_Obch { get; set; }

        /// <summary>
        /// XmlSerializer writes this bool as true or false.
        /// </summary>
        [XmlElement(ElementName = "RUSENIE")]
        public Boolean Rusenie { get; set; }
    }
}
