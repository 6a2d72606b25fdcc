/*
 * Unit tests for the shared object repository, definers and status collections, XML parameter
 * parsing, the system information statics, file and resource lookup, type creation and logging.
 * Most tests build their objects directly. The system information test loads a second AppDomain
 * with MONO_REGISTRY_PATH redirected, so SystemInfo starts again from fresh statics. The logging
 * test registers a recording factory in the process-wide repository and removes it in a finally,
 * so later tests get the default loggers again. RoundTrip serializes an object through
 * BinaryFormatter and back to check that a type survives serialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Renlerix;
using Renlerix.Logging;
using Renlerix.Status;
using Xunit;

namespace DiagnosticsUtility.Tests
{
    /// <summary>
    /// Renlerix (003): the repository, definers, statuses, parameters, system info, files, types
    /// and logging.
    /// </summary>
    public class RenlerixTests
    {
        /// <summary>
        /// An empty subclass, giving the test a repository of its own apart from the shared
        /// ManagedObjectRepository.Instance.
        /// </summary>
        class Repository : ManagedObjectRepository
        {
        }

        [Fact]
        public void RepositoryFindsRemovesAndEnumeratesAcrossItsLists()
        {
            Repository repository = new Repository();
            BaseManagedObject a = new BaseManagedObject("1", "a", null);
            BaseManagedObject b = new BaseManagedObject("2", "b", null);
            BaseManagedObject c = new BaseManagedObject("3", "c", null);
            // Two objects go into list 'first' and one into 'second', so each lookup must pick the
            // list before it matches by name or ID.
            repository.AddManagedObject("first", a);
            repository.AddManagedObject("first", b);
            repository.AddManagedObject("second", c);

            Assert.Same(b, repository.GetManagedObjectByName("first", "b"));
            Assert.Same(c, repository.GetManagedObjectByID("second", "3"));
            // ID '3' exists only in 'second', so asking 'first' for it gives null instead of a
            // search across all lists.
            Assert.Null(repository.GetManagedObjectByID("first", "3"));
            // Enumerating the repository itself walks every list; the names are sorted because the
            // order of the lists is not fixed.
            Assert.Equal(new[] { "a", "b", "c" }, repository.Cast<IManagedObject>().Select(mo => mo.MOName).OrderBy(name => name));

            // The removal invalidates the enumerator taken before it, so Reset throws
            // InvalidOperationException; GetMoCount counts across lists and gives 2 once a is
            // gone.
            IEnumerator before = repository.GetEnumerator();
            repository.RemoveManagedObject("first", a);
            Assert.Null(repository.GetManagedObjectByName("first", "a"));
            Assert.Equal(2, repository.GetMoCount());
            Assert.Throws<InvalidOperationException>(() => before.Reset());

            // emptied lists, in whatever order the table keeps them, are passed over
            repository.RemoveManagedObject("first", b);
            // 'first' is now empty and 'third' is filled and then emptied, so enumeration must
            // pass over both empty lists and yield only c.
            repository.AddManagedObject("third", a);
            repository.RemoveManagedObject("third", a);
            Assert.Equal(new[] { "c" }, repository.Cast<IManagedObject>().Select(mo => mo.MOName));
        }

        /// <summary>
        /// Serializes the graph into memory and reads it back as a new object graph.
        /// </summary>
        static object RoundTrip(object graph)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, graph);
                // Deserialize reads from the current position, which after Serialize is the end of
                // the stream, so the position is rewound first.
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void DefinersKeepTheirTypeAndFieldsThroughCloneAndSerialization()
        {
            BaseServiceDefiner service = new BaseServiceDefiner("service-id", "Lyric");
            service.Name = "service";
            service.Description = "a service";
            BasicStatus status = new BasicStatus("type", "status-id");
            StatusCollection collection = new StatusCollection("collection-id");
            collection.AddStatus(status);

            foreach (IDefiner definer in new IDefiner[] { service, status, collection })
            {
                // The clone must keep the runtime type and must compare equal to the original.
                Assert.IsType(definer.GetType(), definer.Clone());
                Assert.Equal(definer, definer.Clone());
            }
            // Mono cannot serialize the synchronized table that StatusCollection keeps: it is only cloned.
            foreach (IDefiner definer in new IDefiner[] { service, status })
            {
                Assert.IsType(definer.GetType(), RoundTrip(definer));
                Assert.Equal(definer, RoundTrip(definer));
            }
            // ServiceName is checked on the copies directly; DateCreated must come back unchanged
            // after deserialization.
            Assert.Equal("Lyric", ((BaseServiceDefiner)service.Clone()).ServiceName);
            Assert.Equal("Lyric", ((BaseServiceDefiner)RoundTrip(service)).ServiceName);
            Assert.Equal(status.DateCreated, ((BasicStatus)RoundTrip(status)).DateCreated);

            // Changing only Description makes the clone unequal, so Description takes part in
            // equality.
            BaseServiceDefiner other = (BaseServiceDefiner)service.Clone();
            other.Description = "another";
            Assert.NotEqual(service, other);
        }

        [Fact]
        public void DefinerIdCanBeSetOnlyWhileUnknown()
        {
            // Once an ID is set, a second assignment is ignored and the first value stays.
            Definer definer = new Definer();
            definer.ID = "first";
            definer.ID = "second";
            Assert.Equal("first", definer.ID);
        }

        [Fact]
        public void StatusCollectionKeepsOneStatusPerTypeInTheAskedOrderAndClonesDeeply()
        {
            StatusCollection collection = new StatusCollection("collection");
            BasicStatus replaced = new BasicStatus("t1", "a");
            BasicStatus second = new BasicStatus("t1", "b");
            BasicStatus other = new BasicStatus("t2", "c");
            // replaced and second share type t1, so second takes replaced's place and the count is
            // 2, not 3.
            collection.AddStatus(replaced);
            collection.AddStatus(second);
            collection.AddStatus(other);

            Assert.Equal(2, collection.Count);
            // Statuses returns one entry per asked type, in the order asked, with null for a type
            // it does not hold: t2, missing, t1 gives other, null, second.
            Assert.Equal(new IStatus[] { other, null, second }, collection.Statuses(new[] { "t2", "missing", "t1" }).Cast<IStatus>());

            // The clone holds copies of the statuses: renaming the clone's t1 status leaves
            // second's name unchanged.
            StatusCollection clone = (StatusCollection)collection.Clone();
            clone.GetStatus("t1").Name = "changed";
            Assert.NotSame(second, clone.GetStatus("t1"));
            Assert.NotEqual("changed", second.Name);
        }

        [Fact]
        public void ParameterCollectionTakesParamsUnderParametersAndTheLastOfAnId()
        {
            ParameterCollectionFactory factory = new ParameterCollectionFactory();
            // The XML holds two Params with paramID a, one with child markup (b), and one outside
            // Parameters.
            ParameterCollection parameters = factory.CreateCollection(
                "<Root><Parameters><Param paramID='a'>1</Param><Param paramID='b'><x/></Param><Param paramID='a'>2</Param></Parameters><Param paramID='outside'>3</Param></Root>");

            // Only Params under Parameters count, so 'outside' is absent and its indexer gives
            // null; the later a with value 2 replaces the earlier one, leaving 2 entries; b's
            // value is its inner XML as serialized, <x />.
            Assert.Equal(2, parameters.Count);
            Assert.Equal("2", parameters["a"].Value);
            Assert.Equal("<x />", parameters["b"].Value);
            Assert.Null(parameters["outside"]);
            // A Param with no paramID attribute makes CreateCollection throw
            // NullReferenceException.
            Assert.Throws<NullReferenceException>(() => factory.CreateCollection("<Parameters><Param>1</Param></Parameters>"));
        }

        /// <summary>
        /// A minimal ISystemDefiner whose properties all return null, built with a fresh GUID as
        /// its ID.
        /// </summary>
        class SystemDefiner : Definer, ISystemDefiner
        {
            public SystemDefiner(string id) : base(id)
            {
            }

            public string IPAddress { get { return null; } }
            public string MachineName { get { return null; } }
            public string ProcessIdentifier { get { return null; } }
            public string InstanceIdentifier { get { return null; } }
        }

        /// <summary>
        /// Created inside another AppDomain, this object stays there because it derives from
        /// MarshalByRefObject, so Values reads that domain's SystemInfo statics rather than the
        /// test's.
        /// </summary>
        public class SystemInfoReader : MarshalByRefObject
        {
            public string[] Values()
            {
                return new[] { SystemInfo.ID, SystemInfo.Name, SystemInfo.SystemConfigurationFile };
            }
        }

        [Fact]
        public void SystemInfoRefusesAnotherIdAndAVetoedConfigurationFile()
        {
            Assert.NotNull(SystemInfo.ID);
            // SystemInfo already has an ID, so a definer with another, random ID makes
            // SetSystemDefiner throw a plain Exception and leaves SystemDefiner null.
            Assert.Throws<Exception>(() => SystemInfo.SetSystemDefiner(new SystemDefiner(Guid.NewGuid().ToString())));
            Assert.Null(SystemInfo.SystemDefiner);

            string before = SystemInfo.SystemConfigurationFile;
            // A handler that returns false vetoes the change: SetConfigurationFile throws and the
            // file name stays as it was. The event is static, so the handler is removed in
            // finally.
            ConfigurationFileChangeDef veto = file => false;
            SystemInfo.BeforeConfigurationFileChange += veto;
            try
            {
                Assert.Throws<Exception>(() => SystemInfo.SetConfigurationFile("other.xml"));
                Assert.Equal(before, SystemInfo.SystemConfigurationFile);
            }
            finally
            {
                SystemInfo.BeforeConfigurationFileChange -= veto;
            }

            // without the right to create the machine-wide key, the values take their defaults
            string registry = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
            // MONO_REGISTRY_PATH is pointed under an ordinary file, where no folder and so no
            // registry key can be created.
            string aFile = Path.Combine(JobTests.NewFolder(), "file");
            File.WriteAllText(aFile, "");
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(aFile, "registry"));
            // A fresh domain has fresh static fields, so SystemInfo initializes again under the
            // redirected registry path.
            AppDomain domain = AppDomain.CreateDomain("NoRights", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                string[] values = ((SystemInfoReader)domain.CreateInstanceAndUnwrap(TestAssembly.FullName, typeof(SystemInfoReader).FullName)).Values();
                // With no key, the ID is still a parseable GUID, the name falls back to the
                // machine name, and the configuration file falls back to Configuration\config.xml.
                Assert.True(Guid.TryParse(values[0], out Guid id));
                Assert.Equal(new[] { Environment.MachineName, "Configuration\\config.xml" }, values.Skip(1));
            }
            finally
            {
                // Restores the variable and unloads the domain even when an assertion failed.
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Embedded test resources are looked up in this assembly under the Tests.Data folder name.
        /// </summary>
        public static readonly Assembly TestAssembly = typeof(RenlerixTests).Assembly;
        public const string DataFolder = "Tests.Data";

        [Fact]
        public void FileHelperReadsTheDiskFileFirstThenTheEmbeddedOne()
        {
            string file = Path.Combine(JobTests.NewFolder(), "sample.txt");
            File.WriteAllText(file, " disk text ");

            // The disk file's text is returned trimmed: ' disk text ' becomes 'disk text'.
            Assert.Equal("disk text", FileHelper.StringFromFileOrEmbeddedResource(file, TestAssembly, DataFolder));
            using (Stream stream = FileHelper.StreamFromLocalOrEmbeddedResource(file, TestAssembly, DataFolder))
            {
                Assert.IsType<FileStream>(stream);
            }
            // A path that does not exist falls back to the embedded resource with the same file
            // name: 'missing/sample.txt' finds sample.txt.
            Assert.Equal("resource text", FileHelper.StringFromFileOrEmbeddedResource("missing/sample.txt", TestAssembly, DataFolder));
            // Bytes come back untrimmed, with both pairs of spaces and the final newline.
            Assert.Equal(Encoding.UTF8.GetBytes("  resource text  \n"), FileHelper.BytesFromFileOrEmbeddedResource("sample.txt", TestAssembly, DataFolder));

            // With neither a file nor a resource, the string form gives an empty string while the
            // bytes and stream forms give null.
            Assert.Equal("", FileHelper.StringFromFileOrEmbeddedResource("none.txt", TestAssembly, DataFolder));
            Assert.Null(FileHelper.BytesFromFileOrEmbeddedResource("none.txt", TestAssembly, DataFolder));
            Assert.Null(FileHelper.StreamFromLocalOrEmbeddedResource("none.txt", TestAssembly, DataFolder));
        }

        [Fact]
        public void TypeFactoryCreatesByTypeNameWithArguments()
        {
            TypeFactory factory = new TypeFactory();
            // The type name may be assembly-qualified or in 'type, assembly' form; the object
            // array is passed as constructor arguments, here the one taking an ID. An unknown type
            // makes CreateInstance throw ArgumentNullException.
            Assert.IsType<Parameter>(factory.CreateInstance(typeof(Parameter).AssemblyQualifiedName));
            Assert.Equal("id", ((Definer)factory.CreateInstance("Renlerix.Definer, Renlerix", new object[] { "id" })).ID);
            Assert.Throws<ArgumentNullException>(() => factory.CreateInstance("No.Such.Type"));
        }

        /// <summary>
        /// Overrides CreateNewLogger so every logger it makes appends to one shared Messages list.
        /// </summary>
        class RecordingFactory : DefaultLoggingFactory
        {
            public readonly List<string> Messages = new List<string>();

            public override ILogger CreateNewLogger()
            {
                return new RecordingLogger(Messages);
            }
        }

        class RecordingLogger : ILogger
        {
            readonly List<string> mMessages;

            public RecordingLogger(List<string> messages)
            {
                mMessages = messages;
            }

            public string Case { get; set; }
            public string Module { get; set; }
            public bool LogError(string message) { return Log(message); }
            public bool LogAlarm(string message) { return Log(message); }
            public bool LogInfo(string message) { return Log(message); }
            public bool LogWarning(string message) { return Log(message); }
            public bool LogException(Exception e) { return Log(e.Message); }

            bool Log(string message)
            {
                // Each line reads Module/Case: message, so the assertion sees which module and
                // case the composite logger filled in.
                mMessages.Add(Module + "/" + Case + ": " + message);
                return true;
            }
        }

        /// <summary>
        /// An empty class whose namespace and type name become the module and the case of the
        /// logged lines.
        /// </summary>
        class LoggerClient
        {
        }

        [Fact]
        public void AFactoryRegisteredUnderTheDefaultNameSuppliesTheLoggers()
        {
            RecordingFactory factory = new RecordingFactory();
            // Registering under DefaultLoggingFactory.ListName in the shared repository makes
            // GetFromMORepo return this factory.
            ManagedObjectRepository.Instance.AddManagedObject(DefaultLoggingFactory.ListName, factory);
            try
            {
                Assert.Same(factory, DefaultLoggingFactory.GetFromMORepo());
                // CompositeLogger takes the calling object: the messages show its namespace as
                // Module and its type name as Case, and LogException records only the exception's
                // message.
                CompositeLogger.LogInfo(new LoggerClient(), "hello");
                CompositeLogger.LogException(new LoggerClient(), new Exception("failed"));
                Assert.Equal(new[] { "DiagnosticsUtility.Tests/LoggerClient: hello", "DiagnosticsUtility.Tests/LoggerClient: failed" }, factory.Messages);
            }
            finally
            {
                // Removing the factory in finally stops it from serving loggers to later tests.
                ManagedObjectRepository.Instance.RemoveManagedObject(DefaultLoggingFactory.ListName, factory);
            }
            // With the factory gone, GetLogger gives an EmptyLogger.
            Assert.IsType<EmptyLogger>(DefaultLoggingFactory.GetLogger("module", "case"));
        }
    }
}
