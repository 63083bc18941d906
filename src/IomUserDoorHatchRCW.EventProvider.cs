namespace IomUserDoorHatchRCW
{
	internal sealed partial class IUserDoorHatchEvents_EventProvider
	{
		private void FinalizeCore()
		{
			lock(this)
			{
				if(m_aEventSinkHelpers == null) return;
				// Every sink that is left is unadvised by its cookie, then the connection point is
				// released as remove_ does for the last sink; a later add_ runs Init again.
				foreach(IUserDoorHatchEvents_SinkHelper helper in m_aEventSinkHelpers)
				{
					m_ConnectionPoint.Unadvise(helper.m_dwCookie);
				}
				System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
				m_ConnectionPoint = null;
				m_aEventSinkHelpers = null;
			}
		}
	}
}
