/*
 * Maps dbo.PocetZvieratNaFarme rows for LINQ to SQL: each row pairs a Farma, found by the
 * CisloFarmy string key, with Druh, Kategoria, Charakter and an integer Pocet. All value columns
 * are NOT NULL. Setters raise change events only on a real change, and the Farma setter keeps the
 * key, the EntityRef and the farm's PocetZvieratNaFarmes collection consistent.
 */
namespace WeldeTia.db {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.PocetZvieratNaFarme")]
	public class PocetZvieratNaFarme : INotifyPropertyChanging, INotifyPropertyChanged {
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _ID;
		
		private string _CisloFarmy;
		
		private int _Druh;
		
		/// <summary>
		/// A single char for the Char(1) column; a new object holds the null character until set.
		/// </summary>
		private char _Kategoria;
		
		/// <summary>
		/// Marked non-nullable in the mapping, so it needs a value before insert.
		/// </summary>
		private string _Charakter;
		
		private int _Pocet;
		
		private EntityRef<Farma> _Farma;

		public PocetZvieratNaFarme() {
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
					// Once Farma is loaded or assigned, the farm may change only through Farma, so
					// the key and the object cannot disagree.
					if (this._Farma.HasLoadedOrAssignedValue) {
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CisloFarmy = value;
					this.SendPropertyChanged("CisloFarmy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Druh", DbType="Int NOT NULL")]
		public int Druh {
			get {
				return this._Druh;
			}
			set {
				if ((this._Druh != value)) {
					this.SendPropertyChanging();
					this._Druh = value;
					this.SendPropertyChanged("Druh");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Kategoria", DbType="Char(1) NOT NULL")]
		public char Kategoria {
			get {
				return this._Kategoria;
			}
			set {
				if ((this._Kategoria != value)) {
					this.SendPropertyChanging();
					this._Kategoria = value;
					this.SendPropertyChanged("Kategoria");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Charakter", DbType="Char(2) NOT NULL", CanBeNull=false)]
		public string Charakter {
			get {
				return this._Charakter;
			}
			set {
				if ((this._Charakter != value)) {
					this.SendPropertyChanging();
					this._Charakter = value;
					this.SendPropertyChanged("Charakter");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Pocet", DbType="Int NOT NULL")]
		public int Pocet {
			get {
				return this._Pocet;
			}
			set {
				if ((this._Pocet != value)) {
					this.SendPropertyChanging();
					this._Pocet = value;
					this.SendPropertyChanged("Pocet");
				}
			}
		}
		
		/// <summary>
		/// Unlike the Hlasenie link there is no DeleteOnNull: setting Farma to null sets CisloFarmy
		/// to null, and since that column is NOT NULL the row needs another Farma before it is
		/// saved.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Farma_PocetZvieratNaFarme", Storage="_Farma", ThisKey="CisloFarmy", OtherKey="Cislo", IsForeignKey=true)]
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
						// Cleared before Remove and set before Add, so a collection handler that
						// sets Farma back re-enters with previousValue equal to value and does
						// nothing.
						this._Farma.Entity = null;
						previousValue.PocetZvieratNaFarmes.Remove(this);
					}
					this._Farma.Entity = value;
					if ((value != null)) {
						value.PocetZvieratNaFarmes.Add(this);
						// The key follows the farm's Cislo, at most six characters by the column
						// type.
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
