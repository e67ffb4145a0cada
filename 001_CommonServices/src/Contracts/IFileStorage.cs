using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Contracts
{
	/// <summary>
	/// Files of the app, by names relative to its storage root.
	/// </summary>
	public interface IFileStorage
	{
		bool IsReady();
		bool FileExists(string filename);
		Stream Read(string filename);
		void DeleteFile(string filename);
		bool DirectoryExists(string dirname);
		void CreateDirectory(string dirname);
		void DeleteDirectory(string dirname, bool recursive);
		IList<string> GetFiles(string dirname, string extension);
		Task WriteAsync(string filename, Stream stream);
	}
}
