/*
 * Takes a snapshot of a window handle by sending count and text messages for combo box, list box,
 * tab and list view, and stores the returned strings in per-kind item lists. A window that answers
 * 0 to a count message gets an empty list for that kind. The class also outlines a window on
 * screen with a borderless, topmost red form that a timer keeps redrawing. RectForm, RectLabel and
 * wRect are shared static state, and RectDrawAutoUpdateBegin must run before RectDraw, because
 * RectDraw uses RectForm without creating it.
 */
using FNF.WindowController.API;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace FNF.WindowController {
	public class Window {
		public IntPtr Handle;
		public WindowItems<WindowComboBoxItem> CtrlComboBox = new WindowItems<WindowComboBoxItem>();
		public WindowItems<WindowListBoxItem> CtrlListBox = new WindowItems<WindowListBoxItem>();
		public WindowListView CtrlListView = new WindowListView();
		public WindowItems<WindowTreeViewItem> CtrlTreeView = new WindowItems<WindowTreeViewItem>();
		public WindowItems<WindowTabItem> CtrlTab = new WindowItems<WindowTabItem>();
		public WindowMenu Menu = new WindowMenu();
		public static Form RectForm;
		public static Label RectLabel;
		private static Window wRect;

		public static Window GetWindow(IntPtr hWnd) {
			Window w = new Window();
			w.Handle = hWnd;
			// This single 1024-char buffer is reused for every combo and list box item. Each call
			// overwrites it, and ToString copies the text out before the next call.
			StringBuilder sb = new StringBuilder(1024);
			// CB_GETCOUNT, CB_GETLBTEXT
			int iCount = Send(hWnd, 0x146);
			for (int i = 0; i < iCount; i++) {
				WinAPI.SendMessage(hWnd, 0x148, (IntPtr)i, sb);
				w.CtrlComboBox.Items.Add(new WindowComboBoxItem { Text = sb.ToString() });
			}
			// LB_GETCOUNT, LB_GETTEXT
			iCount = Send(hWnd, 0x18B);
			for (int i = 0; i < iCount; i++) {
				WinAPI.SendMessage(hWnd, 0x189, (IntPtr)i, sb);
				w.CtrlListBox.Items.Add(new WindowListBoxItem { Text = sb.ToString() });
			}
			// TCM_GETITEMCOUNT, TCM_GETITEMW with TCIF_TEXT
			iCount = Send(hWnd, 0x1304);
			for (int i = 0; i < iCount; i++) {
				// Mask 1 asks for text only; in the 64-bit tab item struct the text pointer sits
				// at offset 16.
				w.CtrlTab.Items.Add(new WindowTabItem { Text = ItemText(hWnd, 0x133C, i, 1, 0, 16) });
			}
			// LVM_GETCOLUMNW with LVCF_TEXT until it answers 0, LVM_GETITEMCOUNT, LVM_GETITEMTEXTW
			List<string> lstHeader = w.CtrlListView.HeaderItems;
			// Columns are requested at index lstHeader.Count until ItemText returns null. For
			// example, a view with columns Name and Size is asked for 0, 1 and 2, and the loop
			// stops at 2.
			for (string strCol; (strCol = ItemText(hWnd, 0x105F, lstHeader.Count, 4, 0, 16)) != null; ) lstHeader.Add(strCol);
			iCount = Send(hWnd, 0x1004);
			for (int i = 0; i < iCount; i++) {
				WindowListViewItem wlvi = new WindowListViewItem();
				// The j == 0 test keeps at least one cell per row. With no header columns, subitem
				// 0 is still read; with two headers, subitems 0 and 1 are read.
				for (int j = 0; j == 0 || j < lstHeader.Count; j++) wlvi.Items.Add(ItemText(hWnd, 0x1073, i, 0, j, 24));
				w.CtrlListView.Items.Add(wlvi);
			}
			return w;
		}
		private static int Send(IntPtr hWnd, int iMsg) {
			// The message result is narrowed to int, which is enough for item counts.
			return (int)WinAPI.SendMessage(hWnd, iMsg, IntPtr.Zero, IntPtr.Zero);
		}
		// 64-bit item struct: mask at 0, iSubItem at 8, pszText at iText, cchTextMax after it
		private static string ItemText(IntPtr hWnd, int iMsg, int iIndex, int iMask, int iSub, int iText) {
			// The first 128 bytes of one unmanaged block hold the struct, and a 1024-char text
			// buffer follows. The struct's text pointer aims at that buffer, so the control writes
			// the text into the same allocation. A zero result yields null, which the column loop
			// uses as its end.
			IntPtr ipItem = Marshal.AllocHGlobal(128 + 2048);
			Marshal.WriteInt32(ipItem, 0, iMask);
			Marshal.WriteInt32(ipItem, 8, iSub);
			Marshal.WriteIntPtr(ipItem, iText, ipItem + 128);
			Marshal.WriteInt32(ipItem, iText + 8, 1024);
			string strRet = WinAPI.SendMessage(hWnd, iMsg, (IntPtr)iIndex, ipItem) == IntPtr.Zero ? null : Marshal.PtrToStringUni(ipItem + 128);
			Marshal.FreeHGlobal(ipItem);
			return strRet;
		}
		public string GetText() {
			StringBuilder sb = new StringBuilder(1024);
			// WM_GETTEXT
			WinAPI.SendMessage(Handle, 0x0D, (IntPtr)1024, sb);
			return sb.ToString();
		}

		public static void RectDrawAutoUpdateBegin(int iInterval) {
			// Only the first call creates the form and timer; later calls, even with another
			// interval, change nothing.
			if (RectForm != null) return;
			RectForm = new Form();
			RectForm.FormBorderStyle = FormBorderStyle.None;
			RectForm.TopMost = true;
			RectForm.BackColor = Color.Red;
			RectLabel = new Label();
			RectLabel.AutoSize = true;
			RectForm.Controls.Add(RectLabel);
			Timer tRect = new Timer();
			tRect.Interval = iInterval;
			// Each tick redraws whichever window RectDraw last stored in wRect, so callers only
			// need to call RectDraw when the target changes.
			tRect.Tick += delegate { RectDraw(wRect); };
			tRect.Start();
		}
		public static void RectDraw(Window w) {
			wRect = w;
			int[] iRect = new int[4];
			// A null window, or a handle whose rectangle can't be read, hides the frame. Because
			// wRect keeps that value, later ticks stay hidden until RectDraw receives a new
			// window.
			if (w == null || !WinAPI.GetWindowRect(w.Handle, iRect)) {
				RectForm.Hide();
				return;
			}
			RectForm.Bounds = Rectangle.FromLTRB(iRect[0], iRect[1], iRect[2], iRect[3]);
			// a 3-pixel frame and the label
			Region rFrame = new Region(RectForm.ClientRectangle);
			// For a 200x100 form, the inner 194x94 rectangle at (3,3) is cut out, leaving a
			// 3-pixel red band. The label's bounds are then added back so the label stays visible.
			rFrame.Exclude(new Rectangle(3, 3, RectForm.Width - 6, RectForm.Height - 6));
			rFrame.Union(RectLabel.Bounds);
			RectForm.Region = rFrame;
			RectForm.Show();
		}
	}
	public class WindowItems<T> {
		public List<T> Items = new List<T>();
	}
	public class WindowListView : WindowItems<WindowListViewItem> {
		public List<string> HeaderItems = new List<string>();
	}
	public class WindowMenu : WindowItems<WindowMenuItem> {
	}
	public class WindowComboBoxItem {
		public string Text;
	}
	public class WindowListBoxItem {
		public string Text;
	}
	public class WindowTabItem {
		public string Text;
	}
	public class WindowListViewItem : WindowItems<string> {
	}
	public class WindowTreeViewItem : WindowItems<WindowTreeViewItem> {
		public string Text;
	}
	public class WindowMenuItem {
		public string Text;
		public WindowMenu Menu;
	}
}
