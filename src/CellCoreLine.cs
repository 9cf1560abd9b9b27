/*
 * Declares static entry points into the native cellcore library so managed code can read and
 * change a cellular line's settings: call barring, call waiting, caller-ID sending, HSCSD, GPRS
 * class, mute, equipment state, operator registration and USSD. Each method takes the line handle
 * first and returns the native int result unchanged, with no checking or translation. Results come
 * back through out parameters or through byte arrays the caller allocates. The class keeps no
 * state, so every call goes straight to native code.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native cellular line functions of the phone's radio.
/// </summary>
public sealed class CellCoreLine
{
    /// <summary>
    /// The int result is passed back as is, so callers must check it themselves before relying on
    /// the out values.
    /// </summary>
    [DllImport("cellcore", EntryPoint = "lineGetCallBarringCaps")]
    public static extern int lineGetCallBarringCaps(IntPtr hLine, out BarringInfo modes, out int classes);

    /// <summary>
    /// No CharSet is given on these imports, so string parameters such as the password use the
    /// platform's default string marshalling.
    /// </summary>
    [DllImport("cellcore", EntryPoint = "lineGetCallBarringState")]
    public static extern int lineGetCallBarringState(IntPtr hLine, BarringInfo mode, out int classes, string password);

    [DllImport("cellcore", EntryPoint = "lineGetCallWaitingCaps")]
    public static extern int lineGetCallWaitingCaps(IntPtr hLine, out int classes);

    [DllImport("cellcore", EntryPoint = "lineGetCallWaitingState")]
    public static extern int lineGetCallWaitingState(IntPtr hLine, out int classes);

    [DllImport("cellcore", EntryPoint = "lineGetCurrentAddressID")]
    public static extern int lineGetCurrentAddressID(IntPtr hLine, out int addressId);

    /// <summary>
    /// The four HSCSD values are plain positional ints, so their order must match the native
    /// signature exactly. The same holds for the caps, state and set variants.
    /// </summary>
    [DllImport("cellcore", EntryPoint = "lineGetCurrentHSCSDStatus")]
    public static extern int lineGetCurrentHSCSDStatus(IntPtr hLine, out int value1, out int value2, out int value3, out int value4);

    /// <summary>
    /// The byte array's contents are written by native code, and there is no length argument. The
    /// caller must therefore allocate a buffer whose size and layout match what the native side
    /// writes.
    /// </summary>
    [DllImport("cellcore", EntryPoint = "lineGetCurrentOperator")]
    public static extern int lineGetCurrentOperator(IntPtr hLine, byte[] operatorData);

    /// <summary>
    /// The out type is filled straight from native memory, so its managed layout must match the
    /// native one.
    /// </summary>
    [DllImport("cellcore", EntryPoint = "lineGetCurrentSystemType")]
    public static extern int lineGetCurrentSystemType(IntPtr hLine, out SystemTypeInfo systemType);

    [DllImport("cellcore", EntryPoint = "lineGetEquipmentState")]
    public static extern int lineGetEquipmentState(IntPtr hLine, out int equipmentState, out EquipmentInfo radioSupport);

    /// <summary>
    /// This call fills a caller-allocated buffer with no length argument, just as the operator
    /// query does.
    /// </summary>
    [DllImport("cellcore", EntryPoint = "lineGetGeneralInfo")]
    public static extern int lineGetGeneralInfo(IntPtr hLine, byte[] generalInfo);

    [DllImport("cellcore", EntryPoint = "lineGetGPRSClass")]
    public static extern int lineGetGPRSClass(IntPtr hLine, out int gprsClass);

    [DllImport("cellcore", EntryPoint = "lineGetHSCSDCaps")]
    public static extern int lineGetHSCSDCaps(IntPtr hLine, out int value1, out int value2, out int value3, out int value4, out int value5);

    [DllImport("cellcore", EntryPoint = "lineGetHSCSDState")]
    public static extern int lineGetHSCSDState(IntPtr hLine, out int value1, out int value2, out int value3, out int value4);

    [DllImport("cellcore", EntryPoint = "lineGetMuteState")]
    public static extern int lineGetMuteState(IntPtr hLine, out int muteState);

    [DllImport("cellcore", EntryPoint = "lineGetNumberCalls")]
    public static extern int lineGetNumberCalls(IntPtr hLine, out int activeCalls, out int onHoldCalls, out int pendingCalls);

    /// <summary>
    /// Operator status is also written into a buffer the caller sizes.
    /// </summary>
    [DllImport("cellcore", EntryPoint = "lineGetOperatorStatus")]
    public static extern int lineGetOperatorStatus(IntPtr hLine, byte[] operatorStatus);

    [DllImport("cellcore", EntryPoint = "lineGetRadioPresence")]
    public static extern int lineGetRadioPresence(IntPtr hLine, out RadioPresenceInfo radioPresence);

    [DllImport("cellcore", EntryPoint = "lineGetRegisterStatus")]
    public static extern int lineGetRegisterStatus(IntPtr hLine, out RegisterInfo registerStatus);

    [DllImport("cellcore", EntryPoint = "lineGetSendCallerIDState")]
    public static extern int lineGetSendCallerIDState(IntPtr hLine, out int state);

    /// <summary>
    /// The buffer length is passed separately, so bufferSize must not exceed buffer.Length, or
    /// native code may write past the array.
    /// </summary>
    [DllImport("cellcore", EntryPoint = "lineGetUSSD")]
    public static extern int lineGetUSSD(IntPtr hLine, int id, byte[] buffer, int bufferSize, out int flags);

    /// <summary>
    /// The register mode and operator format are raw ints handed through without validation.
    /// </summary>
    [DllImport("cellcore", EntryPoint = "lineRegister")]
    public static extern int lineRegister(IntPtr hLine, int registerMode, string operatorName, int operatorFormat);

    [DllImport("cellcore", EntryPoint = "lineSetCallBarringPassword")]
    public static extern int lineSetCallBarringPassword(IntPtr hLine, int barringMode, string oldPassword, string newPassword);

    [DllImport("cellcore", EntryPoint = "lineSetCallBarringState")]
    public static extern int lineSetCallBarringState(IntPtr hLine, int barringMode, int classes, string password);

    [DllImport("cellcore", EntryPoint = "lineSetCallWaitingState")]
    public static extern int lineSetCallWaitingState(IntPtr hLine, int classes, int state);

    [DllImport("cellcore", EntryPoint = "lineSetCurrentAddressID")]
    public static extern int lineSetCurrentAddressID(IntPtr hLine, int addressId);

    [DllImport("cellcore", EntryPoint = "lineSetEquipmentState")]
    public static extern int lineSetEquipmentState(IntPtr hLine, int equipmentState);

    [DllImport("cellcore", EntryPoint = "lineSetGPRSClass")]
    public static extern int lineSetGPRSClass(IntPtr hLine, int gprsClass);

    [DllImport("cellcore", EntryPoint = "lineSetHSCSDState")]
    public static extern int lineSetHSCSDState(IntPtr hLine, int value1, int value2, int value3, int value4);

    [DllImport("cellcore", EntryPoint = "lineSetMuteState")]
    public static extern int lineSetMuteState(IntPtr hLine, int muteState);

    [DllImport("cellcore", EntryPoint = "lineSetSendCallerIDState")]
    public static extern int lineSetSendCallerIDState(IntPtr hLine, int state);

    /// <summary>
    /// Here the byte array is input: the caller builds the operator record in the native layout
    /// before the call.
    /// </summary>
    [DllImport("cellcore", EntryPoint = "lineSetPreferredOperator")]
    public static extern int lineSetPreferredOperator(IntPtr hLine, byte[] operatorData);

    /// <summary>
    /// Unregister needs only the line handle.
    /// </summary>
    [DllImport("cellcore", EntryPoint = "lineUnregister")]
    public static extern int lineUnregister(IntPtr hLine);
}
