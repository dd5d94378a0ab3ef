using UnityEngine;
using UnityStandIn;
using Xunit;

[Collection("App")]
public class StartTests
{
    // With no server the auto-login finds nobody, the curtain comes down and the login panel shows.
    [Fact]
    public void StartWithoutServerShowsLoginPanel()
    {
        App.Start(withServer: false);
        App.Until(() => App.Shown<LoginPanelEvent>() != null, 10);
        LoginPanelEvent panel = App.Shown<LoginPanelEvent>();
        Assert.Same(Login.Instance.LoginContent, panel.transform.parent);
        Assert.NotNull(App.Shown<CutainLogin>());
        Assert.True(App.Logged("loginAuto"));
        Assert.Equal("Login", Engine.LoadedScene);
    }
}
