/*
 * LINQ to SQL context for the WeldeTiaDb database that exposes one Table property per entity class
 * for querying and for submitting changes. All constructors share one static
 * AttributeMappingSource, so mappings come from the Table, Column and Association attributes on
 * the entity classes unless a caller passes its own source.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;

namespace WeldeTia.db
{
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="WeldeTiaDb")]
	public class WeldeTiaDbDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Static, so the attribute mapping is built once and reused by every context instance.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
    /// <summary>
    /// Reads the connection string from the application settings.
    /// </summary>
    public WeldeTiaDbDataContext() : 
    base(WeldeTia.Properties.Settings.Default.WeldeTiaDbConnectionString, mappingSource)
    {
    }
    
    public WeldeTiaDbDataContext(string connection) : 
            base(connection, mappingSource)
    {
    }
    
    public WeldeTiaDbDataContext(System.Data.IDbConnection connection) : 
            base(connection, mappingSource)
    {
    }
    
    public WeldeTiaDbDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
            base(connection, mappingSource)
    {
    }
    
    public WeldeTiaDbDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
            base(connection, mappingSource)
    {
    }

    /// <summary>
    /// Each property calls GetTable on every read; the context returns its own table for that
    /// entity type, so queries and inserts through it share this context's change tracking.
    /// </summary>
    public System.Data.Linq.Table<Drzitel> Drzitels => this.GetTable<Drzitel>();

    public System.Data.Linq.Table<FyzickaOsoba> FyzickaOsobas => this.GetTable<FyzickaOsoba>();

    public System.Data.Linq.Table<Hlasenie> Hlasenies => this.GetTable<Hlasenie>();

    public System.Data.Linq.Table<Kontakt> Kontakts => this.GetTable<Kontakt>();

    public System.Data.Linq.Table<Krajina> Krajinas => this.GetTable<Krajina>();

    public System.Data.Linq.Table<PocetZvieratNaFarme> PocetZvieratNaFarmes => this.GetTable<PocetZvieratNaFarme>();

    public System.Data.Linq.Table<PravnickaOsoba> PravnickaOsobas => this.GetTable<PravnickaOsoba>();

    public System.Data.Linq.Table<RegisterChovu> RegisterChovus => this.GetTable<RegisterChovu>();

    public System.Data.Linq.Table<Presun> Presuns => this.GetTable<Presun>();

    public System.Data.Linq.Table<Adresa> Adresas => this.GetTable<Adresa>();

    public System.Data.Linq.Table<Farma> Farmas => this.GetTable<Farma>();

    public System.Data.Linq.Table<RegisterLiahne> RegisterLiahnes => this.GetTable<RegisterLiahne>();

    public System.Data.Linq.Table<Register> Registers => this.GetTable<Register>();
  }
}
