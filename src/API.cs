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
/// Fixed endpoint that RunClient connects to.
/// </summary>
class ServerInfo
{
    public static string ServerIP { get; } = "203.0.113.10";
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
                    UserInfo.licesne = strReadMsg.Split(' ')[1].Split(' ')[0];
                    // Set before Msgbox so the invoked delegate sees true and opens the main
                    // window.
                    Islogin = true;
                    Msgbox("로그인에 성공하였습니다");

                }

                else if (strReadMsg.Contains("EXPIRATION"))
                {
                    UserInfo.licesne = strReadMsg.Split(' ')[1];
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
        string base64String = "<SERVER_CERTIFICATE_PFX_BASE64>";
        // The expected certificate is rebuilt from the embedded PFX data and password on every
        // handshake.
        X509Certificate2 serverCertFromMyServer = new X509Certificate2(Convert.FromBase64String(base64String), "<SERVER_CERTIFICATE_PASSWORD>");

        // The result rests only on this comparison of the certificates; chain and sslPolicyErrors
        // are not consulted.
        return serverCertFromMyServer.Equals(certificate);
    }
}


/// <summary>
/// Process-wide user state: program and version take part in the HELLO exchange, and licesne is
/// filled from login replies.
/// </summary>
class UserInfo
{
    public static string username { get; set; }
    public static string password { get; set; }
    public static string licesne { get; set; }
    public static string program = "NBAP";
    public static string version = "1.0.9";
}
