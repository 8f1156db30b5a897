/*
 * Base for the daily register entry view models, holding the fields shared by both register kinds.
 * Setters raise PropertyChanged under the property's name, written as a string literal. Loading
 * goes through a private constructor that defaults the date to today and then copies a stored
 * Register, if one is given, setting Exists. Subclasses add their counts and read them back
 * through GetDaySummary to derive the starting stock.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WeldeTia.db;
using WeldeTia.Enums;
using WeldeTia.Interfaces;

namespace WeldeTia.ViewModels
{
    public abstract class RegisterViewModel : INotifyPropertyChanged
    {
        private Farma farma;
        public Farma Farma
        {
            get
            {
                return this.farma;
            }
            set
            {
                this.farma = value;
                this.OnPropertyChanged("Farma");
            }
        }

        private DateTime datum;
        public DateTime Datum
        {
            get
            {
                return this.datum;
            }
            set
            {
                this.datum = value;
                this.OnPropertyChanged("Datum");
            }
        }

        private Druh druh;
        public Druh Druh
        {
            get
            {
                return this.druh;
            }
            set
            {
                this.druh = value;
                this.OnPropertyChanged("Druh");
            }
        }

        private Kategoria kategoria;
        public Kategoria Kategoria
        {
            get
            {
                return this.kategoria;
            }
            set
            {
                this.kategoria = value;
                this.OnPropertyChanged("Kategoria");
            }
        }

        private CharakterChovu charakter;
        public CharakterChovu Charakter
        {
            get
            {
                return this.charakter;
            }
            set
            {
                this.charakter = value;
                this.OnPropertyChanged("Charakter");
            }
        }

        private int konecnyStav;
        public int KonecnyStav
        {
            get
            {
                return this.konecnyStav;
            }
            set
            {
                this.konecnyStav = value;
                OnPropertyChanged("KonecnyStav");
            }
        }

        private string regCisloDO;
        public string RegCisloDO
        {
            get
            {
                return this.regCisloDO;
            }
            set
            {
                this.regCisloDO = value;
                OnPropertyChanged("RegCisloDO");
            }
        }

        private Farma farmaDO;
        public Farma FarmaDO
        {
            get
            {
                return this.farmaDO;
            }
            set
            {
                this.farmaDO = value;
                OnPropertyChanged("FarmaDO");
            }
        }

        private string kodKrajiny;
        public string KodKrajiny
        {
            get
            {
                return this.kodKrajiny;
            }
            set
            {
                this.kodKrajiny = value;
                OnPropertyChanged("KodKrajiny");
            }
        }

        public int PociatocnyStav
        {
            get
            {
                // The start of day is the end of day minus the day's summary. For example, an
                // ending stock of 120 and a summary of 15 give 105. It raises no event when
                // KonecnyStav or the counts change.
                return this.KonecnyStav + (this.GetDaySummary() * -1);
            }
        }

        /// <summary>
        /// True only when a stored Register was loaded. It has no change notification.
        /// </summary>
        public bool Exists { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Leaves Datum at DateTime.MinValue, every reference at null and Exists false.
        /// </summary>
        public RegisterViewModel() { }

        public RegisterViewModel(Register register, Farma farma) : this(register, farma, DateTime.Today) { }

        /// <summary>
        /// Datum and Farma are set before the null check, so an entry with no register still gets
        /// today's date and the caller's farm.
        /// </summary>
        private RegisterViewModel(Register register, Farma farma, DateTime date)
        {
            this.Datum = date;
            // The farm always comes from the argument, never from register.Farma, so a caller of
            // the two-argument subclass constructors can attach a different farm.
            this.Farma = farma;

            if (register != null)
            {
                this.Exists = true;
                // A stored register overrides the default date with its own.
                this.Datum = register.Datum;
                // The stored columns are cast directly to the enum and model types, without a
                // range check.
                this.Druh = (Druh)register.Druh;
                this.Kategoria = (Kategoria)register.Kategoria;
                this.Charakter = (CharakterChovu)register.Charakter;
                this.KonecnyStav = register.KonecnyStav;
                this.FarmaDO = register.FarmaDO;
                // The counterpart registration number is stored in the Dodavatel_Odberatel column.
                this.RegCisloDO = register.Dodavatel_Odberatel;
                this.KodKrajiny = register.KodKrajiny;
            }
        }

        /// <summary>
        /// The CallerMemberName default applies only when a caller omits the name. The setters pass
        /// it as a string, so renaming a property means changing that string too.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
