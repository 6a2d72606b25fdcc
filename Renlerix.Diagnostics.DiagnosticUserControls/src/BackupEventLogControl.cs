using System.Windows.Forms;

namespace Renlerix.Diagnostics.DiagnosticUserControls
{
	/// <summary>
	/// Class provides capability to collect events from eventlog
	/// </summary>
	public partial class BackupEventLogControl : Renlerix.Diagnostics.BasicDiagnosticUserControl.BaseBackupControl
	{
        /// <summary>
        /// Returns the display name of this backup option
        /// </summary>
        public override string ToString()
        {
            // Matches the identifier label text set in the designer for this option.
            return "Event Logs";
        }
    }
}
