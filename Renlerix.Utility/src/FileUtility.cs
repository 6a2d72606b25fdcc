using System;
using System.IO;
using System.Text;

namespace Renlerix.Utility
{
	/// <summary>
	/// Summary description for FileUtility.
	/// </summary>
	public class FileUtility
	{
		public FileUtility()
		{
		}

		// determine if one File is sequential
		public static bool CheckFile(string FileName)
		{
			bool CheckOk = true;

			    // Check to see if the specified file exists...
			    if (!File.Exists(FileName))
					throw new Exception("The File: " + FileName + " does not exist.");

			    // Get the file name without the path or extension
			    string FileNameTemp = Path.GetFileNameWithoutExtension(FileName);

			    // check to see if any/all digits follow the last letter
				if (!Char.IsDigit(FileNameTemp[FileNameTemp.Length - 1]))
					CheckOk = false;
					
			return CheckOk;
		}

		// determine if a file range is sequential
		public static void CheckFileRange(string StartFile, string EndFile)
		{
			// if the the start and end file are the same then return;
			if (StartFile == EndFile)
				return;			
			CheckFile(StartFile);

			CheckFile(EndFile);

			// check to see if the file extensions are the same
			if (Path.GetExtension(StartFile) != Path.GetExtension(EndFile))
				throw new Exception("The file extensions on Start and End file do not match.");
			
			// check to see if the directory are the same
			if (Path.GetDirectoryName(StartFile) != Path.GetDirectoryName(EndFile))
				throw new Exception("The Start and End files must be in the same directory.");			
			
			// get the file names without path or extension
			string StartfileNameTemp	= Path.GetFileNameWithoutExtension(StartFile);
			string EndFileNameTemp		= Path.GetFileNameWithoutExtension(EndFile);

			// get number of digits for each file and check against each other
			int StartFileDigits = GetNumDigits(StartfileNameTemp);
			int EndFileDigits = GetNumDigits(EndFileNameTemp);

			// check to see if the number of digits on the file are the same			
			if (StartFileDigits != EndFileDigits)
				throw new Exception("Start and End files must contain the same number of digits.");			

			// check to see if file range number go in correct order
			if (GetFileNumber(StartfileNameTemp) > GetFileNumber(EndFileNameTemp))
				throw new Exception("End File number can't be less than the Start File number.");

			// remove any digits
			StartfileNameTemp = StartfileNameTemp.Remove(StartfileNameTemp.Length - StartFileDigits, StartFileDigits);
			EndFileNameTemp = EndFileNameTemp.Remove(EndFileNameTemp.Length - EndFileDigits, EndFileDigits);

			//check to see if it's exactly the same, if not then throw exception
			if (!StartfileNameTemp.Equals(EndFileNameTemp))
				throw new Exception("Start and End files must have the same root file name.");
			
		}

		// get file number from the file name
		public static int GetFileNumber(string filename)
		{

			int i = GetNumDigits(filename);

			// first make sure that the last character in the string is a digit
			if (!Char.IsDigit(filename[filename.Length - 1]))
				throw new Exception("End of file name must be a digit.");

			return Convert.ToInt32(filename.Remove(0, filename.Length - i));
		}


		// remove digits from a file name
		public static string RemoveDigits(string filename)
		{
			int i = GetNumDigits(filename);
			return filename.Remove(filename.Length - i, i);
		}

		// get the number of digits from the file name
		public static int GetNumDigits(string filename)
		{
			int i;
			i = 0;

			while (Char.IsDigit(filename, filename.Length - i -1))
			{
				i++;
				if (i >= filename.Length)
					break;
			}

			return i;
		}


		/// <summary>
		/// given a file determines the last file of the sequence that exists in its directory
		/// </summary>
		/// <param name="startfile"></param>
		/// <returns></returns>
		public static string GetHighestFileNameFromStartFile(string startfile)
		{
			if (CheckFile(startfile) == false)
				return startfile;

			// get the start file name without the digits
			string startfilenameTemp = Path.GetFileNameWithoutExtension(startfile);

			// A bare file name keeps its folder, the current one.
			string pathTemp = Path.GetDirectoryName(startfile);
			if (pathTemp.Length > 0)
				pathTemp += @"\";

			// get the file extension
			string extTemp = Path.GetExtension(startfile);

			// get the file number given the startfile
			int endfilenumbertemp = GetFileNumber(startfilenameTemp);

			// get the number of digits ine the start file
			int startfilenumdigits = GetNumDigits(startfilenameTemp);

			// remove the digits from the file name
			startfilenameTemp = startfilenameTemp.Remove(startfilenameTemp.Length - startfilenumdigits, startfilenumdigits);

			// create format string
			string formatSpec = "D";
			formatSpec += startfilenumdigits.ToString("D02");

			// set the temp file based on startfile
			string tempfile = startfile;

			string returnName;
			
			// keep checking for the next available file that exists in the directory
			do
			{
				returnName = tempfile;
				endfilenumbertemp ++;
				//Combine all objects into one string with no space
				StringBuilder SB = new StringBuilder(startfilenameTemp.Length);

				SB.Append(pathTemp);
				SB.Append(startfilenameTemp);
				SB.Append(endfilenumbertemp.ToString(formatSpec));
				SB.Append(extTemp);

				tempfile = SB.ToString();

			} while (File.Exists(tempfile));

			// return the last file name
			return returnName;
		}

	}
}
