/*
 * Unit tests for the utility library: numbered file sequences, the two queue types, the scavenger,
 * image sizing, embedded resources, the list-view text logger, the server address control, the
 * empty logger factory, file transfer over sockets, the thread timer and the icon factory. Nested
 * subclasses such as Logger and AddressControl reach protected controls, so tests can type and
 * click as a user would. The text logger test pumps messages with Application.DoEvents inside
 * Poll. Tests that register in the shared repository, or that hold a port, release it in a
 * finally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Renlerix;
using Renlerix.Utility;
using Xunit;

namespace DiagnosticsUtility.Tests
{
    /// <summary>
    /// Renlerix.Utility (004): files, queues, the scavenger, images, resources, the text logger,
    /// the address control, the empty logger factory, the file sockets and the timer.
    /// </summary>
    public class UtilityTests
    {
        /// <summary>
        /// Runs the action, requires it to throw exactly System.Exception and not a subclass, and
        /// compares the message word for word.
        /// </summary>
        static void AssertMessage(string message, Action action)
        {
            Assert.Equal(message, Assert.Throws<Exception>(action).Message);
        }

        [Fact]
        public void FileUtilityChecksASequenceAndFindsItsLastFile()
        {
            string folder = JobTests.NewFolder();
            Func<string, string> file = name => Path.Combine(folder, name);
            // The names give a valid run, clip008 to clip010, plus clip009 with another extension,
            // a take with one digit, a take with three digits and a name with no digits, one for
            // each failure case below.
            foreach (string name in new[] { "clip008.dpx", "clip009.dpx", "clip010.dpx", "clip009.jpg", "take1.dpx", "take008.dpx", "clipA.dpx" })
            {
                File.WriteAllText(file(name), "");
            }

            // CheckFile returns false for clipA.dpx, which exists but has no number; a missing
            // file throws instead, as checked below.
            Assert.True(FileUtility.CheckFile(file("clip008.dpx")));
            Assert.False(FileUtility.CheckFile(file("clipA.dpx")));
            // A matching range passes without throwing.
            FileUtility.CheckFileRange(file("clip008.dpx"), file("clip010.dpx"));
            AssertMessage("The File: " + file("clip001.dpx") + " does not exist.", () => FileUtility.CheckFile(file("clip001.dpx")));
            AssertMessage("The file extensions on Start and End file do not match.", () => FileUtility.CheckFileRange(file("clip008.dpx"), file("clip009.jpg")));
            // 008 has three digits and 1 has one, so the digit-count message wins even though the
            // root names also differ.
            AssertMessage("Start and End files must contain the same number of digits.", () => FileUtility.CheckFileRange(file("clip008.dpx"), file("take1.dpx")));
            // 010 to 008 runs backwards.
            AssertMessage("End File number can't be less than the Start File number.", () => FileUtility.CheckFileRange(file("clip010.dpx"), file("clip008.dpx")));
            AssertMessage("Start and End files must have the same root file name.", () => FileUtility.CheckFileRange(file("clip008.dpx"), file("take008.dpx")));

            // From clip008, the highest file of the sequence that exists on disk is clip010; a
            // start file with no number comes back as given.
            Assert.Equal("clip010.dpx", Path.GetFileName(FileUtility.GetHighestFileNameFromStartFile(file("clip008.dpx"))));
            Assert.Equal(file("clipA.dpx"), FileUtility.GetHighestFileNameFromStartFile(file("clipA.dpx")));
        }

        [Fact]
        public void QueuesHandOutInOrderUntilTheEndMarker()
        {
            List<string> handled = new List<string>();
            GenericProducerConsumerQueue<string> queue = new GenericProducerConsumerQueue<string>();
            // Items are handed to onItemDequeued in enqueue order; stop(false) marks the end, so
            // the item enqueued after it is never handed out.
            queue.onItemDequeued += item => handled.Add(item);
            queue.Enque("a");
            queue.Enque("b");
            queue.stop(false);
            queue.Enque("after the end");
            queue.Dispose();
            Assert.Equal(new[] { "a", "b" }, handled);

            // a queue of values, disposed without a stop, ends after its items
            List<int> numbers = new List<int>();
            GenericProducerConsumerQueue<int> values = new GenericProducerConsumerQueue<int>();
            values.onItemDequeued += item => numbers.Add(item);
            values.Enque(5);
            // Dispose runs on a task with a 5 s limit, so a worker that never ends fails the test
            // instead of hanging it.
            Assert.True(Task.Run(() => values.Dispose()).Wait(5000), "the worker did not end");
            Assert.Equal(new[] { 5 }, numbers);

            ThreadSafeQueue messages = new ThreadSafeQueue();
            // On an empty queue, getMessage with a timeout returns null once the timeout passes.
            Assert.Null(messages.getMessage(50));
            messages.AddMessage(1);
            messages.AddMessage(2);
            // Messages come out first in, first out; once both are taken, isMessageAvailable is
            // false.
            Assert.Equal(1, messages.getMessage());
            Assert.Equal(2, messages.getMessage(50));
            Assert.False(messages.isMessageAvailable());
            Assert.Null(messages.getMessage(50));
            messages.AddMessage(3);
            Assert.Equal(3, messages.getMessage());
            // Without a timeout, getMessage blocks on an empty queue: the task is still waiting
            // after 200 ms and finishes with 4 once 4 is added.
            Task<object> waiting = Task.Run(() => messages.getMessage());
            Assert.False(waiting.Wait(200), "getMessage did not wait on the empty queue");
            messages.AddMessage(4);
            Assert.Equal(4, waiting.Result);
        }

        /// <summary>
        /// A remotable object with no IDisposable, which the scavenger refuses with
        /// ApplicationException.
        /// </summary>
        class NotDisposable : MarshalByRefObject
        {
        }

        /// <summary>
        /// Under Mono an expired lease disconnects its object at once, so the scavenger never sees
        /// one: only its refusal of an object it could not dispose is checked.
        /// </summary>
        [Fact]
        public void ScavengerRefusesAnObjectItCannotDispose()
        {
            Assert.Throws<ApplicationException>(() => BusinessObjectScavenger.RegisterDisposedObject(new NotDisposable()));
        }

        [Fact]
        public void ImageProcessingKeepsSizesAndAspectRatio()
        {
            using (Bitmap image = new Bitmap(40, 30))
            {
                // A 40x30 bitmap encoded to bytes and decoded again keeps its size.
                using (Image decoded = ImageProcessing.GetThumbnail(ImageProcessing.GetImageBytes(image)))
                {
                    Assert.Equal(image.Size, decoded.Size);
                }
                // A 20-pixel thumbnail halves the 40-pixel width, and the height keeps the ratio:
                // 30 × 20 / 40 = 15.
                using (Image thumbnail = new ImageProcessing().GetThumbnail(image, 20))
                {
                    Assert.Equal(new Size(20, 15), thumbnail.Size);
                }
                // With these arguments, CopyImage returns an image of the source's size.
                using (Image copy = ImageProcessing.CopyImage(image, 0, 0, 0, 10))
                {
                    Assert.Equal(image.Size, copy.Size);
                }
            }
        }

        [Fact]
        public void ResourceReadsEmbeddedIconsAndTextAndPrefersALocalFile()
        {
            string folder = RenlerixTests.DataFolder;
            // The embedded icon is read at 16x16; a missing icon gives null, and a missing text
            // resource gives an empty string.
            Assert.Equal(new Size(16, 16), Resource.getIconFromEmbeddedResource("_16x16.16x16Group.ico", RenlerixTests.TestAssembly, folder).Size);
            Assert.Null(Resource.getIconFromEmbeddedResource("none.ico", RenlerixTests.TestAssembly, folder, 16, 16));
            Assert.Equal("resource text", Resource.StringFromEmbeddedResource("sample.txt", RenlerixTests.TestAssembly, folder));
            Assert.Equal("", Resource.StringFromEmbeddedResource("none.txt", RenlerixTests.TestAssembly, folder));

            string local = Path.Combine(JobTests.NewFolder(), "sample.txt");
            File.WriteAllText(local, "local");
            // A local file that exists is read instead of the embedded resource.
            using (StreamReader reader = new StreamReader(Resource.StreamFromLocalOrEmbeddedResource(local, RenlerixTests.TestAssembly, folder)))
            {
                Assert.Equal("local", reader.ReadToEnd());
            }
            // conf/sample.txt does not exist on disk, so the embedded sample.txt is read through
            // the stream, untrimmed.
            using (StreamReader reader = new StreamReader(Resource.StreamFromLocalOrEmbeddedResource("conf/sample.txt", RenlerixTests.TestAssembly, folder)))
            {
                Assert.Equal("  resource text  \n", reader.ReadToEnd());
            }
        }

        /// <summary>
        /// Exposes the logger's protected list view, its line-limit box and its clear button.
        /// </summary>
        class Logger : TextLogger
        {
            public ListView View
            {
                get { return OutputView; }
            }

            public void Limit(string lines)
            {
                cboNumLines.Text = lines;
            }

            public void Clear()
            {
                BtnClear.PerformClick();
            }
        }

        [Fact]
        public void TextLoggerNumbersRowsTrimsATenthPastItsLimitAndRestartsOnClear()
        {
            using (Form form = new Form())
            {
                Logger logger = new Logger();
                form.Controls.Add(logger);
                form.Show();
                // Write reaches the view later, so Poll pumps messages with DoEvents until the row
                // shows; column one holds the row number, counted from 1, and column three holds
                // the text.
                logger.Write("first");
                Assert.True(ProgramDomain.Poll(() => { Application.DoEvents(); return logger.View.Items.Count == 1; }));
                Assert.Equal("1", logger.View.Items[0].Text);
                Assert.Equal("first", logger.View.Items[0].SubItems[2].Text);

                logger.Limit("10");
                for (int line = 2; line <= 11; line++)
                {
                    logger.AddNewLineImpl("line " + line);
                }
                Assert.Equal(10, logger.View.Items.Count);
                Assert.Equal("2", logger.View.Items[0].Text);

                // Clearing also restarts the numbering, so the next row is number 1 again.
                logger.Clear();
                logger.AddNewLineImpl("again");
                Assert.Equal("1", Assert.Single(logger.View.Items.Cast<ListViewItem>()).Text);

                // After a limit that is not a number, adding a line still works and both rows,
                // again and kept, remain.
                logger.Limit("many");
                logger.AddNewLineImpl("kept");
                Assert.Equal(2, logger.View.Items.Count);
            }
        }

        /// <summary>
        /// Sets the control's protected radio buttons and fields as typing would, and reads back
        /// the connection that the Test button leaves behind.
        /// </summary>
        class AddressControl : ServerAddressControl
        {
            public void TypeAddress(string address)
            {
                rbIp.Checked = true;
                ipAddress1.IPAddress = address;
            }

            public void TypeName(string name)
            {
                rbName.Checked = true;
                txtServer.Text = name;
            }

            /// <summary>
            /// Clicks Test, and returns the connection as the click left it.
            /// </summary>
            public Connection Test()
            {
                btnTest.PerformClick();
                return mConnection;
            }
        }

        [Fact]
        public void ServerAddressControlReadsTheTypedAddressBackThroughItsConnection()
        {
            using (AddressControl control = new AddressControl())
            {
                // The connection starts as a machine name; typing an IP address switches the type
                // to IPAddress, while ComputerName keeps the machine name set before.
                control.Connection = new Connection(Environment.MachineName, AddressType.MachineName);
                control.TypeAddress("127.0.0.5");
                Connection address = control.Connection;
                Assert.Equal(AddressType.IPAddress, address.AddressType);
                Assert.Equal("127.0.0.5", address.IPAddress);
                Assert.Equal(Environment.MachineName, address.ComputerName);

                control.TypeName("localhost");
                Connection name = control.Connection;
                Assert.Equal(AddressType.ServerName, name.AddressType);
                Assert.Equal("127.0.0.1", name.IPAddress);
                Assert.Equal("localhost", name.ComputerName);

                control.TypeAddress("127.0.0.6");
                // Clicking Test takes the newly typed address into mConnection.
                Assert.Equal("127.0.0.6", control.Test().IPAddress);
            }
        }

        [Fact]
        public void EmptyLoggerFactoryRegistersItselfOnceAndIsFoundAgain()
        {
            // The first GetFromMORepo registers a factory, the second finds the same one, and the
            // list holds it exactly once.
            ILoggerFactory factory = EmptyLoggerFactory.GetFromMORepo();
            try
            {
                Assert.Same(factory, EmptyLoggerFactory.GetFromMORepo());
                Assert.Same(factory, Assert.Single(ManagedObjectRepository.Instance.GetManagedObjectList(EmptyLoggerFactory.ListName).Cast<object>()));
                Assert.IsType<EmptyLogger>(factory.CreateNewLogger("module", "case"));
            }
            finally
            {
                ManagedObjectRepository.Instance.RemoveManagedObject(EmptyLoggerFactory.ListName, factory);
            }
        }

        [Fact]
        public void FileSocketsCarryAFileOnTheNextFreePortAndDropAFailedOne()
        {
            string folder = JobTests.NewFolder();
            string source = Path.Combine(folder, "source.bin");
            // A fixed seed makes the 300,000 random bytes the same on every run.
            byte[] data = new byte[300000];
            new Random(1).NextBytes(data);
            File.WriteAllBytes(source, data);
            SocketClientManager sender = new SocketClientManager();
            sender.FileToGet = source;
            string completed = null;
            sender.SendFileCompleteEvent += file => completed = file;
            SocketServerManager receiver = new SocketServerManager();
            receiver.SocketSenderManager = sender;

            // The listener holds a port the OS chose as free, so a GetFile started at that port
            // must move on to another free port for the bytes to arrive.
            TcpListener taken = new TcpListener(System.Net.IPAddress.Any, 0);
            taken.Start();
            int port = ((IPEndPoint)taken.LocalEndpoint).Port;
            try
            {
                // The received file must match byte for byte, and the sender then reports the
                // source path as complete.
                Assert.Equal(data, File.ReadAllBytes(receiver.GetFile(Path.Combine(folder, "received.bin"), port)));
                Assert.True(ProgramDomain.Poll(() => completed != null));
                Assert.Equal(source, completed);

                string failed = Path.Combine(folder, "failed.bin");
                // A server with no sender set fails, and no destination file is left behind.
                Assert.ThrowsAny<Exception>(() => new SocketServerManager().GetFile(failed, port));
                Assert.False(File.Exists(failed));
            }
            finally
            {
                taken.Stop();
            }
        }

        [Fact]
        public void ThreadTimerTicksUntilStoppedFromItsOwnHandler()
        {
            // Duration is 10 and the handler stops the timer on the third tick; Interlocked keeps
            // the count exact if ticks overlap, and a count of exactly 3 after 300 ms shows that a
            // Stop from inside the handler ends further ticks.
            ThreadTimer timer = new ThreadTimer();
            timer.Duration = 10;
            int ticks = 0;
            timer.Tick += () =>
            {
                if (Interlocked.Increment(ref ticks) == 3)
                {
                    timer.Stop();
                }
            };
            timer.Start();
            Thread.Sleep(300);
            Assert.Equal(3, ticks);
        }

        [Fact]
        public void IconFactoryFallsBackToTheEmbeddedDefaultIcon()
        {
            // The audio icon, an embedded icon and a name that is not embedded all come back at
            // 16x16, the last through the fallback to the default embedded icon.
            foreach (Icon icon in new[] { IconFactory.AudioIcon, IconFactory.GetEmbeddedIcon("_16x16.16x16Group.ico"), IconFactory.GetEmbeddedIcon("not-embedded.ico") })
            {
                Assert.Equal(new Size(16, 16), icon.Size);
            }
        }
    }
}
