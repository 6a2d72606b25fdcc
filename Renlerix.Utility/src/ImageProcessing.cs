/*
 * Converts System.Drawing images to and from JPEG-encoded byte arrays and builds copied, cropped
 * or shifted bitmaps. GetImageBytes redraws an image into a fresh bitmap and saves it with the
 * shared JPEG codec at quality 100 under a type-wide lock. The byte-array GetThumbnail overloads
 * decode bytes back into bitmaps. Each copy goes through CopyImage, which draws the source at its
 * own size, so a smaller target crops rather than scales.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;

namespace Renlerix.Utility
{
    public class ImageProcessing
    {
        /// <summary>
        /// Shared by every call: quality 100 on a one-slot parameter set, and the JPEG encoder
        /// looked up once when the type initializes; it is null if no encoder reports image/jpeg.
        /// </summary>
        private static EncoderParameter mQuality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
        private static EncoderParameters mEps = new EncoderParameters(1);
        private static ImageCodecInfo mIci = GetJpgCodec();

	    public ImageProcessing()
		{
		}

		protected static ImageCodecInfo GetJpgCodec() 
		{
			ImageCodecInfo[] ici = ImageCodecInfo.GetImageEncoders();
			for(int i = 0; i < ici.Length; i++) 
			{
				if (ici[i].MimeType == "image/jpeg")
				{
					return ici[i];
				}
			}
			return null;
		}

		public static byte[] GetImageBytes(Image img) 
		{ 
			// protect against multiple threads returning with a cross-thread error
			// since we cannot prove different threads would return different descriptions
			//
			lock(typeof(ImageProcessing))
			{
				Graphics graphics = null;
				try
				{
					if (img == null) 
					{
						return null;
					}

					// Redraws the source at its own size into a new bitmap, so the encoder works
					// from a plain Bitmap rather than the caller's image.
					Bitmap bitmap = new Bitmap(img.Width, img.Height);
					graphics = Graphics.FromImage(bitmap); 
					graphics.DrawImage(img, 0, 0, img.Width, img.Height);
                    
					// The parameter slot is filled lazily, inside the lock, so concurrent first
					// calls don't race on it.
					if (mEps.Param[0] == null) 
					{
                        mEps.Param[0] = mQuality;
					}

					MemoryStream ms = new MemoryStream();
					bitmap.Save(ms, mIci, mEps);
                    ms.Close();
					bitmap.Dispose();
					// ToArray returns the encoded data alone. It stays readable after Close.
					byte[] bytes = ms.ToArray();

					return bytes;
				}
				catch(Exception ex) 
				{
					throw ex;
				}
				finally
				{    
					if (graphics != null) 
					{
						graphics.Dispose();
					}
				}

			}
		}
 
		public Image GetThumbnail(Image image, int width)
		{
			if (image == null) 
			{
				return null;
			}

			// Keeps the aspect ratio with integer math: a 400x300 image and width 100 give
			// 100*300/400 = 75.
			int height = (width * image.Height) / image.Width;
			return CopyImage(image, 0, 0, width, height);
		}

		public static Image GetThumbnail(byte[] bytes)
		{
			if (bytes == null) {return null;}
			// Decodes from a private copy, so later edits to the caller's array cannot reach the
			// bitmap.
			byte[] bp = (byte[])bytes.Clone();
			if (bp.Length < 1) {return null;}

			MemoryStream ms = null;
			try
			{
				ms = new MemoryStream(bp);
				// The bitmap keeps reading its stream, so the stream stays open with it.
				Bitmap bitmap = new Bitmap(ms);
				return bitmap;
			}
			catch(Exception) 
			{
				if (ms != null) 
				{
					ms.Close();
				}
				return null;
			}
		}

		public static Image GetThumbnail(byte[] bytes, double yMul)
		{
			return GetThumbnail(bytes, yMul, 0);
		}

		public static Image GetThumbnail(byte[] bytes, double yMul, int heightMul)
		{
			if (bytes == null) 
			{
				return null;
			}
			MemoryStream ms = new MemoryStream(bytes);
			return GetThumbnail(ms, yMul, heightMul);
		}

        private static Image GetThumbnail(MemoryStream s, double yMul, int heightMul)
        {
            // Built before the try, so unreadable data throws to the caller instead of returning
            // null.
            Bitmap bm = new Bitmap(s);

            try
            {
                if (s == null)
                {
                    return null;
                }

                int yOffset = 0;

                if (yMul != 0.0)
                {
                    // The offset scales with the stretched height: yMul 0.5, height 100 and
                    // heightMul 2 give 0.5*100*2-1 = 99. Through the two-argument overload
                    // heightMul is 0, so a nonzero yMul gives -1, and the target height of 0 makes
                    // CopyImage use the original size.
                    yOffset = (int)(yMul * bm.Height * heightMul - 1);
                }

                Image thumb = CopyImage(bm, 0, yOffset, bm.Width, bm.Height * heightMul);

                bm.Dispose();

                return thumb;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                bm.Dispose();

                if (s != null)
                {
                    s.Close();
                }
            }
		}

		/// <param name="width">of copy, if 0 then use original width</param>
		/// <param name="height">of copy, if 0 then use original height</param>
		public static Image CopyImage(Image original, int xOffset, int yOffset, int width, int height)
		{
			Graphics graphic = null;
			try
			{
				if (original == null) 
				{
					return null;
				}

				Bitmap bitmap;
				if (width != 0 && height != 0)
				{
					bitmap = new Bitmap(width, height);
				}
				else
				{
					bitmap = new Bitmap(original.Width, original.Height);
				}

				graphic = Graphics.FromImage(bitmap);
				// Draws at the original's size, not the target's, so a smaller bitmap keeps only
				// what falls inside it from the offset: 400x300 into 100x75 keeps the top-left
				// 100x75 pixels.
				graphic.DrawImage(original,xOffset, yOffset, original.Width, original.Height);

				return bitmap;
			}
			catch(Exception) 
			{
				return null;
			}
			finally
			{
				if (graphic != null) 
				{
					graphic.Dispose();
				}
			}
		}

		public static Image GetImageCopy(Image original)
		{ 
			if (original == null) {return null;}
			return CopyImage(original, 0, 0, original.Width, original.Height);
		}

    }
}
