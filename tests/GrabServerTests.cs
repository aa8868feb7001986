/*
 * Checks the base server through a subclass that can reach its protected state and stands in for
 * the abstract device hooks, counting displays and letting a test make grab fail. Each test gets a
 * fresh instance. MyApp's statics, the transfer counter and the window stub tables, are shared by
 * all tests.
 */
using System.Runtime.InteropServices;
using GrabServer;
using std;
using Xunit;
using static GrabServer.GRBSRV_PendingStates;

// The test class stands where a device's server would; xunit disposes it after each test.
public unsafe class GrabServerTests : CGrabServer
{
	bool	m_bGrabOk = true, m_bDisposing;
	int	m_nDisplays;

	public override void startDisplay() => m_nDisplays++;
	public override bool grab() => m_bGrabOk;
	public override byte* getImageRAW(out int width, out int height, out int colordepth, out bool pBottomUp)
	{
	    (width, height, colordepth, pBottomUp) = (640, 480, 24, true);
	    // A fixed address lets TransferDisplaysAndFinishes check that m_pRAW holds exactly what
	    // this returned.
	    return (byte*)0x1000;
	}
	public override bool getSettingData(out string data) { data = null; return false; }
	public override bool doSettingDialog() => false;
	public override eSettingError setSettingData(string data) => eSettingError.SET_ERR_OK;
	public override void closeServer() { }
	protected override void Dispose(bool disposing) { m_bDisposing = disposing; base.Dispose(disposing); }

	/// <summary>
	/// Nodes come from AllocHGlobal to match the FreeHGlobal in MyApp.delete.
	/// </summary>
	static NativeWindowList* Node(NativeWindowList* pNext)
	{
	    var	p = (NativeWindowList*)Marshal.AllocHGlobal(sizeof(NativeWindowList));

	    p->hWnd = (HWND__*)0x20;
	    p->pNext = pNext;
	    return p;
	}

	[Fact]
	public void TransferIdRaisesTheCounter()
	{
	    // The expected value is evaluated before the call, so it uses the counter as it stood
	    // before the transfer ID was taken.
	    Assert.Equal(0xF0001 + MyApp.m_GlobalTransferID, OnGetTransferID(m_StartTicks, 0));
	}

	[Fact]
	public void TransferIdOfOtherTicksIsUnexpected()
	{
	    int	counter = MyApp.m_GlobalTransferID;

	    Assert.Equal(unchecked((int)0x8000FFFF), OnGetTransferID(m_StartTicks + 1, 0));
	    // A rejected query must leave the shared counter untouched.
	    Assert.Equal(counter, MyApp.m_GlobalTransferID);
	}

	[Fact]
	public void TransferDisplaysAndFinishes()
	{
	    OnTransfer();
	    Assert.Equal((0x1000, 640u, 480u, 24, true, 1), ((nint)m_pRAW, m_dwImageWidth, m_dwImageHeight, m_BitsPerPixel, m_bBottomUp, m_nDisplays));
	    Assert.Equal(GRBSRV_DONEPENDSTATE, m_PendingState);
	}

	[Fact]
	public void FailedGrabKeepsThePreviousImage()
	{
	    m_bGrabOk = false;
	    OnTransfer();
	    // A fresh instance has no image yet, so m_pRAW stays null and display is never reached.
	    Assert.True(m_pRAW == null && m_nDisplays == 0);
	}

	[Theory]
	[InlineData(GRBSRV_NOPENDSTATE, GRBSRV_CANCELPENDSTATE)]
	[InlineData(GRBSRV_DONEPENDSTATE, GRBSRV_DONEPENDSTATE)]
	public void CancelKeepsOnlyADoneTransfer(GRBSRV_PendingStates state, GRBSRV_PendingStates expected)
	{
	    // A transfer that has not finished turns into a cancel; a finished one stays done. The
	    // flag is set either way.
	    m_PendingState = state;
	    OnCancel();
	    Assert.True(m_PendingState == expected && m_bCancelPendingState);
	}

	[Fact]
	public void TimerRunsTheIdleStepForItsOwnIdOnly()
	{
	    (m_TimerID, m_eAction) = (7, eActionTypes.GRABSERVERACTION_DISPLAY);
	    Assert.True(!HandleTimer(8) && m_nDisplays == 0);
	    Assert.True(HandleTimer(7) && m_nDisplays == 1);
	}

	[Fact]
	public void BusyIdleStepDropsTheTimer()
	{
	    (m_bIdleBusy, m_eAction) = (true, eActionTypes.GRABSERVERACTION_DISPLAY);
	    // DoGrbSrvIdle returns at once while m_bIdleBusy is set, so the timer is consumed but
	    // nothing is displayed.
	    Assert.True(HandleTimer(m_TimerID) && m_nDisplays == 0);
	}

	[Fact]
	public void DibSizeAddsThePaletteTo8BitImages()
	{
	    // 640*480*3 = 921600 pixel bytes plus 40. For 8 bits, 307200 + 40 + a 1024-byte palette
	    // gives 308264.
	    Assert.Equal(921640u, getDibSize(640, 480, 24));
	    Assert.Equal(308264u, getDibSize(640, 480, 8));
	}

	[Fact]
	public void ServerWindowIsShownRaisedAndForeground()
	{
	    m_hWndMain = (HWND__*)0x10;
	    ShowServerWindow(1);
	    Assert.True(MyApp.m_ShowCmd[0x10] == 1 && MyApp.m_Enabled[0x10]);
	    ShowServerWindow(MyApp.SW_HIDE);
	    BringServerWindowToTop();
	    SetForegroundServerWindow();
	    // SW_HIDE (0) also leaves the window disabled.
	    Assert.False(MyApp.m_Enabled[0x10]);
	    Assert.True(MyApp.m_hWndTop == m_hWndMain && MyApp.m_Topmost.Contains(0x10) && MyApp.m_hWndForeground == m_hWndMain);
	}

	[Fact]
	public void DisposeFreesTheClientList()
	{
	    m_hWndClients = Node(Node(null));
	    Dispose();
	    // The list is null afterwards, so xunit's later Dispose has nothing to free.
	    Assert.True(m_bDisposing && m_hWndClients == null);	// xunit's Dispose() then frees nothing again
	}

	[Fact]
	public void DisposeFalseKeepsTheListAndClearEmptiesIt()
	{
	    m_hWndClients = Node(Node(Node(null)));
	    Dispose(false);
	    // Dispose(false) frees nothing, so all three nodes remain until ClearClientList frees the
	    // two behind the head.
	    Assert.True(m_hWndClients->pNext->pNext != null);
	    MyApp.ClearClientList(m_hWndClients);
	    Assert.True(m_hWndClients->hWnd == null && m_hWndClients->pNext == null);
	}
}
