/*
 * Defines the seven breeding characters as fixed shared instances, each with a numeric value from
 * 1 to 7, a two-digit code such as "04" and the list of Kategoria values it allows. Codes from
 * outside become instances through the explicit string cast, and ordering comes from the base
 * class, which compares the numeric value.
 */
using System.ComponentModel;
using WeldeTia.Interfaces;

namespace WeldeTia.Enums
{
    public sealed class CharakterChovu : IDruhKatChar
    {
        /// <summary>
        /// Set only in the constructor; PouzitelneKategorie returns this same array, not a copy.
        /// </summary>
        private readonly Kategoria[] pouzitelneKategorie;

        /// <summary>
        /// Description holds display text; ToString ignores it and returns the code instead.
        /// </summary>
        [Description("Šľachtiteľský chov")]
        public static CharakterChovu SLACHTITELSKY_CHOV = new CharakterChovu(1, "01");

        [Description("Starorodičia")]
        public static CharakterChovu STARO_RODICIA = new CharakterChovu(2, "02");

        [Description("Rodičia")]
        public static CharakterChovu RODICIA = new CharakterChovu(3, "03");

        [Description("Odchov")]
        public static CharakterChovu ODCHOV = new CharakterChovu(4, "04");

        [Description("Produkčná perióda")]
        public static CharakterChovu PRODUKCNA_PERIODA = new CharakterChovu(5, "05");

        [Description("Výkrm")]
        public static CharakterChovu VYKRM = new CharakterChovu(6, "06");

        [Description("Nosnice produkujúce vajcia na ľudskú spotrebu")]
        public static CharakterChovu NOSNICE_PRODUKUJUCE_VAJCIA_NA_LUDSKU_SPOTREBU = new CharakterChovu(7, "07");

        private CharakterChovu(int value, string name) : base(value, name)
        {
            // Values 1–3 allow MASOVA_LINIA and NOSIVA_LINIA, 4–5 add UZITKOVA_HYDINA, and 6–7
            // allow only UZITKOVA_HYDINA; for example, ODCHOV (4) gets three entries.
            switch (value)
            {
                case 1:
                case 2:
                case 3:
                    pouzitelneKategorie = new Kategoria[] { Kategoria.MASOVA_LINIA, Kategoria.NOSIVA_LINIA };
                    break;
                case 4:
                case 5:
                    pouzitelneKategorie = new Kategoria[] { Kategoria.MASOVA_LINIA, Kategoria.NOSIVA_LINIA, Kategoria.UZITKOVA_HYDINA };
                    break;
                case 6:
                case 7:
                    pouzitelneKategorie = new Kategoria[] { Kategoria.UZITKOVA_HYDINA };
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the shared instance, so equal codes give the same object; unknown codes,
        /// including "5" without its leading zero, give null.
        /// </summary>
        public static explicit operator CharakterChovu(string v)
        {
            switch (v)
            {
                case "01": return SLACHTITELSKY_CHOV;
                case "02": return STARO_RODICIA;
                case "03": return RODICIA;
                case "04": return ODCHOV;
                case "05": return PRODUKCNA_PERIODA;
                case "06": return VYKRM;
                case "07": return NOSNICE_PRODUKUJUCE_VAJCIA_NA_LUDSKU_SPOTREBU;
                default: return null;
            }
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Looks up the code passed in, not this instance's own code: VYKRM.GetName("01") returns
        /// "SLACHTITELSKY_CHOV".
        /// </summary>
        public override string GetName(string name)
        {
            switch (name)
            {
                case "01": return nameof(SLACHTITELSKY_CHOV);
                case "02": return nameof(STARO_RODICIA);
                case "03": return nameof(RODICIA);
                case "04": return nameof(ODCHOV);
                case "05": return nameof(PRODUKCNA_PERIODA);
                case "06": return nameof(VYKRM);
                case "07": return nameof(NOSNICE_PRODUKUJUCE_VAJCIA_NA_LUDSKU_SPOTREBU);
                default: return null;
            }
        }

        public Kategoria[] PouzitelneKategorie => pouzitelneKategorie;

        /// <summary>
        /// Builds a new array on every call, in ascending value order.
        /// </summary>
        public static CharakterChovu[] GetValues()
        {
            return new CharakterChovu[] {
            SLACHTITELSKY_CHOV, STARO_RODICIA, RODICIA, ODCHOV, PRODUKCNA_PERIODA, VYKRM, NOSNICE_PRODUKUJUCE_VAJCIA_NA_LUDSKU_SPOTREBU
            };
        }

        /// <summary>
        /// Compares the number, not the code text: "7" and "07" give true, "08" gives false, and
        /// non-numeric text makes Convert.ToInt32 throw FormatException.
        /// </summary>
        public static bool Exists(string value)
        {
            return System.Convert.ToInt32(value) < 8 && System.Convert.ToInt32(value) > 0;
        }
    }
}
