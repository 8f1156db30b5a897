/*
 * Three log categories: Startup is zero, then Hlasenie, then Presun.
 */
namespace WeldeTia.Enums
{
	public enum LogType
	{
		Startup,
		Hlasenie,
		Presun
	}
}
