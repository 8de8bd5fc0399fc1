using System.IO;

using com.nordevo.fw.unity.file;

namespace com.nordevo.fw.unity.notif
{
	/// <summary>
	/// Helper class used to notify with respect to FileLoader updates
	/// </summary>
	public class FileLoadNotif : AsyncActionNotif
	{
		private FileLoader fileLoader;

		public FileLoadNotif(string type) : base(type)
		{
		}

		public FileLoadNotif(string type, object result) : base(type, result)
		{
		}

		public FileLoadNotif(string type, float progress) : base(type, progress)
		{
		}

		public override Notif Clone()
		{
			FileLoadNotif clone;

			clone = new FileLoadNotif(Type);
			clone.Result = Result;
			clone.Progress = Progress;
			clone.Error = Error;
			// Copies File rather than the field, so a loader taken from this notif's Target
			// becomes fixed in the clone.
			clone.fileLoader = File;

			return clone;
		}

		/// <summary>
		/// The <see cref="FileLoader"/> object that is used or created internally by this class.
		/// </summary>
		/// <value>The file loader instance.</value>
		public FileLoader File
		{
			// Falls back to Target when no loader was set, giving null when Target is not a
			// FileLoader.
			get { return fileLoader == null ? Target as FileLoader : fileLoader; }
			set { fileLoader = value; }
		}
	}
}
