/*
 * Plugin contract: ID keys the lookup from request XML, SetXML passes the matching process
 * element, and Process writes output into the given folder.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Renlerix.Diagnostics.DiagnosticBackEndCommon
{
    public interface IDiagnosticProcessor
    {
        string ID{ get; }
        bool Status { get; }
        Utility.ILogger Logger { get; set; }
        string Name { get; set; }
        void Process(String destinationPath);
		void SetXML(XmlNode processElement);
    }
}
