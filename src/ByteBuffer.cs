using System;
using System.Text;

/// <summary>
/// A TAPI variable-size structure in a byte buffer (here LINEDEVCAPS): its total size leads, the
/// line fills the needed and used sizes, and the strings follow the fixed part.
/// </summary>
public class ByteBuffer
{
    protected byte[] buffer;

    private string lineName = string.Empty;

    public ByteBuffer(int size)
    {
        buffer = new byte[size];
        Alloc();
    }

    /// <summary>
    /// Clears the buffer and writes its total size, as TAPI needs before each call.
    /// </summary>
    public virtual void Alloc()
    {
        Array.Clear(buffer, 0, buffer.Length);
        BitConverter.GetBytes(buffer.Length).CopyTo(buffer, 0);
    }

    public byte[] Get()
    {
        return buffer;
    }

    public void Set(byte[] data)
    {
        buffer = data;
        Alloc();
    }

    public int NeededSize
    {
        get { return BitConverter.ToInt32(buffer, 4); }
    }

    /// <summary>
    /// Reads the line name (dwLineNameSize @32, dwLineNameOffset @36, UTF-16) out of the buffer.
    /// </summary>
    public virtual void Dealloc()
    {
        int size = BitConverter.ToInt32(buffer, 32);
        int offset = BitConverter.ToInt32(buffer, 36);
        if (size > 0 && offset + size <= buffer.Length)
            lineName = Encoding.Unicode.GetString(buffer, offset, size).TrimEnd('\0');
    }

    public string GetLineName()
    {
        return lineName;
    }
}
