/*
 * Tests the hatch's commands and the error codes it reports, each test on a new hatch.
 * SetControlAllowed also serves EventTests for taking control away and giving it back.
 */
namespace IomUserDoorHatchRCW.Tests
{
	public class HatchTests
	{
		[System.Runtime.InteropServices.DllImport("ole32.dll")]
		private static extern void SetControlAllowed(System.IntPtr hatch, bool allowed);

		// The device's side, in the stand-in: takes control of the hatch away and gives it back.
		internal static void SetControlAllowed(CoUserDoorHatchClass hatch, bool allowed)
		{
			// GetIUnknownForObject adds a reference to the pointer, and the Release after the call
			// gives that reference back.
			System.IntPtr unknown = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(hatch);
			SetControlAllowed(unknown, allowed);
			System.Runtime.InteropServices.Marshal.Release(unknown);
		}

		private static void AssertError(enUserDoorHatchErrorCodes code, System.Action call)
		{
			// ErrorCode holds the HRESULT, so the enum value is cast to int to compare.
			System.Runtime.InteropServices.COMException e = Xunit.Assert.Throws<System.Runtime.InteropServices.COMException>(call);
			Xunit.Assert.Equal((int)code, e.ErrorCode);
		}

		[Xunit.Fact]
		public void Opens()
		{
			CoUserDoorHatchClass hatch = new CoUserDoorHatchClass();
			hatch.StartOpen();
			hatch.WaitForOpened();
		}

		[Xunit.Fact]
		public void Closes()
		{
			CoUserDoorHatchClass hatch = new CoUserDoorHatchClass();
			hatch.StartOpen();
			hatch.WaitForOpened();
			hatch.StartClose();
			hatch.WaitForClosed();
		}

		[Xunit.Fact]
		public void ReportsTheComponentsErrors()
		{
			CoUserDoorHatchClass hatch = new CoUserDoorHatchClass();
			// A new hatch has not been told to open, so waiting for it to open times out. Without
			// control, StartOpen is refused. Once the hatch is open, waiting for it to close times
			// out.
			AssertError(enUserDoorHatchErrorCodes.E_WAIT_TIMEOUT, hatch.WaitForOpened);
			SetControlAllowed(hatch, false);
			AssertError(enUserDoorHatchErrorCodes.E_NOT_ALLOWED, hatch.StartOpen);
			SetControlAllowed(hatch, true);
			hatch.StartOpen();
			hatch.WaitForOpened();
			AssertError(enUserDoorHatchErrorCodes.E_WAIT_TIMEOUT, hatch.WaitForClosed);
		}
	}
}
