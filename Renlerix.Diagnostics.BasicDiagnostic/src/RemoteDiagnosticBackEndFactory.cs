/*
 * Gets a remoting proxy to a diagnostic back end found under a configured base URL.
 */
using System;
using System.Runtime.Remoting;

namespace Renlerix.Diagnostics.BasicDiagnostic
{
	/// <summary>
	/// Summary description for RemoteDiagnosticBackEndFactory.
	/// </summary>
	public class RemoteDiagnosticBackEndFactory
	{
		public const string DiagnosticBackEndName = "DiagnosticBackEnd";

		protected string mUrl;

		public string URL
		{
			get {return mUrl;}
			set {mUrl = value;}
		}

		public RemoteDiagnosticBackEndFactory()
		{
		}

		public IDiagnosticBackEnd GetDiagnosticBackEnd()
		{
			// The name is appended to mUrl with no separator, so the URL must already end with
			// one. The cast assumes the remote object implements the interface.
			return (IDiagnosticBackEnd)Activator.GetObject(typeof(IDiagnosticBackEnd), mUrl + DiagnosticBackEndName);
		}

	}
}
