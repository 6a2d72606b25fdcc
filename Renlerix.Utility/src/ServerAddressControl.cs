/*
 * Lets the user name a server by computer name or by IP address and turns that choice into a
 * Connection. The two inputs share one spot, and UpdateMask applies addressType to the radios,
 * inputs and Browse button. Assigning Connection copies it and refreshes the UI, while reading it,
 * TestConnection and the Test button first write the on-screen values back into that Connection,
 * so it must be assigned before any of them run.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using IPAddress;

using CP.Windows.Forms;

namespace Renlerix.Utility
{
    public class ServerAddressControl : System.Windows.Forms.UserControl
    {
	    protected const string HttpMask = @"http://>000#.000#.000#.000#-<LLLLLLLLLLLLLLLL;_";
	    protected const string NameMask = @">&&&&&&&&&&&&&&&-<LLLLLLLLLLLLLLLL;_";
		
		protected AddressType addressType;
		protected System.Windows.Forms.GroupBox groupBox1;
		protected System.Windows.Forms.RadioButton rbName;
		protected System.Windows.Forms.RadioButton rbIp;
		protected System.Windows.Forms.TextBox txtServer;
		protected IPAddress.IPAddress ipAddress1;
		protected System.Windows.Forms.Button btnBrowse;
		protected System.Windows.Forms.Button btnTest;
		protected System.Windows.Forms.Label lblServer;
		private System.ComponentModel.Container components = null;

		protected Connection mConnection;
		protected bool mDatabaseBrowse = false;
		
		public Connection Connection
		{
			get
			{
				// Pulls the current input into mConnection first, so the value returned reflects
				// the screen.
				GetControlValues();
				return mConnection;
			}
			set
			{
				if (value == null) {return;}
				// Stores a copy, so later updates from this control change the copy, not the
				// caller's object.
				mConnection = new Connection(value.Address, value.AddressType, value.ComputerName);
				addressType = mConnection.AddressType;
				UpdateMask();
			}
		}

		public bool DatabaseBrowse
		{
			get
			{ 
				return mDatabaseBrowse;
			}
			set
			{
				mDatabaseBrowse = value;
			}
		}

		public ServerAddressControl()
		{
			InitializeComponent();
			
			// Checking rbName unchecks rbIp and fires rbName_Click, which runs UpdateMask with no
			// connection yet and empties txtServer. The designer's rbIp.Checked ran before the
			// handlers were attached, so it raised nothing.
			rbName.Checked = true;
			addressType = AddressType.ServerName;
			ipAddress1.ContextMenu.Dispose();
		}

        public string ServerLabel
        {
           get
            {
                return lblServer.Text;
            }
            set
            {
                lblServer.Text = value;
            }

        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnTest = new System.Windows.Forms.Button();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.ipAddress1 = new IPAddress.IPAddress();
            this.txtServer = new System.Windows.Forms.TextBox();
            this.lblServer = new System.Windows.Forms.Label();
            this.rbIp = new System.Windows.Forms.RadioButton();
            this.rbName = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnTest);
            this.groupBox1.Controls.Add(this.btnBrowse);
            this.groupBox1.Controls.Add(this.ipAddress1);
            this.groupBox1.Controls.Add(this.txtServer);
            this.groupBox1.Controls.Add(this.lblServer);
            this.groupBox1.Controls.Add(this.rbIp);
            this.groupBox1.Controls.Add(this.rbName);
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(344, 112);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(232, 64);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(40, 23);
            this.btnTest.TabIndex = 9;
            this.btnTest.Text = "Test";
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(232, 32);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(72, 23);
            this.btnBrowse.TabIndex = 8;
            this.btnBrowse.Text = "&Browse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // ipAddress1
            // 
			this.ipAddress1.IPAddress = "127.0.0.1";
            this.ipAddress1.Location = new System.Drawing.Point(96, 32);
            this.ipAddress1.Name = "ipAddress1";
            this.ipAddress1.Size = new System.Drawing.Size(121, 21);
            this.ipAddress1.TabIndex = 7;
            this.ipAddress1.TextBackColor = System.Drawing.SystemColors.Window;
            this.ipAddress1.TextColor = System.Drawing.SystemColors.WindowText;
            // 
            // txtServer
            // 
            this.txtServer.Location = new System.Drawing.Point(96, 32);
            this.txtServer.Name = "txtServer";
            this.txtServer.Size = new System.Drawing.Size(120, 20);
            this.txtServer.TabIndex = 6;
            this.txtServer.Text = "";
            // 
            // lblServer
            // 
            this.lblServer.Location = new System.Drawing.Point(8, 24);
            this.lblServer.Name = "lblServer";
            this.lblServer.Size = new System.Drawing.Size(88, 40);
            this.lblServer.TabIndex = 4;
            this.lblServer.Text = "X-Clyps Server";
            // 
            // rbIp
            // 
            this.rbIp.Checked = true;
            this.rbIp.Location = new System.Drawing.Point(168, 64);
            this.rbIp.Name = "rbIp";
            this.rbIp.Size = new System.Drawing.Size(40, 16);
            this.rbIp.TabIndex = 1;
            this.rbIp.TabStop = true;
            this.rbIp.Text = "&IP";
            this.rbIp.CheckedChanged += new System.EventHandler(this.rbIp_Click);
            // 
            // rbName
            // 
            this.rbName.ForeColor = System.Drawing.SystemColors.ControlText;
            this.rbName.Location = new System.Drawing.Point(96, 64);
            this.rbName.Name = "rbName";
            this.rbName.Size = new System.Drawing.Size(56, 16);
            this.rbName.TabIndex = 0;
            this.rbName.Text = "&Name";
            this.rbName.CheckedChanged += new System.EventHandler(this.rbName_Click);
            // 
            // ServerAddressControl
            // 
            this.Controls.Add(this.groupBox1);
            this.Name = "ServerAddressControl";
            this.Size = new System.Drawing.Size(360, 128);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		protected void UpdateMask()
		{
			try
			{
				SuspendLayout();
				// Browse only fills txtServer, so it is enabled in name mode alone.
				btnBrowse.Enabled = false;
			
				if (addressType == AddressType.ServerName) 
				{
					// Setting Checked fires the CheckedChanged handlers, which can re-enter
					// UpdateMask once; the nested call finds the radio already set, so it goes no
					// deeper.
					rbName.Checked = true;
					btnBrowse.Enabled = true;

					ipAddress1.Visible = false;
					txtServer.Visible = true;

                    if (mConnection != null)
                    {
                        txtServer.Text = mConnection.ComputerName;
                    }
                    else
                    {
                        txtServer.Text = "";
                    }
						
				} 
				else if (addressType == AddressType.IPAddress) 
				{
					rbIp.Checked = true;

					ipAddress1.Visible = true;
					txtServer.Visible = false;

                    if (mConnection != null && mConnection.IPAddress != null)
                    {
                        ipAddress1.IPAddress = mConnection.IPAddress;
                    }
                    else
                    {
                        ipAddress1.Reset();
                    }

				}
			}
			catch (Exception ex)
			{
				// Errors surface as a message box rather than an exception, and the finally still
				// resumes layout.
				MessageBox.Show(ex.Message);
			}
			finally
			{
				ResumeLayout();
			}
		}

		private void rbIp_Click(object sender, System.EventArgs e)
		{
			if (rbIp.Checked) 
			{
				addressType = AddressType.IPAddress;
				UpdateMask();
			}
			
		}

		private void rbName_Click(object sender, System.EventArgs e)
		{
			if (rbName.Checked) 
			{
				addressType = AddressType.ServerName;
				UpdateMask();
			}
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			// With database browsing on, the SQL server list goes first; the shell computer picker
			// opens only when BrowseForDB returns false.
			if ((mDatabaseBrowse) && (BrowseForDB()))
				return;

			ShellFolderBrowser sfb = new ShellFolderBrowser();
			sfb.BrowseFlags = BrowseFlags.BIF_BROWSEFORCOMPUTER 
				| BrowseFlags.BIF_NONEWFOLDERBUTTON
				| BrowseFlags.BIF_NEWDIALOGSTYLE 
				| BrowseFlags.BIF_VALIDATE;
            sfb.Title = "Select Computer";
            if (sfb.ShowDialog(this))
			{
               txtServer.Text = sfb.FolderDisplayName;
			}

		}

		/// <summary>
		/// Returns true when browsing is finished: a server was picked, or the user declined a
		/// network search. Returns false when no servers are listed or the user asks to search the
		/// network; cancel then Yes gives false, and btnBrowse_Click opens the computer picker.
		/// </summary>
		protected bool BrowseForDB()
		{
			this.Cursor = Cursors.WaitCursor;

			using (BrowseSQLServer frm = new BrowseSQLServer())
			{
				// The wait cursor covers only building the form and is restored before any dialog
				// appears.
				this.Cursor = Cursors.Default;

				if (BrowseSQLServer.AvailableServers == null || BrowseSQLServer.AvailableServers.Length == 0)
					return false;
				if (frm.ShowDialog(this) == DialogResult.OK)
				{
					this.txtServer.Text = frm.SelectedServer;
					return true;
				}
				else if (MessageBox.Show(
					this, "Would you like browse network for a server?",
					"Select Server", MessageBoxButtons.YesNo) == DialogResult.Yes)
					return false;
					
				return true;
			}
		}


		protected void btnTest_Click(object sender, System.EventArgs e)
		{
			TestConnection(true);
		}

		public bool TestConnection(bool showDialog)
		{
			bool connectOK = true;

            this.Cursor = Cursors.WaitCursor;
			GetControlValues();
			try
			{
                // Ping's own result is returned directly; connectOK matters only when Ping throws,
                // giving false and, if showDialog is set, the message.
                return mConnection.Ping();
			}
			catch (Exception ex)
			{
                connectOK = false;
                if (showDialog)
                {
                    MessageBox.Show(this, ex.Message);
                }
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			return connectOK;
		}

		protected void GetControlValues()
		{
			string ip = txtServer.Text;
			// Name mode is the default; only a checked rbIp switches to the IP box, so the hidden
			// input's text is ignored.
			addressType = AddressType.ServerName;
			
			if (rbIp.Checked) 
			{
				addressType = AddressType.IPAddress;
				ip = ipAddress1.IPAddress;
			}

			mConnection.UpdateConnectionData(ip, addressType);
		}
    }
}
