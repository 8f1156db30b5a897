/*
 * Five change kinds, numbered zero to four from ADD to NONE.
 */
namespace WeldeTia.Enums
{
	public enum PresunChange
	{
		ADD,
		UPATE,
		REMOVE,
		DODAVATEL_UPDATE,
		NONE
	}
}
