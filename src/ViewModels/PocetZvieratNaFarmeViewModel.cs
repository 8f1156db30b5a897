/*
 * Holds how many animals of one species, category and breeding type a farm keeps. It is either
 * built empty for entry or copied from the database row of the same name. Only Pocet notifies
 * bindings.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WeldeTia.Enums;

namespace WeldeTia.ViewModels
{
    public class PocetZvieratNaFarmeViewModel : INotifyPropertyChanged
    {
        public string CisloFarmy { get; set; }
        public Druh Druh { get; set; }
        public Kategoria Kategoria { get; set; }
        public CharakterChovu Charakter { get; set; }

        private uint pocet;
        public uint Pocet
        {
            get { return pocet; }
            set
            {
                pocet = value;
                // IsValid depends on this value but raises no event of its own, so a binding to it
                // refreshes only when it is read again.
                this.OnPropertyChanged();
            }
        }

        public bool IsValid
        {
            get
            {
                // Pocet must be nonzero. For example, an instance from the parameterless
                // constructor reports false until a count is entered.
                return this.Druh != null && this.Kategoria != null && this.Charakter != null && this.Pocet != 0;
            }
        }

        public PocetZvieratNaFarmeViewModel()
        { }

        /// <summary>
        /// Copies every column by casting it to the view model's types.
        /// </summary>
        public PocetZvieratNaFarmeViewModel(db.PocetZvieratNaFarme dbModel)
        {
            this.CisloFarmy = dbModel.CisloFarmy;
            this.Druh = (Druh)dbModel.Druh;
            this.Kategoria = (Kategoria)dbModel.Kategoria;
            this.Charakter = (CharakterChovu)dbModel.Charakter;
            this.Pocet = (uint)dbModel.Pocet;
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
