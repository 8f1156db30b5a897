using System.Windows;
using WeldeTia.db;

namespace WeldeTia
{
    /// <summary>
    /// Details of a farm that is not in the database yet. Uložiť adds the farm with them and closes
    /// with DialogResult true; otherwise the caller adds the farm with its number only.
    /// </summary>
    public partial class NewFarmaWindow : Window
    {
        public Farma Farma { get; }

        public Adresa Adresa { get; } = new Adresa();

        public Kontakt Kontakt { get; } = new Kontakt();

        public NewFarmaWindow(Farma farma, string title)
        {
            Farma = farma;
            InitializeComponent();
            Title = title;
            DataContext = this;
        }

        private void Ulozit_Click(object sender, RoutedEventArgs e)
        {
            Farma.Adresa = Adresa;
            Farma.Kontakt = Kontakt;
            Farma.AddFarmaToDatabase();
            DialogResult = true;
        }
    }
}
