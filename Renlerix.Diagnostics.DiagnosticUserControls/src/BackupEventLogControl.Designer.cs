namespace Renlerix.Diagnostics.DiagnosticUserControls
{
	partial class BackupEventLogControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public BackupEventLogControl()
			: base()
		{
			InitializeComponent();
			this.mID = "AF255B4F-08F2-438f-9C3C-123E59A8F35A";
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.txtErrorMessage.Name = "txtErrorMessage";
            this.lblErrorMessage.Name = "lblErrorMessage";
			this.lblIdentifier.Name = "lblIdentifier";
			this.lblIdentifier.Text = "Event Logs";
			this.Name = "BackupEventLogControl";

        }
		#endregion
    }

}
