/*
 * Keeps one TLS connection to the licence server and turns its text replies into sign-in state and
 * messages on screen. RunClient opens the socket, checks the server certificate against one built
 * into the program and announces the program name. It then starts two threads: one pings every
 * three seconds, and one reads and dispatches replies until the stream ends. Both threads share
 * the static client, sslStream, Islogin and rand_Hash fields, so RunClient must succeed before
 * SendMessage or ReadMessage is used. Every message is UTF-8 text ending in an <EOF> marker, and
 * most failures end the process.
 */
using OpenAI_API;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using MetroFramework.Components;
using OpenQA.Selenium;
using MetroFramework.Controls;
using System.Drawing.Imaging;
using System.Collections;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;

class gpt_api
{
    public static string _gpt_api { get; set; }
}

/// <summary>
/// Endpoint that RunClient connects to; the address is the ServerIP setting of App.config.
/// </summary>
class ServerInfo
{
    public static string ServerIP { get; } = Nbap.Properties.Settings.Default.ServerIP;
    public static int ServerPort { get; } = 26635;
}

public class SSL_Connect
{
    private static Hashtable certificateErrors = new Hashtable();
    public static System.Net.Sockets.TcpClient client;
    public static System.Net.Security.SslStream sslStream;
    /// <summary>
    /// Set only by a [LOGIN] SUCCESS reply; from then on a PONG carrying False exits the process,
    /// and Msgbox swaps the login form for the main window.
    /// </summary>
    public static bool Islogin = false;
    /// <summary>
    /// Refreshed from the first nine characters of every HELLO, LOGIN and REGISTER reply.
    /// </summary>
    public static string rand_Hash;
    public static void RunClient() //연결
    {
        try
        {
            client = new System.Net.Sockets.TcpClient(ServerInfo.ServerIP, ServerInfo.ServerPort);

            // The callback replaces normal certificate checking, so the handshake succeeds only
            // when ValidateServerCertificate returns true.
            sslStream = new System.Net.Security.SslStream(client.GetStream(), false, new RemoteCertificateValidationCallback(ValidateServerCertificate), null);

            try
            {
                sslStream.AuthenticateAsClient(
                   client.Client.RemoteEndPoint.ToString().Split(':')[0],
                   null,
                   System.Security.Authentication.SslProtocols.None,
                   false
                    );
                //첫 연결 메세지
                SendMessage("[HELLO]" + UserInfo.program);
            }
            catch (System.Security.Authentication.AuthenticationException)
            {
                client.Close();
                Environment.Exit(0);
            }

            // Reader and pinger are foreground threads, so they keep the process alive after forms
            // close; each ends only through Environment.Exit.
            new System.Threading.Thread(() =>
            {
                Stream();

            }).Start();

            new System.Threading.Thread(() =>
            {
                HeartBeat();
            }).Start();
        }

        catch (Exception)
        {
            // Any other failure while connecting, such as an unreachable server, exits without
            // showing a message.
            Environment.Exit(0);
        }

    }
    public static void HeartBeat() //주기적으로 보냄
    {
        while (true)
        {
            // This loop has no exit of its own; it stops only when SendMessage ends the process.
            System.Threading.Thread.Sleep(3000);
            SendMessage("PING");
        }
    }

