using System;
using WeldeTia.db;

namespace WeldeTia
{
    /// <summary>
    /// Thrown when a change would make a register row's closing count (KonecnyStav) negative.
    /// Register is the first such row, as it was before the change.
    /// </summary>
    public class InvalidKonecnyStavException : Exception
    {
        public Register Register { get; }

        public InvalidKonecnyStavException(Register register, string message) : base(message)
        {
            this.Register = register;
        }
    }
}
