// Stand-in for the licence server that Nbap connects to. It listens on 127.0.0.1:26635 with TLS and
// server.pfx, the certificate that API.cs pins, one thread a connection, prints each request and
// answers in the same <EOF>-framed UTF-8 text. Sign-in is always refused.
// Usage: mono LicenceServer.exe <client version> [agency code ...]
using System;
using System.Collections.Generic;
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
    static string[] codes;
    // Registered IDs, each with its password and agency code; kept in memory only.
    static readonly Dictionary<string, string[]> users = new Dictionary<string, string[]>();
    static readonly Random random = new Random();

    static void Main(string[] args)
    {
        version = args[0];
        codes = args.Skip(1).ToArray();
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
                var reader = new StreamReader(stream, Encoding.UTF8);
                string request = "";
                int c;
                while ((c = reader.Read()) >= 0)
                {
                    request += (char)c;
                    if (!request.EndsWith("<EOF>"))
                        continue;
                    request = request.Substring(0, request.Length - "<EOF>".Length);
                    Console.WriteLine(request);
                    string answer = Answer(request);
                    if (answer != null)
                        stream.Write(Encoding.UTF8.GetBytes(answer + "<EOF>"));
                    request = "";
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
        string[] words = request.Substring(request.IndexOf(']') + 1).Split(' ');
        string[] user;
        lock (users)
        {
            if (request.StartsWith("[LOGIN]"))
                return Hash() + (users.TryGetValue(words[0], out user) && user[0] == words[1] ? "[LOGIN]EXPIRATION " + user[1] : "[LOGIN]NOTFOUND");
            if (!request.StartsWith("[REGISTER]"))
                return null;
            if (!codes.Contains(words[2]))
                return Hash() + "[REGISTER]NOT CODE";
            if (users.ContainsKey(words[0]))
                return Hash() + "[REGISTER]EXIST USERNAME";
            users[words[0]] = new[] { words[1], words[2] };
            return Hash() + "[REGISTER]SUCCESS";
        }
    }

    // Nine random letters or digits, which the client keeps as rand_Hash.
    static string Hash()
    {
        const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        lock (random)
            return new string(Enumerable.Range(0, 9).Select(i => letters[random.Next(letters.Length)]).ToArray());
    }
}
