/*
 * Wraps Windows CE native calls that show or hide a form's Start icon and input-panel button, and
 * that switch the current input method. GetInputMethodClsid walks the subkeys of a fixed registry
 * key and keeps those whose flag value matches a constant. It returns the first kept name whose
 * lowercased display name matches another constant, otherwise the first kept one, and
 * SetCurrentInputMethod parses that name as a GUID.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

public sealed partial class WindowUtilities
{
	private partial struct InputMethodEntry
	{
		/// <summary>
		/// Registry subkey name recorded for an input method that passed the flag check.
		/// </summary>
		private string clsid;

		private string displayName;

		public InputMethodEntry(string clsid, string displayName)
		{
			this.clsid = clsid;
			this.displayName = displayName;
		}
	}

	[DllImport("CoreDll.DLL")]
	public static extern bool SipShowIM(int imOption);

	[DllImport("CoreDll.DLL")]
	public static extern bool SipSetCurrentIM(byte[] imGuid);

	[DllImport("aygshell.dll")]
	private static extern int SHFullScreen(IntPtr hwndRequester, int dwState);

	[DllImport("CoreDll.DLL")]
	private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

	[DllImport("CoreDll.DLL")]
	private static extern int GetClassName(IntPtr hwnd, StringBuilder lpString, int nMaxCount);

	public static bool SetStartIconVisible(Form form, bool visible)
	{
		// Passing false picks 32 and true picks 16; SHFullScreen signals success with a nonzero
		// result, hence the comparison below.
		int state = ((!visible) ? 32 : 16);
		int result = SHFullScreen(FindFormWindow(form), state);
		return result != 0;
	}

	public static bool SetSipButtonVisible(Form form, bool visible)
	{
		// Same pattern as the Start icon, with 8 to hide and 4 to show.
		int state = ((!visible) ? 8 : 4);
		int result = SHFullScreen(FindFormWindow(form), state);
		return result != 0;
	}

	private static IntPtr FindFormWindow(Form form)
	{
		// A null class name makes FindWindow match by caption alone, so this finds a top-level
		// window titled form.Text, or zero if none.
		return FindWindow((string)null, form.Text);
	}

	public static bool SetCurrentInputMethod()
	{
		string text = GetInputMethodClsid();
		if (text == null)
			return false;
		// The Guid constructor throws FormatException when the subkey name is not in a GUID
		// format.
		Guid guid = new Guid(text);
		return SipSetCurrentIM(guid.ToByteArray());
	}

	private static string GetInputMethodClsid()
	{
		uint hKeyHive = 0u;
		ArrayList entries = new ArrayList(10);
		RegistryNativeMethods.RegOpenKeyEx(2147483648u, cj.alt(612359728), 0, 0u, ref hKeyHive);
		uint index = 0u;
		uint nameLength = 255u;
		uint classLength = 255u;
		string nameBuffer = new string(' ', (int)nameLength);
		string classBuffer = new string(' ', (int)classLength);
		// index++ moves to the next subkey on each call; the loop stops at the first nonzero
		// status, which includes the end of the enumeration.
		while (RegistryNativeMethods.RegEnumKeyEx(hKeyHive, index++, nameBuffer, ref nameLength, IntPtr.Zero, classBuffer, ref classLength, IntPtr.Zero) == 0)
		{
			string keyName = nameBuffer.Substring(0, (int)nameLength);
			uint hKey = 0u;
			int result = RegistryNativeMethods.RegOpenKeyEx(hKeyHive, keyName + cj.alt(612359716), 0u, 0u, ref hKey);
			if (result == 0)
			{
				// Four bytes hold at most two UTF-16 characters; pcbData comes back as the number
				// of bytes read, so a 4-byte result decodes to two characters before TrimAtNull.
				uint pcbData = 4u;
				uint type = 0u;
				byte[] lpData = new byte[pcbData];
				result = RegistryNativeMethods.RegQueryValueEx(hKey, string.Empty, 0u, ref type, lpData, ref pcbData);
				if (result == 0)
				{
					string flag = RegistryNativeMethods.TrimAtNull(Encoding.Unicode.GetString(lpData, 0, (int)pcbData));
					if (flag == cj.alt(612352026))
					{
						pcbData = 255u;
						type = 0u;
						lpData = new byte[pcbData];
						uint hKey2 = 0u;
						result = RegistryNativeMethods.RegOpenKeyEx(hKeyHive, keyName, 0u, 0u, ref hKey2);
						if (result == 0)
						{
							result = RegistryNativeMethods.RegQueryValueEx(hKey2, string.Empty, 0u, ref type, lpData, ref pcbData);
							if (result == 0)
							{
								string inputMethodName = RegistryNativeMethods.TrimAtNull(Encoding.Unicode.GetString(lpData, 0, (int)pcbData));
								entries.Add(new InputMethodEntry(keyName, inputMethodName));
								// A match ends the search at once; any other name stays in entries
								// for the fallback below.
								if (inputMethodName.ToLower() == cj.alt(612359756))
								{
									return keyName;
								}
							}
							RegistryNativeMethods.RegCloseKey(hKey2);
						}
					}
				}
				RegistryNativeMethods.RegCloseKey(hKey);
			}
			// The enumeration call overwrites these with the lengths it returned, for example 38
			// after a 38-character name, so they are reset or a longer next name would not fit.
			nameLength = 255u;
			classLength = 255u;
		}
		RegistryNativeMethods.RegCloseKey(hKeyHive);
		// Falls back to the first qualifying entry; null when none qualified.
		return entries.Count == 0 ? null : ((InputMethodEntry)entries[0]).GetClsid();
	}
}
