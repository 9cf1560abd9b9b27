using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using TapiWrapper;
using Xunit;

public class TelephonyTests
{
    static readonly int FarEndPort = NameFarEndPort();

    static int NameFarEndPort()
    {
        // Another test class may have named the port already, and the engine listens on the first one.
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

    static readonly ConnectionInfo Alice = new ConnectionInfo { UserName = "alice", Server = "127.0.0.1", Password = "secret" };

    static PhoneService Registered()
    {
        PhoneService service = PhoneService.GetInstance();
        service.Account(Alice);
        Assert.Equal(0, service.Start());
        service.RegisterAccount();
        return service;
    }

    static string Next(BlockingCollection<string> events)
    {
        string e;
        Assert.True(events.TryTake(out e, 5000), "no callback within 5 s");
        return e;
    }

    /// <summary>The far end on the engine's loopback port: one text line per action.</summary>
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
        public string Hear() { return reader.ReadLine(); }
        public void Dispose() { client.Close(); }
    }

    [Fact]
    public void StartAndRegisterReports200WithItsStatusText()
    {
        BlockingCollection<string> events = new BlockingCollection<string>();
        RegStateHandler listener = (code, text) => events.Add(code + " " + text);
        PhoneService.AddRegStateListener(listener);
        try
        {
            Registered();
            Assert.Equal("200 " + SipStatusText.GetStatusText(200), Next(events));
        }
        finally { PhoneService.RemoveRegStateListener(listener); }
    }

    [Fact]
    public void CallIsConfirmedByTheFarEndAndReleased()
    {
        BlockingCollection<string> events = new BlockingCollection<string>();
        CallStateChangedHandler listener = (id, state, code, text) => events.Add(id + " " + state);
        PhoneService service = Registered();
        PhoneService.AddCallStateListener(listener);
        try
        {
            int call = service.MakeCallTo("bob");
            Assert.Equal(call + " Calling", Next(events));
            string state;
            while ((state = Next(events)) != call + " Confirmed") { }
            service.ReleaseCall();
            Assert.Equal(call + " Disconnected", Next(events));
        }
        finally { PhoneService.RemoveCallStateListener(listener); }
    }

    [Fact]
    public void IncomingCallsRingThenAreAnsweredOrRejected()
    {
        BlockingCollection<string> events = new BlockingCollection<string>();
        IncomingCallHandler listener = (id, user) => events.Add(id + " " + user);
        PhoneService service = Registered();
        PhoneService.AddIncomingCallListener(listener);
        try
        {
            using (FarEnd far = new FarEnd())
            {
                far.Say("call 5551234");
                string[] first = Next(events).Split(' ');
                Assert.Equal("5551234", first[1]);
                Assert.Equal("answer " + first[0] + " 180", far.Hear());
                service.AnswerCall();
                Assert.Equal("answer " + first[0] + " 200", far.Hear());

                far.Say("call 5559876");
                string second = Next(events).Split(' ')[0];
                Assert.Equal("answer " + second + " 180", far.Hear());
                service.RejectCall();
                Assert.Equal("answer " + second + " 486", far.Hear());
            }
        }
        finally { PhoneService.RemoveIncomingCallListener(listener); }
    }

    [Fact]
    public void HoldAndRetrieveChangeTheMediaState()
    {
        BlockingCollection<string> events = new BlockingCollection<string>();
        CallStateChangedHandler calls = (id, state, code, text) => events.Add(state.ToString());
        ItemHandler media = state => events.Add(state.ToString());
        PhoneService service = Registered();
        PhoneService.AddCallStateListener(calls);
        PhoneService.AddErrorListener(media);
        try
        {
            int call = service.MakeCallTo("bob");
            while (Next(events) != "Confirmed") { }
            service.HoldCall(call);
            Assert.Equal("LocalHold", Next(events));
            service.RetrieveCall(call);
            Assert.Equal("Active", Next(events));
        }
        finally
        {
            PhoneService.RemoveCallStateListener(calls);
            PhoneService.RemoveErrorListener(media);
        }
    }

    [Fact]
    public void MessagesReachTheFarEndAndComeBack()
    {
        // Every hidden text is "", so each incoming message starts with the service prefix and goes
        // to the listeners registered with AddDtmfListener.
        BlockingCollection<string> events = new BlockingCollection<string>();
        ServiceMessageHandler listener = (from, text, data) => events.Add(from + "|" + text);
        PhoneService service = Registered();
        PhoneService.AddDtmfListener(listener);
        try
        {
            using (FarEnd far = new FarEnd())
            {
                service.SendMessage("bob", "hello bob", true);
                Assert.Equal("message " + Alice.FormatUri("bob") + " hello bob", far.Hear());
                far.Say("message carol hi alice");
                Assert.Equal("<sip:carol@127.0.0.1>|hi alice", Next(events));
            }
        }
        finally { PhoneService.RemoveDtmfListener(listener); }
    }

    [Fact]
    public void DtmfGoesToTheCurrentCall()
    {
        BlockingCollection<string> events = new BlockingCollection<string>();
        CallStateChangedHandler listener = (id, state, code, text) => events.Add(state.ToString());
        DtmfDigitHandler heard = digit => events.Add("digit " + (char)digit);
        PhoneService service = Registered();
        PhoneService.AddCallStateListener(listener);
        PhoneService.AddMediaStateListener(heard);
        try
        {
            using (FarEnd far = new FarEnd())
            {
                int call = service.MakeCall("bob", false);
                Assert.StartsWith("invite " + call + " ", far.Hear());
                while (Next(events) != "Confirmed") { }
                service.SendDtmfTone("12#");
                Assert.Equal("dtmf " + call + " 12#", far.Hear());
                // Digits the far end dials reach the listeners.
                far.Say("dtmf 7");
                while (Next(events) != "digit 7") { }
            }
        }
        finally
        {
            PhoneService.RemoveCallStateListener(listener);
            PhoneService.RemoveMediaStateListener(heard);
        }
    }

