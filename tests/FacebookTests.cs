using System.Net;
using System.Net.Sockets;
using System.Text;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FacebookTests
{
    [Theory]
    [InlineData("ann@example.com", "ann@example.com")]
    [InlineData(null, "")]
    public void SignedInPlayerIsConnectedAtStart(string email, string expectedEmail)
    {
        var data = Game.NewRun();
        // Set before the first frame, as for a player signed in on an earlier run.
        FB.IsLoggedIn = true;
        FB.Account = new() { ["id"] = "42", ["first_name"] = "Ann" };
        if (email != null) FB.Account["email"] = email;
        // Two seconds leaves room for the init reply and the later profile reply, since each
        // arrives on a frame after its call.
        Host.Run(2);
        Assert.True(data.isFBConnected);
        Assert.Equal(("42", "Ann", expectedEmail), (data.UserData.UserFBID, data.UserData.UserName, data.UserData.UserEmail));
    }

    [Fact]
    public void LoginConnectsAndReturnsToMenu()
    {
        var data = Game.NewRun();
        Host.Run(2);
        new GameObject("MenuButton");
        FB.Account = new() { ["id"] = "42", ["first_name"] = "Ann" };
        var before = data.UserData;
        data.FBLogin();
        Assert.Equal(0, Time.timeScale);
        Host.Run(3 * Host.Frame);
        Assert.True(data.isFBConnected && data.FBFirstLogin);
        Assert.Equal("42", before.UserFBID);
        Assert.NotSame(before, data.UserData);
        Assert.Null(GameObject.Find("MenuButton"));
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CancelledLoginClearsFlagsAndMovesLogoToMenu()
    {
        var data = Game.NewRun();
        Host.Run(2);
        data.isFBConnected = data.FBFirstLogin = true;
        var logo = new GameObject("LogoImage").transform;
        data.FBLogin();
        Host.Run(1.2f);
        Assert.False(data.isFBConnected || data.FBFirstLogin);
        Assert.Equal(80, logo.position.y);
        Assert.Null(GameObject.Find("LogoImage"));
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(200)]
    [InlineData(404)]
    public void UserImageBecomesSpriteOnlyWhenDownloaded(int status)
    {
        var data = Game.NewRun();
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        _ = Task.Run(() =>
        {
            using var client = server.AcceptTcpClient();
            var stream = client.GetStream();
            _ = stream.Read(new byte[4096]);
            // Both cases send the same 24-byte body. On 404, GetByteArrayAsync throws because the
            // status is not a success, so the WWW ends faulted with its error set.
            stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {status} X\r\nContent-Length: 24\r\nConnection: close\r\n\r\n"));
            stream.Write([137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 64, 0, 0, 0, 32]); // PNG header, 64 x 32
        });
        // Port 0 gave a free port. WWW reads WWW_SERVER only when it is built, and StartCoroutine
        // runs the routine to its first yield and builds it, so the variable is needed only around
        // that call.
        Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        Sprite sprite = null;
        var routine = data.LoadUserImage("42", s => sprite = s);
        data.StartCoroutine(routine);
        Environment.SetEnvironmentVariable("WWW_SERVER", null);
        var www = (WWW)routine.Current;
        while (!www.isDone) Thread.Sleep(10);
        Host.Run(Host.Frame);
        server.Stop();
        if (status != 200)
        {
            Assert.Null(sprite);
            return;
        }
        Assert.Equal((64f, 32f), (sprite.rect.width, sprite.rect.height));
        // Sprite.Create turns the pivot fraction into pixels, so (32, 16) is half of each side of
        // a 64 by 32 rect.
        Assert.Equal(new Vector2(32, 16), sprite.pivot);
    }
}
