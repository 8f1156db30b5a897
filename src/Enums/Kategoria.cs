/*
 * Defines three Kategoria instances, each keyed by one letter (M, N or U) with integer values 1 to
 * 3; the letter is stored as the base name string. Explicit casts convert between the letter and
 * the shared instance, and ToString returns the letter. GetName maps the letter to the field
 * identifier, and Exists checks a letter against the same three cases.
 */
namespace WeldeTia.Enums
{
    using System;
    using System.ComponentModel;
    using WeldeTia.Interfaces;

    public sealed class Kategoria : IDruhKatChar
    {
        [Description("Mäsová línia")]
        public static Kategoria MASOVA_LINIA = new Kategoria(1, 'M');
        [Description("Nosivá línia")]
        public static Kategoria NOSIVA_LINIA = new Kategoria(2, 'N');
        [Description("Úžitková línia")]
        public static Kategoria UZITKOVA_HYDINA = new Kategoria(3, 'U');

        /// <summary>
        /// The letter is stored as a one-character string, which the char cast later reads back.
        /// </summary>
        private Kategoria(int value, char name)
            : base(value, name.ToString())
        {
        }

        /// <summary>
        /// Convert.ToChar on the one-letter name gives back 'M', 'N' or 'U'.
        /// </summary>
        public static explicit operator char(Kategoria v)
        {
            return Convert.ToChar(v.name);
        }

        /// <summary>
        /// Matching is case-sensitive, so 'm' returns null like any other unknown letter.
        /// </summary>
        public static explicit operator Kategoria(char v)
        {
            switch (v)
            {
                case 'M':
                    return MASOVA_LINIA;

                case 'N':
                    return NOSIVA_LINIA;

                case 'U':
                    return UZITKOVA_HYDINA;

                default:
                    return null;
            }
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Maps a letter code such as "N" to "NOSIVA_LINIA"; any other string gives null.
        /// </summary>
        public override string GetName(string name)
        {
            switch (name)
            {
                case "M":
                    return "MASOVA_LINIA";

                case "N":
                    return "NOSIVA_LINIA";

                case "U":
                    return "UZITKOVA_HYDINA";

                default:
                    return null;
            }
        }

        public static Kategoria[] GetValues()
        {
            return new Kategoria[]
            {
            MASOVA_LINIA,
            NOSIVA_LINIA,
            UZITKOVA_HYDINA
            };
        }

        public static bool Exists(char value)
        {
            return value == 'M' || value == 'N' || value == 'U';
        }
    }
}
