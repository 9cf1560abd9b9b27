/*
 * Looks up strings by integer key from an encoded manifest resource and caches each result. On
 * first use, GetString opens the resource and reads a header. The header selects either one shared
 * key block or a key block per entry. For each key it seeks to an offset derived from the key and
 * reads a flagged length. It then decodes the bytes with StreamCipher, optionally masks them with
 * the public key token, decompresses them with Decompress and builds the string. Once the cache
 * holds 1412 entries, the reader and key material are released.
 */
using System.Runtime.CompilerServices;
using System.Reflection;
using System.IO;
using System.Collections.Generic;

internal static class ResourceStrings
{
    private static BinaryReader resources;
    private static byte[] bytes;
    private static short size;
    private static int state;
    private static byte[] publicKey;
    /// <summary>
    /// The capacity equals the count at which GetString closes the resource.
    /// </summary>
    private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(1412);

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int key)
    {
        string value;
        // The reader position and key fields are shared, so the whole lookup runs under one lock;
        // otherwise seeks and reads from two threads could interleave.
        lock (cache)
        {
            int position;
            int length;
            byte[] buffer;
            // The loop repeats for redirected entries; each pass checks the cache first, so an
            // already decoded target is returned at once.
            while (true)
            {
                if (cache.TryGetValue(key, out value)) return value;
                if (resources == null)
                {
                    Assembly current = Assembly.GetExecutingAssembly();
                    state = 1610370;
                    Stream manifestResourceStream = current.GetManifestResourceStream("\u2007\u2000\u2006\u2003\u2008\u200a\u2000\u2001\u2001");
                    resources = new BinaryReader(manifestResourceStream);
                    short keyLength = (short) (resources.ReadInt16() ^ unchecked((short) (-~~-(-~~-~-~-603497853) ^ -603493469)));
                    // A zero header value means each entry carries its own key block, with a fixed
                    // size or, when size is -1, a size read per entry. Otherwise one block of that
                    // length is shared by every entry.
                    if (keyLength == 0)
                    {
                        size = (short) (resources.ReadInt16() ^ unchecked((short) (~-(-~~-~-(-~~1973961280)) ^ 1973970744)));
                    }
                    else
                    {
                        bytes = resources.ReadBytes(keyLength);
                    }
                    AssemblyName name = current.GetName();
                    publicKey = name.GetPublicKeyToken();
                    // An empty token is treated the same as no token.
                    if ((publicKey != null) && (publicKey.Length == 0))
                    {
                        publicKey = null;
                    }
                    state = (state & 268435314) ^ 6788;
                }
                // The key, XORed with a constant, gives the entry offset; that offset is also
                // mixed into the per-entry size and length reads.
                position = key ^ 410322293;
                resources.BaseStream.Position = position;
                if (bytes != null)
                {
                    buffer = bytes;
                }
                else
                {
                    short entryKeyLength = (size == -1) ? (short) (resources.ReadInt16() ^ 8311 ^ position) : size;
                    buffer = (entryKeyLength == 0) ? null : resources.ReadBytes(entryKeyLength);
                }
                length = resources.ReadInt32() ^ position ^ (unchecked(-~-~-~~-(-~~-1193001613)) ^ -2142302892);
                // A length of -2 marks a redirect: the next four bytes, reordered and combined
                // with a constant, give the key to look up on the next pass.
                if (length != -2)
                {
                    break;
                }
                byte[] redirect = resources.ReadBytes(4);
                key = -950743077;
                key = (redirect[2] | (redirect[3] << 16) | (redirect[0] << 8) | (redirect[1] << 24)) ^ -key;
            }
            // The top bit marks one byte per character, the next bit marks compressed data, and
            // the low 30 bits hold the stored byte count.
            bool ascii = (length & int.MinValue) != 0;
            bool compressed = (length & 0x40000000) != 0;
            length &= 0x3fffffff;
            byte[] src = StreamCipher.Apply(buffer, resources.ReadBytes(length));
            if ((publicKey != null) != (state != 1607814))
            {
                for (int i = 0; i < length; i++)
                {
                    byte mask = publicKey[i & 7];
                    mask = (byte) ((mask << 3) | (mask >> 5));
                    src[i] ^= mask;
                }
            }
            int check = state - 12;
            int outLength;
            byte[] dst;
            if (!compressed)
            {
                dst = src;
                outLength = length;
            }
            else
            {
                // Compressed data starts with the output size in four bytes, taken high to low
                // from indexes 1, 0, 3, 2; decompression starts after them.
                outLength = src[2] | (src[0] << 16) | (src[3] << 8) | (src[1] << 24);
                dst = new byte[outLength];
                Decompress(src, 4, dst);
            }
            if (ascii && (check == 1607802))
            {
                char[] chArray = new char[outLength];
                for (int j = 0; j < outLength; j++)
                {
                    chArray[j] = (char) dst[j];
                }
                value = new string(chArray);
            }
            else
            {
                // Otherwise the bytes are read as UTF-16 little-endian.
                value = System.Text.Encoding.Unicode.GetString(dst, 0, dst.Length);
            }
            check += (127 + (check & 3)) << 5;
            if (check != 1611930)
            {
                value = (((key + length) ^ 936568) ^ (check & 1293)).ToString("X");
            }
            value = string.Intern(value);
            // The string is cached under the final key after any redirects.
            cache.Add(key, value);
            // When the count is reached the reader is closed and set to null, so a later miss
            // reopens the resource from the start.
            if (cache.Count == 1412)
            {
                resources.Close();
                resources = null;
                publicKey = null;
                bytes = null;
            }
        }
        return value;
    }

    /// <summary>
    /// A flag byte governs the next eight items. A set bit means a two-byte back-reference: count
    /// is the first byte's top six bits plus 3, distance is the low 10 bits. A clear bit copies one
    /// literal byte. For example, bytes 0x08, 0x05 give count 5 and distance 5. Returns -1 when a
    /// distance reaches before the start of the output.
    /// </summary>
    private static int Decompress(byte[] source, int offset, byte[] destination)
    {
        int written = 0;
        int flags = 0;
        int mask = 128;
        int total = destination.Length;
        while (written < total)
        {
            mask <<= 1;
            if (mask == 256)
            {
                mask = 1;
                flags = source[offset++];
            }
            if ((flags & mask) != 0)
            {
                int count = (source[offset] >> 2) + 3;
                int distance = ((source[offset] << 8) | source[offset + 1]) & 1023;
                offset += 2;
                int from = written - distance;
                if (from < 0)
                {
                    return -1;
                }
                // Copying byte by byte lets a reference overlap its own output, so distance 1
                // repeats the last byte count times; copying stops once destination is full.
                while (--count >= 0 && written < total)
                {
                    destination[written++] = destination[from++];
                }
            }
            else
            {
                destination[written++] = source[offset++];
            }
        }
        return 0;
    }
}

internal static class StreamCipher
{
    /// <summary>
    /// Decodes in place and returns the same array. Each byte is XORed with key byte 1, with the
    /// previous input byte plus 3, and with one byte from a linear congruential generator. The
    /// generator is seeded from key bytes 0 and 2 and the length, and advances every second byte,
    /// using its low byte first. Needs at least three key bytes.
    /// </summary>
    public static byte[] Apply(byte[] resourceKey, byte[] resourceBytes)
    {
        byte num = resourceKey[1];
        int length = resourceBytes.Length;
        byte previous = (byte) ((length + 11) ^ (num + 7));
        uint key = (resourceKey[0] | ((uint) resourceKey[2] << 8)) + ((uint) previous << 3);
        ushort random = 0;
        for (int i = 0; i < length; i++)
        {
            if ((i & 1) == 0)
            {
                key = unchecked(key * 214013u + 2531011u);
                random = (ushort) (key >> 16);
            }
            byte low = (byte) random;
            random >>= 8;
            byte current = resourceBytes[i];
            resourceBytes[i] = (byte) (current ^ num ^ (previous + 3) ^ low);
            previous = current;
        }
        return resourceBytes;
    }
}
