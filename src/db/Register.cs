namespace WeldeTia.db
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// One day of a farm's register for one druh, kategoria and charakter. The day's counts are in
	/// the one RegisterChovu or RegisterLiahne row that belongs to it, by the farm's kind.
	/// KonecnyStav is the closing count after this day.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Register")]
	public class Register : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		private long _ID;
		
		private string _CisloFarmy;
		
		private System.DateTime _Datum;
		
		private int _Druh;
		
		private char _Kategoria;
		
		private string _Charakter;
		
		private string _Dodavatel_Odberatel;
		
		private string _KodKrajiny;
		
		private int _KonecnyStav;
		
		private EntityRef<RegisterChovu> _RegisterChovu;
		
		private EntityRef<RegisterLiahne> _RegisterLiahne;
		
		private EntityRef<Presun> _Presun;
		
		private EntityRef<Farma> _Farma;
		
		private EntityRef<Krajina> _Krajina;
		
		public Register()
		{
			this._RegisterChovu = default(EntityRef<RegisterChovu>);
			this._RegisterLiahne = default(EntityRef<RegisterLiahne>);
			this._Presun = default(EntityRef<Presun>);
			this._Farma = default(EntityRef<Farma>);
			this._Krajina = default(EntityRef<Krajina>);
		}
		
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CisloFarmy", DbType="VarChar(6) NOT NULL", CanBeNull=false)]
		public string CisloFarmy
		{
			get
			{
				return this._CisloFarmy;
			}
			set
			{
				if ((this._CisloFarmy != value))
				{
					if (this._Farma.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CisloFarmy = value;
					this.SendPropertyChanged("CisloFarmy");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Datum", DbType="Date NOT NULL")]
		public System.DateTime Datum
		{
			get
			{
				return this._Datum;
			}
			set
			{
				if ((this._Datum != value))
				{
					this.SendPropertyChanging();
					this._Datum = value;
					this.SendPropertyChanged("Datum");
				}
			}
		}
		
		/// <summary>
		/// The value of an Enums.Druh, 1 to 7.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Druh", DbType="Int NOT NULL")]
		public int Druh
		{
			get
			{
				return this._Druh;
			}
			set
			{
				if ((this._Druh != value))
				{
					this.SendPropertyChanging();
					this._Druh = value;
					this.SendPropertyChanged("Druh");
				}
			}
		}
		
		/// <summary>
		/// The code of an Enums.Kategoria: 'M', 'N' or 'U'.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Kategoria", DbType="Char(1) NOT NULL")]
		public char Kategoria
		{
			get
			{
				return this._Kategoria;
			}
			set
			{
				if ((this._Kategoria != value))
				{
					this.SendPropertyChanging();
					this._Kategoria = value;
					this.SendPropertyChanged("Kategoria");
				}
			}
		}
		
		/// <summary>
		/// The two-digit code of an Enums.CharakterChovu, "01" to "07".
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Charakter", DbType="Char(2) NOT NULL", CanBeNull=false)]
		public string Charakter
		{
			get
			{
				return this._Charakter;
			}
			set
			{
				if ((this._Charakter != value))
				{
					this.SendPropertyChanging();
					this._Charakter = value;
					this.SendPropertyChanged("Charakter");
				}
			}
		}
		
		/// <summary>
		/// Cislo of the farm the animals came from or went to. Null, or empty once a transfer is
		/// removed, means the day has no transfer.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Dodavatel_Odberatel", DbType="VarChar(6)")]
		public string Dodavatel_Odberatel
		{
			get
			{
				return this._Dodavatel_Odberatel;
			}
			set
			{
				if ((this._Dodavatel_Odberatel != value))
				{
					this.SendPropertyChanging();
					this._Dodavatel_Odberatel = value;
					this.SendPropertyChanged("Dodavatel_Odberatel");
				}
			}
		}
		
		/// <summary>
		/// Country of an import or export; null when the day has none.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_KodKrajiny", DbType="Char(2)")]
		public string KodKrajiny
		{
			get
			{
				return this._KodKrajiny;
			}
			set
			{
				if ((this._KodKrajiny != value))
				{
					if (this._Krajina.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._KodKrajiny = value;
					this.SendPropertyChanged("KodKrajiny");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_KonecnyStav", DbType="Int NOT NULL")]
		public int KonecnyStav
		{
			get
			{
				return this._KonecnyStav;
			}
			set
			{
				if ((this._KonecnyStav != value))
				{
					this.SendPropertyChanging();
					this._KonecnyStav = value;
					this.SendPropertyChanged("KonecnyStav");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Register_RegisterChovu", Storage="_RegisterChovu", ThisKey="ID", OtherKey="Register_ID", IsUnique=true, IsForeignKey=false)]
		public RegisterChovu RegisterChovu
		{
			get
			{
				return this._RegisterChovu.Entity;
			}
			set
			{
				RegisterChovu previousValue = this._RegisterChovu.Entity;
				if (((previousValue != value) 
							|| (this._RegisterChovu.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._RegisterChovu.Entity = null;
						previousValue.Register = null;
					}
					this._RegisterChovu.Entity = value;
					if ((value != null))
					{
						value.Register = this;
					}
					this.SendPropertyChanged("RegisterChovu");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Register_RegisterLiahne", Storage="_RegisterLiahne", ThisKey="ID", OtherKey="Register_ID", IsUnique=true, IsForeignKey=false)]
		public RegisterLiahne RegisterLiahne
		{
			get
			{
				return this._RegisterLiahne.Entity;
			}
			set
			{
				RegisterLiahne previousValue = this._RegisterLiahne.Entity;
				if (((previousValue != value) 
							|| (this._RegisterLiahne.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._RegisterLiahne.Entity = null;
						previousValue.Register = null;
					}
					this._RegisterLiahne.Entity = value;
					if ((value != null))
					{
						value.Register = this;
					}
					this.SendPropertyChanged("RegisterLiahne");
				}
			}
		}
		
		/// <summary>
		/// The transfer row of a day with a counterpart. The database keeps it in step with
		/// Dodavatel_Odberatel.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Register_Presun", Storage="_Presun", ThisKey="ID", OtherKey="Register_ID", IsUnique=true, IsForeignKey=false)]
		public Presun Presun
		{
			get
			{
				return this._Presun.Entity;
			}
			set
			{
				Presun previousValue = this._Presun.Entity;
				if (((previousValue != value) 
							|| (this._Presun.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Presun.Entity = null;
						previousValue.Register = null;
					}
					this._Presun.Entity = value;
					if ((value != null))
					{
						value.Register = this;
					}
					this.SendPropertyChanged("Presun");
				}
			}
		}
		
		/// <summary>
		/// The farm whose register this is. The farm keeps no set of its registers, so this link
		/// is one-way and the setter only copies Cislo.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Farma_Register", Storage="_Farma", ThisKey="CisloFarmy", OtherKey="Cislo", IsForeignKey=true)]
		public Farma Farma
		{
			get
			{
				return this._Farma.Entity;
			}
			set
			{
				if (((this._Farma.Entity != value) 
							|| (this._Farma.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._Farma.Entity = value;
					this._CisloFarmy = value?.Cislo;
					this.SendPropertyChanged("Farma");
				}
			}
		}
		
		/// <summary>
		/// The counterpart farm named by Dodavatel_Odberatel, looked up on each read; null when the
		/// day has no transfer. It is not an association, because Dodavatel_Odberatel changes on
		/// loaded rows and an empty value names no farm.
		/// </summary>
		public Farma FarmaDO
		{
			get
			{
				return string.IsNullOrEmpty(this._Dodavatel_Odberatel) ? null : DatabaseUtils.Instance.SelectByID(this._Dodavatel_Odberatel);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Krajina_Register", Storage="_Krajina", ThisKey="KodKrajiny", OtherKey="Kod", IsForeignKey=true)]
		public Krajina Krajina
		{
			get
			{
				return this._Krajina.Entity;
			}
			set
			{
				Krajina previousValue = this._Krajina.Entity;
				if (((previousValue != value) 
							|| (this._Krajina.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Krajina.Entity = null;
						previousValue.Registers.Remove(this);
					}
					this._Krajina.Entity = value;
					if ((value != null))
					{
						value.Registers.Add(this);
						this._KodKrajiny = value.Kod;
					}
					else
					{
						this._KodKrajiny = default(string);
					}
					this.SendPropertyChanged("Krajina");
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
