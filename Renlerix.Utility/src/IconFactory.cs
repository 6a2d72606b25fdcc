using System;
using System.IO;
using System.Drawing;
using System.Reflection;

namespace Renlerix.Utility
{
	/// <summary>
	/// Provides utilities for icon type quirks.
	/// </summary>
	public class IconFactory
	{
		/// <summary>
		/// Specified the name of the location of the embedded resource of icons.
		/// </summary>
		protected const string ResourceFolder = "Renlerix.Utility.Icons";
		
		/// <summary>
		/// Load an icon from an icons directory.
		/// </summary>
		/// <param name="filename">name of file (NOT full path) from which to load icon</param>
		/// <returns>An icon created from the specified file, or the default icon if the file could not be read</returns>
		protected static Icon LoadIcon( string filename )
		{
			// The size comes from the name's prefix, as in _32x32.name.ico; a name without one is
			// requested at 16 by 16.
			System.Text.RegularExpressions.Match size = System.Text.RegularExpressions.Regex.Match( filename, @"^_(\d+)x(\d+)\." );
			int width = size.Success ? int.Parse( size.Groups[1].Value ) : 16;
			int height = size.Success ? int.Parse( size.Groups[2].Value ) : 16;
			Icon icon = Resource.getIconFromEmbeddedResource( filename, System.Reflection.Assembly.GetExecutingAssembly(), ResourceFolder, width, height );
			// A missing or unreadable resource gives DefaultIcon instead of null. Callers only see
			// null if DefaultIcon itself failed to load.
			if( icon == null )
			    icon = DefaultIcon;
			return icon;
		}
		
		/// <summary>
		/// Static field initializers run in textual order, so this field must stay above every
		/// LoadIcon call below. If it were moved after them, any icon that failed to load earlier
		/// would fall back to a DefaultIcon that is still null.
		/// </summary>
		public static Icon DefaultIcon = Resource.getIconFromEmbeddedResource( "_16x16.16x16Group.ico", System.Reflection.Assembly.GetExecutingAssembly(), ResourceFolder );
		/// <summary>
		/// Returns an icon given the name of the file.  Icon must be embedded
		/// in this assembly.
		/// </summary>
		/// <param name="fileName">the name of the embedded resource</param>
		/// <returns></returns>
		public static Icon GetEmbeddedIcon(string fileName)
		{
			// Goes through LoadIcon, so the same size from the name and DefaultIcon fallback apply
			// here.
			return LoadIcon(fileName);
		}
		
        /// <summary>
        ///  Returns a stream of an icon given the filename.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static Stream GetIconStream(string filename)
        {
            // The caller owns the returned stream and must dispose it. Unlike GetIconBytes,
            // nothing here catches failures, so errors from the lookup reach the caller.
            return Renlerix.Utility.Resource.StreamFromLocalOrEmbeddedResource(filename, Assembly.GetExecutingAssembly(), ResourceFolder);
        }

        /// <summary>
        /// Returns a byte array of an icon given the filename.
        /// </summary>
        /// <param name="filename">name of file from which to load icon</param>
        /// <returns>byte array representation of icon</returns>
         static public byte[] GetIconBytes(string filename)
        {
            // Any failure, including a missing resource or an unreadable stream, ends in null
            // rather than an exception.
            try
            {
                // The using block disposes the stream on both the return path and the exception
                // path.
                using (Stream stream = Renlerix.Utility.Resource.StreamFromLocalOrEmbeddedResource(filename, Assembly.GetExecutingAssembly(), ResourceFolder))
                {
                    // The buffer is sized from Length, so the stream must support Length. A stream
                    // that does not throws, and the method returns null.
                    byte[] iconBytes = new byte[stream.Length];
                    stream.Read(iconBytes, 0, (int)stream.Length);
                    return iconBytes;
                }
            }
            catch (Exception)
            {
                // Null here means failure. Callers must check for it before use.
                return null;
            }
        }

        /// <summary>
        ///  Returns a byte array of an icon given the icon.
        /// </summary>
        /// <param name="icon">icon to be converted to byte array</param>
        /// <returns>byte array representation of icon</returns>
        static public byte[] GetIconBytes(Icon icon)
        {
            // A null icon or a failed save both end in null rather than an exception.
            try
            {
                // The icon is saved into memory so its encoded bytes can be returned without
                // touching disk.
                using (MemoryStream mem = new MemoryStream())
                {
                    icon.Save(mem);
                    return mem.ToArray();
                }
            }
            catch (Exception)
            {
                // Null is the only failure signal from this overload.
                return null;
            }
        }

