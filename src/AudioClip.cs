using System;
using System.Collections.Generic;
using System.IO;
using System.Media;

/// <summary>
/// A sound as wave data (PCM, 8000 Hz, 16 bit, mono), and the key tones (DTMF) of the keypad.
/// </summary>
internal sealed class AudioClip
{
    private const int SampleRate = 8000;

    /// <summary>
    /// Each key's tone, made by gsh: its row and column frequencies for 100 ms.
    /// </summary>
    private static Dictionary<char, short[]> keyTones = new Dictionary<char, short[]>();

    private byte[] wave;

    public AudioClip(byte[] wave)
    {
        this.wave = wave;
    }

    /// <summary>
    /// Plays the sound once, without waiting for it.
    /// </summary>
    public void Play()
    {
        new SoundPlayer(new MemoryStream(wave)).Play();
    }

    /// <summary>
    /// Plays the key tones of the digits, one after another with 50 ms between them; characters
    /// without a tone are passed over.
    /// </summary>
    public static void PlayKeyTones(string digits)
    {
        List<short> samples = new List<short>();
        foreach (char key in digits.ToUpper())
        {
            if (keyTones.ContainsKey(key))
            {
                samples.AddRange(keyTones[key]);
                samples.AddRange(new short[SampleRate / 20]);
            }
        }
        if (samples.Count > 0)
            new AudioClip(Wave(samples.ToArray())).Play();
    }

    /// <summary>
    /// Makes the key tones.
    /// </summary>
    public static void CreateKeyTones()
    {
        string keys = "123A456B789C*0#D";
        int[] rows = { 697, 770, 852, 941 };
        int[] columns = { 1209, 1336, 1477, 1633 };
        for (int i = 0; i < keys.Length; i++)
        {
            short[] tone = new short[SampleRate / 10];
            for (int n = 0; n < tone.Length; n++)
            {
                double t = (double)n / SampleRate;
                tone[n] = (short)(8000 * (Math.Sin(2 * Math.PI * rows[i / 4] * t) + Math.Sin(2 * Math.PI * columns[i % 4] * t)));
            }
            keyTones[keys[i]] = tone;
        }
    }

    /// <summary>
    /// The wave data of the program's named sound (ring, busy, message). The sounds are hidden
    /// resources that are not in the repo: each is a placeholder of one second of silence.
    /// </summary>
    public static byte[] GetSound(string name)
    {
        return Wave(new short[SampleRate]);
    }

    private static byte[] Wave(short[] samples)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(new char[] { 'R', 'I', 'F', 'F' });
        writer.Write(36 + samples.Length * 2);
        writer.Write(new char[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
        writer.Write(16);
        writer.Write((short)1);
        writer.Write((short)1);
        writer.Write(SampleRate);
        writer.Write(SampleRate * 2);
        writer.Write((short)2);
        writer.Write((short)16);
        writer.Write(new char[] { 'd', 'a', 't', 'a' });
        writer.Write(samples.Length * 2);
        foreach (short sample in samples)
            writer.Write(sample);
        return stream.ToArray();
    }
}
