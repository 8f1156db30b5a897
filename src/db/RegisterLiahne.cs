namespace WeldeTia.db
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// One row of hatchery counters for one register, the hatchery counterpart of RegisterChovu.
	/// Like it, the row is deleted with its register or when its Register is set to null.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RegisterLiahne")]
	public class RegisterLiahne : INotifyPropertyChanging, INotifyPropertyChanged, Interfaces.IRegister
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		private long _ID;
		
		private long _Register_ID;
		
		private int _Naskladnenie;
		
		private int _Vyradenie;
		
		private int _Vyliahnutie;
		
		private int _Predaj;
		
		private int _Vyvoz;
		
		private int _Odsun;
		
		private EntityRef<Register> _Register;
		
		public RegisterLiahne()
		{
			this._Register = default(EntityRef<Register>);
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Register_ID", DbType="BigInt NOT NULL")]
		public long Register_ID
		{
			get
			{
				return this._Register_ID;
			}
			set
			{
				if ((this._Register_ID != value))
				{
					if (this._Register.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Register_ID = value;
					this.SendPropertyChanged("Register_ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Naskladnenie", DbType="Int NOT NULL")]
		public int Naskladnenie
		{
			get
			{
				return this._Naskladnenie;
			}
			set
			{
				if ((this._Naskladnenie != value))
				{
					this.SendPropertyChanging();
					this._Naskladnenie = value;
					this.SendPropertyChanged("Naskladnenie");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Vyradenie", DbType="Int NOT NULL")]
		public int Vyradenie
		{
			get
			{
				return this._Vyradenie;
			}
			set
			{
				if ((this._Vyradenie != value))
				{
					this.SendPropertyChanging();
					this._Vyradenie = value;
					this.SendPropertyChanged("Vyradenie");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Vyliahnutie", DbType="Int NOT NULL")]
		public int Vyliahnutie
		{
			get
			{
				return this._Vyliahnutie;
			}
			set
			{
				if ((this._Vyliahnutie != value))
				{
					this.SendPropertyChanging();
					this._Vyliahnutie = value;
					this.SendPropertyChanged("Vyliahnutie");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Predaj", DbType="Int NOT NULL")]
		public int Predaj
		{
			get
			{
				return this._Predaj;
			}
			set
			{
				if ((this._Predaj != value))
				{
					this.SendPropertyChanging();
					this._Predaj = value;
					this.SendPropertyChanged("Predaj");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Vyvoz", DbType="Int NOT NULL")]
		public int Vyvoz
		{
			get
			{
				return this._Vyvoz;
			}
			set
			{
				if ((this._Vyvoz != value))
				{
					this.SendPropertyChanging();
					this._Vyvoz = value;
					this.SendPropertyChanged("Vyvoz");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Odsun", DbType="Int NOT NULL")]
		public int Odsun
		{
			get
			{
				return this._Odsun;
			}
			set
			{
				if ((this._Odsun != value))
				{
					this.SendPropertyChanging();
					this._Odsun = value;
					this.SendPropertyChanged("Odsun");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Register_RegisterLiahne", Storage="_Register", ThisKey="Register_ID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Register Register
		{
			get
			{
				return this._Register.Entity;
			}
			set
			{
				Register previousValue = this._Register.Entity;
				if (((previousValue != value) 
							|| (this._Register.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Register.Entity = null;
						previousValue.RegisterLiahne = null;
					}
					this._Register.Entity = value;
					if ((value != null))
					{
						value.RegisterLiahne = this;
						this._Register_ID = value.ID;
					}
					else
					{
						this._Register_ID = default(long);
					}
					this.SendPropertyChanged("Register");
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
