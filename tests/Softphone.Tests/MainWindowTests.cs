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

    /// <summary>Sounds go to the null-sink stand-in (stubs/alsa/null.conf): without a sound
    /// device Mono's SoundPlayer never finishes a sound and the runner cannot unload.</summary>
    static MainWindowTests()
    {
        DirectoryInfo dir = new FileInfo(typeof(MainWindowTests).Assembly.Location).Directory;
        while (!File.Exists(Path.Combine(dir.FullName, "stubs/alsa/null.conf")))
            dir = dir.Parent;
        Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", "/usr/share/alsa/alsa.conf:" + Path.Combine(dir.FullName, "stubs/alsa/null.conf"));
    }

    /// <summary>The engine stand-in listens once per process, on the port named when it starts:
    /// the port TelephonyTests names, whichever class starts the engine first.</summary>
    static int FarEndPortOf()
    {
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TelephonyTests).TypeHandle);
        return int.Parse(Environment.GetEnvironmentVariable("SOFTPHONE_FAR_END_PORT"));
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
        {
            session.SetAccount(new ConnectionInfo { UserName = "alice", Server = "127.0.0.1", Password = "secret" });
            session.SetSetting(CallSession.Setting.dzj, string.Empty);
        }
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

    /// <summary>Closes the window; its line dispatch thread must end with it.</summary>
    static void Close(MainForm2 form)
    {
        Thread dispatch = LineThread(form);
        form.Close();
        Until(() => !dispatch.IsAlive);
    }

    static Thread LineThread(MainForm2 form)
    {
        return (Thread)typeof(LineManager).GetField("m_Thread", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Get<LineManager>(form, "lineManager"));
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
        finally { Close(form); }
    }

    static void CallAndConnect(MainForm2 form, FarEnd far, string number)
    {
        Type(form, number);
        Do(form, "OnCallClick", form, EventArgs.Empty);
        Assert.StartsWith("invite ", far.Hear());
        Until(() => form.callState == CallState.Confirmed);
    }

    [Fact]
    public void HangingUpEndsTheCallAndKeepsItInTheHistory()
    {
        MainForm2 form = Open();
        try
        {
            using (FarEnd far = new FarEnd())
            {
                CallList history = Get<CallList>(form, "historyList");
                // A full history: the bottom row makes room for the new call at the top.
                history.GetRows().Clear();
                for (int i = 0; i < 10; i++)
                    history.InsertRow(new DrawContext(0, 2, -1, -1, new string[] { "", "555100" + i, "" }), i);
                CallAndConnect(form, far, "5552001");
                Do(form, "OnHangUpClick", form, EventArgs.Empty);
                Assert.StartsWith("bye ", far.Hear());
                Until(() => form.callState == CallState.Disconnected && Get<Panel>(form, "idlePanel").Visible);
                Assert.Equal("5552001", history.GetRows().GetItem(0).GetValue(1));
                Assert.Equal(10, history.GetRows().Count);
                Assert.Equal("5551008", history.GetRows().GetItem(9).GetValue(1));
                Assert.Empty(form.callRecords);
            }
        }
        finally { Close(form); }
    }

    [Fact]
    public void HoldPutsTheConnectedCallOnHold()
    {
        MainForm2 form = Open();
        System.Collections.Concurrent.BlockingCollection<string> media = new System.Collections.Concurrent.BlockingCollection<string>();
        ItemHandler listener = state => media.Add(state.ToString());
        PhoneService.AddErrorListener(listener);
        try
        {
            using (FarEnd far = new FarEnd())
            {
                CallAndConnect(form, far, "5554001");
                while (media.TryTake(out string drop)) { }
                Do(form, "OnHoldClick", form, EventArgs.Empty);
                Assert.True(form.callRecords[0].GetHeld());
                Until(() => media.Count > 0);
                Assert.Equal("LocalHold", media.Take());
            }
        }
        finally
        {
            PhoneService.RemoveErrorListener(listener);
            Close(form);
        }
    }

    [Fact]
    public void ReceivedMessageIsTakenAsServiceInformation()
    {
        // Every hidden text is "": a message always carries the service prefix and reaches OnInfo,
        // whose split pattern is hidden too, so its first record has no fields and it is logged.
        MainForm2 form = Open();
        try
        {
            using (FarEnd far = new FarEnd())
            {
                string log = new FileInfo("\\lanmenia_log.txt").FullName;
                long before = new FileInfo(log).Length;
                far.Say("message carol hi alice");
                Until(() => TelephonyTests.ReadLog().Substring((int)before).Contains("IndexOutOfRangeException"));
                Assert.Equal(CallState.Null, form.callState);
                Assert.True(Get<Panel>(form, "idlePanel").Visible);
            }
        }
        finally { Close(form); }
    }

    [Fact]
    public void PickedHistoryRowFillsTheNumber()
    {
        MainForm2 form = Open();
        try
        {
            using (FarEnd far = new FarEnd())
            {
                CallAndConnect(form, far, "5556001");
                Do(form, "OnHangUpClick", form, EventArgs.Empty);
                Until(() => form.callState == CallState.Disconnected && Number(form) == "");
                CallList history = Get<CallList>(form, "historyList");
                typeof(CallList).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(history, new object[] { new KeyEventArgs(Keys.Down) });
                Assert.Equal("5556001", Number(form));
            }
        }
        finally { Close(form); }
    }

    [Fact]
    public void ClosingShutsTheEngineAndEndsTheLineThread()
    {
        MainForm2 form = Open();
        Thread dispatch = LineThread(form);
        Assert.True(dispatch.IsAlive);
        form.Close();
        Until(() => !dispatch.IsAlive);
        Assert.Equal(-1, PhoneService.GetInstance().MakeCallTo("5557001"));
    }
}