    public static void Stream() //받음
    {
        while (true)
        {
            string strReadMsg = ReadMessage(sslStream);
            // An empty read means the server closed the stream, which leads to the shutdown after
            // the loop.
            if (strReadMsg.Length == 0)
            {
                break;
            }

            // Replies are matched by substring in this order, so a message containing several tags
            // is handled by the first branch that matches.
            if (strReadMsg.Contains("[HELLO]")) //연결직후 받음
            {
                rand_Hash = strReadMsg.Substring(0, 9);
                // For a reply such as nine characters followed by [HELLO]1.0.9, the text after the
                // first ] is 1.0.9, which equals version, and nothing happens; any other text
                // starts the updater and exits.
                if (strReadMsg.Split(']')[1] != UserInfo.version)
                {
                    System.Diagnostics.Process.Start("ClientUpdate.exe");
                    Environment.Exit(0);
                }
            }

            else if (strReadMsg.Contains("PONG"))
            {
                if (Islogin == true)
                {
                    // The text between the first [ and ] decides the outcome: PONG [False] exits.
                    // Before sign-in, PONG replies are ignored.
                    if (strReadMsg.Split('[')[1].Split(']')[0] == "False")
                        Environment.Exit(0);

                }
            }

            else if (strReadMsg.Contains("[LOGIN]"))
            {
                rand_Hash = strReadMsg.Substring(0, 9);

                if (strReadMsg.Contains("SUCCESS"))
                {
                    // The licence is the second space-separated word of the reply, so a reply
                    // ending in SUCCESS K42 gives K42.
                    UserInfo.license = strReadMsg.Split(' ')[1].Split(' ')[0];
                    // Set before Msgbox so the invoked delegate sees true and opens the main
                    // window.
                    Islogin = true;
                    Msgbox("로그인에 성공하였습니다");

                }

                else if (strReadMsg.Contains("EXPIRATION"))
                {
                    UserInfo.license = strReadMsg.Split(' ')[1];
                    Msgbox("라이센스가 만료되었습니다");
                }

                else if (strReadMsg.Contains("NOTFOUND"))
                {
                    Msgbox("아이디 또는 비밀번호를 확인해주세요");
                }

                else if (strReadMsg.Contains("DUPLICATELOGIN"))
                {
                    Msgbox("이미 접속중인 아이디입니다");
                }
            }

            else if (strReadMsg.Contains("[REGISTER]"))
            {
                // Unlike login replies, these show modal boxes directly on the reader thread,
                // which stops reading until the user closes them.
                rand_Hash = strReadMsg.Substring(0, 9);

                if (strReadMsg.Contains("SUCCESS"))
                {
                    System.Windows.Forms.MessageBox.Show("회원가입에 성공하였습니다.", "알림", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }


                else if (strReadMsg.Contains("EXIST USERNAME"))
                {
                    System.Windows.Forms.MessageBox.Show("이미 회원가입 되어있는 아이디 입니다.", "알림", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }

                else if (strReadMsg.Contains("NOT CODE"))
                {
                    System.Windows.Forms.MessageBox.Show("대리점 코드를 확인해주세요.", "알림", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
        }
        // Reached only after an empty read; closes the stream before the socket, then exits.
        sslStream.Close();
        client.Close();
        Environment.Exit(0);
    }

    public static void Msgbox(string strMsg)
    {
        // Invoke runs the update on the login form's UI thread and waits for it, because this is
        // called from the reader thread.
        N_Blog_Posting__문정일님_.Login.login.Invoke((MethodInvoker)delegate ()
        {
            N_Blog_Posting__문정일님_.Login.login.label1.Text = strMsg; // 메세지로 Lable1텍스트 출력

            // Once Islogin is true, each call hides the login form and opens a new main window.
            if (Islogin == true)
            {
                N_Blog_Posting__문정일님_.Login.login.Hide();
                var form = new N_Blog_Posting__문정일님_.frmMain();
                form.Show();
            }
        });
    }

    public static void SendMessage(string strMsg)
    {
        while (true)
        {
            try
            {
                // The <EOF> marker lets the receiver find the end of the message.
                byte[] msg = Encoding.UTF8.GetBytes(strMsg + "<EOF>");
                sslStream.Write(msg);
                sslStream.Flush();
            }
            catch (Exception ex)
            {
                // Errors whose message mentions write are retried at once; any other error exits
                // the process.
                if (ex.Message.Contains("write"))
                {
                    continue;//다시 시도
                }
                else
                {
                    Environment.Exit(0);
                }
            }
            break;
        }
    }

    public static string ReadMessage(System.Net.Security.SslStream sslStream) //서버 Byte 문자열로 받는 메소드
    {
        try
        {
            byte[] buffer = new byte[16384];
            System.Text.StringBuilder messageData = new System.Text.StringBuilder();
            int bytes = -1; //바이트는 -1

            do
            {
                // Read returns whatever has arrived, so one message can span several reads; the
                // loop runs until <EOF> appears or Read returns 0 at end of stream.
                bytes = sslStream.Read(buffer, 0, buffer.Length);

                Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();
                char[] chars = new char[decoder.GetCharCount(buffer, 0, bytes)];
                decoder.GetChars(buffer, 0, bytes, chars, 0);
                messageData.Append(chars);
            }
            while (messageData.ToString().IndexOf("<EOF>") == -1 && bytes != 0);

            // All <EOF> markers are removed, so text from two messages read together comes back as
            // one string.
            return messageData.ToString().Replace("<EOF>", "");
        }
        catch
        {
            // Any exception becomes the text ERROR, which Stream treats as a reply matching none
            // of its tags.
            return "ERROR";
        }
    }

    public static bool ValidateServerCertificate(
       object sender,
       X509Certificate certificate,
       X509Chain chain,
       SslPolicyErrors sslPolicyErrors)
    {
        string base64String = "MIIJaQIBAzCCCS8GCSqGSIb3DQEHAaCCCSAEggkcMIIJGDCCA88GCSqGSIb3DQEHBqCCA8AwggO8AgEAMIIDtQYJKoZIhvcNAQcBMBwGCiqGSIb3DQEMAQMwDgQIkMpFK6N5MswCAggAgIIDiFIDHq77wWVtFWAgEobjxtK9ns6L78sDhEYKfb7mUnyUWf6EpVkLeQiFm2ejNyGPAACWXAT6/r5VQkPYXksDZSd0dDIZ5vbeoB/uQTiuSQ5+qxoXh++LuL3s2GxQCAvnEfPiNqLvi/MI5fqefHGG9mXkXVbqwJfIlTN47IsRNkZf0Wgq5ix/2PJ8WvLQ3o4hOD7pNp3pggkJK8iL4J7fXkAr4RcXfpaX4q9rFiHt0rde2gFgKUPMkBl/ZtH/IbOU02HCnjz0Kr7RfcPafUiBQsjNg/m9lQjRRVU8S3LguaG4OsI8XYsS7oA2oLjV7+qXR/x5E/cgyBlG7Q8teB9qCkpRpbK7FajSqsATXr+GrQCRLsPxfUoruzqHAJ929Z9tcKzDFFkLpdi/FPCbeB8uPSNsxCXiXEvCk1oQ0kSTxwMhGFM+zpNNCOnKdoAoje77Vp3scILP/Qs57kG6k/AFYVUr5N3uJDrgt0kHQPfiB8jJHIxMMF4rloqhJkhZ3VX6L2v9aVoq0v3jcVdy8aeN6be1Jf7Lz4R6Y3P9NnURhe8dqFvkOk3kyPDcKTt1k+RK2lBDxk1ArqRC6MuA9GldcuqRc2yy2k9KjPpG/zAJOYLZ/eoPVJcK1d9/sS3kRRrJtaBI+9UgQRzTL6hKMgyeYJ4QbOMGpaxe8UtjI6Tjx/zCTv7K3aTsL1uEowt5SboFv0ZS/c9NMxQH2p3p3nja4XMa6Yi4/Mmb1cSdN5lMluHW1qxZ919Cc5ib83A2+r5DwaTobB+QoGursJM3OubUjhMsgoQ8VGyNKCqMcIBVcJXfXbDdvJfYUsQHMKlQB7hZGONj7/FeuPL1VzkjQVXhPr1D+AxWEv7v85bVQPFYk6ZAMsXmW1zbC3mvy9SQkIl9tCbkujFZLOxtwvudL3QsgJQiquuhjYG3ebgDX6n7ACWgmOk6hylbRMjZEHMHdLhnhch1vNNfOpN/cwZFZRiz9aO9QKvhLnCnsLCy2wUzPGeliDsy0DmRhHBU5grKCwiNgTmiEZHJvvGZl9oA6le+JiErzU2ZQZt7AmEwiNcBqvck+e8w5Dlu3jeRNXfhZJZgCSx0TVJtusvX2n7QCNR6Wd/dOyVouX1ZLdz8DgZo6DCM7k73fjZ9QaL4w2E/qYFHg3uUpItbA7J3eSjPARSkiqkX15e7+fR7Vhq1gkL52IETHjlyM936snYwggVBBgkqhkiG9w0BBwGgggUyBIIFLjCCBSowggUmBgsqhkiG9w0BDAoBAqCCBO4wggTqMBwGCiqGSIb3DQEMAQMwDgQI9g2u/f26/kICAggABIIEyKS9BvuuNDSgsY6cnAeEbOjUN7LUnh5ptu7McOvhRyj2DbyUX2O0tl1CQb5d8evKeIgWRXGLOLSolHzLnZdLyJmMinvVaMByAsaVYQJ9CG3FBvw1VBq0S0fSRvajxuo8Q2wayXggCtMjY543xx4TL7lN6XcaKYoKzGNFonNhlgnSXjNVvbHfBrSdZyLQ75gLO/jJWQSqaG0lDxxkCG1jrmls+BjjIADdGn/0/ilm7MCGzajTQt7qjm/NAQftTAZalTXQLYQjUCpEi2WDbzexb6XcIIPQTErfURsQ8fkiLF5EoZzCDnsQ1EPABmgykBJsNBq84c+Nwl/ZRNP/Lr7A4pVGVAlx829oKnttF0PSfrpY2imD2mdvMEBcbrkTWnbl5RM4ioWcp89Af8Cy+VnFrZUC6hYSs8ekUA3lcD1V4oWDcHMhbGAPFOSQiujpP7usBrsQoR/kOpyAyLercPRyY/kecuAekoQD2KkCzYMhjWhmLvMr/5EEz5/SDgj/I2kdqwMchMyv4wzcOY92Pa8M3gFqP403XGQrTNQpd0YK1owIsmp/LhVq0q/G2X21jHjbPYzIJ5dGBfngqtjdZt08KTWcgfWt5YbqSueU+U5M/RXWYy75vlUkRpFH0nyG3pX+AyHAfDqo4yeLv/qDqhF9KrfvBKmBHGOIIa829ynoDjskXm7SowE03LsntnUZ994EZ8eFjcT7S43A0A8XxF4itY1Jb0GNfQFhS01B3cTGnEQqB7Rm3VUJT7dGNXZBM3if8tJukMCFiP5of333Hfev9z1/dwKoH4siSF+ESCsLirfl53oCw3OExaWn72lOPIEet1lMRHhuXu+G85MAfXcmNzJeT0LhFuNB0KcQ6NcyU3Badf95B4RzvN2DGSQmULUuoNcBHv19WHT4I3HrBulq9vGTZ8zbJt/37O4Ct/IlRs4sp6NBvROBOWTcUJDNIQyufQ1L3aS+j/izeJWDdJDuiwTZl4T8xsMe/kpTZDQOtHMit2ITf2KHDjn1oLPvFc1dYzbJsSkAo+6QLltNwCy3DZT1vd1bv3vxpH3hN7rO5fbkhLYbiR+N7PfGgKtsqzBanXT/gxjdIeAOegpvud06frejHTPQrzqxOIXVKeyvLOLzkGG4+s5M+ZlzF+lGKfSVRWsb+FMLyb3v7Q84Jq4esBW2P7wQ0LKHo1Zh8xZvBhVvCi092kzwjX/yDymVHNQ8eqewHv8xwp+v1m1rE5K96MYkfFVLyD/hPGfJ6r0CjD7cOu9x5nsYaBc4z0vh2R0XkV+HsG1wqPNeY2gci7ly2xyuF697YDqig03uePXTzMxOCoGnWjSGobZLKHN3jXb+aeRHAnA2vIg+rZSOtDkdkD81iydS1fObsx9IhRd6/ybnpcTkBN9cfpBB3VoqRCe/9N3M/KgL2Rkmzz5vqCvCrsXsOMkl7k1ksAB5mrvENiXADOCtEGoIx7zWndJ2R5we72m6jGDeMKOZ7S8ZfdT0H5/4UHZvpRrQen3+8/26z2mFvJhALM4tNJS+xetZq8wkONYjgKTyZkjKFtKbx58Qo7lt/pwHSV/5vQpYMCPlMNThqPT0VVpjGfPqcAUoS4MYgylWDG3gyIGuPsdqKsrZ4qgispiWiVKXMzElMCMGCSqGSIb3DQEJFTEWBBRTXAiq88QOFSpD9g0UZgkn5OYpSjAxMCEwCQYFKw4DAhoFAAQUXVxy8XV818iz/nl7oxkcRFx1SyEECKnebCfDAp8mAgIIAA==";
        // The expected certificate is rebuilt from the embedded PFX data and password on every
        // handshake.
        X509Certificate2 serverCertFromMyServer = new X509Certificate2(Convert.FromBase64String(base64String), "stand-in");

        // The result rests only on this comparison of the certificates; chain and sslPolicyErrors
        // are not consulted.
        return serverCertFromMyServer.Equals(certificate);
    }
}


/// <summary>
/// Process-wide user state: program and version take part in the HELLO exchange, and license is
/// filled from login replies.
/// </summary>
class UserInfo
{
    public static string username { get; set; }
    public static string password { get; set; }
    public static string license { get; set; }
    public static string program = "NBAP";
    public static string version = "1.0.9";
}
