// Stand-in for Polar.Zip.ZipArchive, a zip library that no package registry serves.
// It keeps only the two calls this code base makes and hands the work to System.IO.Compression.
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace Polar.Zip
{
	/// <summary>
	/// Packs a folder into a zip file and unpacks a zip file into a folder.
	/// </summary>
	public class ZipArchive
	{
		/// <summary>
		/// Packs every file under folder whose name fits mask into zipFile, subfolders kept as
		/// relative paths; a zipFile that is already there is replaced.
		/// </summary>
		public static void QuickZip(string zipFile, string folder, string mask)
		{
			if (File.Exists(zipFile))
			{
				File.Delete(zipFile);
			}
			using (System.IO.Compression.ZipArchive archive = ZipFile.Open(zipFile, ZipArchiveMode.Create))
			{
				AddFolder(archive, new DirectoryInfo(folder), "", mask);
			}
		}

		/// <summary>
		/// Unpacks every entry of zipFile whose name fits mask into folder, subfolders included;
		/// files already there are replaced.
		/// </summary>
		public static void QuickUnZip(string zipFile, string folder, string mask)
		{
			Regex fits = MaskToRegex(mask);
			using (System.IO.Compression.ZipArchive archive = ZipFile.OpenRead(zipFile))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					string target = Path.Combine(folder, entry.FullName.Replace('/', Path.DirectorySeparatorChar));
					if (entry.Name.Length == 0)
					{
						Directory.CreateDirectory(target);
					}
					else if (fits.IsMatch(entry.Name))
					{
						Directory.CreateDirectory(Path.GetDirectoryName(target));
						entry.ExtractToFile(target, true);
					}
				}
			}
		}

		/// <summary>
		/// Adds the files of one folder that fit mask, then its subfolders; a folder with no
		/// files still gets an entry of its own, so it is there after unpacking.
		/// </summary>
		protected static void AddFolder(System.IO.Compression.ZipArchive archive, DirectoryInfo folder, string entryPrefix, string mask)
		{
			FileInfo[] files = folder.GetFiles(mask);
			DirectoryInfo[] subFolders = folder.GetDirectories();
			if (entryPrefix.Length > 0 && files.Length == 0 && subFolders.Length == 0)
			{
				archive.CreateEntry(entryPrefix);
			}
			foreach (FileInfo file in files)
			{
				archive.CreateEntryFromFile(file.FullName, entryPrefix + file.Name);
			}
			foreach (DirectoryInfo subFolder in subFolders)
			{
				AddFolder(archive, subFolder, entryPrefix + subFolder.Name + "/", mask);
			}
		}

		/// <summary>
		/// Turns a file mask such as "*" or "*.dll" into a whole-name pattern.
		/// </summary>
		protected static Regex MaskToRegex(string mask)
		{
			string pattern = Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".");
			return new Regex("^" + pattern + "$", RegexOptions.IgnoreCase);
		}
	}
}
