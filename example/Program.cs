namespace IomUserDoorHatchRCW.Example
{
	internal static class Program
	{
		private static void Main()
		{
			CoUserDoorHatchClass hatch = new CoUserDoorHatchClass();
			hatch.StartOpen();
			System.Console.WriteLine("StartOpen: opening");
			hatch.WaitForOpened();
			System.Console.WriteLine("WaitForOpened: open");
			hatch.StartClose();
			System.Console.WriteLine("StartClose: closing");
			hatch.WaitForClosed();
			System.Console.WriteLine("WaitForClosed: closed");
			try
			{
				// The hatch is closed and not on its way to open, so this wait cannot end.
				hatch.WaitForOpened();
			}
			catch(System.Runtime.InteropServices.COMException e)
			{
				System.Console.WriteLine("WaitForOpened: " + (enUserDoorHatchErrorCodes)e.ErrorCode);
			}
		}
	}
}
