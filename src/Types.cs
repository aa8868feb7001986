// opaque window handle, as windows.h declares it
public struct HWND__ { public int unused; }

namespace std
{
    // native singly linked list of client windows, nodes allocated with Marshal.AllocHGlobal
    public unsafe struct NativeWindowList {
	public HWND__*	hWnd;
	public NativeWindowList*	pNext;
    }
}

namespace GrabServer
{
    public enum eActionTypes {
	GRABSERVERACTION_NONE = 0,
	GRABSERVERACTION_DISPLAY
    }

    public enum GRBSRV_PendingStates {
	GRBSRV_NOPENDSTATE = 0,
	GRBSRV_DONEPENDSTATE,
	GRBSRV_CANCELPENDSTATE
    }

    public enum GRBSRV_RESULTCODES {
	GRBSRV_E_UNEXPECTED = unchecked((int)0x8000FFFF)	// E_UNEXPECTED
    }

    public enum GRBCLIENT_Type {
    }
}
