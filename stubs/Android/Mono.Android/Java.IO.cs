// Stand-in for Mono.Android: Java.IO.File and Java.IO.IOException.
using System.IO;

namespace Java.IO
{
	/// <summary>A path on the host's file system.</summary>
	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public string AbsolutePath
		{
			get { return System.IO.Path.GetFullPath(Path); }
		}

		/// <summary>Bytes free for this process on the volume that holds the path.</summary>
		public long UsableSpace
		{
			get
			{
				var dir = AbsolutePath;
				while (!Directory.Exists(dir) && System.IO.Path.GetDirectoryName(dir) != null)
					dir = System.IO.Path.GetDirectoryName(dir);
				return new DriveInfo(dir).AvailableFreeSpace;
			}
		}
	}

	public class IOException : Java.Lang.Exception
	{
		public IOException(string message) : base(message) { }
	}
}
