/*
 * Contract for types with settable integer Prisun and Dovoz properties.
 */
namespace WeldeTia.Interfaces
{
	public interface IImport
	{
		int Prisun { get; set; }
		int Dovoz { get; set; }

	}
}
