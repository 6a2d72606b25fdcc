using System;
using System.IO;
using System.Reflection;

namespace Renlerix
{
	/// <summary>
	/// A class for property opening a single file as a stream
	/// </summary>
	public class FileHelper
	{
		public const	string DefaultConfigFolder = "Config";
		/// <summary>
		/// Format string; {0} takes the file name.
		/// </summary>
		public const	string DefaultConfigFile = "Config\\{0}";

		/// <summary>
		/// Open an embedded resource
		/// </summary>
		/// <param name="theName">Name of file</param>
		/// <param name="theAssembly">Assembly in which the file resides</param>
		/// <returns>Stream to the resource, null if the file could not be opened</returns>
		public static	Stream	StreamFromEmbeddedResource( string theName, Assembly theAssembly, string theResorcePath )
		{
			try
			{
				// Open the file and get the stream
				return theAssembly.GetManifestResourceStream( theResorcePath + @"." + Path.GetFileName( theName ) );
			}
			catch ( Exception e )
			{
				return null;
			}
		}
		
		/// <summary>
		/// Open a local file
		/// </summary>
		/// <param name="theFilename">Fully qualified path of file to open</param>
		/// <returns>Stream to the file, null if the file could not be opened</returns>
		public static	Stream	LoadLocalFile( string theFilename )
		{
            try
            {
                // Open the file and get the stream
                if (File.Exists(theFilename))
                    return new System.IO.FileStream(theFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

                return null;
            }
            catch (Exception)
            {
                return null;
            }
		}
		
		/// <summary>
		/// Open a stream either from disk or the embedded resource
		/// </summary>
		/// <param name="theFileName">Name of the file</param>
		/// <param name="theAssembly">Assembly from which to open the file</param>
		/// <returns>Stream to the file, null if the file could not be opened from disk or resource</returns>
		public static Stream StreamFromLocalOrEmbeddedResource( string theFileName, Assembly theAssembly, string theResourcePath )
		{
			try
			{
				// Try to load local file
				Stream streamToFile = LoadLocalFile( theFileName );
				
				if ( streamToFile != null )
					return streamToFile;

				// Couldn't load local file, lets try embedded resource
				return StreamFromEmbeddedResource( Path.GetFileName( theFileName ), theAssembly, theResourcePath );
			}
			catch
			{
				// Can't load file, return null
				return null;
			}
		}
		
		/// <summary>
		/// Return a file as a string from either an embedded resource or disk
		/// </summary>
		/// <param name="theFileName">Name of file</param>
		/// <param name="theAssembly">Assembly from which to open the file</param>
		/// <returns>String containing the file</returns>
		public static	string	StringFromFileOrEmbeddedResource( string theFileName, Assembly theAssembly, string theResourcePath )
		{
            bool diskFile = true;
            
			// Get a stream to the file
			Stream	fileStream = LoadLocalFile( theFileName );
			if ( fileStream == null )
            {
                fileStream = StreamFromEmbeddedResource(Path.GetFileName(theFileName), theAssembly, theResourcePath);
                // Resource streams are not closed after reading; disk streams are.
                diskFile = false;
            }
			
			// No file stream created
			if ( fileStream == null )
                return "";

			// The text is decoded as UTF-8 and trimmed. A missing file yields an empty string, not
			// null.
			return StringFromStream( fileStream, diskFile );
		}
		
		/// <summary>
		/// Return a file as a byte array from either an embedded resource or disk
		/// </summary>
		/// <param name="theFileName">Name of file</param>
		/// <param name="theAssembly">Assembly from which to open the file</param>
		/// <returns>Byte array containing the file</returns>
		public static	byte[]	BytesFromFileOrEmbeddedResource( string theFileName, Assembly theAssembly, string theResourcePath )
		{
            bool diskFile = true;

			// Get a stream to the file
			Stream	fileStream = LoadLocalFile( theFileName );
			if ( fileStream == null )
            {
                fileStream = StreamFromEmbeddedResource(Path.GetFileName(theFileName), theAssembly, theResourcePath);
                diskFile = false;
            }
			
			// No file stream created
			if ( fileStream == null )
				return null;

			// Returns null when neither the disk file nor the resource exists.
			return BytesFromStream( fileStream, diskFile );
		}

		/// <summary>
		/// Convert a byte array into a stream
		/// </summary>
		/// <param name="data">Array of bytes</param>
		/// <returns>Stream of data</returns>
		/// <remarks>
		/// if <paramref>data</paramref> is null, returns empty stream
		/// </remarks>
		public static	Stream	StreamFromBytes( byte[]	data )
		{
            // Returns an empty stream rather than null when data is null.
            MemoryStream stream = new MemoryStream();
			if ( data != null )
				stream = new MemoryStream( data );

			return stream;
		}

		/// <summary>
		/// Return a stream as a byte array
		/// </summary>
		/// <param name="theStream">Stream to be converted</param>
		/// <param name="closeFile">Close stream after reading</param>
		/// <returns>Array of bytes</returns>
		public static	byte[]		BytesFromStream( Stream	theStream, bool closeFile )
		{
			// Check parameter validity
			if ( theStream == null )
				return null;

			// Try to get the contents as a byte array
			try
			{
				// Needs a seekable stream: Length and Position throw otherwise, and the method
				// then returns null.
				byte[]	theBytes = new byte[theStream.Length];
				theStream.Position = 0;
				// A single Read call is made and its count is not checked.
				theStream.Read( theBytes, 0, theBytes.Length );
				return theBytes;
			}

			// Couldn't read stream
			catch ( Exception e )
			{
				return null;
			}
			
			// No matter what, close the file
			finally
			{
				// Runs after the return value is computed, so the stream is closed even on
				// success.
				if ( closeFile )
					theStream.Close();
			}
		}
		
		/// <summary>
		/// Return a stream as a string
		/// </summary>
		/// <param name="theStream">Stream to convert to string</param>
		/// <param name="closeFile">close stream after reading</param>
		/// <returns>string version of the read stream</returns>
		public static	string	StringFromStream( Stream theStream, bool closeFile )
		{
			// Get the byte representation of the stream
			byte[] byteArray = BytesFromStream( theStream, closeFile );
			if ( byteArray == null )
				return "";

			// Read contents as string
			return System.Text.Encoding.UTF8.GetString( byteArray ).Trim();
		}
		#region Functions/Delegates

		public static void WriteEmbeddedResourceToDisk( string resource, string path, Assembly assembly, string nspace )
		{
			try
			{
				string theDir = Path.GetDirectoryName( path );
				// A bare file name has no folder to create.
				if ( theDir.Length > 0 && !Directory.Exists( theDir ) )
					Directory.CreateDirectory( theDir );

				Stream	stream = StreamFromEmbeddedResource( resource, assembly, nspace  );
				// A missing resource gives a null stream, which throws here; the catch below then
				// swallows it, so no file is written.
				byte[]	theData = new byte[stream.Length];
				
				stream.Read( theData, 0, ( int )stream.Length );
				
				stream.Close();
				
				// FileMode.Create overwrites any existing file at the path.
				FileStream	theFile = new FileStream( path, FileMode.Create );
				theFile.Write( theData, 0, theData.Length );				
				theFile.Close();
			}
			catch ( Exception e )
			{
			}
		}
		#endregion
	}
}
