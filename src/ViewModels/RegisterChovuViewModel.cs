/*
 * Adds six daily movement counts to the shared register fields for a non-hatchery farm. Two setter
 * pairs keep the counterpart fields consistent with the counts. Dovoz and Vyvoz clear KodKrajiny
 * once both are zero. Prisun and Odsun clear RegCisloDO once both are zero. Because the base
 * constructor loads those counterparts first, the order in which the counts are assigned decides
 * what survives loading.
 */
using System.Runtime.CompilerServices;
using WeldeTia.db;
using WeldeTia.Interfaces;

namespace WeldeTia.ViewModels
{
    public class RegisterChovuViewModel : RegisterViewModel, IImport, IExport
    {
        private int uhyn;
        public int Uhyn
        {
            get
            {
                return this.uhyn;
            }
            set
            {
                this.uhyn = value;
                this.OnPropertyChanged("Uhyn");
            }
        }

        private int strata;
        public int Strata
        {
            get
            {
                return this.strata;
            }
            set
            {
                this.strata = value;
                this.OnPropertyChanged("Strata");
            }
        }

        private int drobnyPredaj;
        public int DrobnyPredaj
        {
            get
            {
                return this.drobnyPredaj;
            }
            set
            {
                this.drobnyPredaj = value;
                this.OnPropertyChanged("DrobnyPredaj");
            }
        }

        private int dovoz;
        public int Dovoz
        {
            get
            {
                return this.dovoz;
            }
            set
            {
                this.dovoz = value;
                // The country code is kept while either Dovoz or Vyvoz is nonzero. For example,
                // with Vyvoz at 3, setting Dovoz to 0 keeps it, and a later Vyvoz of 0 clears it.
                // Raising a count again does not bring it back.
                if (this.dovoz == 0 && this.vyvoz == 0)
                    this.KodKrajiny = null;
                this.OnPropertyChanged("Dovoz");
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
                if (this.dovoz == 0 && this.vyvoz == 0)
                    this.KodKrajiny = null;
                this.OnPropertyChanged("Vyvoz");
            }
        }

        private int prisun;
        public int Prisun
        {
            get
            {
                return this.prisun;
            }
            set
            {
                this.prisun = value;
                // Same rule as the import pair: RegCisloDO is cleared only when both Prisun and
                // Odsun are zero, and setting either above zero later does not restore it.
                if (this.odsun == 0 && this.prisun == 0)
                    this.RegCisloDO = null;
                this.OnPropertyChanged("Prisun");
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
                if (this.odsun == 0 && this.prisun == 0)
                    this.RegCisloDO = null;
                this.OnPropertyChanged("Odsun");
            }
        }

        /// <summary>
        /// Leaves every field at its default and Exists false.
        /// </summary>
        public RegisterChovuViewModel()
        { }

        /// <summary>
        /// The farm is supplied by the caller instead of being read from the register. With a null
        /// registerChovu, the result has Exists false, Datum set to today and this farm.
        /// </summary>
        public RegisterChovuViewModel(RegisterChovu registerChovu, Farma farma) : base(registerChovu?.Register, farma)
        {
            if (registerChovu != null)
            {
                this.Uhyn = registerChovu.Uhyn;
                this.Strata = registerChovu.Strata;
                this.DrobnyPredaj = registerChovu.DrobnyPredaj;
                // The field is set directly so the Dovoz setter sees the real export count. For
                // example, with Vyvoz 4 and Dovoz 0, the country code loaded by the base stays.
                // Likewise prisun, so an outgoing day keeps its counterpart.
                this.vyvoz = registerChovu.Vyvoz;
                this.Dovoz = registerChovu.Dovoz;
                this.prisun = registerChovu.Prisun;
                this.Odsun = registerChovu.Odsun;
            }
        }

        /// <summary>
        /// Takes the farm from the register. A null registerChovu makes both base arguments null.
        /// </summary>
        public RegisterChovuViewModel(RegisterChovu registerChovu) : base(registerChovu?.Register, registerChovu?.Register.Farma)
        {
            if (registerChovu != null)
            {
                this.Uhyn = registerChovu.Uhyn;
                this.Strata = registerChovu.Strata;
                this.DrobnyPredaj = registerChovu.DrobnyPredaj;
                // Same assignment order as the other constructor, for the same reason.
                this.vyvoz = registerChovu.Vyvoz;
                this.Dovoz = registerChovu.Dovoz;
                this.prisun = registerChovu.Prisun;
                this.Odsun = registerChovu.Odsun;
            }
        }

        public static implicit operator RegisterChovuViewModel(RegisterChovu v)
        {
            // Converts only records that DatabaseUtils reports as contained. Any other value
            // yields an empty view model with Exists false, Datum set to today and Farma null.
            if (DatabaseUtils.Instance.ContainsRegisterRecord(v))
                return new RegisterChovuViewModel(v);
            return new RegisterChovuViewModel((RegisterChovu)null);
        }
    }
}
