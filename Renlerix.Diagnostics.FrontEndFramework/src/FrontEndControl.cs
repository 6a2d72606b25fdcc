/*
 * A dialog pane for starting diagnostic runs through a FrontEndControlManager and showing their
 * progress. The Start button works only while the manager's state is Idle: it disables the inputs
 * and asks the manager to start its processes. The manager then raises status events, possibly
 * from a background thread. ControlManager_ManagerStatusEvent moves each event onto the GUI
 * thread, and UpdateControls moves the progress bar and status text through Processing,
 * Transferring and Completed. The static ShowDialog assigns the manager before the dialog opens,
 * because Load, Start and cancel handling all read it.
 */
using System;
using System.Drawing;
using System.Collections;

using System.ComponentModel;
using System.Windows.Forms;

using Renlerix.Diagnostics.FrontEndFramework;
using Renlerix.Utility;
using Renlerix.Diagnostics.BasicDiagnostic;


namespace Renlerix.Diagnostics.FrontEndFramework
{
    /// <summary>
    /// Same signature as ManagerStatus, so UpdateControls can be wrapped and passed to BeginInvoke.
    /// </summary>
    public delegate void UpdateControlsDel(GeneralStates currentFEState);

    public class FrontEndControl : GenericOKCancelControl
    {
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.FolderBrowserDialog fbdFolderBrowse;
        private System.Windows.Forms.OpenFileDialog dlgopenFile;
        private System.Windows.Forms.TextBox txtAttachment;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox txtStatus;
        private System.Windows.Forms.Button btnProcess;
        private System.Windows.Forms.ProgressBar pbProcessProgress;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnFolderBrowse;
        private System.Windows.Forms.TextBox txtFolderBrowse;
        private System.Windows.Forms.TabControl tabMain;
        protected FrontEndControlManager mControlManager;

        /// <summary>
        /// This controls accessing the communication between the FrontEnd
        /// and BackEnd.
        /// </summary>
        public FrontEndControlManager ControlManager
        {
            get
            {
                return mControlManager;
            }
            set
            {
                // Detaching from the previous manager first means a replaced manager can no longer
                // call back into this control, and the same manager assigned twice is not
                // subscribed twice.
                if (mControlManager != null)
                    mControlManager.ManagerStatusEvent -= new ManagerStatus(ControlManager_ManagerStatusEvent);
                
                mControlManager = value;
                if (value != null)
                    mControlManager.ManagerStatusEvent += new ManagerStatus(ControlManager_ManagerStatusEvent);
            }
        }

        private ArrayList baseList = new ArrayList();

