using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WeldeTia.db;
using WeldeTia.Farm;

namespace WeldeTia.Converters
{
    /// <summary>
    /// Reads the farms file into JsonFarma. Each farm of its "Farmy" array becomes a new Farma
    /// entity with new address, contact and holder entities, ready to be inserted as they are
    /// (a legal person may be one already stored, see ToDrzitel).
    /// The parts of a farm have the shape of the classes nested in JsonFarma. Read only.
    /// </summary>
    public class JsonFarmaConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(JsonFarma);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var farmy = new List<Farma>();
            var ica = new HashSet<int>();
            foreach (var farma in JObject.Load(reader)["Farmy"])
            {
                farmy.Add(new Farma
                {
                    Cislo = (string)farma["Cislo"],
                    Nazov = (string)farma["Nazov"],
                    Licencia = (bool)farma["Licencia"],
                    Hash = (string)farma["Hash"],
                    Adresa = ToAdresa(farma["Adresa"]?.ToObject<JsonFarma.Adresa>()),
                    Kontakt = ToKontakt(farma["Kontakt"]?.ToObject<JsonFarma.Kontakt>()),
                    Drzitel = ToDrzitel(farma["Drzitel"], ica)
                });
            }
            return new JsonFarma { Farmy = farmy };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A legal person already stored, or met earlier in the file, is linked by its ICO only:
        /// its entity keeps one holder, so giving it to a second one would unlink the first.
        /// </summary>
        private static Drzitel ToDrzitel(JToken token, HashSet<int> ica)
        {
            var drzitel = token?.ToObject<JsonFarma.Drzitel>();
            if (drzitel == null)
                return null;
            var result = new Drzitel { FyzickaOsoba = ToFyzickaOsoba(drzitel.FyzickaOsoba) };
            var po = drzitel.PravnickaOsoba;
            if (po == null)
                return result;
            int ico = po.ICO;
            if (!ica.Add(ico) || DatabaseUtils.Instance.SelectByID(ico) != null)
                result.PravnickaOsoba_ID = ico;
            else
                result.PravnickaOsoba = new PravnickaOsoba
                {
                    ICO = ico,
                    Nazov = po.Nazov,
                    Adresa = ToAdresa(po.Adresa),
                    Kontakt = ToKontakt(po.Kontakt),
                    Konatel = ToFyzickaOsoba(po.FyzickaOsoba)
                };
            return result;
        }

        /// <summary>
        /// The file has the PSC as a number, which drops a leading zero; it is stored as five
        /// digits.
        /// </summary>
        private static Adresa ToAdresa(JsonFarma.Adresa adresa)
        {
            return adresa == null ? null : new Adresa { Obec = adresa.Obec, Ulica = adresa.Ulica, Cislo_Ulice = adresa.Cislo_Ulice, PSC = adresa.PSC.ToString("00000") };
        }

        private static Kontakt ToKontakt(JsonFarma.Kontakt kontakt)
        {
            return kontakt == null ? null : new Kontakt { Mobil = kontakt.Mobil, Telefon = kontakt.Telefon, Fax = kontakt.Fax, Email = kontakt.Email };
        }

        private static FyzickaOsoba ToFyzickaOsoba(JsonFarma.FyzickaOsoba fo)
        {
            return fo == null ? null : new FyzickaOsoba
            {
                Meno = fo.Meno,
                Priezvisko = fo.Priezvisko,
                Titul_Pred = fo.Titul_Pred,
                Titul_Za = fo.Titul_Za,
                Adresa = ToAdresa(fo.Adresa),
                Kontakt = ToKontakt(fo.Kontakt)
            };
        }
    }
}
