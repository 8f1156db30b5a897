/*
 * Maps dbo.Presun. Its primary key Register_ID is also its foreign key to Register, so each Presun
 * shares its key with one Register row. A second reference ties it to a Farma by matching the
 * Sprostredkovatel column against the farm's Cislo. Reference setters keep the key columns and the
 * other side of each link in step. Key setters refuse changes once the matching reference is
 * loaded or assigned.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Presun")]
	public class Presun : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		private long _Register_ID;
		
		private string _Sprostredkovatel;
		
		private bool _Zruseny;
		
		private EntityRef<Farma> _Farma;
		
		private EntityRef<Register> _Register;
		
		public Presun()
		{
			this._Farma = default(EntityRef<Farma>);
			this._Register = default(EntityRef<Register>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Register_ID", DbType="BigInt NOT NULL", IsPrimaryKey=true)]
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
					// Once a Register is attached, the only way to change this key is through the
					// Register property.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Sprostredkovatel", DbType="VarChar(6)")]
		public string Sprostredkovatel
		{
			get
			{
				return this._Sprostredkovatel;
			}
			set
			{
				if ((this._Sprostredkovatel != value))
				{
					// Sprostredkovatel is a string foreign key and gets the same guard, so it
					// cannot disagree with SprostredkovatelFarma.
					if (this._Farma.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Sprostredkovatel = value;
					this.SendPropertyChanged("Sprostredkovatel");
				}
			}
		}
		
		/// <summary>
		/// Bit NOT NULL maps to a non-nullable bool, so a new Presun starts with Zruseny false.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Zruseny", DbType="Bit NOT NULL")]
		public bool Zruseny
		{
			get
			{
				return this._Zruseny;
			}
			set
			{
				if ((this._Zruseny != value))
				{
					this.SendPropertyChanging();
					this._Zruseny = value;
					this.SendPropertyChanged("Zruseny");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Farma_Presun", Storage="_Farma", ThisKey="Sprostredkovatel", OtherKey="Cislo", IsForeignKey=true)]
		public Farma SprostredkovatelFarma
		{
			get
			{
				return this._Farma.Entity;
			}
			set
			{
				Farma previousValue = this._Farma.Entity;
				if (((previousValue != value) 
							|| (this._Farma.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Farma.Entity = null;
						previousValue.Presuns.Remove(this);
					}
					this._Farma.Entity = value;
					if ((value != null))
					{
						value.Presuns.Add(this);
						// The farm's Cislo is copied into the key; clearing the reference sets the
						// key to null, which the nullable VarChar(6) column allows.
						this._Sprostredkovatel = value.Cislo;
					}
					else
					{
						this._Sprostredkovatel = null;
					}
					this.SendPropertyChanged("SprostredkovatelFarma");
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull makes LINQ to SQL delete this Presun on submit when Register is set to
		/// null, instead of writing a null into the non-nullable key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Register_Presun", Storage="_Register", ThisKey="Register_ID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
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
						previousValue.Presun = null;
					}
					this._Register.Entity = value;
					if ((value != null))
					{
						// Register keeps a single back reference rather than a collection, so it
						// is set or cleared directly.
						value.Presun = this;
						this._Register_ID = value.ID;
					}
					else
					{
						// Without a Register the key falls back to 0, since a long cannot hold
						// null.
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
