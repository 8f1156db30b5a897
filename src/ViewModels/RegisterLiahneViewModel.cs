/*
 * Adds hatchery-specific daily counts to the shared register fields. Two setters clear a
 * counterpart field when their own count is zero: Odsun clears RegCisloDO and Vyvoz clears
 * KodKrajiny. Each depends on a single count, unlike the paired rule for breeding registers.
 */
using System.Runtime.CompilerServices;
using WeldeTia.db;
using WeldeTia.Interfaces;

namespace WeldeTia.ViewModels
{
    /// <summary>
    /// Implements IExport but not IImport.
    /// </summary>
    public class RegisterLiahneViewModel : RegisterViewModel, IExport
    {
        private int naskladnenie;
        public int Naskladnenie
        {
            get
            {
                return this.naskladnenie;
            }
            set
            {
                this.naskladnenie = value;
                this.OnPropertyChanged("Naskladnenie");
            }
        }

        private int vyradenie;
        public int Vyradenie
        {
            get
            {
                return this.vyradenie;
            }
            set
            {
                this.vyradenie = value;
                this.OnPropertyChanged("Vyradenie");
            }
        }

        private int vyliahnutie;
        public int Vyliahnutie
        {
            get
            {
                return this.vyliahnutie;
            }
            set
            {
                this.vyliahnutie = value;
                this.OnPropertyChanged("Vyliahnutie");
            }
        }

        private int predaj;
        public int Predaj
        {
            get
            {
                return this.predaj;
            }
            set
            {
                this.predaj = value;
                this.OnPropertyChanged("Predaj");
            }
        }

        private int odsun;
        public int Odsun
        {
            get
            {
                return this.odsun;
            }
            set
            {
                this.odsun = value;
                // Depends on Odsun alone, so any zero assignment drops the counterpart
                // registration number.
                if (this.odsun == 0)
                    this.RegCisloDO = null;
                this.OnPropertyChanged("Odsun");
            }
        }

        private int vyvoz;
        public int Vyvoz
        {
            get
            {
                return this.vyvoz;
            }
            set
            {
                this.vyvoz = value;
                // Depends on Vyvoz alone, so any zero assignment drops the country code.
                if (this.vyvoz == 0)
                    this.KodKrajiny = null;
                this.OnPropertyChanged("Vyvoz");
            }
        }

        public RegisterLiahneViewModel()
        { }

        /// <summary>
        /// The constructors assign through the setters after the base has loaded RegCisloDO and
        /// KodKrajiny. A stored row with Vyvoz 0 therefore ends with KodKrajiny null, even if the
        /// row had a code. Likewise, a row with Odsun 0 ends with RegCisloDO null. A null
        /// registerLiahne leaves the counts at 0, with Exists false and the given farm.
        /// </summary>
        public RegisterLiahneViewModel(RegisterLiahne registerLiahne, Farma farma) : base(registerLiahne?.Register, farma)
        {
            if (registerLiahne != null)
            {
                this.Naskladnenie = registerLiahne.Naskladnenie;
                this.Vyliahnutie = registerLiahne.Vyliahnutie;
                this.Vyradenie = registerLiahne.Vyradenie;
                this.Predaj = registerLiahne.Predaj;
                this.Vyvoz = registerLiahne.Vyvoz;
                this.Odsun = registerLiahne.Odsun;
            }
        }

        /// <summary>
        /// Takes the farm from the register. A null registerLiahne makes both base arguments null.
        /// </summary>
        public RegisterLiahneViewModel(RegisterLiahne registerLiahne) : base(registerLiahne?.Register, registerLiahne?.Register.Farma)
        {
            if (registerLiahne != null)
            {
                this.Naskladnenie = registerLiahne.Naskladnenie;
                this.Vyliahnutie = registerLiahne.Vyliahnutie;
                this.Vyradenie = registerLiahne.Vyradenie;
                this.Predaj = registerLiahne.Predaj;
                this.Vyvoz = registerLiahne.Vyvoz;
                this.Odsun = registerLiahne.Odsun;
            }
        }

        public static implicit operator RegisterLiahneViewModel(RegisterLiahne v)
        {
            // Converts only records that DatabaseUtils reports as contained. Any other value
            // yields an empty view model with Exists false, Datum set to today and Farma null.
            if (DatabaseUtils.Instance.ContainsRegisterRecord(v))
                return new RegisterLiahneViewModel(v);
            return new RegisterLiahneViewModel((RegisterLiahne)null);
        }
    }
}
