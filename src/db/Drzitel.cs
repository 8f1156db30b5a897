/*
 * LINQ to SQL entity for the dbo.Drzitel table, linked through nullable keys to a FyzickaOsoba and
 * a PravnickaOsoba, and through Farma's Drzitel_ID to one Farma. Every setter raises
 * PropertyChanging before it writes and PropertyChanged after, which lets the DataContext track
 * the change. The association setters keep both sides in step: they detach the old entity, attach
 * the new one, set its back-reference and copy its key into the foreign-key field. Adresa and
 * Kontakt read through whichever person is set, preferring FyzickaOsoba.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;

namespace WeldeTia.db
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Drzitel")]
	public class Drzitel : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is passed for every PropertyChanging
		/// event, so handlers cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _ID;
		
		private System.Nullable<long> _FyzickaOsoba_ID;
		
		private System.Nullable<int> _PravnickaOsoba_ID;
		
		private EntityRef<Farma> _Farmas;
		
		private EntityRef<FyzickaOsoba> _FyzickaOsoba;
		
		private EntityRef<PravnickaOsoba> _PravnickaOsoba;

		public Drzitel()
		{
			this._Farmas = default(EntityRef<Farma>);
			this._FyzickaOsoba = default(EntityRef<FyzickaOsoba>);
			this._PravnickaOsoba = default(EntityRef<PravnickaOsoba>);
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Identity column: the database assigns the value, and AutoSync.OnInsert reads it back
		/// after the insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FyzickaOsoba_ID", DbType="BigInt")]
		public System.Nullable<long> FyzickaOsoba_ID
		{
			get
			{
				return this._FyzickaOsoba_ID;
			}
			set
			{
				if ((this._FyzickaOsoba_ID != value))
				{
					// Once the FyzickaOsoba reference has been loaded or set, the key may only
					// change through that property, so setting the ID directly throws
					// ForeignKeyReferenceAlreadyHasValueException.
					if (this._FyzickaOsoba.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._FyzickaOsoba_ID = value;
					this.SendPropertyChanged("FyzickaOsoba_ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PravnickaOsoba_ID", DbType="Int")]
		public System.Nullable<int> PravnickaOsoba_ID
		{
			get
			{
				return this._PravnickaOsoba_ID;
			}
			set
			{
				if ((this._PravnickaOsoba_ID != value))
				{
					if (this._PravnickaOsoba.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._PravnickaOsoba_ID = value;
					this.SendPropertyChanged("PravnickaOsoba_ID");
				}
			}
		}
		
		/// <summary>
		/// One-to-one link keyed on Farma.Drzitel_ID; this side holds no foreign key, so the setter
		/// only updates Farma.Drzitel.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Drzitel_Farma", Storage="_Farmas", ThisKey="ID", OtherKey="Drzitel_ID", IsUnique=true, IsForeignKey=false)]
		public Farma Farmas
		{
			get
			{
				return this._Farmas.Entity;
			}
			set
			{
				Farma previousValue = this._Farmas.Entity;
				// The second test lets a first assignment go through even when it equals the
				// current value that has not yet been loaded.
				if (((previousValue != value) 
							|| (this._Farmas.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Farmas.Entity = null;
						previousValue.Drzitel = null;
					}
					this._Farmas.Entity = value;
					if ((value != null))
					{
						value.Drzitel = this;
					}
					this.SendPropertyChanged("Farmas");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FyzickaOsoba_Drzitel", Storage="_FyzickaOsoba", ThisKey="FyzickaOsoba_ID", OtherKey="ID", IsForeignKey=true)]
		public FyzickaOsoba FyzickaOsoba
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
						previousValue.Drzitels = null;
					}
					this._FyzickaOsoba.Entity = value;
					if ((value != null))
					{
						value.Drzitels = this;
						// The key is copied from the entity: assigning a FyzickaOsoba with ID 42
						// sets FyzickaOsoba_ID to 42, and assigning null clears it.
						this._FyzickaOsoba_ID = value.ID;
					}
					else
					{
						this._FyzickaOsoba_ID = default(Nullable<long>);
					}
					this.SendPropertyChanged("FyzickaOsoba");
				}
			}
		}
		
		/// <summary>
		/// Joins on PravnickaOsoba.ICO, not on an ID column; the setter copies ICO into
		/// PravnickaOsoba_ID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PravnickaOsoba_Drzitel", Storage="_PravnickaOsoba", ThisKey="PravnickaOsoba_ID", OtherKey="ICO", IsForeignKey=true)]
		public PravnickaOsoba PravnickaOsoba
		{
			get
			{
				return this._PravnickaOsoba.Entity;
			}
			set
			{
				PravnickaOsoba previousValue = this._PravnickaOsoba.Entity;
				if (((previousValue != value) 
							|| (this._PravnickaOsoba.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._PravnickaOsoba.Entity = null;
						previousValue.Drzitels = null;
					}
					this._PravnickaOsoba.Entity = value;
					if ((value != null))
					{
						value.Drzitels = this;
						this._PravnickaOsoba_ID = value.ICO;
					}
					else
					{
						this._PravnickaOsoba_ID = default(Nullable<int>);
					}
					this.SendPropertyChanged("PravnickaOsoba");
				}
			}
		}
		
		/// <summary>
		/// Called before the field is written, so the change tracker can record the old state
		/// first.
		/// </summary>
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
        /// <summary>
        /// Returns the FyzickaOsoba's address when that reference is set, otherwise the
        /// PravnickaOsoba's. It expects one of the two to be set; with neither set, it throws
        /// NullReferenceException.
        /// </summary>
        public Adresa Adresa
        {
            get
            {
                if (this.FyzickaOsoba == null)
                    return this.PravnickaOsoba.Adresa;
                return this.FyzickaOsoba.Adresa;
            }
        }

        /// <summary>
        /// Uses the same fallback as Adresa, but for the contact record.
        /// </summary>
        public Kontakt Kontakt
        {
            get
            {
                if (this.FyzickaOsoba == null)
                    return this.PravnickaOsoba.Kontakt;
                return this.FyzickaOsoba.Kontakt;
            }
        }
    }
}
