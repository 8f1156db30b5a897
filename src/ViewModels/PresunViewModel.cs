/*
 * Wraps a transfer record for display, holding its register ID, a register view model of the
 * matching subtype, the intermediary farm and a cancelled flag. Only Sprostredkovatel raises
 * PropertyChanged; the other setters store silently.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WeldeTia.db;

namespace WeldeTia.ViewModels
{
    public class PresunViewModel : INotifyPropertyChanged
    {
        private long register_ID;
        private RegisterViewModel register;
        private bool zruseny;
        private Farma sprostredkovatel;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Register and its Farma are dereferenced, so both must be loaded or this throws.
        /// </summary>
        public PresunViewModel(Presun presun)
        {
            this.Register_ID = presun.Register_ID;
            // The subtype follows the register's own farm. The one-argument constructors take the
            // farm from the sub-record. If that sub-record is null, both the register and the farm
            // passed to the base are null, which yields an empty view model with Exists false and
            // Datum set to today.
            if (presun.Register.Farma.IsLiahen())
                this.Register = new RegisterLiahneViewModel(presun.Register.RegisterLiahne);
            else this.Register = new RegisterChovuViewModel(presun.Register.RegisterChovu);
            this.Sprostredkovatel = presun.SprostredkovatelFarma;
            this.Zruseny = presun.Zruseny;
        }

        protected void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public Farma Sprostredkovatel
        {
            get
            {
                return this.sprostredkovatel;
            }
            set
            {
                this.sprostredkovatel = value;
                OnPropertyChanged("Sprostredkovatel");
            }
        }

        public bool Zruseny
        {
            get
            {
                return this.zruseny;
            }
            set
            {
                this.zruseny = value;
            }
        }

        public RegisterViewModel Register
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

        public long Register_ID
        {
            get
            {
                return this.register_ID;
            }
            set
            {
                this.register_ID = value;
            }
        }
    }
}
