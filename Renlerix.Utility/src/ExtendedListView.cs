using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
 
namespace Renlerix.Utility
{

	/// <summary>
	/// This class is a view into the Win32 ListView. Currently, not all style info is exposed.
	/// 
	/// TurnOffFlicker switches on double buffering for the list control
	/// </summary>
	public class ExtendedListView : ListView
	{
		#region Win32 structs and enum
		/// <summary>
		/// Ids are offsets from LVM_FIRST. For example, 0x1000 + 54 = 0x1036.
		/// </summary>
		public enum LVM : int
		{
			LVM_FIRST                   = 0x1000,      // ListView messages
			LVM_SETEXTENDEDLISTVIEWSTYLE= (LVM_FIRST + 54),
			LVM_GETEXTENDEDLISTVIEWSTYLE= (LVM_FIRST + 55),      // optional wParam == mask

		}

		public enum LVS_EX : int
		{
			LVS_EX_GRIDLINES				= 0x00000001,
			LVS_EX_SUBITEMIMAGES			= 0x00000002,
			LVS_EX_CHECKBOXES				= 0x00000004,
			LVS_EX_TRACKSELECT				= 0x00000008,
			LVS_EX_HEADERDRAGDROP			= 0x00000010,
			LVS_EX_FULLROWSELECT			= 0x00000020,    // applies to report mode only
			LVS_EX_ONECLICKACTIVATE		= 0x00000040,
			LVS_EX_TWOCLICKACTIVATE		= 0x00000080,
			LVS_EX_FLATSB					= 0x00000100,
			LVS_EX_REGIONAL				= 0x00000200,
			LVS_EX_INFOTIP					= 0x00000400,    // listview does InfoTips for you
			LVS_EX_UNDERLINEHOT			= 0x00000800,
			LVS_EX_UNDERLINECOLD			= 0x00001000,
			LVS_EX_MULTIWORKAREAS			= 0x00002000,
			LVS_EX_LABELTIP				= 0x00004000,    // listview unfolds partly hidden labels if it does not have infotip text
			LVS_EX_BORDERSELECT			= 0x00008000,    // border selection style instead of highlight
			LVS_EX_DOUBLEBUFFER			= 0x00010000,    // begins all the flicker free business...
			LVS_EX_HIDELABELS				= 0x00020000,
			LVS_EX_SINGLEROW				= 0x00040000,
			LVS_EX_SNAPTOGRID				= 0x00080000,
			LVS_EX_SIMPLESELECT			= 0x00100000
		}

		public const int LVM_FIRST					= 0x1000;      // List messages
		public const int LVM_GETITEM				= (LVM_FIRST + 5);
		public const int LVM_SETITEM				= (LVM_FIRST + 6);

		public const int LVIF_TEXT					= 0x0001;
		public const int LVIF_IMAGE					= 0x0002;
		public const int LVW_FIRST					= 0x1000;      // ListView messages
		/// <summary>
		/// This has the same value as LVM.LVM_GETEXTENDEDLISTVIEWSTYLE: 0x1000 + 54 = 0x1036.
		/// </summary>
		public const int LVM_GETEXTENDEDLISTVIEWSTYLE= (LVW_FIRST + 54);
		public const int LVS_EX_GRIDLINES			= 0x00000001;
		public const int LVS_EX_SUBITEMIMAGES		= 0x00000002;
		public const int LVS_EX_CHECKBOXES			= 0x00000004;
		public const int LVS_EX_TRACKSELECT			= 0x00000008;
		public const int LVS_EX_HEADERDRAGDROP		= 0x00000010;
		public const int LVS_EX_FULLROWSELECT		= 0x00000020; // applies to report mode only
		public const int LVS_EX_ONECLICKACTIVATE	= 0x00000040;

		/// <summary>
		/// Fields are marshaled by position, so their order must not change.
		/// </summary>
		public struct LV_ITEM
		{
			public uint mask;
			public int iItem;
			public int iSubItem;
			public uint state;
			public uint stateMask;
			public string pszText;
			public int cchTextMax;
			public int iImage;
			public IntPtr lParam;
		}
		#endregion

		#region Win32 SendMessage
		[DllImport("user32.dll", EntryPoint="SendMessage")]
		public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", EntryPoint ="SendMessage")]
		public static extern bool SendMessage(IntPtr hWnd, int msg, int wParam, ref LV_ITEM lParam);

		/// <summary>
		/// TurnOffFlicker uses this overload; its int result is read as LVS_EX flags.
		/// </summary>
		[DllImport("user32.dll", EntryPoint ="SendMessage", CharSet=CharSet.Auto)]
		public static extern int SendMessage(IntPtr handle, int messg, int wparam, int lparam);

		#endregion


		public ExtendedListView()
		{
			// this turns off fuill tooltips for the list
			// Doesn't work very well !
			Message  LvMessage;

			LvMessage = new Message();
			// Reading Handle in the constructor forces the native window to be created here.
			LvMessage.HWnd = base.Handle;
			LvMessage.Msg = LVM_GETEXTENDEDLISTVIEWSTYLE;
			LvMessage.LParam = (IntPtr)(LVS_EX_FULLROWSELECT|LVS_EX_TRACKSELECT|LVS_EX_CHECKBOXES|LVS_EX_SUBITEMIMAGES|LVS_EX_GRIDLINES);
			LvMessage.WParam = IntPtr.Zero;

			// Calling WndProc directly runs the message synchronously through the control's own
			// handler.
			this.WndProc(ref LvMessage); 
		}

		/// <summary>
		/// Handle is read here as well, so the native window is created if it does not exist yet.
		/// </summary>
		public void TurnOffFlicker() 
		{
			// The current styles are read and the double-buffer bit is added, so bits already set
			// are kept. For example, 0x21 becomes 0x10021.
			LVS_EX extendedStyles = (LVS_EX) SendMessage(this.Handle, (int)LVM.LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
			extendedStyles |= LVS_EX.LVS_EX_DOUBLEBUFFER;
			SendMessage(this.Handle, LVM_GETEXTENDEDLISTVIEWSTYLE, 0, (int)extendedStyles);
		}
	}
}
