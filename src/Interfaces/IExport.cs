/*
 * Contract for types with settable integer Odsun and Vyvoz properties.
 */
namespace WeldeTia.Interfaces
{
	public interface IExport
	{
		int Odsun { get; set; }
		int Vyvoz { get; set; }
	}
}
