// Stand-in for the Win32 window functions (user32), which these machines lack: it keeps each
// window's state in memory by handle, so that each call takes effect and a test can read it.
using System.Collections.Generic;

namespace GrabServer
{
    public static unsafe partial class MyApp {
	public static readonly Dictionary<nint, int>	m_ShowCmd = new();
	public static readonly Dictionary<nint, bool>	m_Enabled = new();
	public static readonly HashSet<nint>	m_Topmost = new();
	public static HWND__*	m_hWndTop;
	public static HWND__*	m_hWndForeground;

	public static int ShowWindow(HWND__* hWnd, int nCmdShow)
	{
	    m_ShowCmd[(nint)hWnd] = nCmdShow;
	    return 1;
	}

	public static int EnableWindow(HWND__* hWnd, int bEnable)
	{
	    m_Enabled[(nint)hWnd] = bEnable != 0;
	    return 0;
	}

	public static int BringWindowToTop(HWND__* hWnd)
	{
	    m_hWndTop = hWnd;
	    return 1;
	}

	// only the topmost order is kept, not position and size
	public static int SetWindowPos(HWND__* hWnd, HWND__* hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags)
	{
	    if (hWndInsertAfter == HWND_TOPMOST)
		m_Topmost.Add((nint)hWnd);
	    return 1;
	}

	public static int SetForegroundWindow(HWND__* hWnd)
	{
	    m_hWndForeground = hWnd;
	    return 1;
	}
    }
}
