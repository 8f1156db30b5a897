/*
 * Code-behind for a farm overview panel that loads farms from DatabaseUtils into a sorted, grouped
 * CollectionViewSource exposed as Farms. Button handlers find their enclosing GroupBox, use its
 * Tag to choose which nested object of the view's current farm to create or clear, then refresh
 * that GroupBox's DataContext binding. Save commits the shared database changes. When the
 * control's DataContext is cleared while farm changes are pending, the user is asked whether to
 * save them or discard them.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Data;
using WeldeTia.Converters;
using WeldeTia.db;
using System;
using System.Windows;

namespace WeldeTia.CustomUserControls
{
    /// <summary>
    /// Interaction logic for PrehladFariemPanel.xaml
    /// </summary>
    public partial class PrehladFariemPanel : UserControl, INotifyPropertyChanged
    {
        private CollectionViewSource farms;

        /// <summary>
        /// Raised by the Farms setter so bindings pick up a newly assigned view source.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public PrehladFariemPanel()
        {
            InitializeComponent();
            LoadFarms();
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Runs from the constructor without being awaited, so Farms stays null until the query
        /// returns and the setter notifies the bindings.
        /// </summary>
        private async void LoadFarms()
        {
            Farms = new CollectionViewSource() { Source = await DatabaseUtils.Instance.GetFarms() };
            // Sorting by Cislo ascending keeps farms in number order within and across the groups
            // built on the next line.
            Farms.View.SortDescriptions.Add(new SortDescription("Cislo", ListSortDirection.Ascending));
            // Groups are keyed by whatever PrehladFariemGroupsConverter returns for each Cislo
            // value, so several numbers can share one group.
            Farms.View.GroupDescriptions.Add(new PropertyGroupDescription("Cislo", new PrehladFariemGroupsConverter()));
        }

        private void AddAdresa(object sender, System.Windows.RoutedEventArgs e)
        {
            var groupbox = (sender as Button).GetParent<GroupBox>();
            // An address box nested inside the box tagged "konatelPO" is retagged so the switch
            // picks the konatel branch; the new Tag stays on the box for later clicks.
            if (groupbox.GetParent<GroupBox>()?.Tag.ToString() == "konatelPO")
            {
                groupbox.Tag = "adresaKonatelaPO";
            }
            // A Tag matching no case creates nothing, but the binding is still refreshed.
            switch (groupbox.Tag.ToString())
            {
                case "adresaFarmy":
                    {
                        CurrentFarm.Adresa = new Adresa();
                        break;
                    }
                case "sidloPO":
                    {
                        CurrentFarm.Drzitel.PravnickaOsoba.Adresa = new Adresa();
                        break;
                    }
                case "adresaKonatelaPO":
                    {
                        CurrentFarm.Drzitel.PravnickaOsoba.Konatel.Adresa = new Adresa();
                        break;
                    }
                case "adresaFO":
                    {
                        CurrentFarm.Drzitel.FyzickaOsoba.Adresa = new Adresa();
                        break;
                    }
            }
            // Re-reads the binding source so the GroupBox's DataContext shows the object just
            // created.
            groupbox.GetBindingExpression(GroupBox.DataContextProperty).UpdateTarget();
        }

        private void AddDrzitel()
        {
            // Replaces any existing holder, so adding a person always starts from an empty
            // Drzitel.
            CurrentFarm.Drzitel = new Drzitel();
        }

        private void AddPO(object sender, System.Windows.RoutedEventArgs e)
        {
            var groupbox = (sender as Button).GetParent<GroupBox>();
            
            AddDrzitel();
            CurrentFarm.Drzitel.PravnickaOsoba = new PravnickaOsoba();

            // Refreshes the box bound to the holder so the new legal-person fields appear.
            groupbox.GetBindingExpression(GroupBox.DataContextProperty).UpdateTarget();
        }

        private void AddFO(object sender, System.Windows.RoutedEventArgs e)
        {
            var groupbox = (sender as Button).GetParent<GroupBox>();

            // "drzitel" creates a fresh holder with a natural person; "konatelPO" adds a
            // natural-person konatel to the existing legal person.
            switch (groupbox.Tag.ToString())
            {
                case "drzitel":
                    {
                        AddDrzitel();
                        CurrentFarm.Drzitel.FyzickaOsoba = new FyzickaOsoba();
                        break;
                    }
                case "konatelPO":
                    {
                        CurrentFarm.Drzitel.PravnickaOsoba.Konatel = new FyzickaOsoba();
                        break;
                    }
            }
            groupbox.GetBindingExpression(GroupBox.DataContextProperty).UpdateTarget();
        }

        private void AddKontakt(object sender, System.Windows.RoutedEventArgs e)
        {
            var groupbox = (sender as Button).GetParent<GroupBox>();
            // Same retagging as in AddAdresa, here for contacts of the konatel.
            if (groupbox.GetParent<GroupBox>()?.Tag.ToString() == "konatelPO")
            {
                groupbox.Tag = "kontaktKonatelaPO";
            }
            switch (groupbox.Tag.ToString())
            {
                case "kontaktFarmy":
                    {
                        CurrentFarm.Kontakt = new Kontakt();
                        break;
                    }
                case "kontaktPO":
                    {
                        CurrentFarm.Drzitel.PravnickaOsoba.Kontakt = new Kontakt();
                        break;
                    }
                case "kontaktKonatelaPO":
                    {
                        CurrentFarm.Drzitel.PravnickaOsoba.Konatel.Kontakt = new Kontakt();
                        break;
                    }
                case "kontaktFO":
                    {
                        CurrentFarm.Drzitel.FyzickaOsoba.Kontakt = new Kontakt();
                        break;
                    }
            }
            groupbox.GetBindingExpression(GroupBox.DataContextProperty).UpdateTarget();
        }

        /// <summary>
        /// Only the GroupBox's DataContext is cleared; the bound data object itself is left as it
        /// is.
        /// </summary>
        private void Remove(object sender, System.Windows.RoutedEventArgs e)
        {
            (sender as Button).GetParent<GroupBox>().DataContext = null;
        }
        
        private void Save(object sender, System.Windows.RoutedEventArgs e)
        {
            // Commits every pending change tracked by DatabaseUtils, not just those of the current
            // farm.
            DatabaseUtils.Instance.SubmitChanges();
            System.Windows.MessageBox.Show("Zmeny úspešne uložené.", "Prehľad fariem", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public CollectionViewSource Farms
        {
            get { return farms; }
            set { farms = value; OnPropertyChanged(nameof(Farms)); }
        }

        private Farma CurrentFarm
        {
            // Follows the view's current item; null when nothing is current or the item is not a
            // Farma.
            get { return Farms.View.CurrentItem as Farma; }
        }

        private async void wrapperControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only reacts when the DataContext is cleared and unsaved farm changes exist.
            if (e.NewValue == null && DatabaseUtils.Instance.HasAnyFarmaPendingChanges())
            {
                MessageBoxResult saveChangesResult = MessageBoxResult.None;
                // Awaiting the queued operation waits until the modal box closes, so the closure
                // has stored the answer before it is checked.
                await this.Dispatcher.BeginInvoke((Action)(() => saveChangesResult = MessageBox.Show(Application.Current.MainWindow, "Chcete uložiť Vaše zmeny?", "Prehľad fariem", MessageBoxButton.YesNo, MessageBoxImage.Question)));

                if (saveChangesResult == MessageBoxResult.Yes)
                {
                    DatabaseUtils.Instance.SubmitChanges();
                }
                else
                {
                    // Discards pending changes, then refreshes layout so the controls reflect the
                    // dropped edits.
                    DatabaseUtils.Instance.ClearChangeSet();
                    this.UpdateLayout();
                }
            }
        }
    }
}
