/*
 * Lists the two file formats, PDF and XML, as enum values.
 */
namespace WeldeTia.Enums
{
	public enum FileType { PDF, XML }
}
