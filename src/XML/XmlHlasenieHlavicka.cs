/*
 * Header of a monthly report: the reporting farm's registration number and name, written as
 * REG_CISLO and NAZOV through the overridden base properties, plus year and month; XmlRootObject
 * serializes it under a HLAVICKA root.
 */
using System;
using System.Xml.Serialization;

namespace WeldeTia.XML
{
    [Serializable]
    public class XmlHlasenieHlavicka : XmlHlavicka
    {
        private XmlHlasenieHlavicka() { }

        public XmlHlasenieHlavicka(string cisloFarmy, string nazovFarmy, int rok, int mesiac)
        {
            CisloFarmy_Zdroj = cisloFarmy;
            NazovFarmy_Zdroj = nazovFarmy;
            Rok = rok;
            Mesiac = mesiac;
        }

        [XmlElement(ElementName = "REG_CISLO")]
        public override string CisloFarmy_Zdroj { get; set; }

        [XmlElement(ElementName = "NAZOV")]
        public override string NazovFarmy_Zdroj { get; set; }

        [XmlElement(ElementName = "MESIAC")]
        public int Mesiac { get; set; }

        [XmlElement(ElementName = "ROK")]
        public int Rok { get; set; }
    }
}
