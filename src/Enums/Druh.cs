/*
 * Defines a closed set of seven Druh instances. Each pairs an integer value from 1 to 7 with the
 * same digit as the string name passed to the base constructor. Explicit casts convert between an
 * int and the shared instance, and ToString returns the digit code. GetName turns that code back
 * into the field's identifier. GetValues and Exists expose the set and its range.
 */
namespace WeldeTia.Enums
{
    using System.ComponentModel;
    using WeldeTia.Interfaces;

    public sealed class Druh : IDruhKatChar
    {
        [Description("Kury")]
        public static readonly Druh KURY = new Druh(1, "1");

        [Description("Morky")]
        public static readonly Druh MORKY = new Druh(2, "2");

        [Description("Husi")]
        public static readonly Druh HUSI = new Druh(3, "3");

        [Description("Kačice")]
        public static readonly Druh KACICE = new Druh(4, "4");

        [Description("Bažanty")]
        public static readonly Druh BAZANTY = new Druh(5, "5");

        [Description("Prepelice")]
        public static readonly Druh PREPELICE = new Druh(6, "6");

        [Description("Bežce")]
        public static readonly Druh BEZCE = new Druh(7, "7");

        /// <summary>
        /// Private, so the seven static fields are the only instances ever created, and two Druh
        /// references are equal only when they are the same field.
        /// </summary>
        private Druh(int value, string name)
          : base(value, name)
        {
        }

        public static explicit operator int(Druh v)
        {
            return v.value;
        }

        /// <summary>
        /// Returns the shared instance for 1 to 7, so (Druh)3 gives HUSI. Any other value returns
        /// null rather than throwing, so callers must test the result or call Exists first.
        /// </summary>
        public static explicit operator Druh(int v)
        {
            switch (v)
            {
                case 1:
                    return KURY;

                case 2:
                    return MORKY;

                case 3:
                    return HUSI;

                case 4:
                    return KACICE;

                case 5:
                    return BAZANTY;

                case 6:
                    return PREPELICE;

                case 7:
                    return BEZCE;

                default:
                    return null;
            }
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Ignores the instance and maps a digit code to the matching field's identifier, so "4"
        /// gives "KACICE". Codes outside "1" to "7", including null, give null.
        /// </summary>
        public override string GetName(string name)
        {
            switch (name)
            {
                case "1":
                    return "KURY";

                case "2":
                    return "MORKY";

                case "3":
                    return "HUSI";

                case "4":
                    return "KACICE";

                case "5":
                    return "BAZANTY";

                case "6":
                    return "PREPELICE";

                case "7":
                    return "BEZCE";

                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds a new array in value order on every call, so a caller that changes the array does
        /// not affect later calls.
        /// </summary>
        public static Druh[] GetValues()
        {
            return new Druh[]
            {
            KURY,
            MORKY,
            HUSI,
            KACICE,
            BAZANTY,
            PREPELICE,
            BEZCE
            };
        }

        /// <summary>
        /// Accepts exactly the values the int cast maps, 1 through 7, so 0 and 8 both return false.
        /// </summary>
        public static bool Exists(int druh)
        {
            return druh < 8 && druh > 0;
        }
    }
}
