/*
 * Gathers one farm's grouped records for a single calendar month into a bindable report model. The
 * constructor checks the month range, fixes Datum to the first day of that month, asks the farm
 * for the grouped records and then sets the creation date. Only DatumVytvorenia raises
 * PropertyChanged; the other properties are set once and never notify.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WeldeTia.db;
using WeldeTia.Interfaces;
using WeldeTia.Utils;

namespace WeldeTia.ViewModels
{
    public class HlasenieViewModel : INotifyPropertyChanged
    {
        public Farma Farma { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public string StringMonth
        {
            get
            {
                // Computed from Month on every read, so it has no backing field and raises no
                // change event.
                return MonthConverter.ToString(this.Month);
            }
        }
        public DateTime Datum { get; set; }
        public IEnumerable<IHlasenieRecord> Records { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private DateTime? datumVytvorenia;
        public DateTime? DatumVytvorenia
        {
            get
            {
                return this.datumVytvorenia;
            }
            set
            {
                this.datumVytvorenia = value;
                OnPropertyChanged("DatumVytvorenia");
            }
        }

        public HlasenieViewModel(Farma farma, int year, int month, bool blank)
        {
            // Month must be 1 to 12 and year positive. A year above 9999 passes this check but
            // still throws the same exception type from the DateTime constructor below.
            if (year <= 0 || month <= 0 || month > 12)
                throw new ArgumentOutOfRangeException();
            this.Farma = farma;
            this.Year = year;
            this.Month = month;
            this.Datum = new DateTime(year, month, 1);
            // The farm is dereferenced here, so a null farm throws NullReferenceException.
            this.Records = farma.GetGroupedRecordsForHlasenie(year, month);
            // A blank report is stamped with the current local time; otherwise the value comes
            // from GetDatumVytvorenia.
            this.DatumVytvorenia = blank ? DateTime.Now : this.GetDatumVytvorenia();
        }

        protected void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
