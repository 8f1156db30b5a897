/*
 * Shows one year of the farm tree as two month lists. One list holds months whose reports already
 * exist. The other, for the current year only, holds candidate months for which a blank report can
 * be created. A new data context sets Year and then loads both lists; Year goes first because
 * LoadMonths compares it with today's year. A candidate click stores a blank report, tells the
 * MainWindow and reloads, while a click on an existing month finds its MonthNode and asks the
 * MainWindow to select it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WeldeTia.ViewModels;
using static WeldeTia.FarmaNode;

namespace WeldeTia.CustomUserControls
{
    /// <summary>
    /// Interaction logic for HlasenieYearPanel.xaml
    /// </summary>
    public partial class HlasenieYearPanel : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by the Year, CandidateMonths and CreatedMonths setters; this is how bindings on
        /// this control learn that LoadMonths replaced a list.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


        public HlasenieYearPanel()
        {
            InitializeComponent();
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        private void wrapperControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null new value, such as a cleared context, leaves Year and both lists as they
            // were.
            if (e.NewValue != null)
            {
                var newYearNode = e.NewValue as YearNode;
                // Must come before LoadMonths, which checks this.Year to decide whether candidates
                // are requested at all.
                this.Year = newYearNode.Year.Value;
                this.LoadMonths(newYearNode);
            }
        }

        /// <summary>
        /// Blank reports are offered for the current year only, the one year GetCreatedHlasenia
        /// gives candidates for; other years get no candidates.
        /// </summary>
        private void LoadMonths(YearNode yearNode)
        {
            List<KeyValuePair<int, string>> candidates = null;
            // Only when Year equals today's year is the out overload called, so candidates is
            // filled just in that case; each call builds new collections rather than editing the
            // old ones.
            this.CreatedMonths = new ObservableCollection<KeyValuePair<int, string>>(this.Year == DateTime.Today.Year ? yearNode.GetCreatedHlasenia(out candidates) : yearNode.GetCreatedHlasenia());
            // A null candidates list leaves CandidateMonths null, not an empty collection.
            this.CandidateMonths = candidates == null ? null : new ObservableCollection<KeyValuePair<int, string>>(candidates);
        }

        /// <summary>
        /// Stores the blank report of the clicked candidate month, adds the month to the tree and
        /// reloads both lists. The panel must sit inside a MainWindow whose SelectedFarm is this
        /// year's farm.
        /// </summary>
        private void CandidateClicked(object sender, RoutedEventArgs e)
        {
            var yearNode = this.DataContext as YearNode;
            var candidate = (KeyValuePair<int, string>)(sender as Button).DataContext;
            // Any answer other than Yes returns before anything is stored.
            if (MessageBox.Show($"Naozaj chcete vytvoriť prázdne hlásenie za mesiac {candidate.Value}?", "Prázdne hlásenie", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            try
            {
                // Runs first, so if storing throws, the tree is not updated and the lists are not
                // reloaded; the catch handles it instead.
                new HlasenieViewModel(yearNode.Farma, this.Year, candidate.Key, true).InsertBlankHlasenie();
                (Window.GetWindow(this) as MainWindow).AddBlankHlasenie(this.Year, candidate.Key);
                // Rebuilds both lists from the year node so the panel reflects the report just
                // stored.
                this.LoadMonths(yearNode);
            }
            catch (Exception ex)
            {
                // The exception is logged and reported to the user, not rethrown, so the click
                // handler ends normally.
                Log.Exception(ex);
                MessageBox.Show("Prázdne hlásenie sa nepodarilo vytvoriť", "Prázdne hlásenie", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        private int year;
        public int Year
        {
            get
            {
                return year;
            }
            set
            {
                year = value;
                OnPropertyChanged("Year");
            }
        }

        private ObservableCollection<KeyValuePair<int, string>> candidateMonths;
        public ObservableCollection<KeyValuePair<int, string>> CandidateMonths
        {
            get { return candidateMonths; }
            set
            {
                candidateMonths = value;
                OnPropertyChanged("CandidateMonths");
            }
        }

        private ObservableCollection<KeyValuePair<int, string>> createdMonths;
        public ObservableCollection<KeyValuePair<int, string>> CreatedMonths
        {
            get { return createdMonths; }
            set
            {
                this.createdMonths = value;
                OnPropertyChanged("CreatedMonths");
            }
        }

        private void MonthClicked(object sender, MouseButtonEventArgs e)
        {
            var yearNode = this.DataContext as YearNode;

            // The clicked TextBlock carries one of the month pairs as its DataContext; its key is
            // compared with MonthNode.Month below.
            var clickedDataContext = (KeyValuePair<int, string>)(sender as TextBlock).DataContext;
            // Months.Source must be an ObservableCollection<MonthNode> holding exactly one node
            // whose Month equals the clicked key, or Single throws.
            var clickedMonthNode = (yearNode.Months.Source as ObservableCollection<MonthNode>)
                .Single(x => x.Month == clickedDataContext.Key);

            (Window.GetWindow(this) as MainWindow).SelectMonth(clickedMonthNode);
        }
    }
}
