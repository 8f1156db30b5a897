/*
 * Maps rows of dbo.FyzickaOsoba to objects for LINQ to SQL and keeps both ends of each link in
 * step in memory. Each setter raises PropertyChanging before and PropertyChanged after a real
 * change, so a DataContext can track edits. Adresa and Kontakt each pair a nullable key column
 * with an EntityRef. Drzitels is a one-to-one link whose key sits on Drzitel, and PravnickaOsobas
 * is a collection whose handlers rewrite each child's Konatel. Setting a reference first detaches
 * the old object, then assigns, then joins the new object and copies its key.
 */
namespace WeldeTia.db {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.FyzickaOsoba")]
	public class FyzickaOsoba : INotifyPropertyChanging, INotifyPropertyChanged {
		
		/// <summary>
		/// One shared instance serves every PropertyChanging event raised by this class, so no
		/// argument object is built per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _ID;
		
		private string _Meno;
		
		private string _Priezvisko;
		
		private string _Titul_Pred;
		
		private string _Titul_Za;
		
		private System.Nullable<long> _Adresa_ID;
		
		private System.Nullable<long> _Kontakt_ID;
		
		/// <summary>
		/// Holds the single Drzitel whose FyzickaOsoba_ID equals this ID; the default value means
		/// not yet loaded or assigned.
		/// </summary>
		private EntityRef<Drzitel> _Drzitels;
		
		private EntitySet<PravnickaOsoba> _PravnickaOsobas;
		
		private EntityRef<Kontakt> _Kontakt;
		
		private EntityRef<Adresa> _Adresa;

		/// <summary>
		/// Wiring the handlers here makes Add and Remove on PravnickaOsobas set or clear the
		/// child's Konatel; the three references start empty and unloaded.
		/// </summary>
		public FyzickaOsoba() {
			this._Drzitels = default(EntityRef<Drzitel>);
			this._PravnickaOsobas = new EntitySet<PravnickaOsoba>(new Action<PravnickaOsoba>(this.attach_PravnickaOsobas), new Action<PravnickaOsoba>(this.detach_PravnickaOsobas));
			this._Kontakt = default(EntityRef<Kontakt>);
			this._Adresa = default(EntityRef<Adresa>);
		}
		
