/*
 * Wraps a native SIP engine DLL as a process-wide singleton: Start shuts the engine down, hands it
 * six static callbacks, configures and starts it, then lowers codec priorities; RegisterAccount
 * builds SIP URIs from the ConnectionInfo in Account and stores the engine's account id for later
 * calls and messages. Call methods share two static ids: currentCallId, set by MakeCall,
 * MakeCallTo and AnswerCall, and incomingCallId, set when the engine reports an incoming call.
 * Native callbacks run the static On handlers, which forward to listener chains kept by
 * synchronized Add and Remove methods. Each method that calls the engine logs any exception
 * through Logger2 and rethrows it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Runtime.CompilerServices;

internal sealed class PhoneService {
    /// <summary>
    /// Last state reported by OnCallState, with Disconnected stored as Null; it starts at Null.
    /// </summary>
    private static CallState currentCallState = global::CallState.Null;

    /// <summary>
    /// Id of the last call the engine offered; -1 until OnCallIncoming stores one. AnswerCall,
    /// RejectCall and HangUpCall act on it.
    /// </summary>
    private static int incomingCallId = -1;

    /// <summary>
    /// The constructor is private and only GetInstance assigns this field, so instance is the
    /// object that every instance method runs on; ReregisterAccount, SendInstantMessage and
    /// OnCallIncoming reach the service through it.
    /// </summary>
    private static PhoneService instance = null;

    /// <summary>
    /// The callback delegates live in static fields so the garbage collector cannot reclaim them
    /// while the native engine still holds their function pointers; a delegate created inline at
    /// the Set call could be collected after that call returns.
    /// </summary>
    private static RegStateCallback regStateCallback = new RegStateCallback(OnRegState);

    private static CallIncomingCallback callIncomingCallback = new CallIncomingCallback(OnCallIncoming);

    private static CallStateCallback callStateCallback = new CallStateCallback(OnCallState);

    private static MessageReceivedCallback messageReceivedCallback = new MessageReceivedCallback(OnMessageReceived);

    private static DtmfDigitCallback dtmfDigitCallback = new DtmfDigitCallback(OnDtmfDigit);

    private static CallMediaStateCallback callMediaStateCallback = new CallMediaStateCallback(OnCallMediaState);

    /// <summary>
    /// Shared SipConfig singleton; StartEngine writes the account port into it and passes it to the
    /// engine.
    /// </summary>
    public SipConfig SipConfig = SipConfig.GetInstance();

    /// <summary>
    /// Start sets this from the engine start result, true when StartEngine returned 0, and not from
    /// any registration response.
    /// </summary>
    private bool isRegistered;

    /// <summary>
    /// The codec flags are read only in Start, so a change takes effect at the next Start; a true
    /// flag leaves the engine's priority for its codec type as it is.
    /// </summary>
    public bool G711Enabled = true;

    public bool G722Enabled = true;

    public bool OpusEnabled = true;

    public bool IlbcEnabled = true;

    public bool SpeexEnabled = true;

    /// <summary>
    /// Flags without an initializer start false, so their codec types get priority 0 unless they
    /// are set to true before Start.
    /// </summary>
    public bool GsmEnabled;

    public bool VideoEnabled;

    public bool PresenceEnabled;

    /// <summary>
    /// Id returned by the last MakeCall or MakeCallTo, or copied in by AnswerCall; it is 0 before
    /// any of these run. ReleaseCall and SendDtmfTone act on it.
    /// </summary>
    private static int currentCallId;

    /// <summary>
    /// The data of the last received message whose text starts with the resource prefix; it is null
    /// until such a message arrives and is passed as the extra argument of SendSms.
    /// </summary>
    private static string serviceMessage;

    /// <summary>
    /// Multicast listener chains, null when empty, which each handler checks before invoking. Each
    /// chain is raised by one handler: regStateListeners by OnRegState, incomingCallListeners by
    /// OnCallIncoming, callStateListeners by OnCallState, messageListeners and dtmfListeners by
    /// OnMessageReceived, mediaStateListeners by OnDtmfDigit and errorListeners by
    /// OnCallMediaState.
    /// </summary>
    private static RegStateHandler regStateListeners;

    private static IncomingCallHandler incomingCallListeners;

    private static CallStateChangedHandler callStateListeners;

    private static MessageReceivedHandler messageListeners;

    private static ServiceMessageHandler dtmfListeners;

    private static DtmfDigitHandler mediaStateListeners;

    private static ItemHandler errorListeners;

    /// <summary>
    /// Must be set before Start, RegisterAccount, calls and messages; each reads it through
    /// Account(), and a null value throws NullReferenceException, which is logged and rethrown.
    /// </summary>
    private ConnectionInfo account;

    /// <summary>
    /// RegisterAccount sets this to Idle; while it equals InCall, OnCallIncoming rejects new calls
    /// with 486.
    /// </summary>
    private PhoneServiceState callState;

    /// <summary>
    /// Entry points of the native engine DLL, bound by export name; strings and the SipConfig class
    /// are marshaled under the default P/Invoke rules.
    /// </summary>
    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_init")]
    private static extern int DllInit();

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_setSipConfig")]
    private static extern void DllSetSipConfig(SipConfig config);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_shutdown")]
    private static extern int DllShutdown();

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_main")]
    private static extern int DllMain();

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_registerAccount")]
    private static extern int DllRegisterAccount(string uri, string registrar, string realm, string userName, string password, string proxy, bool isDefault);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_removeAccounts")]
    private static extern int DllRemoveAccounts();

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_setMicrophoneLevel")]
    private static extern void DllSetMicrophoneLevel(float level);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_setSpeakerLevel")]
    private static extern void DllSetSpeakerLevel(float level);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_setUserAgent")]
    private static extern void DllSetUserAgent(string userAgent);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_setTunnelIP")]
    private static extern void DllSetTunnelIP(string address);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_setTunnelPort")]
    private static extern void DllSetTunnelPort(ushort port);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_setEncryptionAvailable")]
    private static extern void DllSetEncryptionAvailable(bool available);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_getEncryptionAvailable")]
    private static extern bool DllGetEncryptionAvailable();

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_setEncryptedCall")]
    private static extern void DllSetEncryptedCall(bool encrypted);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_getEncryptedCall")]
    private static extern bool DllGetEncryptedCall();

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_makeCall")]
    private static extern int DllMakeCall(int accountId, string uri);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_releaseCall")]
    private static extern int DllReleaseCall(int callId);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_releaseAllCalls")]
    private static extern int DllReleaseAllCalls();

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_answerCall")]
    private static extern int DllAnswerCall(int callId, int code);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_holdCall")]
    private static extern int DllHoldCall(int callId);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_retrieveCall")]
    private static extern int DllRetrieveCall(int callId);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_dialDtmf")]
    private static extern int DllDialDtmf(int callId, string digits, int mode);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_makeConference")]
    private static extern int DllMakeConference(int callId);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_record")]
    private static extern void DllRecord(string value);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_stopRecording")]
    private static extern void DllStopRecording();

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_sendSMS")]
    private static extern void DllSendSms(int accountId, string text, string to, string from, string extra);

    /// <summary>
    /// These register the managed callbacks with the engine; Start calls all six before it starts
    /// the engine.
    /// </summary>
    [DllImport("pjsipDll_mobile.dll", EntryPoint = "onRegStateCallback")]
    private static extern int SetRegStateCallback(RegStateCallback callback);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "onCallIncoming")]
    private static extern int SetCallIncomingCallback(CallIncomingCallback callback);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "onCallStateCallback")]
    private static extern int SetCallStateCallback(CallStateCallback callback);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "onMessageReceivedCallback")]
    private static extern int SetMessageReceivedCallback(MessageReceivedCallback callback);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "onDtmfDigitCallback")]
    private static extern int SetDtmfDigitCallback(DtmfDigitCallback callback);

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "onCallMediaStateCallback")]
    private static extern int SetCallMediaStateCallback(CallMediaStateCallback callback);

    private PhoneService() {
    }

    public bool IsRegistered() {
        return isRegistered;
    }

    public void IsRegistered(bool value) {
        isRegistered = value;
    }

    public ConnectionInfo Account() {
        return account;
    }

    public void Account(ConnectionInfo value) {
        account = value;
    }

    public PhoneServiceState CallState() {
        return callState;
    }

    public void CallState(PhoneServiceState value) {
        callState = value;
    }

    /// <summary>
    /// Synchronized on a static method locks the PhoneService type, so concurrent Add and Remove
    /// calls cannot lose each other's update. Combine on a null chain yields just the new handler;
    /// adding the same handler twice makes it run twice.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void AddRegStateListener(RegStateHandler listener) {
        regStateListeners = (RegStateHandler) Delegate.Combine(regStateListeners, listener);
    }

    /// <summary>
    /// Remove drops the last matching occurrence; removing the only handler leaves null, and
    /// removing a handler that is not in the chain leaves the chain unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void RemoveRegStateListener(RegStateHandler listener) {
        regStateListeners = (RegStateHandler) Delegate.Remove(regStateListeners, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void AddIncomingCallListener(IncomingCallHandler listener) {
        incomingCallListeners = (IncomingCallHandler) Delegate.Combine(incomingCallListeners, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void RemoveIncomingCallListener(IncomingCallHandler listener) {
        incomingCallListeners = (IncomingCallHandler) Delegate.Remove(incomingCallListeners, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void AddCallStateListener(CallStateChangedHandler listener) {
        callStateListeners = (CallStateChangedHandler) Delegate.Combine(callStateListeners, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void RemoveCallStateListener(CallStateChangedHandler listener) {
        callStateListeners = (CallStateChangedHandler) Delegate.Remove(callStateListeners, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void AddMessageListener(MessageReceivedHandler listener) {
        messageListeners = (MessageReceivedHandler) Delegate.Combine(messageListeners, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void RemoveMessageListener(MessageReceivedHandler listener) {
        messageListeners = (MessageReceivedHandler) Delegate.Remove(messageListeners, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void AddDtmfListener(ServiceMessageHandler listener) {
        dtmfListeners = (ServiceMessageHandler) Delegate.Combine(dtmfListeners, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void RemoveDtmfListener(ServiceMessageHandler listener) {
        dtmfListeners = (ServiceMessageHandler) Delegate.Remove(dtmfListeners, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void AddMediaStateListener(DtmfDigitHandler listener) {
        mediaStateListeners = (DtmfDigitHandler) Delegate.Combine(mediaStateListeners, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void RemoveMediaStateListener(DtmfDigitHandler listener) {
        mediaStateListeners = (DtmfDigitHandler) Delegate.Remove(mediaStateListeners, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void AddErrorListener(ItemHandler listener) {
        errorListeners = (ItemHandler) Delegate.Combine(errorListeners, listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void RemoveErrorListener(ItemHandler listener) {
        errorListeners = (ItemHandler) Delegate.Remove(errorListeners, listener);
    }

    /// <summary>
    /// Creates the single instance on the first call and returns the same object on every later
    /// call.
    /// </summary>
    public static PhoneService GetInstance() {
        if (instance == null) {
            instance = new PhoneService();
        }
        return instance;
    }

    /// <summary>
    /// Returns StartEngine's status: 0 when DllInit and DllMain both returned 0, otherwise the
    /// first nonzero code.
    /// </summary>
    public int Start() {
        int result;
        try {
            // The engine is shut down before each start and the status of that call is ignored; an
            // exception from it is logged twice, once in Shutdown and once in the catch below.
            Shutdown();
            // The callbacks are handed over before StartEngine, so they are in place when DllInit
            // and DllMain run.
            SetRegStateCallback(regStateCallback);
            SetCallIncomingCallback(callIncomingCallback);
            SetCallStateCallback(callStateCallback);
            SetMessageReceivedCallback(messageReceivedCallback);
            SetDtmfDigitCallback(dtmfDigitCallback);
            SetCallMediaStateCallback(callMediaStateCallback);
            result = StartEngine();
            int registered;
            // Example: StartEngine returns 0, so registered is 1 and IsRegistered becomes true;
            // any other status, such as -1, makes it false.
            if (result == 0) {
                registered = 1;
            } else {
                registered = 0;
            }
            IsRegistered(registered != 0);
            // Flags that are false are passed to SetPriority after the engine start, whatever
            // StartEngine returned.
            if (!G711Enabled) {
                CodecPriorities.SetPriority(CodecType.Pcmu, 0);
            }
            if (!G722Enabled) {
                CodecPriorities.SetPriority(CodecType.G722, 0);
            }
            if (!OpusEnabled) {
                CodecPriorities.SetPriority(CodecType.Pcma, 0);
            }
            if (!IlbcEnabled) {
                CodecPriorities.SetPriority(CodecType.Ilbc, 0);
            }
            if (!SpeexEnabled) {
                CodecPriorities.SetPriority(CodecType.Speex8, 0);
            }
            if (!GsmEnabled) {
                CodecPriorities.SetPriority(CodecType.Gsm, 0);
            }
            if (!VideoEnabled) {
                CodecPriorities.SetPriority(CodecType.Speex16, 0);
            }
            if (!PresenceEnabled) {
                CodecPriorities.SetPriority(CodecType.G729, 0);
            }
        } catch (Exception value) {
            // An error from any step, including the codec priority calls, is logged and rethrown,
            // so the caller sees the original exception.
            Logger2.WriteException("ERROR WHILE START", value);
            throw;
        }
        return result;
    }

    public int Shutdown() {
        int result;
        try {
            result = DllShutdown();
        } catch (Exception value) {
            Logger2.WriteException("ERROR WHILE STOP", value);
            throw;
        }
        return result;
    }

    /// <summary>
    /// Example: UserName 100, Server pbx, with RegisterOnStart and IsEnabled both false, gives the
    /// uri sip:100@pbx and the registrar sip:pbx; with IsEnabled, ResolvedServer host and Port
    /// 5060, the registrar becomes sip:host;transport=5060.
    /// </summary>
    public int RegisterAccount() {
        int result;
        try {
            string uri = string.Empty;
            if (Account().RegisterOnStart) {
                uri = string.Format("sip:{0}", Account().UserName);
            } else {
                uri = string.Format("sip:{0}@{1}", Account().UserName, Account().Server);
            }
            string registrar = string.Empty;
            // When IsEnabled is set, the registrar uses ResolvedServer and Port, the same values StartEngine
            // passes for the tunnel.
            if (Account().IsEnabled) {
                registrar = string.Format("sip:{0};transport={1}", Account().ResolvedServer, Account().Port);
            } else {
                registrar = string.Format("sip:{0}", Account().Server);
            }
            // A null or empty ProxyAddress passes an empty string; any other value gets sip:
            // prefixed.
            string proxy = (string.IsNullOrEmpty(Account().ProxyAddress) ? string.Empty : string.Format("sip:{0}", Account().ProxyAddress));
            // The engine's return is stored as AccountId and reused as the account id by calls
            // and messages. CallState becomes Idle whatever that return was.
            Account().AccountId = DllRegisterAccount(uri, registrar, Account().AuthUser, Account().UserName, Account().Password, proxy, true);
            CallState(PhoneServiceState.Idle);
            result = Account().AccountId;
        } catch (Exception value) {
            Logger2.WriteException("ERROR WHILE REGISTER", value);
            throw;
        }
        return result;
    }

    /// <summary>
    /// Removes all engine accounts, then registers Account again; the value returned is
    /// RegisterAccount's account id, and the status from RemoveAccounts is discarded.
    /// </summary>
    public int ReregisterAccount() {
        int result;
        try {
            result = 0;
            result = instance.RemoveAccounts();
            result = instance.RegisterAccount();
        } catch (Exception value) {
            Logger2.WriteException("ERROR WHILE RESTART", value);
            throw;
        }
        return result;
    }

    public int RemoveAccounts() {
        int result;
        try {
            result = DllRemoveAccounts();
        } catch (Exception value) {
            Logger2.WriteException("ERROR WHILE REMOVE ACCOUNTS", value);
            throw;
        }
        return result;
    }

    /// <summary>
    /// With sendMessageFirst, SendInstantMessage sends a formatted SMS before dialing; if that
    /// throws, no call is placed and the exception is logged at each level: SendSms,
    /// SendInstantMessage and here.
    /// </summary>
    public int MakeCall(string number, bool sendMessageFirst) {
        int result;
        try {
            if (sendMessageFirst) {
                SendInstantMessage(number);
            }
            // The number goes through Account().FormatUri; the engine's return is stored in
            // currentCallId, so ReleaseCall and SendDtmfTone act on the newest call, and it is
            // also returned.
            currentCallId = DllMakeCall(Account().AccountId, Account().FormatUri(number));
            result = currentCallId;
        } catch (Exception value) {
            Logger2.WriteException("ERROR WHILE MAKE CALL", value);
            throw;
        }
        return result;
    }

    /// <summary>
    /// Same as MakeCall without the message step.
    /// </summary>
    public int MakeCallTo(string number) {
        int result;
        try {
            currentCallId = DllMakeCall(Account().AccountId, Account().FormatUri(number));
            result = currentCallId;
        } catch (Exception value) {
            Logger2.WriteException("ERROR WHILE MAKE CALL", value);
            throw;
        }
        return result;
    }

    /// <summary>
    /// Ends only the call in currentCallId; the engine status is ignored.
    /// </summary>
    public void ReleaseCall() {
        try {
            DllReleaseCall(currentCallId);
        } catch (Exception value) {
            Logger2.WriteException("ERROR WHILE END CALL", value);
            throw;
        }
    }

    public void ReleaseAllCalls() {
        try {
            DllReleaseAllCalls();
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT END ALL CALLS", value);
            throw;
        }
    }

    /// <summary>
    /// Makes the last offered call the current one before answering it with 200 OK, so later
    /// ReleaseCall and SendDtmfTone act on it; with no offered call, -1 is passed.
    /// </summary>
    public void AnswerCall() {
        try {
            currentCallId = incomingCallId;
            DllAnswerCall(currentCallId, 200);
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT ANSWER INCOMING CALL", value);
            throw;
        }
    }

    /// <summary>
    /// Replies 486 Busy Here to the last offered call without changing currentCallId.
    /// </summary>
    public void RejectCall() {
        try {
            DllAnswerCall(incomingCallId, 486);
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT BUSY INCOMING CALL", value);
            throw;
        }
    }

    /// <summary>
    /// Uses incomingCallId, so it targets the last offered call even if another call was placed
    /// since; HangUpCallById takes the id explicitly.
    /// </summary>
    public void HangUpCall() {
        try {
            DllMakeConference(incomingCallId);
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT HOLD MAIN CALL", value);
            throw;
        }
    }

    public void HangUpCallById(int callId) {
        try {
            DllMakeConference(callId);
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT HOLD MAIN CALL", value);
            throw;
        }
    }

    /// <summary>
    /// Hold and retrieve take an explicit call id and ignore the engine status.
    /// </summary>
    public void HoldCall(int callId) {
        try {
            DllHoldCall(callId);
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT RETRIEVE HELD CALL", value);
            throw;
        }
    }

    public void RetrieveCall(int callId) {
        try {
            DllRetrieveCall(callId);
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT MAKE CONFERENCE CALL", value);
            throw;
        }
    }

    public void DialDtmf(string digits) {
        try {
            DllRecord(digits);
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT DIAL DTMF", value);
            throw;
        }
    }

    public void StopRecording() {
        try {
            DllStopRecording();
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT STOP RECORD", value);
            throw;
        }
    }

    /// <summary>
    /// Sends the digits on currentCallId with mode 1; if no call was made or answered yet,
    /// currentCallId is still 0.
    /// </summary>
    public void SendDtmfTone(string digits) {
        try {
            DllDialDtmf(currentCallId, digits, 1);
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT SEND INFO DTMF", value);
            throw;
        }
    }

    public void SetMicrophoneLevel(float level) {
        try {
            DllSetMicrophoneLevel(level);
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT SET MIC LEVEL", value);
            throw;
        }
    }

    /// <summary>
    /// Unlike the other wrappers, this failure is logged with WriteEntry, so only the text is
    /// written, without the exception type or message.
    /// </summary>
    public void SetSpeakerLevel(float level) {
        try {
            DllSetSpeakerLevel(level);
        } catch (Exception value) {
            Logger2.WriteEntry("ERROR AT SET SPEAKER LEVEL");
            throw;
        }
    }

    /// <summary>
    /// A direct message comes from "sip:" plus UserName with no domain. Otherwise the domain from
    /// Server is added. Null text throws and is logged.
    /// </summary>
    public void SendMessage(string destination, string text, bool direct) {
        try {
            if (direct) {
                string from = string.Format("sip:{0}", Account().UserName);
                // A one-character body gets @ appended, so a becomes a@; longer text is sent as it
                // is, and destination goes through FormatUri.
                string body = ((text.Length == 1) ? (text + "@") : text);
                // The extra argument is null here; SendSms passes serviceMessage in that slot.
                DllSendSms(Account().AccountId, body, Account().FormatUri(destination), from, null);
            } else {
                string fromWithDomain = string.Format("sip:{0}@{1}", Account().UserName, Account().Server);
                string bodyWithDomain = ((text.Length == 1) ? (text + "@") : text);
                DllSendSms(Account().AccountId, bodyWithDomain, Account().FormatUri(destination), fromWithDomain, null);
            }
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT SEND IM", value);
            throw;
        }
    }

    /// <summary>
    /// Sends text to a destination read from the resources and formatted by FormatUri, from sip:
    /// plus UserName with no domain; serviceMessage, null until a matching message arrives, goes as
    /// the extra argument.
    /// </summary>
    public void SendSms(string text) {
        try {
            string from = string.Format("sip:{0}", Account().UserName);
            string body = ((text.Length == 1) ? (text + "@") : text);
            DllSendSms(Account().AccountId, body, Account().FormatUri(ResourceStrings.GetString(410349582)), from, serviceMessage);
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT SEND IM USING P2P", value);
            throw;
        }
    }

    /// <summary>
    /// The resource template is formatted with number as its first placeholder and sent through
    /// SendSms, so a failure is logged by SendSms and again here.
    /// </summary>
    public void SendInstantMessage(string number) {
        try {
            string text = string.Format(ResourceStrings.GetString(410327166), number);
            instance.SendSms(text);
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT CREATE LOOP", value);
            throw;
        }
    }

    /// <summary>
    /// The encryption setters and getters pass straight through to the engine; exceptions are
    /// logged with the method name and rethrown.
    /// </summary>
    public void SetEncryptionAvailable(bool available) {
        try {
            DllSetEncryptionAvailable(available);
        } catch (Exception value) {
            Logger2.WriteException("Exception occured at SetEncryptionAvailable", value);
            throw;
        }
    }

    public bool IsEncryptionAvailable() {
        bool result;
        try {
            result = DllGetEncryptionAvailable();
        } catch (Exception value) {
            Logger2.WriteException("Exception occured at GetEncryptionAvailable", value);
            throw;
        }
        return result;
    }

    public void SetEncryptedCall(bool encrypted) {
        try {
            DllSetEncryptedCall(encrypted);
        } catch (Exception value) {
            Logger2.WriteException("Exception occured at SetEncryptedCall", value);
            throw;
        }
    }

    public bool IsEncryptedCall() {
        bool result;
        try {
            result = DllGetEncryptedCall();
        } catch (Exception value) {
            Logger2.WriteException("Exception occured at GetEncryptedCall", value);
            throw;
        }
        return result;
    }

    /// <summary>
    /// Order: the port into SipConfig, the user agent, the tunnel settings when IsEnabled, then the
    /// config object, then DllInit and DllMain, so the engine receives the updated Port before
    /// DllInit.
    /// </summary>
    private int StartEngine() {
        int result;
        try {
            int status = -1;
            // Copying the port first means the SipConfig passed below carries the account's port
            // and not the default 5060.
            SipConfig.Port = Account().Port;
            DllSetUserAgent(Account().UserAgent);
            if (Account().IsEnabled) {
                DllSetTunnelIP(Account().ResolvedServer);
                // When IsEnabled is false no tunnel setter is called, so this code does not clear
                // tunnel values set by an earlier start.
                DllSetTunnelPort((ushort) Account().Port);
            }
            DllSetSipConfig(SipConfig);
            status = DllInit();
            // A nonzero DllInit status is returned and DllMain is skipped; otherwise 0 | DllMain()
            // equals DllMain's status, so 0 followed by 3 gives 3.
            if (status != 0) {
                result = status;
            } else {
                status = status | DllMain();
                result = status;
            }
        } catch (Exception value) {
            Logger2.WriteException("ERROR DURING ENGINE START", value);
            throw;
        }
        return result;
    }

    /// <summary>
    /// Example: sip:100@host gives start 0, end 7 and Substring(4, 3), which is 100. A missing
    /// sip:, a missing @, or an @ that first appears before sip: gives an empty string; because the
    /// three characters after s are ip:, end is at least start + 4 and the length is never
    /// negative. A null uri throws and is logged.
    /// </summary>
    private static string GetUserName(string uri) {
        string result;
        try {
            int start = uri.IndexOf("sip:");
            int end = uri.IndexOf('@');
            string text = string.Empty;
            if (start < 0 || end <= start) {
                result = text;
            } else {
                text = uri.Substring(start + 4, end - start - 4);
                result = text;
            }
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT GET USERNAME", value);
            throw;
        }
        return result;
    }

    /// <summary>
    /// Passes the code and SipStatusText.GetStatusText(code) to the listeners and always returns 1 to the engine.
    /// </summary>
    private static int OnRegState(int accountId, int code) {
        try {
            if (regStateListeners != null) {
                regStateListeners(code, SipStatusText.GetStatusText(code));
            }
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT RegStateCallback", value);
            throw;
        }
        return 1;
    }

    /// <summary>
    /// Returns 0 after a busy reply while the service is InCall, 0 with no reply when nobody
    /// listens, and otherwise the engine status of the 180 Ringing reply sent after the listeners
    /// return.
    /// </summary>
    private static int OnCallIncoming(int callId, string from) {
        int result;
        try {
            if (instance.CallState() == PhoneServiceState.InCall) {
                DllAnswerCall(callId, 486);
                result = 0;
            } else {
                // Stored before the listeners run, so a listener may call AnswerCall or RejectCall
                // at once, and both read incomingCallId.
                incomingCallId = callId;
                // With no listeners, incomingCallId is still updated but no provisional reply is
                // sent.
                if (incomingCallListeners == null) {
                    result = 0;
                } else {
                    // Listeners get the caller's user part, so from sip:100@host they get 100.
                    incomingCallListeners(incomingCallId, GetUserName(from));
                    int status = DllAnswerCall(callId, 180);
                    result = status;
                }
            }
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT CallIncoming", value);
            throw;
        }
        return result;
    }

    private static int OnCallState(int callId, CallState state, int code, string text) {
        try {
            // Disconnected is stored as Null, which returns the field to its starting value, while
            // listeners still receive the original state with its code and text.
            currentCallState = ((state == global::CallState.Disconnected) ? global::CallState.Null : state);
            if (callStateListeners != null) {
                callStateListeners(callId, state, code, text);
            }
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT CallStateCallback", value);
            throw;
        }
        return 0;
    }

    private static int OnMessageReceived(string from, string text, string data) {
        // Every received message is logged through WriteEntry before any check.
        Logger2.WriteEntry("ERROR AT MessageReceivedCallback: Text: " + from + " from: " + text);
        try {
            // Text that starts with the resource prefix is treated as a service message: its data
            // replaces serviceMessage, and the raw from, text and data go to dtmfListeners. Any
            // other text goes to messageListeners with only the sender's user part. A null text
            // throws here and is logged.
            if (text.StartsWith(ResourceStrings.GetString(410350244))) {
                serviceMessage = data;
                if (dtmfListeners != null) {
                    dtmfListeners(from, text, data);
                }
            } else if (messageListeners != null) {
                messageListeners(GetUserName(from), text);
            }
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT MessageReceivedCallback", value);
            throw;
        }
        return 0;
    }

    /// <summary>
    /// Forwards only the digit to mediaStateListeners; the call id is not passed on.
    /// </summary>
    private static int OnDtmfDigit(int callId, int digit) {
        try {
            if (mediaStateListeners != null) {
                mediaStateListeners(digit);
            }
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT DtmfDigitCallback", value);
            throw;
        }
        return 0;
    }

    /// <summary>
    /// Passes the CallMediaState to errorListeners unchanged.
    /// </summary>
    private static int OnCallMediaState(CallMediaState info) {
        try {
            if (errorListeners != null) {
                errorListeners(info);
            }
        } catch (Exception value) {
            Logger2.WriteException("ERROR AT CallMediaStateCallback", value);
            throw;
        }
        return 0;
    }

    /// <summary>
    /// These are the signatures the native engine calls back through; each int return goes back to
    /// the engine.
    /// </summary>
    private delegate int RegStateCallback(int accountId, int code);

    private delegate int CallIncomingCallback(int callId, string from);

    private delegate int CallStateCallback(int callId, CallState state, int code, string text);

    private delegate int DtmfDigitCallback(int callId, int digit);

    private delegate int MessageReceivedCallback(string from, string text, string data);

    private delegate int CallMediaStateCallback(CallMediaState info);
}
