using LegoStandIn;
using UnityStandIn;
using Xunit;

[Collection("App")]
public class LoginTests
{
    [Fact]
    public void LogInOpensHomepage()
    {
        Account a = App.NewAccount(1);
        App.LogIn(a);
        Assert.Equal(a.Id, Singleton<JM_Player>.Instance.playerInfoData.P_ID);
        Assert.Equal(1, Singleton<JM_Player>.Instance.NowLevelID);
    }
}
