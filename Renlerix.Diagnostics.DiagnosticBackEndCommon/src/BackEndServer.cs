/*
 * Hosts the DiagnosticBackEnd singleton over remoting on the back-end TCP port. StartServer starts
 * the base server, then publishes the instance under DiagnosticBackEndName as IDiagnosticBackEnd,
 * and StopServer disconnects it before stopping. DiagnosticBackEnd.CreateInstance must run before
 * StartServer, since Instance throws until then.
 */
using Renlerix.Utility;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using Renlerix.Diagnostics.BasicDiagnostic;

namespace Renlerix.Diagnostics.DiagnosticBackEndCommon
{
    public class BackEndServer : BaseRemotingServer
    {
        public BackEndServer(): base(RemoteDiagnosticBackEndFactory.DiagnosticBackEndName, DiagnosticConstants.BackEndTCPPort)
        {
        }

        public override void StartServer()
        {
            base.StartServer();
            StartDiagnosticBackEnd();
        }
        public override void StopServer()
        {
            RemotingServices.Disconnect(DiagnosticBackEnd.Instance);
            base.StopServer();

        }
        protected void StartDiagnosticBackEnd()
        {
            RemotingServices.Marshal(DiagnosticBackEnd.Instance, RemoteDiagnosticBackEndFactory.DiagnosticBackEndName, typeof(IDiagnosticBackEnd));
        }
    }
}
