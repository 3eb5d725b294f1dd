// Part 011, job 1: the tray starts up to its licence check, which refuses on this machine (no licence
// key is stored for it), and the tray logs the refusal: the window is not run.
using Xunit;

namespace Qlm.Tests.Part011
{
	public class TrayStartTests
	{
		[Fact]
		public void Start_LicenceCheckRefuses_AndTheRefusalIsLogged()
		{
			using (TrayUnderTest tray = new TrayUnderTest().Start())
			{
				Assert.False(tray.Valid);
				Assert.Matches(@"\[Error\] .* ID: 15 ", tray.Log());
			}
		}
	}
}
