/*
 * Maps dbo.PravnickaOsoba, keyed by ICO, with three nullable foreign keys and a one-to-one link to
 * a Drzitel row. Each key column has a matching reference property. Setting the reference updates
 * the stored key, adds this row to the new parent's collection and removes it from the old
 * parent's. Setting a key column directly is refused once its reference has been loaded or
 * assigned. Change events follow the same before-and-after pattern as the other mapped classes.
 */
namespace WeldeTia.db
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.PravnickaOsoba")]
	public class PravnickaOsoba : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		private int _ICO;
		
		private string _Nazov;
		
		private System.Nullable<long> _Adresa_ID;
		
		private System.Nullable<long> _Kontakt_ID;
		
		private System.Nullable<long> _Konatel_ID;
		
		/// <summary>
		/// Despite the plural name this holds at most one Drzitel, since the association is unique
		/// and the key sits on the Drzitel side in PravnickaOsoba_ID.
		/// </summary>
		private EntityRef<Drzitel> _Drzitels;
		
		private EntityRef<FyzickaOsoba> _FyzickaOsoba;
		
		private EntityRef<Kontakt> _Kontakt;

		private EntityRef<Adresa> _Adresa;

		public PravnickaOsoba()
		{
			// A default EntityRef is neither loaded nor assigned, which is the state both the key
			// setters and the reference setters test.
			this._Drzitels = default(EntityRef<Drzitel>);
			this._FyzickaOsoba = default(EntityRef<FyzickaOsoba>);
			this._Kontakt = default(EntityRef<Kontakt>);
			this._Adresa = default(EntityRef<Adresa>);
		}

		/// <summary>
		/// ICO is the primary key and is not database generated, so it must be set before insert; a
		/// new object starts at 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ICO", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int ICO
		{
			get
			{
				return this._ICO;
			}
			set
			{
				if ((this._ICO != value))
				{
					this.SendPropertyChanging();
					this._ICO = value;
					this.SendPropertyChanged("ICO");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Nazov", DbType="VarChar(50)")]
		public string Nazov
		{
			get
			{
				return this._Nazov;
			}
			set
			{
				if ((this._Nazov != value))
				{
					this.SendPropertyChanging();
					this._Nazov = value;
					this.SendPropertyChanged("Nazov");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Adresa_ID", DbType="BigInt")]
		public System.Nullable<long> Adresa_ID
		{
			get
			{
				return this._Adresa_ID;
			}
			set
			{
				if ((this._Adresa_ID != value))
				{
					// Once the Adresa reference is loaded or assigned, the key may only change
					// through the Adresa property, so the two cannot disagree; otherwise this
					// throws ForeignKeyReferenceAlreadyHasValueException.
					if (this._Adresa.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Adresa_ID = value;
					this.SendPropertyChanged("Adresa_ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Kontakt_ID", DbType="BigInt")]
		public System.Nullable<long> Kontakt_ID
		{
			get
			{
				return this._Kontakt_ID;
			}
			set
			{
				if ((this._Kontakt_ID != value))
				{
					if (this._Kontakt.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Kontakt_ID = value;
					this.SendPropertyChanged("Kontakt_ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Konatel_ID", DbType="BigInt")]
		public System.Nullable<long> Konatel_ID
		{
			get
			{
				return this._Konatel_ID;
			}
			set
			{
				if ((this._Konatel_ID != value))
				{
					// Konatel_ID is guarded by the Konatel reference, whose storage field is
					// _FyzickaOsoba.
					if (this._FyzickaOsoba.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Konatel_ID = value;
					this.SendPropertyChanged("Konatel_ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PravnickaOsoba_Drzitel", Storage="_Drzitels", ThisKey="ICO", OtherKey="PravnickaOsoba_ID", IsUnique=true, IsForeignKey=false)]
		public Drzitel Drzitels
		{
			get
			{
				return this._Drzitels.Entity;
			}
			set
			{
				Drzitel previousValue = this._Drzitels.Entity;
				// The second test lets a first assignment through even when both old and new
				// values are null, so a reference that was never loaded becomes assigned.
				if (((previousValue != value) 
							|| (this._Drzitels.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the old Drzitel is told, so a call back
						// into this setter sees null already stored and returns early.
						this._Drzitels.Entity = null;
						previousValue.PravnickaOsoba = null;
					}
					this._Drzitels.Entity = value;
					if ((value != null))
					{
						// No key is copied on this side, because the key lives in the Drzitel row.
						value.PravnickaOsoba = this;
					}
					this.SendPropertyChanged("Drzitels");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FyzickaOsoba_PravnickaOsoba", Storage="_FyzickaOsoba", ThisKey="Konatel_ID", OtherKey="ID", IsForeignKey=true)]
		public FyzickaOsoba Konatel
		{
			get
			{
				return this._FyzickaOsoba.Entity;
			}
			set
			{
				FyzickaOsoba previousValue = this._FyzickaOsoba.Entity;
				if (((previousValue != value) 
							|| (this._FyzickaOsoba.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._FyzickaOsoba.Entity = null;
						previousValue.PravnickaOsobas.Remove(this);
					}
					this._FyzickaOsoba.Entity = value;
					if ((value != null))
					{
						value.PravnickaOsobas.Add(this);
						// Konatel_ID follows the chosen FyzickaOsoba's ID and becomes null when
						// the reference is cleared.
						this._Konatel_ID = value.ID;
					}
					else
					{
						this._Konatel_ID = default(Nullable<long>);
					}
					this.SendPropertyChanged("Konatel");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Kontakt_PravnickaOsoba", Storage="_Kontakt", ThisKey="Kontakt_ID", OtherKey="ID", IsForeignKey=true)]
		public Kontakt Kontakt
		{
			get
			{
				return this._Kontakt.Entity;
			}
			set
			{
				Kontakt previousValue = this._Kontakt.Entity;
				if (((previousValue != value) 
							|| (this._Kontakt.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Kontakt.Entity = null;
						previousValue.PravnickaOsobas.Remove(this);
					}
					this._Kontakt.Entity = value;
					if ((value != null))
					{
						value.PravnickaOsobas.Add(this);
						this._Kontakt_ID = value.ID;
					}
					else
					{
						this._Kontakt_ID = default(Nullable<long>);
					}
					this.SendPropertyChanged("Kontakt");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Adresa_PravnickaOsoba", Storage="_Adresa", ThisKey="Adresa_ID", OtherKey="ID", IsForeignKey=true)]
		public Adresa Adresa
		{
			get
			{
				return this._Adresa.Entity;
			}
			set
			{
				Adresa previousValue = this._Adresa.Entity;
				if (((previousValue != value) 
							|| (this._Adresa.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing first matters: Remove runs Adresa's detach callback, which sets
						// this.Adresa to null; with null already stored and the reference marked
						// assigned, that nested call returns at once.
						this._Adresa.Entity = null;
						previousValue.PravnickaOsobas.Remove(this);
					}
					this._Adresa.Entity = value;
					if ((value != null))
					{
						// Add runs Adresa's attach callback, which sets this.Adresa to value; the
						// reference already holds value, so the nested call does nothing.
						value.PravnickaOsobas.Add(this);
						// The field is written directly, skipping the Adresa_ID setter whose guard
						// would now throw, and no separate Adresa_ID event is raised; a new Adresa
						// still has ID 0 until it is inserted.
						this._Adresa_ID = value.ID;
					}
					else
					{
						// Clearing the reference also clears the key, so an Adresa_ID of 5 becomes
						// null.
						this._Adresa_ID = default(Nullable<long>);
					}
					this.SendPropertyChanged("Adresa");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