        /// <summary>
        /// Returns an icon given the byte array.
        /// </summary>
        /// <param name="icon">byte array to be converted to icon</param>
        /// <param name="size">icon size</param>
        /// <returns>the icon</returns>
        static public Icon GetIconFromBytes(byte[] icon, int size)
        {
            // Null input returns null without trying a conversion, which matches the null that
            // GetIconBytes returns on failure.
            if (icon == null) return null;

            try
            {
                // The stream wraps the given array directly, so the caller's bytes are read in
                // place.
                using (MemoryStream mem = new MemoryStream(icon))
                {
                    // The same size is passed for width and height. For example, size 24 requests
                    // a 24 by 24 image from the icon data.
                    return new Icon(mem, size, size);
                }
            }
            catch (Exception)
            {
                // Malformed bytes or a size the data cannot supply end in null rather than an
                // exception.
                return null;
            }
        }

        /// <summary>
        /// Converts an icon to a bitmap.
        /// </summary>
        /// <param name="icon">the icon to be converted</param>
        /// <returns>the bitmap</returns>
        static public Bitmap IconToBitmap(Icon icon)
        {
            // A null icon gives a null bitmap, so null passes through the conversion chain
            // unchanged.
            if (icon == null) return null;

            // The bitmap takes the icon's own dimensions, so drawing at the origin covers it
            // exactly.
            Bitmap bmp = new Bitmap(icon.Width, icon.Height);

            Graphics graphics = Graphics.FromImage(bmp);
            using (graphics)
            {
                graphics.DrawIcon(icon, 0, 0);
            }

            // This step runs after drawing, once the graphics object has released the bitmap.
            bmp.MakeTransparent(Color.Transparent);

            graphics.Dispose();

            return bmp;
        }

        // Icon size are encoded in the file name in a prepended string: 32x32.filename.ico or 16x16.filename.ico

        #region Icon Definitions

        public static readonly Icon AudioIcon = LoadIcon("_32x32.32x32Audio.ico");
        /// <summary>
        /// Every field in this region loads once, during type initialization. A failed load is
        /// replaced by DefaultIcon rather than left null.
        /// </summary>
        public static readonly Icon VideoIcon = LoadIcon("_32x32.32x32Video.ico");
        public static readonly Icon GroupIcon = LoadIcon("_32x32.32x32Group.ico");

        /// <summary>
        /// This resource has the same name DefaultIcon uses, so GroupIcon16 and the fallback come
        /// from one embedded file.
        /// </summary>
        public static readonly Icon GroupIcon16 = LoadIcon("_16x16.16x16Group.ico");
        public static readonly Icon VideoIcon16 = LoadIcon("_16x16.16x16Video.ico");
        public static readonly Icon AudioIcon16 = LoadIcon("_16x16.16x16Audio.ico");

        /// <summary>
        /// This name has no size prefix, so LoadIcon requests it at 16 by 16.
        /// </summary>
        public static readonly Icon InfoIcon = LoadIcon("about.ico");

        // Unique Style Icons:
        public static readonly Icon AddAudioToGroupIcon = LoadIcon("_16x16.16x16Audio_AddToGroup.ico");
        public static readonly Icon AddVideoToGroupIcon = LoadIcon("_16x16.16x16Video_AddToGroup.ico");
        public static readonly Icon AddGroupIcon = LoadIcon("_16x16.16x16Group_Add.ico");
        public static readonly Icon RecordVideoIcon = LoadIcon("_16x16.16x16Video_Record.ico");
        public static readonly Icon RecordAudioIcon = LoadIcon("_16x16.16x16Audio_Record.ico");
        public static readonly Icon RecordGeneralIcon = LoadIcon("_16x16.16x16General_Record.ico");
        public static readonly Icon IngestVideoIcon = LoadIcon("_16x16.16x16Video_Ingest.ico");
        public static readonly Icon IngestAudioIcon = LoadIcon("_16x16.16x16Audio_Ingest.ico");
        public static readonly Icon GroupDetailsIcon = LoadIcon("_16x16.16x16Group_Details.ico");
        public static readonly Icon TransferGroupIcon = LoadIcon("_16x16.16x16Group_TransferToRemote.ico");
        public static readonly Icon CueGroupIcon = LoadIcon("_16x16.16x16Group_Cue.ico");
        public static readonly Icon PlayGroupIcon = LoadIcon("_16x16.16x16Group_Play.ico");
        public static readonly Icon PlayNextGroup = LoadIcon("_16x16.16x16Group_PlayNext.ico");

