/*
 * Maps relative file and directory names onto a folder named after the package on the device's
 * external storage and performs file operations there with System.IO. Callers should check
 * IsReady, which requires the external storage to be mounted, before relying on reads and writes.
 * GetFiles returns names relative to the same root, so they can be passed back to Read or
 * DeleteFile. MoveDirAsync and GetFilesDir work with absolute paths instead.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Contracts;

namespace AndroidServices
{
    public class AndroidFileStorage : IFileStorage
    {
        public readonly string RootPath;
        public readonly string DataPath;

		public AndroidFileStorage(string packageName)
		{
		    // Every relative name below is joined to RootPath; package "com.example.app" under
		    // "/storage/emulated/0" gives "/storage/emulated/0/com.example.app".
		    RootPath = Path.Combine(Environment.ExternalStorageDirectory.Path, packageName);
            DataPath = Environment.DataDirectory.Path;
        }

        public bool IsReady()
        {
            return Environment.ExternalStorageState == Environment.MediaMounted;
        }

        public long FreeSpace
        {
            get
            {
                // Reports zero rather than querying the volume when storage is not mounted.
                return !IsReady() ? 0L : Environment.ExternalStorageDirectory.UsableSpace;
            }
        }

        public bool FileExists(string filename)
        {
            return File.Exists(Path.Combine(RootPath, filename));
        }

        /// <summary>
        /// The caller owns the returned stream and must dispose it; a missing file throws.
        /// </summary>
        public Stream Read(string filename)
        {
            return File.OpenRead(Path.Combine(RootPath, filename));
        }

        public void DeleteFile(string filename)
        {
            // FileExists joins RootPath again, but Path.Combine returns its second argument when
            // that is rooted, so the already combined path passes through unchanged; the same lets
            // MoveDirAsync pass absolute paths here.
            var fullname = Path.Combine(RootPath, filename);
            if (!FileExists(fullname)) return;
            File.Delete(fullname);
        }

        public bool DirectoryExists(string dirname)
        {
            return Directory.Exists(Path.Combine(RootPath, dirname));
        }

        public void CreateDirectory(string dirname)
        {
            Directory.CreateDirectory(Path.Combine(RootPath, dirname));
        }

        public void DeleteDirectory(string dirname, bool recursive)
        {
            Directory.Delete(Path.Combine(RootPath, dirname), recursive);
        }
        
        /// <summary>
        /// Searches all subdirectories and keeps only files whose extension equals the argument
        /// exactly, including the leading dot and letter case, e.g. ".txt". Each result is cut to a
        /// path relative to RootPath by removing the root and one separator:
        /// "/sdcard/pkg/logs/a.txt" with root "/sdcard/pkg" yields "logs/a.txt".
        /// </summary>
        public IList<string> GetFiles(string dirname, string extension)
        {
            var dir = new DirectoryInfo(Path.Combine(RootPath, dirname));
            return dir.GetFileSystemInfos("*", SearchOption.AllDirectories)
                .Where(file => !file.Attributes.HasFlag(FileAttributes.Directory) &&  file.Extension.Equals(extension))
                .Select(file => file.FullName.Remove(0, RootPath.Length + 1)).ToList();
        }

        public async Task WriteAsync(string filename, Stream stream)
        {
            // FileMode.Create replaces any existing file, and the parent directory must already
            // exist. The source stream is copied from its current position.
            using (var fileStream = File.Open(Path.Combine(RootPath, filename), FileMode.Create))
            {
                await stream.CopyToAsync(fileStream);
            }
        }

        public string GetFilesDir() 
        {
            // Prefers the app-specific external files directory and falls back to internal storage
            // when the external one is unavailable.
            var externalFilesDir = Application.Context.GetExternalFilesDir(null);
            if (externalFilesDir == null)
            {
                externalFilesDir = Application.Context.FilesDir;
			}
            return externalFilesDir.Path;
        }

        /// <summary>
        /// Takes absolute paths, not names under RootPath. Only files directly in sourceDir are
        /// copied, each into destanationDir under the same name, overwriting any file already
        /// there, and then deleted; subdirectories are left in place. Any exception, including a
        /// missing destination directory, returns false, and files already moved stay in the
        /// destination.
        /// </summary>
        public async Task<bool> MoveDirAsync(string sourceDir, string destanationDir)
        {
            try
            {
                var files = Directory.EnumerateFiles(sourceDir).ToList();
                foreach (var file in files)
                {
                    using (var source = File.Open(file, FileMode.Open))
                    {
                        var fileDest = Path.Combine(destanationDir, Path.GetFileName(file));
                        using (var dest = File.Create(fileDest))
                        {
                            await source.CopyToAsync(dest);
                            DeleteFile(file);
                        }
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
