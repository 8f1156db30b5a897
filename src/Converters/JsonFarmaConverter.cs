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
    /// entity with new address, contact and holder entities, ready to be inserted as they are.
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
            foreach (var farma in JObject.Load(reader)["Farmy"])
            {
                var drzitel = farma["Drzitel"]?.ToObject<JsonFarma.Drzitel>();
                var po = drzitel?.PravnickaOsoba;
                farmy.Add(new Farma
                {
                    Cislo = (string)farma["Cislo"],
                    Nazov = (string)farma["Nazov"],
                    Licencia = (bool)farma["Licencia"],
                    Hash = (string)farma["Hash"],
                    Adresa = ToAdresa(farma["Adresa"]?.ToObject<JsonFarma.Adresa>()),
                    Kontakt = ToKontakt(farma["Kontakt"]?.ToObject<JsonFarma.Kontakt>()),
                    Drzitel = drzitel == null ? null : new Drzitel
                    {
                        FyzickaOsoba = ToFyzickaOsoba(drzitel.FyzickaOsoba),
                        PravnickaOsoba = po == null ? null : new PravnickaOsoba
                        {
                            // Taken from the file as a whole number: a float holds an eight-digit
                            // ICO only approximately.
                            ICO = (int)farma["Drzitel"]["PravnickaOsoba"]["ICO"],
                            Nazov = po.Nazov,
                            Adresa = ToAdresa(po.Adresa),
                            Kontakt = ToKontakt(po.Kontakt),
                            Konatel = ToFyzickaOsoba(po.FyzickaOsoba)
                        }
                    }
                });
            }
            return new JsonFarma { Farmy = farmy };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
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
