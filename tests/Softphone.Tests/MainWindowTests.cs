using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// The main window as Program.Main makes it, on this (UI) thread under Xvfb, against the SIP-engine
/// stand-in's far end. Each test answers the licence question No, as a user would.
/// </summary>
public class MainWindowTests
{
    static readonly int FarEndPort = FarEndPortOf();

    static int FarEndPortOf()
    {
        string named = Environment.GetEnvironmentVariable("SOFTPHONE_FAR_END_PORT");
        if (!string.IsNullOrEmpty(named))
            return int.Parse(named);
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("SOFTPHONE_FAR_END_PORT", port.ToString());
        return port;
    }

    sealed class FarEnd : IDisposable
    {
        readonly TcpClient client = new TcpClient();
        readonly StreamReader reader;
        readonly StreamWriter writer;

        public FarEnd()
        {
            client.Connect(IPAddress.Loopback, FarEndPort);
            client.ReceiveTimeout = 5000;
            reader = new StreamReader(client.GetStream());
            writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            Assert.Equal("hello", reader.ReadLine());
        }

        public void Say(string line) { writer.WriteLine(line); }
        public void Dispose() { client.Close(); }

        /// <summary>The next line the engine sends, read while the window keeps pumping.</summary>
        public string Hear()
        {
            System.Threading.Tasks.Task<string> line = reader.ReadLineAsync();
            Until(() => line.IsCompleted);
            return line.Result;
        }
    }

    static void Until(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(5);
        while (!done())
        {
            Assert.True(DateTime.Now < end, "not within 5 s");
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    /// <summary>Starts the window with a stored account; the licence prompt is answered No.</summary>
    static MainForm2 Open()
    {
        using (CallSession session = new CallSession())
            session.gws(new ConnectionInfo { UserName = "alice", Server = "127.0.0.1", Password = "secret" });
        System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 };
        bool asked = false;
        answer.Tick += delegate
        {
            foreach (Form box in new System.Collections.ArrayList(Application.OpenForms))
                if (box.GetType().Name == "MessageBoxForm") { asked = true; box.DialogResult = DialogResult.No; }
        };
        answer.Start();
        MainForm2 form = new MainForm2();
        answer.Dispose();
        Assert.True(asked, "the licence question was not asked");
        form.Show();
        Application.DoEvents();
        return form;
    }

    static T Get<T>(MainForm2 form, string field)
    {
        return (T)typeof(MainForm2).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
    }

    static void Do(MainForm2 form, string handler, params object[] args)
    {
        typeof(MainForm2).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
    }

    static void Type(MainForm2 form, string keys)
    {
        foreach (char key in keys)
            Do(form, "OnFormKeyPress", form, new KeyPressEventArgs(key));
    }

    static string Number(MainForm2 form) { return Get<Label>(form, "numberLabel").Text; }

    [Fact]
    public void DialledNumberIsCalledAndTheCallScreenShows()
    {
        MainForm2 form = Open();
        try
        {
            using (FarEnd far = new FarEnd())
            {
                Type(form, "5551234x");
                Do(form, "OnBackspaceClick", form, EventArgs.Empty);
                Assert.Equal("5551234", Number(form));
                Do(form, "OnCallClick", form, EventArgs.Empty);
                Assert.StartsWith("invite ", far.Hear());
                Until(() => form.callState == CallState.Confirmed);
                Assert.True(Get<Panel>(form, "callPanel").Visible);
                Assert.False(Get<Panel>(form, "idlePanel").Visible);
            }
        }
        finally { form.Close(); }
    }
}
