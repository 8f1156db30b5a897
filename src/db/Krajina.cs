/*
 * Maps dbo.Krajina rows for LINQ to SQL; rows are keyed by a two-character Kod that the caller
 * supplies, not the database. Registers lists rows whose KodKrajiny equals Kod. Its attach and
 * detach handlers set or clear each Register's Krajina, so both sides stay linked.
 */
namespace WeldeTia.db {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Krajina")]
	public class Krajina : INotifyPropertyChanging, INotifyPropertyChanged {
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _Kod;
		
		private string _Nazov;
		
		/// <summary>
		/// Nullable because the Bit column allows null, giving three states: true, false and unset.
		/// </summary>
		private System.Nullable<bool> _EU;
		
		/// <summary>
		/// Not nullable, so a new object holds 0, which is written if it is never set.
		/// </summary>
		private long _PocetPouziti;
		
		private EntitySet<Register> _Registers;

		public Krajina() {
			this._Registers = new EntitySet<Register>(new Action<Register>(this.attach_Registers), new Action<Register>(this.detach_Registers));
		}
		
		/// <summary>
		/// Primary key set by the caller before insert; a new object holds null here. Char(2) is
		/// fixed length, so a one-letter value reads back padded with a space.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Kod", DbType="Char(2) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string Kod {
			get {
				return this._Kod;
			}
			set {
				if ((this._Kod != value)) {
					this.SendPropertyChanging();
					this._Kod = value;
					this.SendPropertyChanged("Kod");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Nazov", DbType="VarChar(50)")]
		public string Nazov {
			get {
				return this._Nazov;
			}
			set {
				if ((this._Nazov != value)) {
					this.SendPropertyChanging();
					this._Nazov = value;
					this.SendPropertyChanged("Nazov");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EU", DbType="Bit")]
		public System.Nullable<bool> EU {
			get {
				return this._EU;
			}
			set {
				if ((this._EU != value)) {
					this.SendPropertyChanging();
					this._EU = value;
					this.SendPropertyChanged("EU");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PocetPouziti", DbType="BigInt NOT NULL")]
		public long PocetPouziti {
			get {
				return this._PocetPouziti;
			}
			set {
				if ((this._PocetPouziti != value)) {
					this.SendPropertyChanging();
					this._PocetPouziti = value;
					this.SendPropertyChanged("PocetPouziti");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Krajina_Register", Storage="_Registers", ThisKey="Kod", OtherKey="KodKrajiny")]
		public EntitySet<Register> Registers {
			get {
				return this._Registers;
			}
			set {
				// Assign keeps the same collection object, so the handlers wired in the
				// constructor still run for added and removed rows.
				this._Registers.Assign(value);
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
		/// Raises this object's PropertyChanging, then points the added Register's Krajina at this
		/// object; detach below sets it to null.
		/// </summary>
		private void attach_Registers(Register entity) {
			this.SendPropertyChanging();
			entity.Krajina = this;
		}
		
		private void detach_Registers(Register entity) {
			this.SendPropertyChanging();
			entity.Krajina = null;
		}
	}
}
