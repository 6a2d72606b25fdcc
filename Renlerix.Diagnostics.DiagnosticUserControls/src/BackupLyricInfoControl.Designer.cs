namespace Renlerix.Diagnostics.DiagnosticUserControls
{
	partial class BackupLyricInfoControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public BackupLyricInfoControl()
			: base()
		{
			InitializeComponent();
			this.mID = "983CA22D-4CED-4e02-A536-9EC04F18ED0F";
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
            this.dtpStartD = new System.Windows.Forms.DateTimePicker();
            this.dtpEndD = new System.Windows.Forms.DateTimePicker();
            this.lblTo = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.textBoxRootDirectory = new System.Windows.Forms.TextBox();
            this.buttonOpenRootDirectory = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // BackupLyricInfoControl
            // 
            this.txtErrorMessage.Location = new System.Drawing.Point(8, 137);
            this.lblErrorMessage.Location = new System.Drawing.Point(8, 111);
            this.lblIdentifier.Size = new System.Drawing.Size(175, 23);
            this.lblIdentifier.Text = "Lyric Information";
            // 
            // dtpStartD
            // 
            this.dtpStartD.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpStartD.Location = new System.Drawing.Point(11, 93);
            this.dtpStartD.Name = "dtpStartD";
            this.dtpStartD.Size = new System.Drawing.Size(88, 20);
            this.dtpStartD.TabIndex = 3;
            System.TimeSpan time = new System.TimeSpan(60, 0, 0, 0);
            this.dtpStartD.Value = System.DateTime.Now.Subtract(time);
            this.dtpStartD.Refresh();
            // 
            // dtpEndD
            // 
            this.dtpEndD.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpEndD.Location = new System.Drawing.Point(151, 93);
            this.dtpEndD.Name = "dtpEndD";
            this.dtpEndD.Size = new System.Drawing.Size(88, 20);
            this.dtpEndD.TabIndex = 4;
            // 
            // lblTo
            // 
            this.lblTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTo.Location = new System.Drawing.Point(105, 91);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(40, 23);
            this.lblTo.TabIndex = 8;
            this.lblTo.Text = "TO";
            this.lblTo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // textBoxRootDirectory
            // 
            this.textBoxRootDirectory.Location = new System.Drawing.Point(11, 51);
            this.textBoxRootDirectory.Name = "textBoxRootDirectory";
            this.textBoxRootDirectory.Size = new System.Drawing.Size(228, 20);
            this.textBoxRootDirectory.TabIndex = 9;
            this.textBoxRootDirectory.Text = "C:\\Program Files\\Renlerix";
            // 
            // buttonOpenRootDirectory
            // 
            this.buttonOpenRootDirectory.Location = new System.Drawing.Point(245, 51);
            this.buttonOpenRootDirectory.Name = "buttonOpenRootDirectory";
            this.buttonOpenRootDirectory.Size = new System.Drawing.Size(32, 20);
            this.buttonOpenRootDirectory.TabIndex = 10;
            this.buttonOpenRootDirectory.Text = "...";
            this.buttonOpenRootDirectory.UseVisualStyleBackColor = true;
            this.buttonOpenRootDirectory.Click += new System.EventHandler(this.buttonOpenRootDirectory_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(184, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Please Specify Renlerix Root Directory";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 74);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "Logs";
            // 
            // BackupLyricInfoControl
            // 
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonOpenRootDirectory);
            this.Controls.Add(this.textBoxRootDirectory);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.dtpStartD);
            this.Controls.Add(this.dtpEndD);
            this.Name = "BackupLyricInfoControl";
            this.Size = new System.Drawing.Size(317, 170);
            this.Controls.SetChildIndex(this.dtpEndD, 0);
            this.Controls.SetChildIndex(this.lblIdentifier, 0);
            this.Controls.SetChildIndex(this.dtpStartD, 0);
            this.Controls.SetChildIndex(this.txtErrorMessage, 0);
            this.Controls.SetChildIndex(this.lblErrorMessage, 0);
            this.Controls.SetChildIndex(this.lblTo, 0);
            this.Controls.SetChildIndex(this.textBoxRootDirectory, 0);
            this.Controls.SetChildIndex(this.buttonOpenRootDirectory, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private System.Windows.Forms.DateTimePicker dtpStartD;
        private System.Windows.Forms.DateTimePicker dtpEndD;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.TextBox textBoxRootDirectory;
        private System.Windows.Forms.Button buttonOpenRootDirectory;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;




    }
}
