using System;
using System.Runtime.InteropServices;
using System.Text;

internal sealed partial class LicenseChecker
{
    private sealed partial class DeviceInfo
    {
        /// <summary>
        /// Reads the radio's LINEGENERALINFO (manufacturer, model, revision, serial number,
        /// subscriber number) from the first line that gives it. Nothing is read when TAPI or no
        /// line answers.
        /// </summary>
        private void ValidateDevice()
        {
            LineInitParams initParams = new LineInitParams();
            initParams.TotalSize = (uint)Marshal.SizeOf(typeof(LineInitParams));
            initParams.Options = 2;
            IntPtr lineApp;
            int numDevs;
            int version = 0x20000;
            if (LineNativeMethods.LineInitializeEx(out lineApp, IntPtr.Zero, IntPtr.Zero, null, out numDevs, ref version, ref initParams) != 0)
                return;
            try
            {
                for (int device = 0; device < numDevs; device++)
                {
                    int apiVersion;
                    LineVersionInfo extension;
                    IntPtr hLine;
                    if (LineNativeMethods.LineNegotiateApiVersion(lineApp, device, 0x10004, 0x20000, out apiVersion, out extension) != 0
                        || LineNativeMethods.LineOpen(lineApp, device, out hLine, apiVersion, 0, IntPtr.Zero, 1, 4, IntPtr.Zero) != 0)
                        continue;
                    try
                    {
                        byte[] info = new byte[1024];
                        BitConverter.GetBytes(info.Length).CopyTo(info, 0);
                        if (LineNativeMethods.LineGetGeneralInfo(hLine, info) == 0)
                        {
                            valueapp = ReadString(info, 12);
                            valuevalue = ReadString(info, 20);
                            valueinput = ReadString(info, 28);
                            valueupdatenote = ReadString(info, 36);
                            valueusernote = ReadString(info, 44);
                            return;
                        }
                    }
                    finally
                    {
                        LineNativeMethods.LineClose(hLine);
                    }
                }
            }
            finally
            {
                LineNativeMethods.LineShutdown(lineApp);
            }
        }

        /// <summary>
        /// The radio's serial number (IMEI), or null when it could not be read.
        /// </summary>
        public string GetDeviceId()
        {
            return valueupdatenote;
        }

        /// <summary>
        /// A UTF-16 string of the buffer given by its size and offset fields at sizeAt.
        /// </summary>
        private static string ReadString(byte[] info, int sizeAt)
        {
            int size = BitConverter.ToInt32(info, sizeAt);
            int offset = BitConverter.ToInt32(info, sizeAt + 4);
            if (size <= 0 || offset + size > info.Length)
                return string.Empty;
            return Encoding.Unicode.GetString(info, offset, size).TrimEnd('\0');
        }
    }
}
