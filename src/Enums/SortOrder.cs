/*
 * Sort direction; RegisterComparer applies it only to the date key.
 */
namespace WeldeTia.Enums
{
	public enum SortOrder { ASC, DESC}
}
