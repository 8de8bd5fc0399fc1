using System.IO;

using com.nordevo.fw.unity.file;

namespace com.nordevo.fw.unity.notif
{
	/// <summary>
	/// Helper class used to notify with respect to FileDownloader updates
	/// </summary>
	public class FileDownloadNotif : AsyncActionNotif
	{
		private FileDownloader fileDownloader;

		public FileDownloadNotif(string type) : base(type)
		{
		}

		public FileDownloadNotif(string type, object result) : base(type, result)
		{
		}

		public FileDownloadNotif(string type, float progress) : base(type, progress)
		{
		}

		public override Notif Clone()
		{
			FileDownloadNotif clone;

			// Copies the private field rather than File, so an unset downloader stays unset and
			// the clone resolves through its own Target.
			clone = new FileDownloadNotif(Type)
			{
				Result = Result,
				Progress = Progress,
				Error = Error,
				fileDownloader = fileDownloader
			};

			return clone;
		}

		/// <summary>
		/// The <see cref="FileDownloader"/> object that is used or created internally by this class.
		/// </summary>
		/// <value>The file loader instance.</value>
		public FileDownloader File
		{
			// Without an explicitly set downloader this falls back to Target, giving null when
			// Target is not a FileDownloader.
			get { return fileDownloader == null ? Target as FileDownloader : fileDownloader; }
			set { fileDownloader = value; }
		}
	}
}
