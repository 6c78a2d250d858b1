using Xunit;

public class StartupTests
{
    [Fact]
    public void TitleSceneRunsTheChainToTheLobby()
    {
        using (var host = new TestHost())
        {
            host.BootToLobby();
            Assert.True(SingletonMonoBehaviour<GameDBLoader>.Instance.isInitialized);
            Assert.True(LobbyResult.user.termsAgree);
            Assert.NotEmpty(LobbyResult.taskSummaries);
        }
    }
}
