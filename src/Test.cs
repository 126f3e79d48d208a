/*
 * Polls the window under the mouse cursor, highlights it with an overlay and labels it with the
 * kind of item list it exposes. Main reclassifies only when the handle under the cursor changes,
 * keeping the last window and its type in locals. Pressing SHIFT stops polling: the stored type
 * picks a Disp helper that turns the window's items into CRLF-separated text, shown in a topmost
 * form. Tree views and menus are walked recursively with two spaces of indent per level.
 */
using FNF.WindowController;
using FNF.WindowController.API;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;

public class Test {
	public static void Main() {
		Window.RectDrawAutoUpdateBegin(100);
		Window.RectLabel.ForeColor = System.Drawing.Color.Yellow;
		Window.RectLabel.BackColor = System.Drawing.Color.Red;
		IntPtr ipNow = IntPtr.Zero;
		IntPtr ipOld = IntPtr.Zero;
		Window wNow = null;
		POINT pPointer = new POINT();
		string strType = "";
		while (true) {
			WinAPI.GetCursorPos(ref pPointer);
			ipNow = WinAPI.WindowFromPoint(pPointer);
			// The overlay's own form and label are excluded, otherwise a cursor resting on the
			// highlight would select the overlay instead of the window beneath it.
			if ((ipNow != ipOld) 
				&& (ipNow != Window.RectForm.Handle) 
				&& (ipNow != Window.RectLabel.Handle)) {
				ipOld = ipNow;
				wNow = Window.GetWindow(ipNow);
				// The checks run in sequence and each match overwrites strType, so the last
				// non-empty list wins: a window with both tab and menu items is reported as Menu.
				strType = "";
				// TreeView でも Tree 持ってる事があると言う恐ろしさ
				if (wNow.CtrlComboBox.Items.Count > 0) strType = "ComboBox";
				if (wNow.CtrlListBox.Items.Count > 0) strType = "ListBox";

				if (wNow.CtrlListView.Items.Count > 0) strType = "ListView";
				if (wNow.CtrlTreeView.Items.Count > 0) strType = "TreeView";
				if (wNow.CtrlTab.Items.Count > 0) strType = "Tab";
				if (wNow.Menu.Items.Count > 0) strType = "Menu";
				Window.RectLabel.Text = strType;
				Window.RectDraw(wNow);
			}
			// SHIFT を押してキー入力待ち
			if (0 != WinAPI.GetAsyncKeyState(P_VK.SHIFT)) {
				Window.RectDraw(null);
				string strRet = "";
				// An empty type, where no list had items, falls to the default case and shows the
				// window's text.
				switch (strType) {
				case "ComboBox":
					strRet = DispComboBox(wNow);
					break;
				case "ListBox":
					strRet = DispListBox(wNow);
					break;
				case "ListView":
					strRet = DispListView(wNow);
					break;
				case "TreeView":
					strRet = DispTreeView(wNow);
					break;
				case "Tab":
					strRet = DispTab(wNow);
					break;
				case "Menu":
					strRet = DispMenu(wNow);
					break;
				default:
					strRet = wNow.GetText();
					break;
				}
				TextBox txtTest = new TextBox();
				txtTest.Text = strRet;
				txtTest.Multiline = true;
				txtTest.ScrollBars = ScrollBars.Both;
				txtTest.Dock = DockStyle.Fill;
				Form fTest = new Form();
				fTest.TopMost = true;
				fTest.Controls.Add(txtTest);
				// Application.Run blocks until the form is closed, and returning then ends the
				// program, so only one window is inspected per run.
				Application.Run(fTest);
				return;
			}
			// This loop never returns to a message loop, so DoEvents keeps the overlay processing
			// messages; the 10 ms sleep sets the polling rate.
			Application.DoEvents();
			Thread.Sleep(10);
		}
	}
	private static string DispComboBox(Window wNow) {
		StringBuilder sbRet = new StringBuilder();
		foreach(WindowComboBoxItem wcbi in wNow.CtrlComboBox.Items) {
			sbRet.Append(wcbi.Text);
			sbRet.Append("\r\n");
		}
		return sbRet.ToString();
	}
	private static string DispListBox(Window wNow) {
		StringBuilder sbRet = new StringBuilder();
		foreach(WindowListBoxItem wlbi in wNow.CtrlListBox.Items) {
			sbRet.Append(wlbi.Text);
			sbRet.Append("\r\n");
		}
		return sbRet.ToString();
	}
	private static string DispListView(Window wNow) {
		StringBuilder sbRet = new StringBuilder();
		// The first line holds the column headers joined by " , ", then one line per row of
		// sub-item texts; headers Name and Size give "Name , Size".
		List<string> lstHeader = wNow.CtrlListView.HeaderItems;
		for(int i=0; i<lstHeader.Count; i++) {
			if (i > 0) sbRet.Append(" , ");
			sbRet.Append(lstHeader[i]);
		}
		sbRet.Append("\r\n");
		foreach(WindowListViewItem wlvi in wNow.CtrlListView.Items) {
			List<string> lstDisp = wlvi.Items;
			for(int i=0; i<lstDisp.Count; i++) {
				if (i > 0) sbRet.Append(" , ");
				sbRet.Append(lstDisp[i]);
			}
			sbRet.Append("\r\n");
		}
		return sbRet.ToString();
	}
	private static string DispTreeView(Window wNow) {
		StringBuilder sbRet = new StringBuilder();
		foreach(WindowTreeViewItem wtvi in wNow.CtrlTreeView.Items) {
			DispTreeViewSub(wtvi, 0, sbRet);
		}
		return sbRet.ToString();
	}
	private static void DispTreeViewSub(WindowTreeViewItem wtvi, int iNest, StringBuilder sbRet) {
		// The indent is two spaces per level, so a grandchild (iNest 2) gets four; each node is
		// written before its children, giving depth-first order.
		sbRet.Append(new string(' ', iNest*2));
		sbRet.Append(wtvi.Text);
		sbRet.Append("\r\n");
		foreach (WindowTreeViewItem wtvi2 in wtvi.Items) {
			DispTreeViewSub(wtvi2, iNest+1, sbRet);
		}
	}
	private static string DispTab(Window wNow) {
		StringBuilder sbRet = new StringBuilder();
		foreach(WindowTabItem wti in wNow.CtrlTab.Items) {
			sbRet.Append(wti.Text);
			sbRet.Append("\r\n");
		}
		return sbRet.ToString();
	}
	private static string DispMenu(Window wNow) {
		StringBuilder sbRet = new StringBuilder();
		foreach(WindowMenuItem wmi in wNow.Menu.Items) {
			DispMenuSub(wmi, 0, sbRet);
		}
		return sbRet.ToString();
	}
	private static void DispMenuSub(WindowMenuItem wmi, int iNest, StringBuilder sbRet) {
		sbRet.Append(new string(' ', iNest*2));
		sbRet.Append(wmi.Text);
		sbRet.Append("\r\n");
		// Items without a submenu have a null Menu, which ends the recursion.
		if (wmi.Menu != null) {
			foreach(WindowMenuItem wmi2 in wmi.Menu.Items) {
				DispMenuSub(wmi2, iNest+1, sbRet);
			}
		}
	}
}
