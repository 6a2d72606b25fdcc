using System.Drawing;
using System.Windows.Forms;

namespace Renlerix.Utility
{
	/// <summary>
	/// A panel that a GenericOKCancel dialog hosts. Derived panels set mDefaultSize, the client
	/// size the dialog takes, and DialogTitle, its title.
	/// </summary>
	public class GenericOKCancelControl : System.Windows.Forms.UserControl
	{
		protected internal Size mDefaultSize;
		protected string mDialogTitle = string.Empty;

		public string DialogTitle
		{
			get {return mDialogTitle;}
			set {mDialogTitle = value;}
		}

		/// <summary>
		/// Asked when the user cancels or closes the dialog; true keeps the dialog open.
		/// </summary>
		public virtual bool HandleCancel()
		{
			return false;
		}
	}

	/// <summary>
	/// A dialog that hosts one GenericOKCancelControl above an OK and a Cancel button.
	/// </summary>
	public class GenericOKCancel : System.Windows.Forms.Form
	{
		protected GenericOKCancelControl mControl;
		protected System.Windows.Forms.Panel pnlButtons;
		protected System.Windows.Forms.Button btnOK;
		protected System.Windows.Forms.Button btnCancel;
		protected bool mShowOKCancel = true;

		public GenericOKCancel()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(128, 6);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(209, 6);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = "Cancel";
			// 
			// pnlButtons
			// 
			this.pnlButtons.Controls.Add(this.btnOK);
			this.pnlButtons.Controls.Add(this.btnCancel);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(292, 35);
			// 
			// GenericOKCancel
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(292, 135);
			this.Controls.Add(this.pnlButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GenericOKCancel";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The panel shown; the dialog takes its title and sizes itself to it.
		/// </summary>
		public GenericOKCancelControl Control
		{
			get {return mControl;}
			set
			{
				if (mControl != null)
				{
					this.Controls.Remove(mControl);
				}
				mControl = value;
				if (mControl != null)
				{
					mControl.Dock = DockStyle.Fill;
					this.Controls.Add(mControl);
					mControl.BringToFront();
					this.Text = mControl.DialogTitle;
				}
				SizeToControl();
			}
		}

		/// <summary>
		/// Shows or hides the OK and Cancel buttons.
		/// </summary>
		public bool ShowOKCancel
		{
			get {return mShowOKCancel;}
			set
			{
				mShowOKCancel = value;
				pnlButtons.Visible = value;
				SizeToControl();
			}
		}

		protected void SizeToControl()
		{
			if (mControl == null)
			{
				return;
			}
			Size defaultSize = mControl.mDefaultSize;
			int buttonsHeight = mShowOKCancel ? pnlButtons.Height : 0;
			this.ClientSize = new Size(defaultSize.Width, defaultSize.Height + buttonsHeight);
		}

		/// <summary>
		/// Cancel, the close box or Escape end the dialog only when the panel allows it.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (this.DialogResult != DialogResult.OK && mControl != null && mControl.HandleCancel())
			{
				e.Cancel = true;
				this.DialogResult = DialogResult.None;
			}
			base.OnFormClosing(e);
		}
	}
}
