/*
 * Runs Nbap.exe and the mono licence server as child processes to check the startup handshake, the
 * heartbeat, and exiting on disconnect or on a version mismatch. It then calls SSL_Connect
 * directly to check certificate pinning and framing. The server's stdout first reports that it is
 * listening and then echoes each request, which Line reads. Run always stops the server
 * afterwards, even when a check throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Xunit;
using Xunit.Abstractions;

// Every stand-in listens on port 26635, so tests run one after another, and ConnectionTests, which
// start and stop their own, run before LoginTests, whose stand-in stays until the test host ends.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("ByName", "Nbap.Tests")]

/// <summary>
/// Collections run in display-name order, which puts ConnectionTests before LoginTests.
/// </summary>
public class ByName : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
    {
        return testCollections.OrderBy(collection => collection.DisplayName);
    }
}

public class ConnectionTests
{
    static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

    static Process Start(string fileName, string arguments)
    {
        // Redirected input lets StandIn's shell be stopped by closing it, and redirected output
        // feeds Line.
        return Process.Start(new ProcessStartInfo(fileName, arguments) { WorkingDirectory = Dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
    }

    // The stand-in runs under sh, which stops it when its input closes, as it does when the test host ends.
    public static Process StandIn(string arguments)
    {
        // read blocks until input closes, and kill $! then ends the backgrounded server.
        Process standIn = Start("sh", "-c \"mono LicenceServer.exe " + arguments + " & read x; kill $!\"");
        // Waiting for this line means the port is open before anything connects.
        Assert.Equal("Listening on 127.0.0.1:26635", Line(standIn));
        return standIn;
    }

    static string Line(Process process)
    {
        var line = process.StandardOutput.ReadLineAsync();
        // The ten-second limit makes a silent process fail the test rather than hang it.
        Assert.True(line.Wait(10000));
        return line.Result;
    }

    // Runs Nbap.exe against a stand-in serving version, stops the stand-in and returns Nbap.exe.
    static Process Run(string version, Action<Process, Process> check)
    {
        Process standIn = StandIn(version), nbap = Start("mono", "Nbap.exe");
        try
        {
            check(standIn, nbap);
        }
        finally
        {
            standIn.StandardInput.Close();
        }
        return nbap;
    }

    [Fact]
    public void Start_SendsHelloAndKeepsRunning()
    {
        Run("1.0.9", (standIn, nbap) =>
        {
            Assert.Equal("[HELLO]NBAP", Line(standIn));
            // Nbap is still running a second later, which shows that version 1.0.9 was accepted.
            Assert.False(nbap.WaitForExit(1000));
        });
    }

    [Fact]
    public void Start_WithoutServerExitsQuietly()
    {
        // No server listens, so Nbap must exit within ten seconds and print nothing.
        Process nbap = Start("mono", "Nbap.exe");
        Assert.True(nbap.WaitForExit(10000));
        Assert.Equal("", nbap.StandardOutput.ReadToEnd());
    }

    [Fact]
    public void Heartbeat_PingsTheServer()
    {
        Run("1.0.9", (standIn, nbap) =>
        {
            // Skips the HELLO line, so the next request must be the heartbeat.
            Line(standIn);
            Assert.Equal("PING", Line(standIn));
        });
    }

    [Fact]
    public void Disconnect_ExitsWhenTheServerStops()
    {
        // Run stops the server once HELLO arrives, and Nbap must then exit on its own.
        Assert.True(Run("1.0.9", (standIn, nbap) => Line(standIn)).WaitForExit(10000));
    }

    [Fact]
    public void VersionMismatch_StartsClientUpdateAndExits()
    {
        // The server reports version 2.0.0 instead of 1.0.9, so Nbap launches the updater, whose
        // line shows up on Nbap's output.
        Process nbap = Run("2.0.0", (standIn, started) => Assert.True(started.WaitForExit(10000)));
        Assert.Equal("ClientUpdate started: there is no update here.", nbap.StandardOutput.ReadToEnd().Trim());
    }

    [Fact]
    public void Certificate_OnlyThePinnedOneIsAccepted()
    {
        // server.pfx passes and other.cer fails while no policy errors are reported, so the check
        // compares the certificate itself.
        Assert.True(SSL_Connect.ValidateServerCertificate(null, new X509Certificate(Path.Combine(Dir, "server.pfx"), "stand-in"), null, SslPolicyErrors.None));
        Assert.False(SSL_Connect.ValidateServerCertificate(null, new X509Certificate(Path.Combine(Dir, "other.cer")), null, SslPolicyErrors.None));
    }

    [Fact]
    public async Task Framing_MessagesEndInEofMarker()
    {
        // Port 0 picks a free port, so this test needs no server process.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var client = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        var server = new SslStream(listener.AcceptTcpClient().GetStream());
        // The server side of the handshake runs asynchronously because AuthenticateAsClient below
        // blocks until both sides finish.
        var handshake = server.AuthenticateAsServerAsync(new X509Certificate2(Path.Combine(Dir, "server.pfx"), "stand-in"));
        SSL_Connect.sslStream = new SslStream(client.GetStream(), false, SSL_Connect.ValidateServerCertificate);
        SSL_Connect.sslStream.AuthenticateAsClient("127.0.0.1");
        await handshake;

        SSL_Connect.SendMessage("[HELLO]NBAP");
        var buffer = new byte[100];
        Assert.Equal("[HELLO]NBAP<EOF>", Encoding.UTF8.GetString(buffer, 0, server.Read(buffer, 0, buffer.Length)));

        // A message that arrives in two reads comes back whole, without its marker.
        server.Write(Encoding.UTF8.GetBytes("abc[LOGIN]"));
        server.Write(Encoding.UTF8.GetBytes("NOTFOUND<EOF>"));
        Assert.Equal("abc[LOGIN]NOTFOUND", SSL_Connect.ReadMessage(SSL_Connect.sslStream));
    }
}
