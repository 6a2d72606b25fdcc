/*
 * Copies an open source file stream into a destination stream one chunk at a time. It raises
 * events when the copy starts, after each chunk, when it pauses, and when it ends as finished,
 * cancelled or failed. Copy runs its loop on the calling thread while other threads may set Cancel
 * and Pause. Those flags are guarded by locking the instance, and a separate monitor lets a paused
 * copy sleep until it is resumed or cancelled. A high-resolution timer measures each chunk, and
 * Reset rewinds both streams so Copy can run again from the start.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using System.Timers;
using System.Security.Cryptography;
using Renlerix;
using File = System.IO.File;


namespace Renlerix.Utility
{
        public class FileStreamCopier : IDisposable
        {
                public const int DefaultBufferSize = 4 * 1024;
                /// <summary>
                /// With 262144-byte chunks, a 1 MiB source takes four reads and four Progressed
                /// events, and a fifth Read returning 0 ends the copy.
                /// </summary>
                public const int DefaultChunkSize = 256 * 1024;

                public event EmptyDelegate Cancelled;
                public event EmptyDelegate Failed;
                public event EmptyDelegate Finished;
                public event EmptyDelegate Paused;
                public event EmptyDelegate Started;
                public event EmptyDelegate Unpaused;
                public event FileStreamCopierEvent Progressed;

                /// <summary>
                /// Both flags are read and written only under lock(this), because Copy polls them
                /// while other threads set them.
                /// </summary>
                private bool              cancel;
                private bool              pause;

                protected FileStream      destinationStream;
                protected FileStream      sourceStream;
                private   HiPerfTimer     timer;
                private   int             bufferSize;
                private   int             chunkSize;
                /// <summary>
                /// Used only for Wait and Pulse between a paused Copy and the Cancel and Pause
                /// setters.
                /// </summary>
                private object pauseMutex;

                /// <summary>
                /// Both streams stay null here; the stream fields are protected, so a derived class
                /// can assign them.
                /// </summary>
                public FileStreamCopier() : this(null, null)
                {
                }

                public FileStreamCopier(FileStream sourceStream, FileStream destinationStream)
                {
                        this.sourceStream = sourceStream;
                        this.destinationStream = destinationStream;
                        this.bufferSize = DefaultBufferSize;
                        this.chunkSize = DefaultChunkSize;
                        this.cancel = false;
                    this.pauseMutex = new object();
                        this.timer = new HiPerfTimer();
                }

                public int BufferSize {
                        get { return bufferSize; }
                        set { bufferSize = value; }
                }

                public bool Cancel {
                        get { lock (this) return cancel; }
                        set
                        {
                            // When paused, the pulse wakes the waiting Copy loop, which sees
                            // Cancel and leaves the wait; the loop condition then stops before the
                            // next Read.
                            lock (this) cancel = value;
                            if (Pause)
                            {
                                Monitor.Enter(pauseMutex);
                                Monitor.Pulse(pauseMutex);
                                Monitor.Exit(pauseMutex);
                            }
                        }
                }

                public int ChunkSize {
                        // Copy reads this once to size its buffer, so a change made mid-copy
                        // applies only to the next copy.
                        get { lock (this) return chunkSize; }
                        set { lock (this) chunkSize = value; }
                }

                public bool Copy()
                {
                        byte[] buffer = new byte[ChunkSize];
                        int buffer_offset = 0;
                        int chunk = -1;

                        // The destination is sized to the source's full length before any data is
                        // written.
                        destinationStream.SetLength(sourceStream.Length);

                        if (Started != null)
                                Started();
                        timer.Start();

                        try
                        {
                                // Reading starts at the source's current position. Cancel is
                                // tested before each Read, and the loop ends when Read returns 0
                                // at end of stream.
                                while (!Cancel && (chunk = sourceStream.Read(buffer, buffer_offset, buffer.Length)) != 0)
                                {
                                        destinationStream.Write(buffer, buffer_offset, chunk);

                                        // Stopping here keeps paused time out of Duration, which
                                        // then covers only this chunk's read and write until the
                                        // restart below.
                                        timer.Stop();

                                        if (Pause)
                                        {
                                                if (Paused != null)
                                                        Paused();

                                                Monitor.Enter(pauseMutex);
                                                // Blocks until Pause goes from true to false, or
                                                // until Cancel is set while paused, since both pulse
                                                // pauseMutex. Both are checked again under the
                                                // mutex, so a pulse sent before the wait is not lost.
                                                while (Pause && !Cancel)
                                                        Monitor.Wait(pauseMutex);
                                                Monitor.Exit(pauseMutex);
                                        }

                                        // The last chunk can be short: a 300 KiB source with 256
                                        // KiB chunks reports 262144 bytes and then 45056.
                                        if (Progressed != null)
                                                Progressed(this, new FileStreamEventArgs(chunk, timer.Duration));

                                        timer.Start();
                                }
                        }
                        catch (Exception)
                        {
                                if (Failed != null)
                                        Failed();

                                return false;
                        }
                        finally
                        {
                                timer.Stop();
                        }

                        // A cancel seen here wins, so Cancelled is raised and false returned even
                        // if every byte was already copied.
                        if (Cancel)
                        {
                                if (Cancelled != null)
                                        Cancelled();

                                return false;
                        }

                        if (Finished != null)
                                Finished();

                        return true;
                }

                public FileStream DestinationStream {
                        get { return destinationStream; }
                }

                /// <summary>
                /// Each stream is closed in its own try, so an IOException while closing the source
                /// still lets the destination close.
                /// </summary>
                public virtual void Dispose()
                {
                        if (sourceStream != null)
                        {
                                try
                                {
                                        sourceStream.Close();
                                }
                                catch (IOException exception)
                                {
                                }
                        }

                        if (destinationStream != null)
                        {
                                try
                                {
                                        destinationStream.Close();
                                }
                                catch (IOException exception)
                                {
                                }
                        }
                }

                public bool Pause {
                        get { lock (this) return pause; }
                        set {
                                bool old_value = false;
                                lock (this) { old_value = pause; pause = value; }
                                // Only a true-to-false change pulses the waiting copy and raises
                                // Unpaused, on the thread that set Pause; setting true or
                                // re-setting false raises nothing.
                                if (old_value && !Pause)
                                {
                                    Monitor.Enter(pauseMutex);
                                    Monitor.Pulse(pauseMutex);
                                    Monitor.Exit(pauseMutex);
                                    if (Unpaused != null)
                                        Unpaused();
                                }
                        }
                }

                /// <summary>
                /// Each seek's exception is ignored on its own, so a failure rewinding the source
                /// still lets the destination rewind.
                /// </summary>
                public void Reset()
                {
                        try
                        {
                                sourceStream.Seek(0, SeekOrigin.Begin);
                        }
                        catch (Exception exception)
                        {
                        }

                        try
                        {
                                destinationStream.Seek(0, SeekOrigin.Begin);
                        }
                        catch (Exception exception)
                        {
                        }
                }

                public FileStream SourceStream {
                        get { return sourceStream; }
                }
        }
}
