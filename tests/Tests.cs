/*
 * Calls Test.Main once per case, with SHIFT set to 1 and POINTER set to the case's point. After
 * each call it checks the frame label's text, the text captured from the last form that opened,
 * and whether the frame's bounds contain the point. Main returns the number of failed cases.
 */
using FNF.WindowController;
using System;
using System.Windows.Forms;

public class Tests {
	// point, RectLabel, text shown
	static string[,] strCases = {
		{"50,30", "ComboBox", "Apple\r\nBanana\r\nCherry\r\n"},
		{"50,100", "ListBox", "Red\r\nGreen\r\n"},
		{"300,30", "Tab", "General\r\nAdvanced\r\n"},
		{"300,100", "", "Plain text"},
		{"50,250", "", "Nothing listed"},
		{"300,250", "ListView", "Name , Size\r\na.txt , 12\r\nb.txt , \r\n"},
	};
	static string strShown;

	public static int Main() {
		int iFail = 0, iCount = strCases.GetLength(0);
		// closes the text window, so that Test.Main returns
		Application.Idle += delegate {
			// Only the newest open form is examined. The frame form is skipped; any other form has
			// its first control's text stored in strShown and is then closed.
			Form f = Application.OpenForms[Application.OpenForms.Count - 1];
			if (f == Window.RectForm) return;
			strShown = f.Controls[0].Text;
			f.Close();
		};
		Environment.SetEnvironmentVariable("SHIFT", "1");
		for (int i = 0; i < iCount; i++) {
			Environment.SetEnvironmentVariable("POINTER", strCases[i, 0]);
			Test.Main();
			string[] strXY = strCases[i, 0].Split(',');
			if (Window.RectLabel.Text != strCases[i, 1] || strShown != strCases[i, 2]
				|| !Window.RectForm.Bounds.Contains(int.Parse(strXY[0]), int.Parse(strXY[1]))) {
				iFail++;
				Console.WriteLine("failed: " + strCases[i, 0]);
			}
		}
		Console.WriteLine((iCount - iFail) + " passed, " + iFail + " failed");
		return iFail;
	}
}
