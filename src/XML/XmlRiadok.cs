/*
 * Base for row records serialized by XmlSerializer, where each instance gets an "r"-prefixed
 * sequential attribute id from a shared static counter.
 */
using System.Xml.Serialization;

namespace WeldeTia.XML
{
    [System.Serializable]
    public abstract class XmlRiadok
    {
        /// <summary>
        /// One counter shared by every derived row type, so ids are unique across all of them until
        /// reset.
        /// </summary>
        [XmlIgnore]
        private static int InternalID;

        [XmlAttribute("cislo")]
        public string ID { get; set; }

        [XmlElement("LIST")]
        public int Strana { get; set; }

        [XmlElement("CISLO_RIADKU")]
        public int Riadok { get; set; }

        [XmlElement("DRUH_HYDINY")]
        public string Druh { get; set; }

        [XmlElement("KATEGORIA_HYDINY")]
        public string Kategoria { get; set; }

        [XmlElement("CHARAKTER_CHOVU")]
        public string Charakter { get; set; }

        private XmlRiadok()
        {
            // Post-increment uses the current value first: a counter at 0 yields "r0", then 1.
            ID = "r" + InternalID++;
        }

        public XmlRiadok(string druh = "", string kategoria = "", string charakter = "") : this()
        {
            Druh = druh;
            Kategoria = kategoria;
            Charakter = charakter;
        }

        /// <summary>
        /// Makes the next row created get "r0".
        /// </summary>
        public static void ResetCounter()
        {
            InternalID = 0;
        }
    }
}
