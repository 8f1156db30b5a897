/*
 * Contract exposing one settable Register object through a Register property.
 */
using WeldeTia.db;

namespace WeldeTia.Interfaces
{
	public interface IRegister
	{
		Register Register { get; set; }
	}
}
