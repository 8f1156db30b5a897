/*
 * Pairs a Register with a row number for display in a numbered list. Both values come from the
 * constructor, and the properties neither validate nor raise change notifications, so a bound view
 * will not see later changes.
 */
using WeldeTia.db;

namespace WeldeTia.ViewModels
{
    public sealed class NumberedRegisterViewModel
    {
        private int rowNumber;
        private Register register;

        public NumberedRegisterViewModel(int rowNumber, Register register)
        {
            this.RowNumber = rowNumber;
            this.Register = register;
        }

        public int RowNumber
        {
            get
            {
                return this.rowNumber;
            }
            set
            {
                this.rowNumber = value;
            }
        }

        public Register Register
        {
            get
            {
                return this.register;
            }
            set
            {
                this.register = value;
            }
        }
    }
}
