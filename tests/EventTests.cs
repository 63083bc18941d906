/*
 * Tests how the event provider connects handlers to the hatch's events. Each test attaches
 * handlers that append what they hear to lists, drives the hatch through state or control changes,
 * then checks what each list received. Some tests also check that the provider releases its hold
 * on the hatch once no handlers remain or it is disposed.
 */
namespace IomUserDoorHatchRCW.Tests
{
	// Mono cannot route add_/remove_ on CoUserDoorHatchClass, so each test creates the event
	// provider over the hatch itself, as the CLR does on Windows.
	public class EventTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts with its own hatch,
		/// provider and empty lists.
		/// </summary>
		private readonly CoUserDoorHatchClass hatch = new CoUserDoorHatchClass();
		private readonly IUserDoorHatchEvents_EventProvider events;
		private readonly System.Collections.Generic.List<enHatchState> states = new System.Collections.Generic.List<enHatchState>();
		private readonly System.Collections.Generic.List<bool> allowed = new System.Collections.Generic.List<bool>();

		public EventTests()
		{
			events = new IUserDoorHatchEvents_EventProvider(hatch);
		}

		/// <summary>
		/// One full cycle raises four state changes in this order: Opening, Open, Closing, Closed.
		/// </summary>
		private void OpenAndClose()
		{
			hatch.StartOpen();
			hatch.WaitForOpened();
			hatch.StartClose();
			hatch.WaitForClosed();
		}

		// The stand-in's connection point is the hatch object itself, so Mono hands it out as the
		// hatch's own RCW: once the provider has released it, the test holds the only reference.
		private void AssertOnlyTheTestHoldsTheHatch()
		{
			// ReleaseComObject returns the count still left, and this call also releases the
			// test's own hold, so each test calls this helper last.
			Xunit.Assert.Equal(0, System.Runtime.InteropServices.Marshal.ReleaseComObject(hatch));
		}

		[Xunit.Fact]
		public void StateChangedHearsEveryState()
		{
			events.add_StateChanged(states.Add);
			OpenAndClose();
			Xunit.Assert.Equal(new[] { enHatchState.enHatchState_Opening, enHatchState.enHatchState_Open, enHatchState.enHatchState_Closing, enHatchState.enHatchState_Closed }, states.ToArray());
		}

		[Xunit.Fact]
		public void IsControlAllowedChangedHearsControlTakenAndGivenBack()
		{
			events.add_IsControlAllowedChanged(allowed.Add);
			HatchTests.SetControlAllowed(hatch, false);
			HatchTests.SetControlAllowed(hatch, true);
			Xunit.Assert.Equal(new[] { false, true }, allowed);
		}

		[Xunit.Fact]
		public void DisposeReleasesEveryConnection()
		{
			events.add_StateChanged(states.Add);
			events.add_IsControlAllowedChanged(allowed.Add);
			// After Dispose, neither handler may hear anything, and no reference to the hatch may
			// be left behind.
			events.Dispose();
			OpenAndClose();
			HatchTests.SetControlAllowed(hatch, false);
			Xunit.Assert.Empty(states);
			Xunit.Assert.Empty(allowed);
			AssertOnlyTheTestHoldsTheHatch();
		}

		[Xunit.Fact]
		public void AHandlerHearsOnlyItsOwnEvent()
		{
			events.add_StateChanged(states.Add);
			events.add_IsControlAllowedChanged(allowed.Add);
			HatchTests.SetControlAllowed(hatch, false);
			// This is checked before any state change, so a control change alone must not reach
			// the state handler.
			Xunit.Assert.Empty(states);
			HatchTests.SetControlAllowed(hatch, true);
			hatch.StartOpen();
			Xunit.Assert.Equal(new[] { false, true }, allowed);
			Xunit.Assert.Equal(new[] { enHatchState.enHatchState_Opening }, states.ToArray());
		}

		[Xunit.Fact]
		public void RemoveDetachesOneMatchingHandler()
		{
			System.Collections.Generic.List<enHatchState> other = new System.Collections.Generic.List<enHatchState>();
			events.add_StateChanged(states.Add);
			events.add_StateChanged(other.Add);
			events.add_StateChanged(states.Add);
			// Trace: the handlers are states, other, states. A delegate bound to a fresh list
			// matches none of them, so nothing is removed. Opening then reaches states twice and
			// other once. Each remove of states.Add detaches only one copy, so Open reaches states
			// once, and Closing reaches only other.
			events.remove_StateChanged(new System.Collections.Generic.List<enHatchState>().Add);
			hatch.StartOpen();
			events.remove_StateChanged(states.Add);
			hatch.WaitForOpened();
			events.remove_StateChanged(states.Add);
			hatch.StartClose();
			Xunit.Assert.Equal(new[] { enHatchState.enHatchState_Opening, enHatchState.enHatchState_Opening, enHatchState.enHatchState_Open }, states.ToArray());
			Xunit.Assert.Equal(new[] { enHatchState.enHatchState_Opening, enHatchState.enHatchState_Open, enHatchState.enHatchState_Closing }, other.ToArray());
		}

		[Xunit.Fact]
		public void RemovingTheLastHandlerReleasesTheConnectionPoint()
		{
			events.add_IsControlAllowedChanged(allowed.Add);
			events.remove_IsControlAllowedChanged(allowed.Add);
			// A second remove, made when no matching handler is left, must change nothing.
			events.remove_IsControlAllowedChanged(allowed.Add);
			// With no handlers left, the connection point is released and this change goes
			// unheard. Adding the StateChanged handler connects again.
			HatchTests.SetControlAllowed(hatch, false);
			events.add_StateChanged(states.Add);
			HatchTests.SetControlAllowed(hatch, true);
			hatch.StartOpen();
			events.remove_StateChanged(states.Add);
			hatch.WaitForOpened();
			Xunit.Assert.Empty(allowed);
			Xunit.Assert.Equal(new[] { enHatchState.enHatchState_Opening }, states.ToArray());
			AssertOnlyTheTestHoldsTheHatch();
		}
	}
}