        public static readonly Icon LEDGreen = LoadIcon("_16x16.16x16LED_Green.ico");
        public static readonly Icon LEDRed = LoadIcon("_16x16.16x16LED_Red.ico");
        public static readonly Icon LEDYellow = LoadIcon("_16x16.16x16LED_Yellow.ico");
        public static readonly Icon LEDGrey = LoadIcon("_16x16.16x16LED_Gray.ico");

        /// <summary>
        /// The 24x24 prefix in these names is part of the resource path and gives the request
        /// size.
        /// </summary>
        public static readonly Icon PlayIconActive = LoadIcon("_24x24.24x24Transport_Play_Active.ico");
        public static readonly Icon PlayIconInactive = LoadIcon("_24x24.24x24Transport_Play_Inactive.ico");
        public static readonly Icon PlayIconDisabled = LoadIcon("_24x24.24x24Transport_Play_Disabled.ico");

        public static readonly Icon BackwardIconActive = LoadIcon("_24x24.24x24Transport_Backward_Active.ico");
        public static readonly Icon BackwardIconInactive = LoadIcon("_24x24.24x24Transport_Backward_Inactive.ico");
        public static readonly Icon BackwardIconDisabled = LoadIcon("_24x24.24x24Transport_Backward_Disabled.ico");

        public static readonly Icon ForwardIconActive = LoadIcon("_24x24.24x24Transport_Forward_Active.ico");
        public static readonly Icon ForwardIconInactive = LoadIcon("_24x24.24x24Transport_Forward_Inactive.ico");
        public static readonly Icon ForwardIconDisabled = LoadIcon("_24x24.24x24Transport_Forward_Disabled.ico");

        public static readonly Icon NextIconActive = LoadIcon("_24x24.24x24Transport_Next_Active.ico");
        public static readonly Icon NextIconInactive = LoadIcon("_24x24.24x24Transport_Next_Inactive.ico");
        public static readonly Icon NextIconDisabled = LoadIcon("_24x24.24x24Transport_Next_Disabled.ico");

        public static readonly Icon NextPauseIconActive = LoadIcon("_24x24.24x24Transport_NextPause_Active.ico");
        public static readonly Icon NextPauseIconInactive = LoadIcon("_24x24.24x24Transport_NextPause_Inactive.ico");
        public static readonly Icon NextPauseIconDisabled = LoadIcon("_24x24.24x24Transport_NextPause_Disabled.ico");

        public static readonly Icon PauseIconActive = LoadIcon("_24x24.24x24Transport_Pause_Active.ico");
        public static readonly Icon PauseIconInactive = LoadIcon("_24x24.24x24Transport_Pause_Inactive.ico");
        public static readonly Icon PauseIconDisabled = LoadIcon("_24x24.24x24Transport_Pause_Disabled.ico");

        public static readonly Icon PrevPauseIconActive = LoadIcon("_24x24.24x24Transport_PrevPause_Active.ico");
        public static readonly Icon PrevPauseIconInactive = LoadIcon("_24x24.24x24Transport_PrevPause_Inactive.ico");
        public static readonly Icon PrevPauseIconDisabled = LoadIcon("_24x24.24x24Transport_PrevPause_Disabled.ico");

        public static readonly Icon PrevIconActive = LoadIcon("_24x24.24x24Transport_Prev_Active.ico");
        public static readonly Icon PrevIconInactive = LoadIcon("_24x24.24x24Transport_Prev_Inactive.ico");
        public static readonly Icon PrevIconDisabled = LoadIcon("_24x24.24x24Transport_Prev_Disabled.ico");

        public static readonly Icon StopIconActive = LoadIcon("_24x24.24x24Transport_Stop_Active.ico");
        public static readonly Icon StopIconInactive = LoadIcon("_24x24.24x24Transport_Stop_Inactive.ico");
        public static readonly Icon StopIconDisabled = LoadIcon("_24x24.24x24Transport_Stop_Disabled.ico");