        #region Constructor and Disposer
		public FrontEndControl()
		{
			InitializeComponent();
			// Captured after InitializeComponent, so it holds the designer size of 391 by 241.
			mDefaultSize = this.Size;
            this.DialogTitle = "System Diagnostics";
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// InitializeComponent never assigns components, so it stays null and this check
				// skips the call.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }
        #endregion

        #region Designer Method
		private void InitializeComponent()
		{
            this.fbdFolderBrowse = new System.Windows.Forms.FolderBrowserDialog();
            this.txtAttachment = new System.Windows.Forms.TextBox();
            this.dlgopenFile = new System.Windows.Forms.OpenFileDialog();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.btnProcess = new System.Windows.Forms.Button();
            this.pbProcessProgress = new System.Windows.Forms.ProgressBar();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnFolderBrowse = new System.Windows.Forms.Button();
            this.txtFolderBrowse = new System.Windows.Forms.TextBox();
            this.tabMain = new System.Windows.Forms.TabControl();
            this.tabPage5.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtAttachment
            // 
            this.txtAttachment.Location = new System.Drawing.Point(0, 0);
            this.txtAttachment.Name = "txtAttachment";
            this.txtAttachment.Size = new System.Drawing.Size(100, 20);
            this.txtAttachment.TabIndex = 0;
            // 
            // dlgopenFile
            // 
            this.dlgopenFile.Filter = "All Files (*.*)|*.*";
            this.dlgopenFile.Title = "Select File to Attach";
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.groupBox2);
            this.tabPage5.Controls.Add(this.groupBox1);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(378, 226);
            this.tabPage5.TabIndex = 0;
            this.tabPage5.Text = "Diagnostic";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtStatus);
            this.groupBox2.Controls.Add(this.btnProcess);
            this.groupBox2.Controls.Add(this.pbProcessProgress);
            this.groupBox2.Location = new System.Drawing.Point(6, 86);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(358, 127);
            this.groupBox2.TabIndex = 13;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Process";
            // 
            // txtStatus
            // 
            this.txtStatus.Location = new System.Drawing.Point(14, 25);
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.Size = new System.Drawing.Size(319, 20);
            this.txtStatus.TabIndex = 8;
            this.txtStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btnProcess
            // 
            this.btnProcess.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnProcess.Location = new System.Drawing.Point(253, 89);
            this.btnProcess.Name = "btnProcess";
            this.btnProcess.Size = new System.Drawing.Size(80, 20);
            this.btnProcess.TabIndex = 7;
            this.btnProcess.Text = "Start";
            this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
            // 
            // pbProcessProgress
            // 
            this.pbProcessProgress.Location = new System.Drawing.Point(14, 67);
            this.pbProcessProgress.Name = "pbProcessProgress";
            this.pbProcessProgress.Size = new System.Drawing.Size(319, 16);
            this.pbProcessProgress.TabIndex = 5;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnFolderBrowse);
            this.groupBox1.Controls.Add(this.txtFolderBrowse);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(358, 74);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Output File";
            // 
            // btnFolderBrowse
            // 
            this.btnFolderBrowse.Location = new System.Drawing.Point(253, 28);
            this.btnFolderBrowse.Name = "btnFolderBrowse";
            this.btnFolderBrowse.Size = new System.Drawing.Size(80, 20);
            this.btnFolderBrowse.TabIndex = 11;
            this.btnFolderBrowse.Text = "Browse";
            this.btnFolderBrowse.Click += new System.EventHandler(this.btnFolderBrowse_Click);
            // 
            // txtFolderBrowse
            // 
            this.txtFolderBrowse.Location = new System.Drawing.Point(14, 28);
            this.txtFolderBrowse.Name = "txtFolderBrowse";
            this.txtFolderBrowse.ReadOnly = true;
            this.txtFolderBrowse.Size = new System.Drawing.Size(233, 20);
            this.txtFolderBrowse.TabIndex = 10;
            this.txtFolderBrowse.Text = "C:\\";
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.tabPage5);
            this.tabMain.Location = new System.Drawing.Point(0, 0);
            this.tabMain.Name = "tabMain";
            this.tabMain.SelectedIndex = 0;
            this.tabMain.Size = new System.Drawing.Size(386, 252);
            this.tabMain.TabIndex = 11;
            // 
            // FrontEndControl
            // 
            this.Controls.Add(this.tabMain);
            this.Name = "FrontEndControl";
            this.Size = new System.Drawing.Size(391, 241);
            this.Load += new System.EventHandler(this.FrontEndControl_Load);
            this.tabPage5.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region UIEvents

        #region Button Events
        /// <summary>
        /// On Pane Loading the figure out all of the User Controls that may
        /// have been developed.
        /// </summary>
        private void FrontEndControl_Load(object sender, System.EventArgs e)
        {
            try
            {
                ArrayList tempList = ControlManager.UserControlArrayList;
            }
            catch(Exception ex)
            {
                // A missing ControlManager surfaces here as a NullReferenceException in a message
                // box, not as an unhandled load failure.
                MessageBox.Show(this, ex.ToString());
            }
        }        

        /// <summary>
        /// This starts the process of diagnostics for all of the controls that have been
        /// added to the form 'mainpane' .
        /// </summary>
        private void btnProcess_Click(object sender, System.EventArgs e)
        {            
            this.txtStatus.Text = "";
            try
            {
                // Only Idle starts a run; Processing and Transferring just report the state.
                // Completed matches no branch, so the click then only clears the status text.
                if (ControlManager.FrontEndStatus.CurrentState == GeneralStates.Idle)
                {
                    // Inputs are disabled before the call so a second click cannot start another
                    // run. The Completed update turns them back on, or the catch block does if the
                    // call throws.
                    this.btnProcess.Enabled = false;
                    this.btnFolderBrowse.Enabled = false;
                    this.txtFolderBrowse.Enabled = false;                    
                    this.Cursor = Cursors.WaitCursor;
                    ControlManager.StartProcesses(baseList);
                }
                else if (ControlManager.FrontEndStatus.CurrentState == GeneralStates.Processing)
                {
                    txtStatus.Text = "Currently Processing";
                }
                else if (ControlManager.FrontEndStatus.CurrentState == GeneralStates.Transferring)
                {
                    txtStatus.Text = "Currently Transferring";
                }
            }
            catch (Exception ex)
            {
                // Puts the controls and cursor back to their idle look so the user can retry.
                this.btnProcess.Enabled = true;
                this.btnFolderBrowse.Enabled = true;
                this.txtFolderBrowse.Enabled = true;
                this.Cursor = Cursors.Default;
                MessageBox.Show(this, ex.Message);
            }
		}

        /// <summary>
        /// This updates the status bar, and the progress bar according to the current values
        /// of the status of the overall process
        /// </summary>
        /// <param name="currentFEState"></param>
        protected void UpdateControls(GeneralStates currentFEState)
        {
            try
            {
                if (currentFEState == GeneralStates.Processing)
                {
                    // ProgressBar.Value throws ArgumentOutOfRangeException outside
                    // Minimum..Maximum (0..100 by default). The empty catch below swallows that,
                    // leaving the bar unchanged.
                    this.pbProcessProgress.Value = this.ControlManager.FrontEndStatus.PercentageComplete;
                    txtStatus.Text = ControlManager.BackEnd.CurrentProcessStatus() + " Processing";
                }
                else if (currentFEState == GeneralStates.Transferring)
                {
                    // The bar jumps straight to full however far the last tick got, for example
                    // from 87 to 100.
                    pbProcessProgress.Value = pbProcessProgress.Maximum;
                    txtStatus.Text = "All Processes Complete";
                    #region Enable DataControls
                    this.groupBox1.Enabled = true;                    
                    this.groupBox2.Enabled = true;
                    this.txtFolderBrowse.Enabled = true;
                    #endregion
                }
                else if (currentFEState == GeneralStates.Completed)
                {
                    // Re-enables the buttons disabled in btnProcess_Click; txtFolderBrowse was
                    // already re-enabled by the Transferring update.
                    txtStatus.Text = "Diagnostics Complete";
                    this.btnFolderBrowse.Enabled = true;
                    this.btnProcess.Enabled = true;

                    this.Cursor = Cursors.Arrow;
                }
            }
            catch (Exception)
            {
                //do not want every one to see this messagebox.
            }
        }

        /// <summary>
        /// This ensures that the status of the controls is updated on the GUI
        /// thread even during a backgroundthread call.
        /// </summary>
        /// <param name="currentFEState"></param>
        private void ControlManager_ManagerStatusEvent(GeneralStates currentFEState)
        {
            // Events raised on the manager's timer thread need marshalling. BeginInvoke queues
            // UpdateControls on the GUI thread and returns at once, so the raising thread is not
            // held up by the UI.
            if (this.InvokeRequired == true)
            {
                UpdateControlsDel updateControlDel = new UpdateControlsDel(UpdateControls);
                this.BeginInvoke(updateControlDel, new object[] { currentFEState });
                return;
            }
            UpdateControls(currentFEState);            
        }
        #endregion
        #endregion

        #region Static Methods

        /// <summary>
        /// This method creates the Dialog and initiates the process and 
        /// sends along with it the controlManager, which controls the class.
        /// </summary>
        public static void ShowDialog(IWin32Window parent, FrontEndControlManager manager)
        {
            try
            {
                // The dialog is disposed as soon as the modal ShowDialog call returns.
                using (GenericOKCancel okCancleDlg = new GenericOKCancel())
                {
                    FrontEndControl feControl = new FrontEndControl();
                    // Assigned before ShowDialog so the Load handler and the status subscription
                    // see the manager.
                    feControl.ControlManager = manager;
                    okCancleDlg.Control = feControl;
                    okCancleDlg.ShowOKCancel = false;
                    okCancleDlg.ShowDialog(parent);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(parent, e.Message);
            }            
        }
        #endregion

        #region Override Close/ Cancel
        public override bool HandleCancel()
        {
            // The result depends only on the manager's state: false when Idle, true in every other
            // state.
            if (mControlManager.FrontEndStatus.CurrentState == GeneralStates.Idle)
                return false;
            else
                return true;
        }
        #endregion

        private class InvalidValueException : Exception
        {
            public override string ToString()
            {
                return " Value is Blank or Invalid";
            }
        }

        private void btnFolderBrowse_Click(object sender, System.EventArgs e)
        {
            fbdFolderBrowse.ShowDialog();
            // The dialog's result is not checked, so Cancel leaves SelectedPath as it was and it
            // is applied again. An empty path (length 0) is ignored, while "D:\Logs" passes.
            if (fbdFolderBrowse.SelectedPath.Length > 2)
            {
                this.txtFolderBrowse.Text = fbdFolderBrowse.SelectedPath;
                // The manager's setter creates this directory if it does not exist yet.
                this.mControlManager.BackupFilesZipSaveLocation = fbdFolderBrowse.SelectedPath;
            }
        }
    }

}
