/*
 * Shows log messages as rows in a three-column list: running number, time with milliseconds, and
 * text. Write and WriteLine queue each message onto the control's UI thread. There AddNewLineImpl
 * adds a row, copies the message through Buffer into the row's message cell, then trims old rows
 * to the limit chosen in the combo box. Save writes all rows to a tab-separated text file, and
 * Clear empties the list and restarts numbering.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Renlerix.Utility
{
	/// <summary>
	/// Adds one message row to a TextLogger on its UI thread.
	/// </summary>
	public delegate void AddLine(string theMessage);

	/// <summary>
	/// Summary description for TextLogger.
	/// </summary>
	public class TextLogger : System.Windows.Forms.UserControl
	{
		protected System.Windows.Forms.ColumnHeader Col3;
		protected System.Windows.Forms.Panel panel2;
		protected System.Windows.Forms.Button BtnSave;
		protected System.Windows.Forms.Button BtnClear;
		protected System.Windows.Forms.CheckBox CheckScroll;
		protected System.Windows.Forms.ColumnHeader Col2;
		protected System.Windows.Forms.SaveFileDialog SaveFileDlg;
		protected System.Windows.Forms.ColumnHeader Col1;
		protected System.Windows.Forms.ListView OutputView;
		protected System.Windows.Forms.ComboBox cboNumLines;
		protected System.Windows.Forms.Label label1;
		protected System.Windows.Forms.Label label2;
		/// <summary>
		/// Message cell of the row being filled; null tells UpdateCurrentRow that it must create a
		/// row first.
		/// </summary>
		protected System.Windows.Forms.ListViewItem.ListViewSubItem CurrentMsgItem;
		protected int EventCounter;
		protected System.Windows.Forms.CheckBox chkFloat;
		protected System.ComponentModel.Container components;

		public StringBuilder Buffer =  new StringBuilder(); 
				
		public TextLogger() 
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{ 
			this.Col3 = new System.Windows.Forms.ColumnHeader();
			this.panel2 = new System.Windows.Forms.Panel();
			this.cboNumLines = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.BtnSave = new System.Windows.Forms.Button();
			this.BtnClear = new System.Windows.Forms.Button();
			this.CheckScroll = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.Col2 = new System.Windows.Forms.ColumnHeader();
			this.SaveFileDlg = new System.Windows.Forms.SaveFileDialog();
			this.Col1 = new System.Windows.Forms.ColumnHeader();
			this.OutputView = new System.Windows.Forms.ListView();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// Col3
			// 
			this.Col3.Text = "Message";
			this.Col3.Width = 958;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.cboNumLines);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Controls.Add(this.BtnSave);
			this.panel2.Controls.Add(this.BtnClear);
			this.panel2.Controls.Add(this.CheckScroll);
			this.panel2.Controls.Add(this.label2);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 296);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(408, 32);
			this.panel2.TabIndex = 10;
			// 
			// cboNumLines
			// 
			this.cboNumLines.Items.AddRange(new object[] {
															 "100",
															 "1000",
															 "10000"});
			this.cboNumLines.Location = new System.Drawing.Point(272, 5);
			this.cboNumLines.Name = "cboNumLines";
			this.cboNumLines.Size = new System.Drawing.Size(56, 21);
			this.cboNumLines.TabIndex = 9;
			this.cboNumLines.Text = "1000";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(232, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.TabIndex = 10;
			this.label1.Text = "Limit to ";
			// 
			// BtnSave
			// 
			this.BtnSave.Location = new System.Drawing.Point(8, 5);
			this.BtnSave.Name = "BtnSave";
			this.BtnSave.Size = new System.Drawing.Size(64, 24);
			this.BtnSave.TabIndex = 8;
			this.BtnSave.Text = "Save";
			this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
			// 
			// BtnClear
			// 
			this.BtnClear.Location = new System.Drawing.Point(80, 5);
			this.BtnClear.Name = "BtnClear";
			this.BtnClear.Size = new System.Drawing.Size(64, 24);
			this.BtnClear.TabIndex = 8;
			this.BtnClear.Text = "Clear";
			this.BtnClear.Click += new System.EventHandler(this.BtnClear_Click);
			// 
			// CheckScroll
			// 
			this.CheckScroll.Checked = true;
			this.CheckScroll.CheckState = System.Windows.Forms.CheckState.Checked;
			this.CheckScroll.Location = new System.Drawing.Point(153, 7);
			this.CheckScroll.Name = "CheckScroll";
			this.CheckScroll.Size = new System.Drawing.Size(80, 16);
			this.CheckScroll.TabIndex = 8;
			this.CheckScroll.Text = "autoscroll";
			this.CheckScroll.CheckedChanged += new System.EventHandler(this.CheckScroll_CheckedChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(328, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.TabIndex = 10;
			this.label2.Text = "Lines";
			// 
			// Col2
			// 
			this.Col2.Text = "Time";
			this.Col2.Width = 100;
			// 
			// Col1
			// 
			this.Col1.Text = "#";
			this.Col1.Width = 40;
			// 
			// OutputView
			// 
			this.OutputView.AutoArrange = false;
			this.OutputView.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.OutputView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.Col1,
																						 this.Col2,
																						 this.Col3});
			this.OutputView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.OutputView.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.OutputView.ForeColor = System.Drawing.Color.Black;
			this.OutputView.Location = new System.Drawing.Point(0, 0);
			this.OutputView.Name = "OutputView";
			this.OutputView.Size = new System.Drawing.Size(408, 296);
			this.OutputView.TabIndex = 9;
			this.OutputView.View = System.Windows.Forms.View.Details;
			this.OutputView.SelectedIndexChanged += new System.EventHandler(this.OutputView_SelectedIndexChanged);
			// 
			// TextLogger
			// 
			this.Controls.Add(this.OutputView);
			this.Controls.Add(this.panel2);
			this.Name = "TextLogger";
			this.Size = new System.Drawing.Size(408, 328);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#region AddNewLine
		/// <summary>
		/// BeginInvoke returns without waiting and runs AddNewLineImpl on the thread owning the
		/// control's handle, so any thread may log; the handle must already exist.
		/// </summary>
		protected void AddNewLine(string theMessage)
		{
			AddLine sd = new AddLine(AddNewLineImpl);
			BeginInvoke(sd,new object [] {theMessage});
		}
      
		//
		//	Add message to output listview
		//
		public void AddNewLineImpl(string theMessage)
		{  	
			// The row is made first so UpdateCurrentRow finds CurrentMsgItem set and does not add
			// a second row.
			CreateEventRow();		// Create an empty row
         
			// Append message with buffer content
			Buffer = new StringBuilder();
         Buffer.Append(theMessage);

			// Replace current row content.
			UpdateCurrentRow(true);	// Force new row to be created next time

			// The message has already been copied into the cell, and UpdateCurrentRow(true)
			// cleared CurrentMsgItem, so the next message gets its own row.
			Buffer.Length = 0;		// Clear Buffer ready for next

			EnsureNumLines();
		}      
      #endregion AddNewLine

		#region CreateEventRow
		////
		//// Add event row to ListView with number (id) and date/time
		////
		protected void CreateEventRow()
		{
			System.DateTime now = DateTime.Now;
			//
			//	Create event id text.
			//
			string number, dateTime;
			// Pre-increment numbers the first row after construction or Clear as 1.
			number = (++EventCounter).ToString();

         // Milliseconds are not padded, so 5 ms appears as ":5" after the culture's long time
         // string.
         dateTime = now.ToLongTimeString() + ":" + now.Millisecond.ToString(); 
         
			//
			// Create row with event id and time
			//
			ListViewItem lvi = new ListViewItem(number);
			lvi.SubItems.Add(dateTime);
			lvi.SubItems.Add("");
			
			OutputView.Items.Add(lvi);

			// Index 2 is the Message column, because subitem 0 holds the item's own text, the
			// number.
			CurrentMsgItem = lvi.SubItems[2];					// Store subitem (subitem = column) we are working on for future use
		}


		#endregion CreateEventRow

		//
		//	Maintain a sensible number of lines..
		//
		protected void EnsureNumLines()
		{
			int numLines, numToDelete;
			bool wasChecked;
         
			// A combo text that is not a number leaves the lines as they are.
			if (!int.TryParse(cboNumLines.Text, out numLines))
				return;
			wasChecked = CheckScroll.Checked;

			// Trims once per message by a tenth of the limit: with limit 1000 and 1001 rows, 100
			// are removed, leaving 901. A limit below 10 gives zero to delete.
			if (OutputView.Items.Count > numLines)
			{
				numToDelete = (numLines /10);
				for (int i =0; i < numToDelete; i++)
					OutputView.Items.RemoveAt(0);		// Erase first numToDelete items
			}
			CheckScroll.Checked = wasChecked;			// Update user interface
		} 

		private void BtnClear_Click(object sender, System.EventArgs e)
		{
			// Numbering restarts at 1, and dropping CurrentMsgItem makes the next update build a
			// fresh row.
			EventCounter = 0;
			CurrentMsgItem = null;
			OutputView.Items.Clear();
         
			Buffer.Length = 0;
		}

		////
		//// This updates the current ListView row with the current
		//// content of buffer.
		////
		protected void UpdateCurrentRow(bool CreateRowNextTime)
		{
			// Guarantees the text always lands in a row, even if no row was prepared.
			if (CurrentMsgItem == null) CreateEventRow();		// Create a row if we failed to!

			CurrentMsgItem.Text = Buffer.ToString();

			if (CreateRowNextTime) CurrentMsgItem = null;

			if (CheckScroll.CheckState == CheckState.Checked)		
				OutputView.EnsureVisible(OutputView.Items.Count-1);	// Jump to last row if scolling is required
		}

		private void BtnSave_Click(object sender, System.EventArgs e)
		{
			SaveFileDlg.Filter = "Text file (*.txt)|*.txt|All files (*.*)|*.*";
			SaveFileDlg.FileName = "log.txt";
			if (SaveFileDlg.ShowDialog() != DialogResult.OK)
				return;
			System.IO.FileInfo aFile = new System.IO.FileInfo(SaveFileDlg.FileName);
			// CreateText creates or overwrites the chosen file and writes UTF-8.
			System.IO.StreamWriter sw = aFile.CreateText();

			for (int i=0; i<OutputView.Items.Count; i++)
			{
			   StringBuilder line = new StringBuilder();

				// Each saved line is number, tab, time, tab, message.
				line.Append(OutputView.Items[i].SubItems[0].Text);
				line.Append("\t");
				line.Append(OutputView.Items[i].SubItems[1].Text);
				line.Append("\t");
				line.Append(OutputView.Items[i].SubItems[2].Text);
				sw.WriteLine(line.ToString());
			}
			sw.Close();
		}

		private void CheckScroll_CheckedChanged(object sender, System.EventArgs e)
		{
			// With no rows, Count-1 would be -1, so there is nothing to scroll to.
			if (OutputView.Items.Count == 0) return;
         
			if (CheckScroll.CheckState == CheckState.Checked)		
				OutputView.EnsureVisible(OutputView.Items.Count-1);	// Jump to last row if scolling is required

		}

		private void OutputView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		#region Interface updater

		public void Write(string message)
		{
			AddNewLine(message);
		}

		/// <summary>
		/// Same as Write: each call produces a separate row, and no newline is added to the text.
		/// </summary>
		public void WriteLine(string message)
		{
			AddNewLine(message);
		}

		#endregion interface updater
	}
}
