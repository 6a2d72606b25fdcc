using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Drawing.Drawing2D;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

namespace Renlerix.Utility
{
	/// <summary>
	/// Summary description for Resource.
	/// This class contains methods for extracting .NET Framework resources from and .EXE or a .DLL
	/// </summary>
	public class Resource
	{
		/// <summary>
		/// Gets an icon from an embedded resource file
		/// </summary>
		/// <param name="theName">The name of the file in the resource</param>
		/// <param name="theAssembly">The assembly that contains the resource</param>
		/// <param name="theResorcePath">The path of the embedded resource in the assembly e.g. MyAddin.Resources.MyIcon (Default this is done for you</param>
		/// <returns></returns>
		public static Icon getIconFromEmbeddedResource(string theName,Assembly theAssembly, string theResorcePath)
		{
			Stream iconFile = null;
			Icon iconResource = null;

			try
			{
				// Any failure, including a missing resource or bad icon data, yields null instead
				// of an exception, so callers must check for null.
				iconFile = StreamFromEmbeddedResource(theName,theAssembly,theResorcePath);
				// GetManifestResourceStream returns null when no resource has the composed name.
				if(iconFile == null) return null;

				iconResource = new Icon(iconFile);

				return iconResource;
			}
			catch(Exception)
			{
				return null;
			}
			finally
			{
				// The stream is closed on every path, including the early null return and the
				// catch.
				if(iconFile != null)
				{
					iconFile.Close();
				}
			}
		}
		/// <summary>
		/// This method is used to resize an icon that exists in a resource, however, this may NOT WORK in all cases
		/// as the icon may not have the required image in its icon library. If it fails simply use a transparent background
		/// and call getIconFromEmbeddedResource without the width and height and the image will be displayed with a transparent
		/// background instead
		/// </summary>
		/// <param name="theAssembly"></param>
		/// <param name="theResorcePath"></param>
		/// <param name="theName"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <returns></returns>
		public static Icon getIconFromEmbeddedResource(string theName,Assembly theAssembly, string theResorcePath, Int32 width, Int32 height)
		{
			Stream iconStream = null;
			Icon iconResource = null;

			try
			{
				iconStream = StreamFromEmbeddedResource(theName,theAssembly,theResorcePath);
				if(iconStream == null) return null;

				// Width and height pick which image inside the icon file is used.
				iconResource = new Icon(iconStream,width,height);

				return iconResource;
			}
			catch(Exception)
			{
				return null;
			}
			finally
			{
				if(iconStream != null)
				{
					iconStream.Close();
				}
			}
		}

		/// <summary>
		/// Gets an icon from a resource file in the given assembly
		/// </summary>
		/// <param name="theName"></param>
		/// <param name="theAssembly"></param>
		/// <param name="theResorceFilePath"></param>
		/// <returns></returns>
		public static Icon getIconFromResourceFile(string theName, Assembly theAssembly, string theResorceFilePath)
		{
			try
			{
				// The base name is the resource file's name without the .resources extension. A
				// missing entry gives null; an entry of another type throws on the cast and also
				// ends as null.
				ResourceManager iconReader = new ResourceManager(theResorceFilePath,theAssembly);
                    
				return (Icon)iconReader.GetObject(theName);
                
			}
			catch(Exception)
			{
				return null;
			}
		}
		/// <summary>
		/// This returns a stream from an embedded resource el., a .bmp file
		/// </summary>
		/// <param name="theName">The name of the file in the resource</param>
		/// <param name="theAssembly">The assembly that contains the resource</param>
		/// <param name="theResorcePath">The path of the embedded resource in the assembly e.g. MyAddin.Resources.MyIcon (Default this is done for you</param>
		/// <returns></returns>
		public static Stream StreamFromEmbeddedResource(string theName, Assembly theAssembly, string theResorcePath)
		{
			try
			{
				// Fully Qualified name of the images stored in the resource file
				return theAssembly.GetManifestResourceStream(theResorcePath+"."+theName);
			}
			catch(Exception)
			{
				return null;
			}
		}


		/// <summary>
		/// A local file takes priority over the embedded copy. Only the file-name part is used for
		/// the fallback, so "conf\a.txt" is looked up as theResourcePath + ".a.txt". The caller
		/// owns the returned stream and must close it.
		/// </summary>
		public static Stream StreamFromLocalOrEmbeddedResource(string theFileName, Assembly theAssembly, string theResourcePath)
		{
			try
			{
				if(File.Exists(theFileName))
				{
					// The file exits locally
					return new FileStream(theFileName,FileMode.Open,FileAccess.Read,FileShare.Read);
				}
				else
				{
					// Extract the file from the embedded resource
					return StreamFromEmbeddedResource(Path.GetFileName(theFileName), theAssembly,theResourcePath);
				}
			}
			catch {return null;}
		}

		public static string StringFromEmbeddedResource(string theFileName, Assembly theAssembly, string theResourcePath)
		{
            // A missing resource gives an empty string, not null.
            string result = "";

            Stream resourceStream = StreamFromEmbeddedResource(theFileName, theAssembly, theResourcePath);

            if (resourceStream != null)
            using (resourceStream)
            {
                byte[] givenBytes = new byte[resourceStream.Length];
                resourceStream.Read(givenBytes, 0, (int)resourceStream.Length);
            
                // The bytes are decoded as UTF-8 and surrounding whitespace is trimmed.
                result = System.Text.Encoding.UTF8.GetString(givenBytes).Trim();                
            }

			return result;
		}
	}
}
