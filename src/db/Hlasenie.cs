/*
 * Maps dbo.Hlasenie rows for LINQ to SQL, each tied to one Farma through the CisloFarmy string key
 * rather than a numeric ID. Setters raise change events only when the value differs. The Farma
 * setter keeps CisloFarmy, the EntityRef and the farm's Hlasenies collection consistent, and
 * clearing it marks the row for deletion.
 */
namespace WeldeTia.db {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Hlasenie")]
	public class Hlasenie : INotifyPropertyChanging, INotifyPropertyChanged {
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _ID;
		
		private string _CisloFarmy;
		
		/// <summary>
		/// Not nullable, matching the Date NOT NULL column, so a new object holds DateTime.MinValue
		/// until it is set.
		/// </summary>
		private System.DateTime _DatumHlasenia;
		
		private System.Nullable<System.DateTime> _DatumOdoslania;
		
		private System.Nullable<System.DateTime> _DatumVytvorenia;
		
		private EntityRef<Farma> _Farma;

		public Hlasenie() {
			this._Farma = default(EntityRef<Farma>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long ID {
			get {
				return this._ID;
			}
			set {
				if ((this._ID != value)) {
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CisloFarmy", DbType="VarChar(6) NOT NULL", CanBeNull=false)]
		public string CisloFarmy {
			get {
				return this._CisloFarmy;
			}
			set {
				if ((this._CisloFarmy != value)) {
					// When the Farma object is loaded or assigned, the key must change through
					// Farma so the two cannot disagree.
					if (this._Farma.HasLoadedOrAssignedValue) {
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CisloFarmy = value;
					this.SendPropertyChanged("CisloFarmy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DatumHlasenia", DbType="Date NOT NULL")]
		public System.DateTime DatumHlasenia {
			get {
				return this._DatumHlasenia;
			}
			set {
				if ((this._DatumHlasenia != value)) {
					this.SendPropertyChanging();
					this._DatumHlasenia = value;
					this.SendPropertyChanged("DatumHlasenia");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DatumOdoslania", DbType="Date")]
		public System.Nullable<System.DateTime> DatumOdoslania {
			get {
				return this._DatumOdoslania;
			}
			set {
				if ((this._DatumOdoslania != value)) {
					this.SendPropertyChanging();
					this._DatumOdoslania = value;
					this.SendPropertyChanged("DatumOdoslania");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DatumVytvorenia", DbType="Date")]
		public System.Nullable<System.DateTime> DatumVytvorenia {
			get {
				return this._DatumVytvorenia;
			}
			set {
				if ((this._DatumVytvorenia != value)) {
					this.SendPropertyChanging();
					this._DatumVytvorenia = value;
					this.SendPropertyChanged("DatumVytvorenia");
				}
			}
		}
		
		/// <summary>
		/// With DeleteOnNull, setting Farma to null marks this row for deletion when changes are
		/// submitted instead of saving it with no farm; DeleteRule records that the database
		/// cascades farm deletes to these rows.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Farma_Hlasenie", Storage="_Farma", ThisKey="CisloFarmy", OtherKey="Cislo", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Farma Farma {
			get {
				return this._Farma.Entity;
			}
			set {
				Farma previousValue = this._Farma.Entity;
				if (((previousValue != value) 
							|| (this._Farma.HasLoadedOrAssignedValue == false))) {
					this.SendPropertyChanging();
					if ((previousValue != null)) {
						// The reference is cleared before Remove and set before Add, so a
						// Hlasenies handler that sets this Farma back re-enters the setter with
						// previousValue equal to value and stops.
						this._Farma.Entity = null;
						previousValue.Hlasenies.Remove(this);
					}
					this._Farma.Entity = value;
					if ((value != null)) {
						value.Hlasenies.Add(this);
						// Copies the farm's key, e.g. a Farma with Cislo "123456" gives CisloFarmy
						// "123456"; a null value leaves the key null.
						this._CisloFarmy = value.Cislo;
					}
					else {
						this._CisloFarmy = default(string);
					}
					this.SendPropertyChanged("Farma");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging() {
			if ((this.PropertyChanging != null)) {
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
