/*
 * Main window that shuts the whole application down when it is closed, ignoring any error from
 * Shutdown.
 */
using System;

using System.Windows;

namespace FiveStone
{
    class FiveStoneMainWindow : Window
    {
	public FiveStoneMainWindow()
	{
	    Closed += new EventHandler(myExit);
	}

	private void myExit(object sender, EventArgs e)
	{
	    try
	    {
		Application.Current.Shutdown();
	    }
	    catch
	    {
	    }
	}
    }
}
