using System;
using System.Xml;
using System.Windows.Forms;

namespace Renlerix.Diagnostics.DiagnosticUserControls
{
	/// <summary>
	/// Class provides capability to collect lyric information logs from a root directory
	/// </summary>
	public partial class BackupLyricInfoControl : Renlerix.Diagnostics.BasicDiagnosticUserControl.BaseBackupControl
	{
        /// <summary>
        /// Returns the display name of this backup option
        /// </summary>
        public override string ToString()
        {
            // This string is the option's display name, so it matches the designer's identifier
            // label text.
            return "Lyric Information";
        }

        /// <summary>
		/// Creates a new xml node containing the process's id, start date, end date, and path to obtain information
		/// and writes it to XML Location
		/// </summary>
        public override void AppendXmlChildNode()
        {
            XmlDocument doc = new XmlDocument();

            doc.Load(XmlLocation);

            XmlNode root = doc.DocumentElement;

            XmlElement process_node = doc.CreateElement("process");

            process_node.SetAttribute("ID", this.ID);

            // Dates are written in the current culture's default format, so whatever reads this
            // file must parse them the same way; only the path is escaped because it is free user
            // text.
            process_node.InnerXml = "<start_date>"
                                    + this.dtpStartD.Value.Date.ToString()
                                    + "</start_date><end_date>" + this.dtpEndD.Value.Date.ToString()
                                    + "</end_date><path_dir>" + System.Security.SecurityElement.Escape(this.textBoxRootDirectory.Text)
                                    + "</path_dir>";
            root.AppendChild(process_node);

            // Saving rewrites the shared job file in place; each call appends another process
            // node, so calling twice records the choice twice.
            doc.Save(XmlLocation);
        }


        private void buttonOpenRootDirectory_Click(object sender, EventArgs e)
        {
            if (this.folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                this.textBoxRootDirectory.Text = this.folderBrowserDialog1.SelectedPath;
            }
        }

    }
}
