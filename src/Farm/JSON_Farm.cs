/*
 * Holds the farm list read from JSON, with serialization routed through JsonFarmaConverter by the
 * class attribute. Nested classes describe addresses, contacts and the persons that make up a
 * holder. VerifyHash checks a supplied hash string for a farm number. GetHash digests the number
 * with a fixed suffix, and CheckOutput compares that result to the input.
 */
namespace WeldeTia.Farm
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using WeldeTia.Converters;
    using WeldeTia.db;
    using System.Windows;
    using System.Security.Cryptography;
    using System.Text;

    [JsonConverter(typeof(JsonFarmaConverter))]
    public class JsonFarma
    {
        [JsonProperty("Farmy")]
        public List<Farma> Farmy { get; set; }

        internal static bool VerifyHash(string cislo, string inputHash)
        {
            // A new MD5 instance is created for each call and handed to GetHash, so no hashing
            // state carries over between calls.
            var hash = GetHash(MD5.Create(), cislo);
            return CheckOutput(inputHash, hash);
        }

        private static string GetHash(MD5 md5Hash, string cisloFarmy)
        {
            // The suffix is appended before UTF-8 encoding, so the same number always yields the
            // same 16-byte digest.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes($"{cisloFarmy}weldetia"));

            StringBuilder sBuilder = new StringBuilder();

            // Each byte becomes two lowercase hex digits, giving a 32-character string.
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }

        private static bool CheckOutput(string inputHash, string outputHash)
        {
            // Ignoring case lets an uppercase hex input match the lowercase digest. A null input
            // never compares equal to the 32-character hash.
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;
            return comparer.Compare(inputHash, outputHash) == 0;
        }

        [JsonObject("Adresa")]
        public class Adresa
        {
            public string Obec { get; set; }
            public string Ulica { get; set; }
            public string Cislo_Ulice { get; set; }
            public float PSC { get; set; }
        }

        [JsonObject("FyzickaOsoba")]
        public class FyzickaOsoba
        {
            public string Meno { get; set; }
            public string Priezvisko { get; set; }
            public string Titul_Pred { get; set; }
            public string Titul_Za { get; set; }
            public Adresa Adresa { get; set; }
            public Kontakt Kontakt { get; set; }
        }

        [JsonObject("Kontakt")]
        public class Kontakt
        {
            public string Mobil { get; set; }
            public string Telefon { get; set; }
            public string Fax { get; set; }
            public string Email { get; set; }
        }

        /// <summary>
        /// Nests its own FyzickaOsoba alongside its Adresa and Kontakt, so addresses and contacts
        /// can appear at two levels of one holder.
        /// </summary>
        [JsonObject("PravnickaOsoba")]
        public class PravnickaOsoba
        {
            public int ICO { get; set; }
            public string Nazov { get; set; }
            public Adresa Adresa { get; set; }
            public FyzickaOsoba FyzickaOsoba { get; set; }
            public Kontakt Kontakt { get; set; }
        }

        /// <summary>
        /// Holds a FyzickaOsoba and a PravnickaOsoba reference. Nothing here requires either one to
        /// be set or stops both from being set.
        /// </summary>
        [JsonObject("Drzitel")]
        public class Drzitel
        {
            public FyzickaOsoba FyzickaOsoba { get; set; }
            public PravnickaOsoba PravnickaOsoba { get; set; }
        }
    }
}
