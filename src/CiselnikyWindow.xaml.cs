/*
 * Lists the code tables for browsing. The window makes itself the data context of Root, and each
 * property getter fetches its values afresh whenever a binding reads it: three from GetValues on
 * their own types, and the countries from the shared DatabaseUtils instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Xceed.Wpf.Toolkit;
using System.Windows.Controls.Primitives;
using WeldeTia.Enums;
using WeldeTia.db;

namespace WeldeTia
{
    /// <summary>
    /// Interaction logic for CiselnikyWindow.xaml
    /// </summary>
    public partial class CiselnikyWindow : Window
    {
        public CiselnikyWindow()
        {
            InitializeComponent();

            Root.DataContext = this;
        }

        public Druh[] Druhy
        {
            get
            {
                return Druh.GetValues();
            }
        }

        public Kategoria[] Kategorie
        {
            get
            {
                return Kategoria.GetValues();
            }
        }


        public CharakterChovu[] Charaktery
        {
            get
            {
                return CharakterChovu.GetValues();
            }
        }


        public List<Krajina> Krajiny
        {
            get
            {
                // Calls GetKrajiny on every read and copies the result into a new list each time.
                return DatabaseUtils.Instance.GetKrajiny().ToList();
            }
        }
    }
}
