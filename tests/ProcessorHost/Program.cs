using System;
using Renlerix.Diagnostics.DiagnosticBackEndCommon;

namespace DiagnosticsUtility.Tests
{
    /// <summary>
    /// Runs the processor with the given ID from BackEndProcesses/ as the back end runs it:
    /// ProcessorHost.exe &lt;id&gt; &lt;destination&gt;. A process of its own, started from the
    /// run layout, finds the tools that a processor starts beside Application.ExecutablePath.
    /// </summary>
    static class ProcessorHost
    {
        static int Main(string[] args)
        {
            BackEndFactory factory = new BackEndFactory();
            factory.RootDllDirectory = AppDomain.CurrentDomain.BaseDirectory;
            factory.CreateDiagnosticProcesses();
            foreach (IDiagnosticProcessor processor in factory.ProcessList)
            {
                if (processor.ID == args[0])
                {
                    processor.Process(args[1]);
                    return 0;
                }
            }
            return 1;
        }
    }
}
