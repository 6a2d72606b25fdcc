/*
 * Carries a byte count and a duration as event data, both set once by the constructor and only
 * readable afterward.
 */
using System;
using System.Windows.Forms;

namespace Renlerix.Utility
{
    public class FileStreamEventArgs : EventArgs
    {
        private double duration;
        private int bytesWritten;

        public int BytesWritten
        {
            get { return bytesWritten; }
        }
        public double Duration
        {
            get { return duration; }
        }

        public FileStreamEventArgs( int bytesWritten, double duration )
        {
            this.bytesWritten = bytesWritten;
            this.duration = duration;
        }
    }

    /// <summary>
    /// Handlers receive the raising object as sender and these two values in args.
    /// </summary>
    public delegate void FileStreamCopierEvent( object sender, FileStreamEventArgs args );
}
