/*
 * Contract exposing one settable RegisterViewModel through a Record property.
 */
using WeldeTia.ViewModels;

namespace WeldeTia.Interfaces
{
	public interface IHlasenieRecord
	{
		RegisterViewModel Record { get; set; }
	}
}
