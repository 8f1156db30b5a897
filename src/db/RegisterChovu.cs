/*
 * Maps dbo.RegisterChovu: one row of integer counters tied to a Register row through Register_ID,
 * with its own database-generated ID as primary key. The Register reference setter writes
 * Register_ID and sets the Register's RegisterChovu back reference. The Register_ID setter refuses
 * changes once that reference is loaded or assigned. Every setter raises PropertyChanging before
 * and PropertyChanged after a real change, which lets a DataContext track which counters were
 * edited.
 */
namespace WeldeTia.db
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.RegisterChovu")]
	public class RegisterChovu : INotifyPropertyChanging, INotifyPropertyChanged, Interfaces.IRegister
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		private long _ID;
		
		private long _Register_ID;
		
		private int _Uhyn;
		
		private int _Strata;
		
		private int _DrobnyPredaj;
		
		private int _Vyvoz;
		
		private int _Dovoz;
		
		private int _Prisun;
		
		private int _Odsun;
		
		private EntityRef<Register> _Register;
		
		public RegisterChovu()
		{
			this._Register = default(EntityRef<Register>);
		}
		
		/// <summary>
		/// The database assigns ID on insert and AutoSync.OnInsert reads it back; unlike Presun,
		/// the link to Register is a separate Register_ID column and not the key.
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
		
		/// <summary>
		/// The column is NOT NULL and a long, so a row with no Register holds 0 here.
		/// </summary>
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
		
		/// <summary>
		/// Every counter is Int NOT NULL and starts at 0, and no setter here checks its range, so
		/// any int value is stored as given.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Uhyn", DbType="Int NOT NULL")]
		public int Uhyn
		{
			get
			{
				return this._Uhyn;
			}
			set
			{
				// Comparing before writing means setting Uhyn from 3 to 3 raises neither event.
				if ((this._Uhyn != value))
				{
					this.SendPropertyChanging();
					this._Uhyn = value;
					this.SendPropertyChanged("Uhyn");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Strata", DbType="Int NOT NULL")]
		public int Strata
		{
			get
			{
				return this._Strata;
			}
			set
			{
				if ((this._Strata != value))
				{
					this.SendPropertyChanging();
					this._Strata = value;
					this.SendPropertyChanged("Strata");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DrobnyPredaj", DbType="Int NOT NULL")]
		public int DrobnyPredaj
		{
			get
			{
				return this._DrobnyPredaj;
			}
			set
			{
				if ((this._DrobnyPredaj != value))
				{
					this.SendPropertyChanging();
					this._DrobnyPredaj = value;
					this.SendPropertyChanged("DrobnyPredaj");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Dovoz", DbType="Int NOT NULL")]
		public int Dovoz
		{
			get
			{
				return this._Dovoz;
			}
			set
			{
				if ((this._Dovoz != value))
				{
					this.SendPropertyChanging();
					this._Dovoz = value;
					this.SendPropertyChanged("Dovoz");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Prisun", DbType="Int NOT NULL")]
		public int Prisun
		{
			get
			{
				return this._Prisun;
			}
			set
			{
				if ((this._Prisun != value))
				{
					this.SendPropertyChanging();
					this._Prisun = value;
					this.SendPropertyChanged("Prisun");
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
		
		/// <summary>
		/// DeleteOnNull means setting Register to null marks this row for deletion on submit;
		/// DeleteRule CASCADE describes the database rule used when the schema is created from
		/// these mappings.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Register_RegisterChovu", Storage="_Register", ThisKey="Register_ID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Register Register
		{
			get
			{
				return this._Register.Entity;
			}
			set
			{
				Register previousValue = this._Register.Entity;
				// The second condition lets a first assignment of null through, which marks an
				// unloaded reference as assigned.
				if (((previousValue != value) 
							|| (this._Register.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The stored reference is cleared before the old Register is updated, so a
						// call back into this setter sees null already stored and returns early.
						this._Register.Entity = null;
						previousValue.RegisterChovu = null;
					}
					this._Register.Entity = value;
					if ((value != null))
					{
						value.RegisterChovu = this;
						// The key is written to the field, bypassing the guarded setter that would
						// now throw.
						this._Register_ID = value.ID;
					}
					else
					{
						// Clearing the reference resets the key to 0, so a Register_ID of 12
						// becomes 0.
						this._Register_ID = default(long);
					}
					this.SendPropertyChanged("Register");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// The shared arguments carry an empty name, so PropertyChanging subscribers learn only
		/// that something on this row is about to change.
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
	}
}