		/// <summary>
		/// The database fills this identity on insert and AutoSync.OnInsert copies it back, so it
		/// is 0 on an object not yet submitted.
		/// </summary>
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Meno", DbType="NVarChar(20)")]
		public string Meno {
			get {
				return this._Meno;
			}
			set {
				// Strings compare by value here, so setting an equal string raises no events and
				// marks nothing as changed.
				if ((this._Meno != value)) {
					this.SendPropertyChanging();
					this._Meno = value;
					this.SendPropertyChanged("Meno");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Priezvisko", DbType="NVarChar(50)")]
		public string Priezvisko {
			get {
				return this._Priezvisko;
			}
			set {
				if ((this._Priezvisko != value)) {
					this.SendPropertyChanging();
					this._Priezvisko = value;
					this.SendPropertyChanged("Priezvisko");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Titul_Pred", DbType="VarChar(10)")]
		public string Titul_Pred {
			get {
				return this._Titul_Pred;
			}
			set {
				if ((this._Titul_Pred != value)) {
					this.SendPropertyChanging();
					this._Titul_Pred = value;
					this.SendPropertyChanged("Titul_Pred");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Titul_Za", DbType="NVarChar(10)")]
		public string Titul_Za {
			get {
				return this._Titul_Za;
			}
			set {
				if ((this._Titul_Za != value)) {
					this.SendPropertyChanging();
					this._Titul_Za = value;
					this.SendPropertyChanged("Titul_Za");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Adresa_ID", DbType="BigInt")]
		public System.Nullable<long> Adresa_ID {
			get {
				return this._Adresa_ID;
			}
			set {
				if ((this._Adresa_ID != value)) {
					// Once the Adresa object is loaded or assigned, the key may change only
					// through the Adresa property, so the object and the key cannot disagree.
					if (this._Adresa.HasLoadedOrAssignedValue) {
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Adresa_ID = value;
					this.SendPropertyChanged("Adresa_ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Kontakt_ID", DbType="BigInt")]
		public System.Nullable<long> Kontakt_ID {
			get {
				return this._Kontakt_ID;
			}
			set {
				if ((this._Kontakt_ID != value)) {
					if (this._Kontakt.HasLoadedOrAssignedValue) {
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Kontakt_ID = value;
					this.SendPropertyChanged("Kontakt_ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FyzickaOsoba_Drzitel", Storage="_Drzitels", ThisKey="ID", OtherKey="FyzickaOsoba_ID", IsUnique=true, IsForeignKey=false)]
		public Drzitel Drzitels {
			get {
				return this._Drzitels.Entity;
			}
			set {
				Drzitel previousValue = this._Drzitels.Entity;
				// The second test lets a first assignment pass even when it equals the current
				// value, such as null on a new object, so that the reference becomes marked as
				// assigned.
				if (((previousValue != value) 
							|| (this._Drzitels.HasLoadedOrAssignedValue == false))) {
					this.SendPropertyChanging();
					// The old Drzitel's own FyzickaOsoba is cleared only after this side lets go
					// of it.
					if ((previousValue != null)) {
						this._Drzitels.Entity = null;
						previousValue.FyzickaOsoba = null;
					}
					this._Drzitels.Entity = value;
					if ((value != null)) {
						value.FyzickaOsoba = this;
					}
					this.SendPropertyChanged("Drzitels");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FyzickaOsoba_PravnickaOsoba", Storage="_PravnickaOsobas", ThisKey="ID", OtherKey="Konatel_ID")]
		public EntitySet<PravnickaOsoba> PravnickaOsobas {
			get {
				return this._PravnickaOsobas;
			}
			set {
				this._PravnickaOsobas.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Kontakt_FyzickaOsoba", Storage="_Kontakt", ThisKey="Kontakt_ID", OtherKey="ID", IsForeignKey=true)]
		public Kontakt Kontakt {
			get {
				return this._Kontakt.Entity;
			}
			set {
				Kontakt previousValue = this._Kontakt.Entity;
				if (((previousValue != value) 
							|| (this._Kontakt.HasLoadedOrAssignedValue == false))) {
					this.SendPropertyChanging();
					// Clearing _Kontakt.Entity before Remove matters: the old Kontakt's detach
					// handler sets this object's Kontakt to null, re-entering this setter, which
					// then sees previousValue and value both null on an assigned reference and
					// stops instead of recursing.
					if ((previousValue != null)) {
						this._Kontakt.Entity = null;
						previousValue.FyzickaOsobas.Remove(this);
					}
					// Set before Add for the same reason, since the new Kontakt's attach handler
					// sets Kontakt to this and the re-entered setter finds previousValue equal to
					// value. The key then copies value.ID, or becomes null when value is null.
					this._Kontakt.Entity = value;
					if ((value != null)) {
						value.FyzickaOsobas.Add(this);
						this._Kontakt_ID = value.ID;
					}
					else {
						this._Kontakt_ID = default(Nullable<long>);
					}
					this.SendPropertyChanged("Kontakt");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Adresa_FyzickaOsoba", Storage="_Adresa", ThisKey="Adresa_ID", OtherKey="ID", IsForeignKey=true)]
		public Adresa Adresa {
			get {
				return this._Adresa.Entity;
			}
			set {
				Adresa previousValue = this._Adresa.Entity;
				if (((previousValue != value) 
							|| (this._Adresa.HasLoadedOrAssignedValue == false))) {
					this.SendPropertyChanging();
					// Same order as Kontakt: leave the old Adresa, assign, join the new one, then
					// copy its ID into Adresa_ID.
					if ((previousValue != null)) {
						this._Adresa.Entity = null;
						previousValue.FyzickaOsobas.Remove(this);
					}
					this._Adresa.Entity = value;
					if ((value != null)) {
						value.FyzickaOsobas.Add(this);
						this._Adresa_ID = value.ID;
					}
					else {
						this._Adresa_ID = default(Nullable<long>);
					}
					this.SendPropertyChanged("Adresa");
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
		
		/// <summary>
		/// Called by the collection on Add: raises this object's PropertyChanging, then points the
		/// child's Konatel here.
		/// </summary>
		private void attach_PravnickaOsobas(PravnickaOsoba entity) {
			this.SendPropertyChanging();
			entity.Konatel = this;
		}
		
		/// <summary>
		/// Called on Remove; clears the child's Konatel.
		/// </summary>
		private void detach_PravnickaOsobas(PravnickaOsoba entity) {
			this.SendPropertyChanging();
			entity.Konatel = null;
		}
	}
}
