using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using N_Blog_Posting__문정일님_;
using Xunit;

// The login window runs in this process against one stand-in, whose connection stays open until
// the test host ends: the reader would end the process when it closed.
public class LoginTests
{
    // Kept for the whole run, since closing its input stops the stand-in.
    static Process standIn;

    static readonly Lazy<Login> Window = new Lazy<Login>(() =>
    {
        // The test host reads no App.config, so the setting is pointed at the stand-in here.
        Nbap.Properties.Settings.Default["ServerIP"] = "127.0.0.1";
        standIn = ConnectionTests.StandIn("1.0.9 A100");
        SSL_Connect.RunClient();
        var ui = new Thread(() => Application.Run(new Login()));
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        for (int i = 0; i < 100 && (Login.login == null || !Login.login.IsHandleCreated); i++)
            Thread.Sleep(100);
        return Login.login;
    });

    static void Press(string button, string id, string password, string code)
    {
        Login login = Window.Value;
        login.Invoke((MethodInvoker)delegate
        {
            login.label1.Text = "";
            login.Controls["txtID"].Text = id;
            login.Controls["txtPW"].Text = password;
            login.Controls["txtCode"].Text = code;
            ((Button)login.Controls[button]).PerformClick();
        });
    }

    static string Label()
    {
        for (int i = 0; i < 100 && Window.Value.label1.Text == ""; i++)
            Thread.Sleep(100);
        return Window.Value.label1.Text;
    }

    // Closes the message box that the reader thread shows, as a user would, and returns its text.
    static string CloseBox()
    {
        Form box = null;
        for (int i = 0; i < 100 && box == null; i++)
        {
            Thread.Sleep(100);
            box = Application.OpenForms.Cast<Form>().FirstOrDefault(form => !(form is Login));
        }
        box.Invoke((MethodInvoker)box.Close);
        // Mono's message box keeps its text in this field.
        return (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
    }

    [Fact]
    public void SignIn_ShowsTheReplyOnTheLoginWindow()
    {
        Press("btnLogin", "lee", "pw1", "");
        Assert.Equal("아이디 또는 비밀번호를 확인해주세요", Label());

        Press("btnRegister", "lee", "pw1", "A100");
        CloseBox();
        Press("btnLogin", "lee", "pw1", "");
        Assert.Equal("라이센스가 만료되었습니다", Label());
        Assert.Equal("A100", UserInfo.license);
    }

    [Fact]
    public void Register_ShowsTheReplyInAMessageBox()
    {
        Press("btnRegister", "kim", "pw1", "A100");
        Assert.Equal("회원가입에 성공하였습니다.", CloseBox());
        Press("btnRegister", "kim", "pw2", "A100");
        Assert.Equal("이미 회원가입 되어있는 아이디 입니다.", CloseBox());
        Press("btnRegister", "park", "pw1", "B200");
        Assert.Equal("대리점 코드를 확인해주세요.", CloseBox());
    }
}
