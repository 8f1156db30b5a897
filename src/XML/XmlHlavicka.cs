/*
 * Abstract header base for XmlSerializer: XmlInclude registers both derived headers, and the
 * ignored abstract properties are left for subclasses to implement.
 */
using System.Xml.Serialization;

namespace WeldeTia.XML
{
    [System.Serializable]
    [XmlInclude(typeof(XmlHlasenieHlavicka))]
    [XmlInclude(typeof(XmlPresunHlavicka))]
    public abstract class XmlHlavicka
    {
        [XmlIgnore]
        public abstract string CisloFarmy_Zdroj { get; set; }

        [XmlIgnore]
        public abstract string NazovFarmy_Zdroj { get; set; }
    }
}
