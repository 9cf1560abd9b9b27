/// <summary>
/// The codecs whose priority CodecPriorities sets in the engine.
/// </summary>
internal enum CodecType {
    Pcmu,
    Pcma,
    Gsm,
    Ilbc,
    Speex8,
    Speex16,
    G722,
    G729
}