    [Fact]
    public void MicrophoneAndSpeakerLevelsAreSet()
    {
        PhoneService service = Registered();
        Assert.Null(Record.Exception(() => service.SetMicrophoneLevel(0.5f)));
        Assert.Null(Record.Exception(() => service.SetSpeakerLevel(0.9f)));
    }

    // The engine's callback thread may be writing the log: read it without denying writers.
    internal static string ReadLog()
    {
        using (StreamReader reader = new StreamReader(new FileStream(new FileInfo("\\lanmenia_log.txt").FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            return reader.ReadToEnd();
    }

    [Fact]
    public void RegisterWithoutAnAccountThrowsAndIsLogged()
    {
        PhoneService service = PhoneService.GetInstance();
        service.Account(null);
        Assert.Throws<NullReferenceException>(() => service.RegisterAccount());
        Assert.Contains("ERROR WHILE REGISTER", ReadLog());
    }

    static Thread DispatchThread(LineManager manager)
    {
        return (Thread)typeof(LineManager).GetField("m_Thread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
    }

    [Fact]
    public void ACallPlacedOnTheLineReachesTheMonitoringLinesCallHandler()
    {
        LineManager monitor = new LineManager(), dialer = new LineManager();
        monitor.Initialize();
        dialer.Initialize();
        Assert.Equal(1, monitor.GetDeviceCount());
        BlockingCollection<string> numbers = new BlockingCollection<string>();
        monitor.OpenLine(0, LINEMEDIAMODE.INTERACTIVEVOICE, LineCallback.Monitor | LineCallback.Owner).AddCallHandler(call =>
        {
            Assert.Equal(0, LineApi.LineSetCallPrivilege(call.GetHandle(), CallPrivilege.Owner));
            if (call.GetCallInfo().dwOrigin == CallOrigin.Outbound)
                call.AddCallInfoHandler((c, changed, info) =>
                    numbers.Add(Encoding.Unicode.GetString(c.GetCallInfo().Get(), info.dwCalledIDOffset, info.dwCalledIDSize - 2)));
        });

        CallSession2 line = dialer.OpenLine(0, LINEMEDIAMODE.INTERACTIVEVOICE, LineCallback.Owner);
        IAsyncResult request = line.BeginMakeCall("5551234", 0, null, null, null);
        Assert.True(request.AsyncWaitHandle.WaitOne(5000), "no LINE_REPLY within 5 s");
        Assert.NotNull(line.EndMakeCall(request));
        Assert.Equal("5551234", Next(numbers));

        monitor.CloseAllLines();
        dialer.CloseAllLines();
        Assert.True(DispatchThread(monitor).Join(5000));
        Assert.True(DispatchThread(dialer).Join(5000));
    }

    [Fact]
    public void TheSensorSessionReadsTheGSensorOfADeviceLyingFaceUp()
    {
        using (SensorSession session = new SensorSession())
        {
            SensorData reading = session.ReadOutput();
            // Left, Top and Right hold the X, Y and Z tilt: no tilt, gravity down the Z axis.
            Assert.Equal(0, reading.Left);
            Assert.Equal(0, reading.Top);
            Assert.Equal(-1000, reading.Right);
        }
    }

    [Fact]
    public void CellCoreLineReadsTheRadiosInfoAndSetsItsEquipmentState()
    {
        LineManager manager = new LineManager();
        manager.Initialize();
        IntPtr line = manager.OpenLine(0, LINEMEDIAMODE.INTERACTIVEVOICE, LineCallback.Owner).GetHandle();
        byte[] info = new byte[1024];
        BitConverter.GetBytes(info.Length).CopyTo(info, 0);
        Assert.Equal(0, CellCoreLine.lineGetGeneralInfo(line, info));
        // The serial number (IMEI) by its size and offset at 36.
        Assert.Matches("^[0-9]{15}$", Encoding.Unicode.GetString(info, BitConverter.ToInt32(info, 40), BitConverter.ToInt32(info, 36) - 2));

        int state;
        EquipmentInfo support;
        Assert.Equal(0, CellCoreLine.lineSetEquipmentState(line, 1));
        Assert.Equal(0, CellCoreLine.lineGetEquipmentState(line, out state, out support));
        Assert.Equal(1, state);
        Assert.Equal(0, CellCoreLine.lineSetEquipmentState(line, 5));

        manager.CloseAllLines();
        Assert.True(DispatchThread(manager).Join(5000));
    }

    [DllImport("coredll")]
    static extern int ExtEscape(IntPtr hdc, uint escape, uint inputSize, byte[] inputData, int outputSize, [Out] byte[] outputData);
    [DllImport("coredll")]
    static extern IntPtr GetDC(IntPtr hWnd);

    // The display's own GETPOWERMANAGEMENT escape: the power state at offset 8 of its 12-byte answer.
    static int DisplayPowerState()
    {
        byte[] power = new byte[12];
        Assert.Equal(1, ExtEscape(GetDC(IntPtr.Zero), 6148, 0, null, power.Length, power));
        return BitConverter.ToInt32(power, 8);
    }

    [Fact]
    public void EscapeSenderSwitchesTheDisplayOffAndOn()
    {
        EscapeSender.SetEscapeValue4();
        Assert.Equal(4, DisplayPowerState());
        EscapeSender.SetEscapeValue1();
        Assert.Equal(1, DisplayPowerState());
    }
}
