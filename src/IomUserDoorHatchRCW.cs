/*
 * Exposes a COM hatch component to .NET: the state and error values it uses, a command interface
 * with Start and WaitFor methods for opening and closing, and two event callbacks.
 * CoUserDoorHatchClass binds the commands and the event add/remove accessors to the COM object.
 * Subscriptions go through IUserDoorHatchEvents_EventProvider. On the first subscription it finds
 * the container's connection point for IUserDoorHatchEvents, then advises one
 * IUserDoorHatchEvents_SinkHelper per handler, and each helper forwards COM callbacks to its
 * stored delegate. Removing the last helper releases the connection point, so the next
 * subscription looks it up again.
 */
namespace IomUserDoorHatchRCW
{
	/// <summary>
	/// Values are marshalled as integers across COM, so renumbering members would mismatch what the
	/// component sends to StateChanged.
	/// </summary>
	public enum enHatchState
	{
		enHatchState_Unknown	= 0,
		enHatchState_Open	= 1,
		enHatchState_Opening	= 2,
		enHatchState_Closed	= 3,
		enHatchState_Closing	= 4
	}
	/// <summary>
	/// Same names and values as __MIDL___MIDL_itf_IomUserDoorHatch_0000_0000_0001, so members of
	/// both enums compare equal once cast to int.
	/// </summary>
	public enum enUserDoorHatchErrorCodes
	{
		E_NOT_ALLOWED	= -2147155969,
		E_WAIT_TIMEOUT	= -2147155962
	}
	public enum __MIDL___MIDL_itf_IomUserDoorHatch_0000_0000_0001
	{
		E_NOT_ALLOWED	= -2147155969,
		E_WAIT_TIMEOUT	= -2147155962
	}
	/// <summary>
	/// Member for member equal to enHatchState.
	/// </summary>
	public enum __MIDL___MIDL_itf_IomUserDoorHatch_0000_0000_0002
	{
		enHatchState_Unknown	= 0,
		enHatchState_Open	= 1,
		enHatchState_Opening	= 2,
		enHatchState_Closed	= 3,
		enHatchState_Closing	= 4
	}
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("E686A1B6-787D-49F6-A52E-578D3911F82B")]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FOleAutomation)]
	public interface IUserDoorHatch
	{
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void StartOpen();
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void WaitForOpened();
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void StartClose();
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void WaitForClosed();
	}
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void IUserDoorHatchEvents_StateChangedEventHandler([System.Runtime.InteropServices.ComAliasName("IomUserDoorHatchRCW.enHatchState")] [System.Runtime.InteropServices.In()] enHatchState val);
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void IUserDoorHatchEvents_IsControlAllowedChangedEventHandler([System.Runtime.InteropServices.In()] bool val);
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.Guid("6DD49083-96BA-4A90-94DC-0449214C2023")]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible | System.Runtime.InteropServices.TypeLibTypeFlags.FOleAutomation)]
	public interface IUserDoorHatchEvents
	{
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void StateChanged([System.Runtime.InteropServices.ComAliasName("IomUserDoorHatchRCW.enHatchState")] [System.Runtime.InteropServices.In()] enHatchState val);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void IsControlAllowedChanged([System.Runtime.InteropServices.In()] bool val);
	}
	[System.Runtime.InteropServices.ComEventInterface(typeof(IUserDoorHatchEvents), typeof(IUserDoorHatchEvents_EventProvider))]
	interface IUserDoorHatchEvents_Event
	{
		void add_StateChanged(IUserDoorHatchEvents_StateChangedEventHandler handler);
		void remove_StateChanged(IUserDoorHatchEvents_StateChangedEventHandler handler);
		void add_IsControlAllowedChanged(IUserDoorHatchEvents_IsControlAllowedChangedEventHandler handler);
		void remove_IsControlAllowedChanged(IUserDoorHatchEvents_IsControlAllowedChangedEventHandler handler);
	}
	// Connection point sink helper
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
	public sealed class IUserDoorHatchEvents_SinkHelper : IUserDoorHatchEvents
	{
		/// <summary>
		/// Cookie returned by Advise, kept so the remove methods can pass it to Unadvise; 0 until
		/// advised.
		/// </summary>
		public System.Int32 m_dwCookie;
		/// <summary>
		/// Each helper gets exactly one of these two delegates set, by whichever add method created
		/// it; the other stays null.
		/// </summary>
		public IUserDoorHatchEvents_StateChangedEventHandler m_StateChangedDelegate;
		public IUserDoorHatchEvents_IsControlAllowedChangedEventHandler m_IsControlAllowedChangedDelegate;
		/// <summary>
		/// The null check turns the callback into a no-op on helpers created for the other event.
		/// </summary>
		public void StateChanged([System.Runtime.InteropServices.ComAliasName("IomUserDoorHatchRCW.enHatchState")] [System.Runtime.InteropServices.In()] enHatchState val)
		{
			if(m_StateChangedDelegate!=null){m_StateChangedDelegate(val);}
		}
		public void IsControlAllowedChanged([System.Runtime.InteropServices.In()] bool val)
		{
			if(m_IsControlAllowedChangedDelegate!=null){m_IsControlAllowedChangedDelegate(val);}
		}
		internal IUserDoorHatchEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_StateChangedDelegate = null;
			m_IsControlAllowedChangedDelegate = null;
		}
	}
	internal sealed partial class IUserDoorHatchEvents_EventProvider : IUserDoorHatchEvents_Event, System.IDisposable
	{
		/// <summary>
		/// A weak reference, so the provider does not keep the container alive.
		/// </summary>
		private System.WeakReference m_wkConnectionPointContainer;
		/// <summary>
		/// Null before the first add and again after the last matching remove; it holds helpers for
		/// both events together.
		/// </summary>
		private System.Collections.ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Null means not looked up yet or already released; both add methods test it to decide
		/// whether to call Init.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
		private void Init()
		{
			System.Guid guid = typeof(IUserDoorHatchEvents).GUID;
			((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref guid, out m_ConnectionPoint);
			m_aEventSinkHelpers = new System.Collections.ArrayList();
		}
		public void add_StateChanged(IUserDoorHatchEvents_StateChangedEventHandler handler)
		{
			lock(this)
			{
				// Lazy lookup, done under the lock so concurrent adds call Init only once.
				if(m_ConnectionPoint == null){Init();}
				IUserDoorHatchEvents_SinkHelper helper = new IUserDoorHatchEvents_SinkHelper();
				// The helper is advised before its delegate is set, so a callback arriving in
				// between finds null and is dropped.
				m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
				helper.m_StateChangedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}
		public void remove_StateChanged(IUserDoorHatchEvents_StateChangedEventHandler handler)
		{
			lock(this)
			{
				// Null means nothing is subscribed, so there is nothing to unadvise.
				if(m_aEventSinkHelpers == null) return;
				for(int i = 0; i < m_aEventSinkHelpers.Count; i++)
				{
					IUserDoorHatchEvents_SinkHelper helper = (IUserDoorHatchEvents_SinkHelper)m_aEventSinkHelpers[i];
					// Delegate Equals compares target and method. Only the first match is removed,
					// so a handler added twice needs two removes: the first leaves one helper, the
					// second empties the list.
					if(helper.m_StateChangedDelegate != null && helper.m_StateChangedDelegate.Equals(handler))
					{
						// The loop breaks right after RemoveAt, so the shifted indices are never
						// read.
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						// Because both events share one list, the connection point is released
						// only when no handler of either kind remains; the next add then calls
						// Init again.
						if(m_aEventSinkHelpers.Count == 0)
						{
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		public void add_IsControlAllowedChanged(IUserDoorHatchEvents_IsControlAllowedChangedEventHandler handler)
		{
			lock(this)
			{
				// Same flow as add_StateChanged, but the helper carries the
				// IsControlAllowedChanged delegate and shares the list and connection point.
				if(m_ConnectionPoint == null){Init();}
				IUserDoorHatchEvents_SinkHelper helper = new IUserDoorHatchEvents_SinkHelper();
				m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
				helper.m_IsControlAllowedChangedDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}
		public void remove_IsControlAllowedChanged(IUserDoorHatchEvents_IsControlAllowedChangedEventHandler handler)
		{
			lock(this)
			{
				if(m_aEventSinkHelpers == null) return;
				for(int i = 0; i < m_aEventSinkHelpers.Count; i++)
				{
					IUserDoorHatchEvents_SinkHelper helper = (IUserDoorHatchEvents_SinkHelper)m_aEventSinkHelpers[i];
					if(helper.m_IsControlAllowedChangedDelegate != null && helper.m_IsControlAllowedChangedDelegate.Equals(handler))
					{
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if(m_aEventSinkHelpers.Count == 0)
						{
							System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}

		public IUserDoorHatchEvents_EventProvider(object container)
		{
			// The cast throws InvalidCastException here, at construction, if the container does
			// not implement IConnectionPointContainer.
			m_wkConnectionPointContainer = new System.WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container, false);
		}
		/// <summary>
		/// Runs FinalizeCore, then SuppressFinalize stops the garbage collector from finalizing
		/// this object again.
		/// </summary>
		public void Dispose()
		{
			this.FinalizeCore();
			System.GC.SuppressFinalize(this);
		}
	}
	/// <summary>
	/// Joins the command interface and the event accessors into one type that CoUserDoorHatchClass
	/// implements.
	/// </summary>
	interface CoUserDoorHatch : IUserDoorHatch, IUserDoorHatchEvents_Event {}
	[System.Runtime.InteropServices.ComImport]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.Guid("D294119B-6254-465B-8617-A589B1FA2214")]
	[System.Runtime.InteropServices.ComSourceInterfacesAttribute("IomUserDoorHatchRCW.IUserDoorHatchEvents\0\0")]
	public class CoUserDoorHatchClass : IUserDoorHatch, CoUserDoorHatch, IUserDoorHatchEvents_Event
	{
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void StartOpen();
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void WaitForOpened();
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void StartClose();
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void WaitForClosed();
		/// <summary>
		/// The runtime implements these accessors by forwarding them to the event provider named on
		/// IUserDoorHatchEvents_Event, not by a direct COM call.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void add_StateChanged(IUserDoorHatchEvents_StateChangedEventHandler handler);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void remove_StateChanged(IUserDoorHatchEvents_StateChangedEventHandler handler);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void add_IsControlAllowedChanged(IUserDoorHatchEvents_IsControlAllowedChangedEventHandler handler);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void remove_IsControlAllowedChanged(IUserDoorHatchEvents_IsControlAllowedChangedEventHandler handler);
	}
}
