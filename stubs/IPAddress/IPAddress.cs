// Stand-in for the IPAddress.IPAddress entry control, which no package registry serves.
// It keeps only the members ServerAddressControl uses: one text box holds the dotted address.
using System.Drawing;
using System.Windows.Forms;

namespace IPAddress
{
	/// <summary>
	/// Holds the members of the control. C# refuses a member named like its own class, so the
	/// IPAddress property lives here and the control below inherits it.
	/// </summary>
	public class IPAddressBase : UserControl
	{
		protected TextBox txtAddress;

		public IPAddressBase()
		{
			txtAddress = new TextBox();
			txtAddress.Dock = DockStyle.Fill;
			Controls.Add(txtAddress);
			ContextMenu = new ContextMenu();
		}

		/// <summary>
		/// The dotted address typed in.
		/// </summary>
		public string IPAddress
		{
			get { return txtAddress.Text; }
			set { txtAddress.Text = value; }
		}

		public Color TextBackColor
		{
			get { return txtAddress.BackColor; }
			set { txtAddress.BackColor = value; }
		}

		public Color TextColor
		{
			get { return txtAddress.ForeColor; }
			set { txtAddress.ForeColor = value; }
		}

		/// <summary>
		/// Clears the address.
		/// </summary>
		public void Reset()
		{
			txtAddress.Text = string.Empty;
		}
	}

	/// <summary>
	/// Entry control for a dotted IP address.
	/// </summary>
	public class IPAddress : IPAddressBase
	{
	}
}
