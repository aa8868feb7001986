using System.Runtime.InteropServices;
using std;

namespace GrabServer
{
    // ---- the module's own globals ----
    public static unsafe partial class MyApp {
	public static int	m_GlobalTransferID;	// shared by every server of this process

	public const int	SW_HIDE = 0;
	public const uint	SWP_NOSIZE = 1;
	public const uint	SWP_NOMOVE = 2;
	public static readonly HWND__*	HWND_TOPMOST = (HWND__*)(-1);

	// frees every node behind the head and leaves the head empty
	public static void ClearClientList(NativeWindowList* plist)
	{
	    NativeWindowList*	p = plist->pNext;

	    while (p != null) {
		NativeWindowList*	pNext = p->pNext;
		delete(p);
		p = pNext;
	    }
	    plist->hWnd = null;
	    plist->pNext = null;
	}

	public static void delete(void* p)
	{
	    Marshal.FreeHGlobal((System.IntPtr)p);
	}
    }
}