        /// <summary>
        /// These names carry a 10x10 prefix, so they are requested at 10 by 10.
        /// </summary>
        public static readonly Icon MonitorFullScreen = LoadIcon("_10x10.10x10Symbol_FullScreen.ico");
        public static readonly Icon MonitorHasAudio = LoadIcon("_10x10.10x10Symbol_HasAudio.ico");
        public static readonly Icon MonitorHasKey = LoadIcon("_10x10.10x10Symbol_HasKey.ico");
        public static readonly Icon MonitorHasLooping = LoadIcon("_10x10.10x10Symbol_HasLooping.ico");
        public static readonly Icon MonitorHoldLastFrame = LoadIcon("_10x10.10x10Symbol_HoldLastFrame.ico");
        public static readonly Icon MonitorLower = LoadIcon("_10x10.10x10Symbol_Lower3rd.ico");
        public static readonly Icon MonitorUpper = LoadIcon("_10x10.10x10Symbol_Upper3rd.ico");

        public static readonly Icon DeleteIcon = LoadIcon("_16x16.16x16Delete.ico");
        public static readonly Icon RefreshIcon = LoadIcon("_16x16.16x16Refresh.ico");

        public static readonly Icon ThumbSmallIcon = LoadIcon("_16x16.16x16Thumb_Small.ico");
        public static readonly Icon ThumbMedIcon = LoadIcon("_16x16.16x16Thumb_Medium.ico");
        public static readonly Icon ThumbLargeIcon = LoadIcon("_16x16.16x16Thumb_Large.ico");

        /// <summary>
        /// Both overlay names have no size prefix, and each is resolved directly under
        /// ResourceFolder.
        /// </summary>
        public static readonly Icon MonitorIcon = LoadIcon("InterfaceOverlay.ico");
        public static readonly Icon MonitorIconSelected = LoadIcon("InterfaceOverlaySelected.ico");

        public static readonly Icon AirChannel = LoadIcon("_16x16.16x16Channel_Air.ico");
        public static readonly Icon PreviewChannel = LoadIcon("_16x16.16x16Channel_Preview.ico");
        public static readonly Icon Channel = LoadIcon("_16x16.16x16Channel.ico");

        public static readonly Icon ChannelLarge = LoadIcon("_32x32.32x32Channels.ico");
        public static readonly Icon AirChannelLarge = LoadIcon("_32x32.32x32Channel_Air.ico");
        public static readonly Icon PreviewChannelLarge = LoadIcon("_32x32.32x32Channel_Preview.ico");
        public static readonly Icon LoggingLarge = LoadIcon("_32x32.32x32Logging.ico");
        public static readonly Icon LoggingIcon = LoadIcon("_16x16.16x16Logging.ico");
        public static readonly Icon SystemLarge = LoadIcon("_32x32.32x32System.ico");
        public static readonly Icon SystemIcon = LoadIcon("_16x16.16x16System.ico");
        public static readonly Icon DatabaseIcon = LoadIcon("_16x16.16x16Database.ico");
        public static readonly Icon ProBelIcon = LoadIcon("_16x16.16x16ProBel.ico");
        public static readonly Icon VDCPIcon = LoadIcon("_16x16.16x16VDCP.ico");
        public static readonly Icon RemoteSystemIcon = LoadIcon("_16x16.16x16Remote.ico");
        public static readonly Icon RemoteSystemLarge = LoadIcon("_32x32.32x32Remote.ico");
        public static readonly Icon GearIcon = LoadIcon("_16x16.16x16Gear.ico");
        public static readonly Icon GearNewIcon = LoadIcon("_16x16.16x16Gear_new.ico");
        public static readonly Icon GearDeleteIcon = LoadIcon("_16x16.16x16Gear_delete.ico");
        public static readonly Icon GearOkIcon = LoadIcon("_16x16.16x16Gear_ok.ico");
        public static readonly Icon FolderGear = LoadIcon("_16x16.16x16folder_gear.ico");
        public static readonly Icon ForbiddenGear = LoadIcon("_16x16.16x16GearForbid.ico");
        public static readonly Icon SecurityIcon = LoadIcon("_16x16.16x16security_agent.ico");
         
        #endregion
    }
}
