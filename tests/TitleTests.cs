using Xunit;

public class TitleTests
{
	[Fact]
	public void BootReachesTheTitleScreen()
	{
		Play.NewGame();
		Assert.True(Play.Shows("TOUCH TO START"));
		Assert.True(Play.Shows("CLASSIC MODE"));
		Assert.True(Play.Shows("OPTIONS"));
	}
}
