// Stand-in for the licence server that Nbap connects to. It listens on 127.0.0.1:26635 with TLS and
// server.pfx, the certificate that API.cs pins, one thread a connection, prints each request and
// answers it in the same <EOF>-framed UTF-8 text.
// Usage: mono LicenceServer.exe <client version> [agency code ...]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

static class Program
{
    static string version;
    static readonly Random random = new Random();

    static void Main(string[] args)
    {
        version = args[0];
        var certificate = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server.pfx"), "stand-in");
        var listener = new TcpListener(IPAddress.Loopback, 26635);
        listener.Start();
        Console.WriteLine("Listening on 127.0.0.1:26635");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client, certificate)).Start();
        }
    }

    static void Serve(TcpClient client, X509Certificate2 certificate)
    {
        using (client)
        using (var stream = new SslStream(client.GetStream()))
        {
            try
            {
                stream.AuthenticateAsServer(certificate);
                var buffer = new byte[16384];
                var decoder = Encoding.UTF8.GetDecoder();
                string pending = "";
                int read, end;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    char[] chars = new char[decoder.GetCharCount(buffer, 0, read)];
                    decoder.GetChars(buffer, 0, read, chars, 0);
                    pending += new string(chars);
                    while ((end = pending.IndexOf("<EOF>")) >= 0)
                    {
                        string request = pending.Substring(0, end);
                        pending = pending.Substring(end + "<EOF>".Length);
                        Console.WriteLine(request);
                        string answer = Answer(request);
                        if (answer != null)
                            stream.Write(Encoding.UTF8.GetBytes(answer + "<EOF>"));
                    }
                }
            }
            catch (Exception)
            {
                // A client that fails the handshake or goes away ends only its own connection.
            }
        }
    }

    static string Answer(string request)
    {
        if (request.StartsWith("[HELLO]"))
            return Hash() + "[HELLO]" + version;
        if (request == "PING")
            return "PONG [False]"; // no session is ever signed in here
        return null;
    }

    // Nine random letters or digits, which the client keeps as rand_Hash.
    static string Hash()
    {
        const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        lock (random)
            return new string(Enumerable.Range(0, 9).Select(i => letters[random.Next(letters.Length)]).ToArray());
    }
}
