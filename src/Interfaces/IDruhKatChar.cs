/*
 * Abstract base for the code-list types that stores the numeric value and the code given by the
 * subclass constructor, and orders instances by that value.
 */
using System;

namespace WeldeTia.Interfaces
{
    public abstract class IDruhKatChar : IComparable
    {
        protected readonly string name;
        protected readonly int value;

        public abstract string GetName(string name);

        public IDruhKatChar(int value, string name)
        {
            this.value = value;
            this.name = name;
        }

        public int CompareTo(object obj)
        {
            // A null argument sorts before this instance; any object that is not an IDruhKatChar
            // throws ArgumentException.
            if (obj == null) return 1;
            var other = obj as IDruhKatChar;
            if (other != null)
                return value.CompareTo(other.value);
            else
                throw new ArgumentException("Object is not of type IDruhKatChar");
        }
    }
}
