/*
 * Shows a tray icon for a window. Double-clicking the icon shows and activates the window, and
 * closing the window disposes the icon.
 */
using System;

using System.ComponentModel;

using System.Windows.Forms;

namespace FiveStone
{
    class TrayNotifyIcon
    {
	private NotifyIcon myTray;
	private IContainer myComponents;
	private System.Windows.Window myRootWin;

	public TrayNotifyIcon(System.Windows.Window myRootWin)
	{
	    this.myRootWin = myRootWin;

	    myComponents = new Container();
	    myTray = new NotifyIcon(myComponents);
	    // The icon file path is relative to the process's current directory.
	    myTray.Icon = new System.Drawing.Icon("SMax3CP.ico");
	    myTray.Visible = true;
	    myTray.DoubleClick += new EventHandler(trayDoubleClickProcess);
	    myRootWin.Closed += new EventHandler(rootWinClosedProcess);
	}

	// The container disposes the tray icon with it, so the icon leaves the tray.
	private void rootWinClosedProcess(object Sender, EventArgs e)
	{
	    myComponents.Dispose();
	}

	private void trayDoubleClickProcess(object Sender, EventArgs e)
	{
	    myRootWin.Show();
	    myRootWin.Activate();
	}
    }
}
