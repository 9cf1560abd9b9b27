/*
 * Maps eight codec types to name strings and sets a codec's priority in the native library by
 * passing its mapped name. The static constructor builds the map once, before the first use of
 * either member.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal sealed class CodecPriorities
{
    private static readonly Dictionary<CodecType, string> codecNames;

    [DllImport("pjsipDll_mobile.dll", EntryPoint = "dll_setCodecPriority")]
    private static extern int SetCodecPriorityNative(string codecName, int priority);

    static CodecPriorities()
    {
        Dictionary<CodecType, string> names = new Dictionary<CodecType, string>();
        names.Add(CodecType.Pcmu, ResourceStrings.GetString(410347753));
        names.Add(CodecType.Pcma, ResourceStrings.GetString(410347737));
        names.Add(CodecType.Gsm, ResourceStrings.GetString(410347721));
        names.Add(CodecType.Ilbc, ResourceStrings.GetString(410347705));
        names.Add(CodecType.Speex8, ResourceStrings.GetString(410347689));
        names.Add(CodecType.Speex16, ResourceStrings.GetString(410347678));
        names.Add(CodecType.G722, ResourceStrings.GetString(410347657));
        names.Add(CodecType.G729, ResourceStrings.GetString(410348411));
        codecNames = names;
    }

    /// <summary>
    /// Returns the shared dictionary itself, so a caller's changes affect later SetPriority calls.
    /// </summary>
    public static Dictionary<CodecType, string> CodecNames
    {
        get { return codecNames; }
    }

    public static void SetPriority(CodecType codec, int priority)
    {
        // A codec type with no entry throws KeyNotFoundException before the native call.
        SetCodecPriorityNative(codecNames[codec], priority);
    }
}
