using System;
using System.Data;
using System.Data.Sql;
using System.Windows.Forms;

namespace Renlerix.Utility
{
	/// <summary>
	/// Lists the SQL Server instances found on the network and lets the user pick one.
	/// </summary>
	public class BrowseSQLServer : System.Windows.Forms.Form
	{
		protected static string[] mAvailableServers;
		protected System.Windows.Forms.ListBox lstServers;
		protected System.Windows.Forms.Button btnOK;
		protected System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// The instances found by the last search; empty when none was found or the search
		/// failed.
		/// </summary>
		public static string[] AvailableServers
		{
			get {return mAvailableServers;}
		}

		/// <summary>
		/// The instance picked, or null.
		/// </summary>
		public string SelectedServer
		{
			get {return lstServers.SelectedItem as string;}
		}

		/// <summary>
		/// Searches the network, which can take a while.
		/// </summary>
		public BrowseSQLServer()
		{
			InitializeComponent();
			mAvailableServers = FindServers();
			lstServers.Items.AddRange(mAvailableServers);
		}

		protected static string[] FindServers()
		{
			try
			{
				DataTable sources = SqlDataSourceEnumerator.Instance.GetDataSources();
				string[] servers = new string[sources.Rows.Count];
				for (int i = 0; i < servers.Length; i++)
				{
					string instance = sources.Rows[i]["InstanceName"] as string;
					servers[i] = (string)sources.Rows[i]["ServerName"];
					if (!String.IsNullOrEmpty(instance))
					{
						servers[i] += "\\" + instance;
					}
				}
				return servers;
			}
			catch (Exception)
			{
				// no enumerator on this platform, or no network to search
				return new string[0];
			}
		}

		private void InitializeComponent()
		{
			this.lstServers = new System.Windows.Forms.ListBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lstServers
			// 
			this.lstServers.Location = new System.Drawing.Point(8, 8);
			this.lstServers.Name = "lstServers";
			this.lstServers.Size = new System.Drawing.Size(276, 160);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(128, 176);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(209, 176);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = "Cancel";
			// 
			// BrowseSQLServer
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(292, 207);
			this.Controls.Add(this.lstServers);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BrowseSQLServer";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Server";
			this.ResumeLayout(false);
		}
	}
}
