using System;
using System.Runtime.InteropServices;

/// <summary>
/// The registry calls WindowUtilities reads the input methods with (coredll's RegOpenKeyEx,
/// RegEnumKeyEx, RegQueryValueEx, RegCloseKey) and the cut of a registry string at its NUL.
/// </summary>
internal static class RegistryNativeMethods
{
	[DllImport("CoreDll.DLL", EntryPoint = "RegOpenKeyExW", CharSet = CharSet.Unicode)]
	public static extern int RegOpenKeyEx(uint hKey, string subKey, uint options, uint samDesired, ref uint phkResult);

	[DllImport("CoreDll.DLL", EntryPoint = "RegEnumKeyExW", CharSet = CharSet.Unicode)]
	public static extern int RegEnumKeyEx(uint hKey, uint index, string name, ref uint nameLength, IntPtr reserved, string className, ref uint classLength, IntPtr lastWriteTime);

	[DllImport("CoreDll.DLL", EntryPoint = "RegQueryValueExW", CharSet = CharSet.Unicode)]
	public static extern int RegQueryValueEx(uint hKey, string valueName, uint reserved, ref uint type, byte[] data, ref uint dataLength);

	[DllImport("CoreDll.DLL", EntryPoint = "RegCloseKey")]
	public static extern int RegCloseKey(uint hKey);

	public static string TrimAtNull(string value)
	{
		int end = value.IndexOf('\0');
		return end < 0 ? value : value.Substring(0, end);
	}
}
