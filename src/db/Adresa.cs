/*
 * Maps the dbo.Adresa table for LINQ to SQL. It holds scalar columns for the parts of an address
 * and three child collections: the FyzickaOsoba, PravnickaOsoba and Farma rows whose Adresa_ID
 * equals this ID. Every setter raises PropertyChanging before it writes and PropertyChanged after,
 * which lets a DataContext track edits. Adding to a collection runs an attach callback that points
 * the child's Adresa back here, and removing runs a detach callback that clears it, so both sides
 * of each link stay in step.
 */
namespace WeldeTia.db
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Adresa")]
	public class Adresa : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name serves every PropertyChanging raise, so
		/// handlers cannot tell from it which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		private long _ID;
		
		private string _Obec;
		
		private string _Ulica;
		
		private string _Cislo_Ulice;

		private string _PSC;

		private EntitySet<FyzickaOsoba> _FyzickaOsobas;
		
		private EntitySet<PravnickaOsoba> _PravnickaOsobas;

		private EntitySet<Farma> _Farmas;

		public Adresa()
		{
			// Each EntitySet gets its attach and detach callbacks here, so Add, Remove and Assign
			// on the collection also fix up the child's back reference.
			this._FyzickaOsobas = new EntitySet<FyzickaOsoba>(new Action<FyzickaOsoba>(this.attach_FyzickaOsobas), new Action<FyzickaOsoba>(this.detach_FyzickaOsobas));
			this._PravnickaOsobas = new EntitySet<PravnickaOsoba>(new Action<PravnickaOsoba>(this.attach_PravnickaOsobas), new Action<PravnickaOsoba>(this.detach_PravnickaOsobas));
			this._Farmas = new EntitySet<Farma>(new Action<Farma>(this.attach_Farmas), new Action<Farma>(this.detach_Farmas));
		}
		
		/// <summary>
		/// The database assigns ID on insert and AutoSync.OnInsert copies it back afterwards, so a
		/// new Adresa holds 0 until it is inserted.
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
				// Equal values return early, so assigning the ID it already has raises neither
				// event.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Obec", DbType="NVarChar(50)")]
		public string Obec
		{
			get
			{
				return this._Obec;
			}
			set
			{
				if ((this._Obec != value))
				{
					this.SendPropertyChanging();
					this._Obec = value;
					this.SendPropertyChanged("Obec");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Ulica", DbType="NVarChar(50)")]
		public string Ulica
		{
			get
			{
				return this._Ulica;
			}
			set
			{
				if ((this._Ulica != value))
				{
					this.SendPropertyChanging();
					this._Ulica = value;
					this.SendPropertyChanged("Ulica");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Cislo_Ulice", DbType="VarChar(10)")]
		public string Cislo_Ulice
		{
			get
			{
				return this._Cislo_Ulice;
			}
			set
			{
				if ((this._Cislo_Ulice != value))
				{
					this.SendPropertyChanging();
					this._Cislo_Ulice = value;
					this.SendPropertyChanged("Cislo_Ulice");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PSC", DbType="VarChar(5)")]
		public string PSC
		{
			get
			{
				return this._PSC;
			}
			set
			{
				if ((this._PSC != value))
				{
					this.SendPropertyChanging();
					this._PSC = value;
					this.SendPropertyChanged("PSC");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Adresa_FyzickaOsoba", Storage="_FyzickaOsobas", ThisKey="ID", OtherKey="Adresa_ID")]
		public EntitySet<FyzickaOsoba> FyzickaOsobas
		{
			get
			{
				return this._FyzickaOsobas;
			}
			set
			{
				// Assign replaces the contents of the existing EntitySet instead of swapping the
				// object, so the callbacks wired in the constructor still run for each child added
				// or removed.
				this._FyzickaOsobas.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Adresa_PravnickaOsoba", Storage="_PravnickaOsobas", ThisKey="ID", OtherKey="Adresa_ID")]
		public EntitySet<PravnickaOsoba> PravnickaOsobas
		{
			get
			{
				return this._PravnickaOsobas;
			}
			set
			{
				this._PravnickaOsobas.Assign(value);
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Adresa_Farma", Storage="_Farmas", ThisKey="ID", OtherKey="Adresa_ID")]
		public EntitySet<Farma> Farmas
		{
			get
			{
				return this._Farmas;
			}
			set
			{
				this._Farmas.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Runs before a field is written, because LINQ to SQL change tracking captures the old
		/// state on this event; a new setter must call it before changing anything.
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
		
		private void attach_FyzickaOsobas(FyzickaOsoba entity)
		{
			// The Adresa is announced as changing when a child joins or leaves, even though none
			// of its own columns move.
			this.SendPropertyChanging();
			entity.Adresa = this;
		}
		
		private void detach_FyzickaOsobas(FyzickaOsoba entity)
		{
			this.SendPropertyChanging();
			entity.Adresa = null;
		}
		
		private void attach_PravnickaOsobas(PravnickaOsoba entity)
		{
			this.SendPropertyChanging();
			// When the add began in PravnickaOsoba's Adresa setter, that reference already equals
			// this, so the nested setter call returns without adding again.
			entity.Adresa = this;
		}
		
		private void detach_PravnickaOsobas(PravnickaOsoba entity)
		{
			this.SendPropertyChanging();
			// When the removal began in PravnickaOsoba's Adresa setter, that setter has already
			// stored null, so this assignment finds null equal to null and stops.
			entity.Adresa = null;
		}

		private void attach_Farmas(Farma entity)
		{
			this.SendPropertyChanging();
			entity.Adresa = this;
		}
		
		private void detach_Farmas(Farma entity)
		{
			this.SendPropertyChanging();
			entity.Adresa = null;
		}
	}
}
