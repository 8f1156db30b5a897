/*
 * Offers the Druh, Kategoria and CharakterChovu value lists for one PocetZvieratNaFarmeViewModel
 * row, and narrows the Kategoria list to the selected CharakterChovu's PouzitelneKategorie
 * whenever the selection changes.
 */
using WeldeTia.Enums;
using WeldeTia.ViewModels;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace WeldeTia.CustomUserControls
{
    public partial class InitPanelRow : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


        readonly private PocetZvieratNaFarmeViewModel viewModel;

        public InitPanelRow()
        {
            // Built before InitializeComponent, so ViewModel is already non-null when the XAML is
            // loaded.
            this.viewModel = new PocetZvieratNaFarmeViewModel();
            InitializeComponent();
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }


        public Druh[] Druhy { get => Druh.GetValues(); }

        public Kategoria[] Kategorie
        {
            get
            {
                var result = Kategoria.GetValues();
                // Before InitializeComponent assigns charakterCBox, or while the selected item is
                // not a CharakterChovu, every Kategoria value is returned.
                if(this.charakterCBox != null)
                {
                    CharakterChovu charakter = this.charakterCBox.SelectedItem as CharakterChovu;
                    if(charakter != null)
                    {
                        result = charakter.PouzitelneKategorie;
                    }
                }
                return result;
            }
        }

        public CharakterChovu[] Charaktery { get => CharakterChovu.GetValues(); }


        public PocetZvieratNaFarmeViewModel ViewModel { get => viewModel; }

        private void CharakterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Kategorie has no setter or backing field, so raising its change here is what makes
            // bindings re-read the getter with the new selection.
            this.OnPropertyChanged("Kategorie");
        }
    }
}
