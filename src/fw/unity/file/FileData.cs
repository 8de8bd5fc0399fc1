/*
 * Pairs a file's FileType with its name or local path.
 */
namespace com.nordevo.fw.unity.file
{
	public class FileData
	{
		public FileType Type;
		public string Name;
		
		public FileData( FileType type, string name ) {
			Type = type;
			Name = name;
		}
	}
}
