/*
 * Two direction values: PRISUN is zero and ODSUN is one.
 */
namespace WeldeTia.Enums
{
	public enum PresunType
	{
		PRISUN,
		ODSUN
	}
}
