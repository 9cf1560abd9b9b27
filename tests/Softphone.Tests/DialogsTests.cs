using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class DialogsTests
{
    static T Get<T>(object form, string field)
    {
        return (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    static void Click(Form form, int menuIndex)
    {
        form.Menu.MenuItems[menuIndex].PerformClick();
    }

    /// <summary>
    /// Runs the action, closing every message box it opens; gives how many it closed.
    /// </summary>
    static int ClosingMessageBoxes(Action action)
    {
        int closed = 0;
        Timer timer = new Timer();
        timer.Interval = 100;
        timer.Tick += delegate
        {
            foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (open.GetType().Name.Contains("MessageBox"))
                {
                    open.Close();
                    closed++;
                }
            }
        };
        timer.Start();
        action();
        timer.Stop();
        return closed;
    }

    static SettingsDialog FilledSettings(CallSession session, string server, string user, string password)
    {
        SettingsDialog dialog = new SettingsDialog(session);
        dialog.Session = session;
        dialog.Show();
        Get<TextBox>(dialog, "serverTextBox").Text = server;
        Get<TextBox>(dialog, "userTextBox").Text = user;
        Get<TextBox>(dialog, "passwordTextBox").Text = password;
        return dialog;
    }

    [Fact]
    public void SettingsDialogSavesTheAccountAndReturnsYes()
    {
        using (CallSession session = new CallSession())
        using (SettingsDialog dialog = FilledSettings(session, "sip.example.net", "bob", "pw1"))
        {
            Click(dialog, 0);
            Assert.Equal(DialogResult.Yes, dialog.DialogResult);
        }
        using (CallSession session = new CallSession())
        {
            ConnectionInfo account = session.GetAccount();
            Assert.Equal("sip.example.net", account.Server);
            Assert.Equal("bob", account.UserName);
            Assert.Equal("pw1", account.Password);
        }
    }

    [Fact]
    public void SettingsDialogLeavesTheAccountOnCancelAndRefusesAnEmptyField()
    {
        using (CallSession session = new CallSession())
        {
            ConnectionInfo before = session.GetAccount();
            before.UserName = "carol";
            session.SetAccount(before);

            using (SettingsDialog dialog = FilledSettings(session, "other.example.net", "dave", "pw2"))
            {
                Click(dialog, 1);
                Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
            }
            using (SettingsDialog dialog = FilledSettings(session, "other.example.net", "dave", " "))
            {
                Assert.Equal(1, ClosingMessageBoxes(() => Click(dialog, 0)));
                Assert.NotEqual(DialogResult.Yes, dialog.DialogResult);
            }
            Assert.Equal("carol", session.GetAccount().UserName);
        }
    }

    [Fact]
    public void CallDialogStoresTheLevelsThatTheMainWindowReads()
    {
        using (CallSession session = new CallSession())
        using (CallDialog dialog = new CallDialog(session))
        {
            dialog.Show();
            Get<NumericUpDown>(dialog, "microphoneLevel").Value = 7;
            Get<NumericUpDown>(dialog, "speakerLevel").Value = 4;
            Click(dialog, 0);
            Assert.Equal("7", session.GetSetting(CallSession.Setting.dzm));
            Assert.Equal("4", session.GetSetting(CallSession.Setting.dzn));
        }
    }

    [Fact]
    public void AboutDialogShowsTheTitleAndVersion()
    {
        using (AboutDialog dialog = new AboutDialog())
        {
            Assert.Equal(AppState.AppTitle, Get<Label>(dialog, "titleLabel").Text);
            Assert.Equal(typeof(AboutDialog).Assembly.GetName().Version.ToString(), Get<Label>(dialog, "versionLabel").Text);
        }
    }

    [Fact]
    public void RechargeFormRefusesAnEmptyFieldAndPassesBothTexts()
    {
        using (RechargeForm form = new RechargeForm())
        {
            form.Show();
            Get<TextBox>(form, "voucherTextBox").Text = "123456";
            Assert.Equal(1, ClosingMessageBoxes(() => Click(form, 0)));
            Assert.Equal(string.Empty, form.voucher);

            Get<TextBox>(form, "codeTextBox").Text = "9876";
            Click(form, 0);
            Assert.Equal("123456", form.voucher);
            Assert.Equal("9876", form.code);
        }
    }

    [Fact]
    public void CallLogListsASavedCallFirst()
    {
        using (CallSession session = new CallSession())
        {
            new CallRecord(5, "5550177", CallKind.Outgoing, session).Save();
            using (CallLogForm log = new CallLogForm(session, new ContactLookup()))
            {
                ListViewItem first = Get<ListView>(log, "callList").Items[0];
                Assert.Equal("5550177", first.SubItems[1].Text);
                Assert.Equal(ConfigStrings.ConfigValue088, first.SubItems[0].Text);
            }
        }
    }

    [Fact]
    public void ConnectionTestGetsNoAddressFromTheHiddenTemplate()
    {
        // The placeholders of the template are hidden texts, all "": replacing "" throws, so no
        // request is made and the form shows its failure text.
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        try
        {
            using (CallSession session = new CallSession())
            using (ConnectionTestForm form = new ConnectionTestForm(session))
            {
                form.Show();
                Get<TextBox>(form, "textBoxInput").Text = "1234";
                Get<Button>(form, "buttonTest").PerformClick();
                Label result = Get<Label>(form, "labelResult");
                Assert.True(result.Visible);
                Assert.Equal(ResourceStrings.GetString(410344789), result.Text);
                Assert.False(server.Pending());
            }
        }
        finally { server.Stop(); }
    }

    /// <summary>
    /// The far end of the SIP-engine stand-in; the port is the one the telephony tests name.
    /// </summary>
    static StreamReader FarEnd(TcpClient client)
    {
        client.Connect(IPAddress.Loopback, int.Parse(Environment.GetEnvironmentVariable("SOFTPHONE_FAR_END_PORT")));
        client.ReceiveTimeout = 5000;
        StreamReader reader = new StreamReader(client.GetStream());
        Assert.Equal("hello", reader.ReadLine());
        return reader;
    }

    /// <summary>
    /// A main window with only its session, on an engine registered with an account; the
    /// dialogs use nothing else of it.
    /// </summary>
    static MainForm2 MainWindow(CallSession session, ConnectionInfo account)
    {
        RuntimeHelpers.RunClassConstructor(typeof(TelephonyTests).TypeHandle);
        PhoneService service = PhoneService.GetInstance();
        service.Account(account);
        service.Start();
        service.RegisterAccount();
        MainForm2 main = (MainForm2)FormatterServices.GetUninitializedObject(typeof(MainForm2));
        GC.SuppressFinalize(main);
        typeof(MainForm2).GetField("session", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, session);
        return main;
    }

    [Fact]
    public void SmsFormSendsToTheFarEndAndListsTheMessage()
    {
        ConnectionInfo account = new ConnectionInfo { UserName = "erin", Server = "127.0.0.1", Password = "pw" };
        using (CallSession session = new CallSession())
        using (TcpClient client = new TcpClient())
        using (SmsForm form = new SmsForm())
        {
            form.SetMainWindow(MainWindow(session, account));
            StreamReader far = FarEnd(client);
            form.SetSession(session);
            form.Show();
            Get<TextBox>(form, "numberTextBox").Text = "5550100";
            Get<TextBox>(form, "messageTextBox").Text = "see you at 8";
            Click(form, 0);
            Assert.Equal("message " + account.FormatUri("5550100") + " see you at 8", far.ReadLine());
            Assert.Equal("5550100: see you at 8", Get<ListBox>(form, "messageList").Items[0]);
        }
    }

    [Fact]
    public void ComposeFormSendsToTheGivenNumber()
    {
        ConnectionInfo account = new ConnectionInfo { UserName = "erin", Server = "127.0.0.1", Password = "pw" };
        using (CallSession session = new CallSession())
        using (TcpClient client = new TcpClient())
        using (ComposeMessageForm form = new ComposeMessageForm())
        {
            form.recipientNumber = "5550101";
            form.cuh = false;
            form.mainWindow = MainWindow(session, account);
            StreamReader far = FarEnd(client);
            form.Show();
            Get<TextBox>(form, "messageTextBox").Text = "on my way";
            Click(form, 0);
            Assert.Equal("message " + account.FormatUri("5550101") + " on my way", far.ReadLine());
        }
    }
}
