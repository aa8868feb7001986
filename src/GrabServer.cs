using System;
using System.Runtime.InteropServices;
using std;


// ---- public classes and enumerations defined in this managed code file ----

namespace GrabServer
{
    public enum eSettingError {
	SET_ERR_OK = 0,
	SET_ERR_CANCEL = 1,
	SET_ERR_LIVEMODE = 2
    }
    
    public abstract partial class CGrabServer : IDisposable {
	// === interface declaration

	public abstract void startDisplay();
	[return: MarshalAs(UnmanagedType.U1)]
	public abstract bool grab();
	public abstract unsafe byte* getImageRAW(out int width, out int height, out int colordepth, out bool pBottomUp);
	[return: MarshalAs(UnmanagedType.U1)]
	public abstract bool getSettingData(out string data);
	[return: MarshalAs(UnmanagedType.U1)]
	public abstract bool doSettingDialog();
	public abstract eSettingError setSettingData(string data);
	public abstract void closeServer();


	// === implementations for administrative functions

	unsafe void DestroyClientList()
	{
	    if (m_hWndClients != null) {
		MyApp.ClearClientList(m_hWndClients);
		MyApp.delete(m_hWndClients);
		m_hWndClients = null;
	    }
	}

	// special stuff
	public void OnCancel()
	{
	    // A finished transfer keeps its done state; only the cancel flag is raised.
	    if (m_PendingState != GRBSRV_PendingStates.GRBSRV_DONEPENDSTATE)
		m_PendingState = GRBSRV_PendingStates.GRBSRV_CANCELPENDSTATE;
	    m_bCancelPendingState = true;
	}
	
	public unsafe void OnTransfer()
	{
	    // Any transfer not already done is marked cancelled before the new grab starts.
	    if (m_PendingState != GRBSRV_PendingStates.GRBSRV_DONEPENDSTATE)
		m_PendingState = GRBSRV_PendingStates.GRBSRV_CANCELPENDSTATE;
	    // When the grab fails, the previous image pointer and dimensions stay unchanged.
	    if (grab()) {
		bool	bottomUp;
		int	lColorDepth, lHeight, lWidth;

		m_pRAW = getImageRAW(out lWidth, out lHeight, out lColorDepth, out bottomUp);
		m_dwImageWidth = (UInt32)lWidth;
		m_dwImageHeight = (UInt32)lHeight;
		m_BitsPerPixel = lColorDepth;
		m_bBottomUp = bottomUp;
		m_eAction = eActionTypes.GRABSERVERACTION_DISPLAY;
		// Action and image fields must be set before the idle step runs, since it acts on them.
		DoGrbSrvIdle();
	    }
	}

	public int OnGetTransferID(uint wParam, int lParam)
	{
	    // Only requests carrying this process's start tick value are answered; any other wParam
	    // gets the unexpected-result code and leaves the counter alone.
	    if (wParam != m_StartTicks)
		return (int)GRBSRV_RESULTCODES.GRBSRV_E_UNEXPECTED;
	    MyApp.m_GlobalTransferID++;
	    // Each call raises the shared counter first, so back-to-back calls yield consecutive IDs
	    // offset by 0xF0000; a counter of 5 gives 0xF0005.
	    return 0xF0000 + MyApp.m_GlobalTransferID;	// some magic value
	}

	
	[return: MarshalAs(UnmanagedType.U1)]
	public bool HandleTimer(UInt32 nIDEvent)
	{
	    // Timers with other IDs are left to the caller, which sees false.
	    if (nIDEvent == m_TimerID) {
		DoGrbSrvIdle();
		return true;
	    }

	    return false;
	}

	public GRBCLIENT_Type getClientType()
	{
	    return m_eClientType;
	}
	

	// === general implementatons (non deviating from interface specifications)
	
	// estimated size of DIB file
	protected UInt32 getDibSize(int lWidth, int lHeight, int BitsPerPixel)
	{
	    UInt32	ret;

	    // Pixel bytes plus a 40-byte header; 640x480 at 24 bits gives 921600 + 40 = 921640. Rows
	    // are not padded to four bytes, so the result is an estimate.
	    ret = (UInt32)((lWidth * lHeight * BitsPerPixel)/8 + 40);
	    // Eight-bit images also carry a 256-entry palette of four bytes each.
	    if (8 == BitsPerPixel)
		ret += 1024;
	    return ret;
	}
	
	protected virtual unsafe void ShowServerWindow(int mode)
	{
	    // even if the main window is hidden, it possible that
	    // a GUI window is modal over the grabber, so ...

	    MyApp.ShowWindow(m_hWndMain, mode);	// SHOW(NORMAL or MAXIMIZE)/HIDE
	    if (mode == MyApp.SW_HIDE)
		// Window has been hidden, therefore all children must be inactive too
		MyApp.EnableWindow(m_hWndMain, 0);	// (de-)activate windows
	    else
		// Window should be shown
		MyApp.EnableWindow(m_hWndMain, 1);	// (de-)activate windows
	}

	protected unsafe void BringServerWindowToTop()
	{
	    MyApp.BringWindowToTop(m_hWndMain);
	    // Zero position and size are ignored because of the no-size and no-move flags; only the
	    // topmost order changes.
	    MyApp.SetWindowPos(m_hWndMain, MyApp.HWND_TOPMOST,
			  0, 0, 0, 0, MyApp.SWP_NOSIZE | MyApp.SWP_NOMOVE);
	}
	
	protected unsafe void SetForegroundServerWindow()
	{
	    MyApp.SetForegroundWindow(m_hWndMain);
	}
	
	// === protected fields
	
	// -- from MyServer
	protected bool	m_bDigPresent;
	protected bool	m_bCancelPendingState;
	protected UInt32 m_StartTicks;	// transfer ID started by current server process
	protected unsafe byte*	m_pRAW;
	
	// -- new fields

	// redirection of member variables
	protected eActionTypes	m_eAction;
	protected GRBSRV_PendingStates	m_PendingState;
	protected unsafe HWND__* m_hCmdWnd;
	protected UInt32	m_TimerID;
	protected unsafe HWND__*	m_hWndCurrentClient;
	protected unsafe NativeWindowList*	m_hWndClients;
	protected unsafe HWND__* m_hWndPendParent;
	protected int	m_bPendDisableParent;
	protected bool	m_bIdleBusy;
	protected UInt32	m_dwImageWidth;
	protected UInt32	m_dwImageHeight;
	protected Int32	m_BitsPerPixel;
	protected bool	m_bBottomUp;
	protected bool	m_bRawData;
	protected string m_SettingData;
	protected bool	m_bBusy;
	
	// new fields
	protected GRBCLIENT_Type m_eClientType;
	protected unsafe HWND__*	m_hWndMain;
	
	// === protected virtual methods
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
	    // The client list is freed only from Dispose(true), never from a finalizer path.
	    if (disposing)
	    {
		// free managed resources

		DestroyClientList();
	    }
	}
	
	// === non-virtual 

	public void Dispose()
	{
	    Dispose(true);
	    GC.SuppressFinalize(this);
	}
    } // CGrabServer

} // GrabServer
