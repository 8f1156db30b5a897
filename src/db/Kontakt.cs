/*
 * Maps dbo.Kontakt rows for LINQ to SQL as the one side of three one-to-many links: FyzickaOsoba,
 * PravnickaOsoba and Farma rows point here through their Kontakt_ID. Each collection is built with
 * attach and detach handlers that set or clear the child's Kontakt property. As a result, editing
 * the collection and editing the child's reference end in the same state, and the child's setter
 * also updates its Kontakt_ID.
 */
namespace WeldeTia.db {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Kontakt")]
	public class Kontakt : INotifyPropertyChanging, INotifyPropertyChanged {
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _ID;
		
		private string _Mobil;
		
		private string _Telefon;
		
		private string _Fax;
		
		private string _Email;
		
		private EntitySet<FyzickaOsoba> _FyzickaOsobas;
		
		private EntitySet<PravnickaOsoba> _PravnickaOsobas;
		
		private EntitySet<Farma> _Farmas;

		/// <summary>
		/// The handlers must be wired here; without them Add and Remove on a collection would not
		/// touch the child's Kontakt or its key.
		/// </summary>
		public Kontakt() {
			this._FyzickaOsobas = new EntitySet<FyzickaOsoba>(new Action<FyzickaOsoba>(this.attach_FyzickaOsobas), new Action<FyzickaOsoba>(this.detach_FyzickaOsobas));
			this._PravnickaOsobas = new EntitySet<PravnickaOsoba>(new Action<PravnickaOsoba>(this.attach_PravnickaOsobas), new Action<PravnickaOsoba>(this.detach_PravnickaOsobas));
			this._Farmas = new EntitySet<Farma>(new Action<Farma>(this.attach_Farmas), new Action<Farma>(this.detach_Farmas));
		}
		
		/// <summary>
		/// Database identity copied back after insert; a child linked to a Kontakt not yet
		/// submitted copies 0 as its Kontakt_ID at the time of linking.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Mobil", DbType="VarChar(20)")]
		public string Mobil {
			get {
				return this._Mobil;
			}
			set {
				if ((this._Mobil != value)) {
					this.SendPropertyChanging();
					this._Mobil = value;
					this.SendPropertyChanged("Mobil");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Telefon", DbType="VarChar(20)")]
		public string Telefon {
			get {
				return this._Telefon;
			}
			set {
				if ((this._Telefon != value)) {
					this.SendPropertyChanging();
					this._Telefon = value;
					this.SendPropertyChanged("Telefon");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Fax", DbType="VarChar(20)")]
		public string Fax {
			get {
				return this._Fax;
			}
			set {
				if ((this._Fax != value)) {
					this.SendPropertyChanging();
					this._Fax = value;
					this.SendPropertyChanged("Fax");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Email", DbType="NVarChar(50)")]
		public string Email {
			get {
				return this._Email;
			}
			set {
				if ((this._Email != value)) {
					this.SendPropertyChanging();
					this._Email = value;
					this.SendPropertyChanged("Email");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Kontakt_FyzickaOsoba", Storage="_FyzickaOsobas", ThisKey="ID", OtherKey="Kontakt_ID")]
		public EntitySet<FyzickaOsoba> FyzickaOsobas {
			get {
				return this._FyzickaOsobas;
			}
			// Assign replaces the contents with the given sequence rather than swapping the
			// collection object, so the attach and detach handlers stay in place.
			set {
				this._FyzickaOsobas.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Kontakt_PravnickaOsoba", Storage="_PravnickaOsobas", ThisKey="ID", OtherKey="Kontakt_ID")]
		public EntitySet<PravnickaOsoba> PravnickaOsobas {
			get {
				return this._PravnickaOsobas;
			}
			set {
				this._PravnickaOsobas.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Kontakt_Farma", Storage="_Farmas", ThisKey="ID", OtherKey="Kontakt_ID")]
		public EntitySet<Farma> Farmas {
			get {
				return this._Farmas;
			}
			set {
				this._Farmas.Assign(value);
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
		/// Adding a FyzickaOsoba sets its Kontakt to this; that setter removes it from any previous
		/// Kontakt's set and copies this ID into its Kontakt_ID.
		/// </summary>
		private void attach_FyzickaOsobas(FyzickaOsoba entity) {
			this.SendPropertyChanging();
			entity.Kontakt = this;
		}
		
		/// <summary>
		/// Clearing the child's Kontakt also sets its Kontakt_ID to null, so removal from this set
		/// unlinks the row.
		/// </summary>
		private void detach_FyzickaOsobas(FyzickaOsoba entity) {
			this.SendPropertyChanging();
			entity.Kontakt = null;
		}
		
		private void attach_PravnickaOsobas(PravnickaOsoba entity) {
			this.SendPropertyChanging();
			entity.Kontakt = this;
		}
		
		private void detach_PravnickaOsobas(PravnickaOsoba entity) {
			this.SendPropertyChanging();
			entity.Kontakt = null;
		}
		
		/// <summary>
		/// Farma rows are linked and unlinked the same way, through Farma.Kontakt.
		/// </summary>
		private void attach_Farmas(Farma entity) {
			this.SendPropertyChanging();
			entity.Kontakt = this;
		}
		
		private void detach_Farmas(Farma entity) {
			this.SendPropertyChanging();
			entity.Kontakt = null;
		}
	}
}
