/*
 * Drives the register screen through the Scenes helpers and checks message text and colour, button
 * state and stored licences for an empty code, a refused code, an unreachable server, and the link
 * and paste buttons. Network cases point the process-wide HttpClient.DefaultProxy at a loopback
 * listener's port, which the OS picks from port 0, before calling Open.
 */
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static Scenes;

public class RegisterTests
{
    [Fact]
    public void EmptyCodeAsksForOne()
    {
        Open(0);
        Do("press openRegister", "press submitCode");
        Assert.Equal("Please enter a license code above", Text("messagePanel"));
        Assert.Equal(Color.yellow, Start.Find<UnityEngine.UI.Text>("messagePanel").color);
    }

    [Fact]
    public void StandInServerRefusesTheCode()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Serve runs on a pool thread so this thread can keep driving the screen while the
        // listener answers.
        Task.Run(() => LicenceServer.Serve(listener));
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);

        Open(0);
        Do("press openRegister", "type codeInput hcma-0001", "press submitCode");
        Assert.Equal("Checking code. Please be patient....", Text("messagePanel"));
        Assert.False(CanPress("submitCode"));

        Do("wait 0.1");
        Assert.StartsWith("Sorry this code is not valid.", Text("messagePanel"));
        Assert.Equal(Color.yellow, Start.Find<UnityEngine.UI.Text>("messagePanel").color);
        Assert.True(CanPress("pasteButton") && CanPress("submitCode") && CanPress("closeButton"));
        // A refused code leaves licNo at the zero that Open stored, so nothing is registered.
        Assert.Equal(0, PlayerPrefs.GetInt("licNo"));
        listener.Stop();
    }

    [Fact]
    public void NoServerIsAConnectionError()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        // Stopping the listener leaves the proxy pointing at a port nothing answers on, which
        // gives the red connection error rather than the yellow refusal.
        listener.Stop();

        Open(0);
        Do("press openRegister", "type codeInput hcma-0001", "press submitCode", "wait 0.1");
        Assert.StartsWith("There was a connection error", Text("messagePanel"));
        Assert.Equal(Color.red, Start.Find<UnityEngine.UI.Text>("messagePanel").color);
    }

    [Fact]
    public void LinkOpensTheShopAndPastePutsTheClipboardInTheField()
    {
        Open(0);
        Do("press openRegister", "press textLink", "copy hcmb-0002", "press pasteButton");
        Assert.Contains("OpenURL: http://vendor.example\n", Output.ToString());
        Assert.Equal("hcmb-0002", Start.Find<UnityEngine.UI.InputField>("codeInput").text);
    }
}
