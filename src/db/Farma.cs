/*
 * Maps a row of dbo.Farma for LINQ to SQL change tracking. Each column setter raises
 * PropertyChanging before and PropertyChanged after a real change, so the DataContext learns of
 * edits. Each foreign key pairs an _ID field with an EntityRef. The reference setters keep both
 * sides of an association in step: Adresa and Kontakt add or remove this farm in the other
 * entity's Farmas collection, and Drzitel sets its single Farmas link. The EntitySets call back
 * into this class when children are added or removed, and the callbacks set each child's reference
 * back to this farm.
 */
namespace WeldeTia.db
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// Row of dbo.Farma, keyed by its six-character registration number Cislo. A number starting
	/// with "L" is a hatchery. Only farms with Licencia are this program's own; the others are
	/// counterparts and intermediaries of transfers.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Farma")]
	public class Farma : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared args object with an empty property name serves every PropertyChanging, so
		/// listeners learn only that the farm is about to change, not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		private string _Cislo;
		
		private string _Nazov;
		
		/// <summary>
		/// The reference setters write this field directly rather than through Adresa_ID, whose
		/// check would throw once the reference is assigned.
		/// </summary>
		private System.Nullable<long> _Adresa_ID;
		
		private System.Nullable<long> _Kontakt_ID;
		
		private System.Nullable<long> _Drzitel_ID;
		
		private bool _Licencia;
		
		private EntitySet<Hlasenie> _Hlasenies;
		
		private EntitySet<PocetZvieratNaFarme> _PocetZvieratNaFarmes;
		
		private EntitySet<Presun> _Presuns;
		
		private EntityRef<Adresa> _Adresa;
		
		private EntityRef<Kontakt> _Kontakt;
		
		private EntityRef<Drzitel> _Drzitel;
		
		public Farma()
		{
			// The attach and detach callbacks run when an item enters or leaves the set. They
			// point the child's reference at this farm, or at null, so editing either side keeps
			// both sides in step.
			this._Hlasenies = new EntitySet<Hlasenie>(new Action<Hlasenie>(this.attach_Hlasenies), new Action<Hlasenie>(this.detach_Hlasenies));
			this._PocetZvieratNaFarmes = new EntitySet<PocetZvieratNaFarme>(new Action<PocetZvieratNaFarme>(this.attach_PocetZvieratNaFarmes), new Action<PocetZvieratNaFarme>(this.detach_PocetZvieratNaFarmes));
			this._Presuns = new EntitySet<Presun>(new Action<Presun>(this.attach_Presuns), new Action<Presun>(this.detach_Presuns));
			// A default EntityRef has no loaded or assigned value. The ID setters rely on that to
			// allow a first direct ID, and the reference setters rely on it to accept a first
			// assignment even of null.
			this._Adresa = default(EntityRef<Adresa>);
			this._Kontakt = default(EntityRef<Kontakt>);
			this._Drzitel = default(EntityRef<Drzitel>);
		}
		
		/// <summary>
		/// Not set by the database: Cislo must be assigned before insert and is the identity of a
		/// tracked farm afterwards.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Cislo", DbType="VarChar(6) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string Cislo
		{
			get
			{
				return this._Cislo;
			}
			set
			{
				// Assigning the value already held returns without notifications, so tracking does
				// not mark the farm as changed.
				if ((this._Cislo != value))
				{
					this.SendPropertyChanging();
					this._Cislo = value;
					this.SendPropertyChanged("Cislo");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Nazov", DbType="NVarChar(100)")]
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
					// Once Adresa has been loaded or assigned, the key can only change through
					// Adresa; setting a different ID here throws.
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
					// Same rule as Adresa_ID: after Kontakt is loaded or assigned, change the
					// contact through Kontakt.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Drzitel_ID", DbType="BigInt")]
		public System.Nullable<long> Drzitel_ID
		{
			get
			{
				return this._Drzitel_ID;
			}
			set
			{
				if ((this._Drzitel_ID != value))
				{
					// Same rule: after Drzitel is loaded or assigned, change the holder through
					// Drzitel.
					if (this._Drzitel.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Drzitel_ID = value;
					this.SendPropertyChanged("Drzitel_ID");
				}
			}
		}
		
		/// <summary>
		/// Set for the farms imported from a licence file. Only these appear in the farms tree.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Licencia", DbType="Bit NOT NULL")]
		public bool Licencia
		{
			get
			{
				return this._Licencia;
			}
			set
			{
				if ((this._Licencia != value))
				{
					this.SendPropertyChanging();
					this._Licencia = value;
					this.SendPropertyChanged("Licencia");
				}
			}
		}
		
		/// <summary>
		/// The hash that came with the farm in the import file. It is checked before the import and
		/// is not stored.
		/// </summary>
		public string Hash { get; set; }
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Farma_Hlasenie", Storage="_Hlasenies", ThisKey="Cislo", OtherKey="CisloFarmy")]
		public EntitySet<Hlasenie> Hlasenies
		{
			get
			{
				return this._Hlasenies;
			}
			set
			{
				// Assign replaces the contents of the existing set rather than the set itself, so
				// the callbacks given in the constructor stay attached.
				this._Hlasenies.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Farma_PocetZvieratNaFarme", Storage="_PocetZvieratNaFarmes", ThisKey="Cislo", OtherKey="CisloFarmy")]
		public EntitySet<PocetZvieratNaFarme> PocetZvieratNaFarmes
		{
			get
			{
				return this._PocetZvieratNaFarmes;
			}
			set
			{
				this._PocetZvieratNaFarmes.Assign(value);
			}
		}
		
		/// <summary>
		/// The transfers in which this farm is the intermediary, not the farm's own transfers.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Farma_Presun", Storage="_Presuns", ThisKey="Cislo", OtherKey="Sprostredkovatel")]
		public EntitySet<Presun> Presuns
		{
			get
			{
				return this._Presuns;
			}
			set
			{
				this._Presuns.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Adresa_Farma", Storage="_Adresa", ThisKey="Adresa_ID", OtherKey="ID", IsForeignKey=true)]
		public Adresa Adresa
		{
			get
			{
				return this._Adresa.Entity;
			}
			set
			{
				Adresa previousValue = this._Adresa.Entity;
				// The second test lets a first assignment through even when both values are null.
				// For example, on a new farm, Adresa = null finds previousValue null and no
				// assigned value, so it proceeds, marks the reference assigned and sets _Adresa_ID
				// to null.
				if (((previousValue != value) 
							|| (this._Adresa.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the old address's Farmas is updated, so
						// during that update this farm already reads as having no address.
						this._Adresa.Entity = null;
						previousValue.Farmas.Remove(this);
					}
					this._Adresa.Entity = value;
					if ((value != null))
					{
						value.Farmas.Add(this);
						// The key is copied from the address at the moment of assignment. It goes
						// into the field, because the Adresa_ID property would now throw.
						this._Adresa_ID = value.ID;
					}
					else
					{
						this._Adresa_ID = default(Nullable<long>);
					}
					this.SendPropertyChanged("Adresa");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Kontakt_Farma", Storage="_Kontakt", ThisKey="Kontakt_ID", OtherKey="ID", IsForeignKey=true)]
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
						previousValue.Farmas.Remove(this);
					}
					this._Kontakt.Entity = value;
					if ((value != null))
					{
						value.Farmas.Add(this);
						// The key is written to the field for the same reason as in Adresa:
						// Kontakt_ID would throw once the reference is assigned.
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
		
		/// <summary>
		/// One-to-one: the holder's Farmas points back here. Assigning a new holder unlinks the
		/// previous one, whose row stays.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Drzitel_Farma", Storage="_Drzitel", ThisKey="Drzitel_ID", OtherKey="ID", IsForeignKey=true)]
		public Drzitel Drzitel
		{
			get
			{
				return this._Drzitel.Entity;
			}
			set
			{
				Drzitel previousValue = this._Drzitel.Entity;
				if (((previousValue != value) 
							|| (this._Drzitel.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Drzitel.Entity = null;
						// The holder links to one farm only, so the old holder's Farmas is set to
						// null instead of removing this farm from a collection.
						previousValue.Farmas = null;
					}
					this._Drzitel.Entity = value;
					if ((value != null))
					{
						// Assigning a holder here overwrites whatever farm that holder's Farmas
						// pointed to before.
						value.Farmas = this;
						this._Drzitel_ID = value.ID;
					}
					else
					{
						this._Drzitel_ID = default(Nullable<long>);
					}
					this.SendPropertyChanged("Drzitel");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				// Every call passes the same shared args object with an empty property name.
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
		/// Number and name, as the farms tree shows a farm. A farm without a name shows its number
		/// only.
		/// </summary>
		public override string ToString()
		{
			// Trim removes the trailing space left by a null or empty Nazov. For example, Cislo
			// "123456" with Nazov null gives "123456 ", shown as "123456".
			return $"{this.Cislo} {this.Nazov}".Trim();
		}
		
		private void attach_Hlasenies(Hlasenie entity)
		{
			// The farm is reported as changing before the child's Farma is set, so tracking
			// records this side of the link too.
			this.SendPropertyChanging();
			entity.Farma = this;
		}
		
		private void detach_Hlasenies(Hlasenie entity)
		{
			this.SendPropertyChanging();
			entity.Farma = null;
		}
		
		private void attach_PocetZvieratNaFarmes(PocetZvieratNaFarme entity)
		{
			this.SendPropertyChanging();
			entity.Farma = this;
		}
		
		private void detach_PocetZvieratNaFarmes(PocetZvieratNaFarme entity)
		{
			this.SendPropertyChanging();
			entity.Farma = null;
		}
		
		private void attach_Presuns(Presun entity)
		{
			this.SendPropertyChanging();
			// The back reference for this association is SprostredkovatelFarma, matching the
			// OtherKey Sprostredkovatel in the association mapping.
			entity.SprostredkovatelFarma = this;
		}
		
		private void detach_Presuns(Presun entity)
		{
			this.SendPropertyChanging();
			entity.SprostredkovatelFarma = null;
		}
	}
}
