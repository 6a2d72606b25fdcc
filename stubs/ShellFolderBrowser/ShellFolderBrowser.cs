// Stand-in for CP.Windows.Forms.ShellFolderBrowser, a wrapper of the Windows shell browse dialog
// that no package registry serves. The shell dialog lists the computers of the network; this one
// lists the computers this machine can name without a network browse.
using System;
using System.Windows.Forms;

namespace CP.Windows.Forms
{
	/// <summary>
	/// Options of the browse dialog.
	/// </summary>
	[Flags]
	public enum BrowseFlags
	{
		BIF_VALIDATE = 0x0020,
		BIF_NEWDIALOGSTYLE = 0x0040,
		BIF_NONEWFOLDERBUTTON = 0x0200,
		BIF_BROWSEFORCOMPUTER = 0x1000
	}

	/// <summary>
	/// Lets the user pick a computer.
	/// </summary>
	public class ShellFolderBrowser
	{
		protected BrowseFlags mBrowseFlags;
		protected string mTitle = string.Empty;
		protected string mFolderDisplayName = string.Empty;

		public BrowseFlags BrowseFlags
		{
			get { return mBrowseFlags; }
			set { mBrowseFlags = value; }
		}

		public string Title
		{
			get { return mTitle; }
			set { mTitle = value; }
		}

		/// <summary>
		/// The name of the computer picked.
		/// </summary>
		public string FolderDisplayName
		{
			get { return mFolderDisplayName; }
		}

		/// <summary>
		/// Shows the list; true when the user picked a computer, false on Cancel.
		/// </summary>
		public bool ShowDialog(IWin32Window owner)
		{
			using (Form dialog = new Form())
			{
				ListBox computers = new ListBox();
				Button ok = new Button();
				Button cancel = new Button();

				dialog.Text = mTitle;
				dialog.ClientSize = new System.Drawing.Size(260, 180);
				dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				dialog.StartPosition = FormStartPosition.CenterParent;
				computers.SetBounds(8, 8, 244, 130);
				computers.Items.Add(Environment.MachineName);
				computers.SelectedIndex = 0;
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(96, 146, 75, 23);
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(177, 146, 75, 23);
				dialog.Controls.AddRange(new Control[] { computers, ok, cancel });
				dialog.AcceptButton = ok;
				dialog.CancelButton = cancel;

				if (dialog.ShowDialog(owner) != DialogResult.OK || computers.SelectedItem == null)
				{
					return false;
				}
				mFolderDisplayName = computers.SelectedItem.ToString();
				return true;
			}
		}
	}
}
