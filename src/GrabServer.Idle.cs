using System;

namespace GrabServer
{
    public abstract partial class CGrabServer {
	protected CGrabServer()
	{
	    m_StartTicks = (UInt32)Environment.TickCount;
	}

	// idle step: carries out the pending action; a call while it runs (a timer) is dropped
	void DoGrbSrvIdle()
	{
	    if (m_bIdleBusy)
		return;
	    m_bIdleBusy = true;

	    eActionTypes	action = m_eAction;

	    m_eAction = eActionTypes.GRABSERVERACTION_NONE;
	    if (action == eActionTypes.GRABSERVERACTION_DISPLAY) {
		startDisplay();
		m_PendingState = GRBSRV_PendingStates.GRBSRV_DONEPENDSTATE;
	    }
	    m_bIdleBusy = false;
	}
    }
}
