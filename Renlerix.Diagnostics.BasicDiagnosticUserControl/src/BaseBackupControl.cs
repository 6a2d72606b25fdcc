/*
 * A Windows Forms base control for diagnostics that holds an identifier, hidden error widgets and
 * the path to one XML file shared by every instance. AppendXmlChildNode loads that file, adds a
 * "process" element carrying the ID under the root, and saves it back, so XmlLocation must be set
 * first. The ID stays empty unless a derived class assigns mID.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace Renlerix.Diagnostics.BasicDiagnosticUserControl
{
	public class BaseBackupControl : System.Windows.Forms.UserControl
	{
		protected System.Windows.Forms.TextBox txtErrorMessage;
		protected System.Windows.Forms.Label lblErrorMessage;
		private System.ComponentModel.Container components = null;
		protected System.Windows.Forms.Label lblIdentifier;
		protected string mID;
		/// <summary>
		/// Static, so setting XmlLocation once applies to every instance and subclass.
		/// </summary>
		protected static string mXmlLocation;

		public BaseBackupControl()
		{
			InitializeComponent();
			mID = String.Empty;
		}

		// tells the control to append the child node to the xmlfile...
		public virtual void AppendXmlChildNode()
		{
			XmlDocument doc = new XmlDocument();
			// With a null resolver, Load does not fetch external resources such as DTDs.
			doc.XmlResolver = null;
			doc.Load(XmlLocation);
			XmlNode root = doc.DocumentElement;

			XmlElement i_ele = doc.CreateElement("process");
			i_ele.SetAttribute("ID", ID);
			root.AppendChild(i_ele);

			// Save rewrites the whole file, and repeated calls add one more element each time,
			// even with the same ID.
			doc.Save(XmlLocation);
		}

		public virtual bool IsAkronDiagnosticControl()
		{
			return true;
		}

		public string ID
		{
			get
			{
				return mID;
			}
		}

		// XML file name and path
		public static string XmlLocation
		{
			get
			{
				return mXmlLocation;
			}
			set
			{
				mXmlLocation = value;
			}
		}

		// get rid of any unmanaged resources...
		protected override void Dispose(bool disposing)
		{
			// if we are disposing...
			if( disposing )
			{
				// if we have a valid components object...
				if(components != null)
				{
					// force the disposal of the components object...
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
			this.txtErrorMessage = new System.Windows.Forms.TextBox();
			this.lblErrorMessage = new System.Windows.Forms.Label();
			this.lblIdentifier = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtErrorMessage
			// 
			this.txtErrorMessage.Location = new System.Drawing.Point(8, 88);
			this.txtErrorMessage.Name = "txtErrorMessage";
			this.txtErrorMessage.ReadOnly = true;
			this.txtErrorMessage.Size = new System.Drawing.Size(284, 20);
			this.txtErrorMessage.TabIndex = 1;
			this.txtErrorMessage.Text = "";
			this.txtErrorMessage.Visible = false;
			// 
			// lblErrorMessage
			// 
			this.lblErrorMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblErrorMessage.Location = new System.Drawing.Point(8, 64);
			this.lblErrorMessage.Name = "lblErrorMessage";
			this.lblErrorMessage.TabIndex = 0;
			this.lblErrorMessage.Text = "Error Message:";
			this.lblErrorMessage.Visible = false;
			// 
			// lblIdentifier
			// 
			this.lblIdentifier.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblIdentifier.Location = new System.Drawing.Point(8, 8);
			this.lblIdentifier.Name = "lblIdentifier";
			this.lblIdentifier.Size = new System.Drawing.Size(284, 23);
			this.lblIdentifier.TabIndex = 2;
			// 
			// BaseBackupControl
			// 
			this.Controls.Add(this.lblIdentifier);
			this.Controls.Add(this.lblErrorMessage);
			this.Controls.Add(this.txtErrorMessage);
			this.Name = "BaseBackupControl";
			this.Size = new System.Drawing.Size(300, 120);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
