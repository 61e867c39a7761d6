// Stand-in for PInvokeLibrary's Registry, the handheld's wrapper of the Windows CE registry calls.
// It keeps the same keys and values under HKEY_CURRENT_USER through Microsoft.Win32.Registry
// (Mono keeps them under ~/.mono/registry). 0 means success, as from the Win32 calls.
using Microsoft.Win32;

namespace PInvokeLibrary
{
	public class Registry
	{
		private const int ERROR_FILE_NOT_FOUND = 2;

		public static int CreateKey(string sKey)
		{
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey(sKey).Close();
			return 0;
		}

		/// <summary>
		/// Hands the stored string back with its terminating null, as a raw REG_SZ read gives it.
		/// A missing key or value leaves sResult as it was.
		/// </summary>
		public static int GetStringValue(string sKey, string sName, ref string sResult)
		{
			RegistryKey oKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sKey);
			if (oKey == null)
			{
				return ERROR_FILE_NOT_FOUND;
			}
			object oValue = oKey.GetValue(sName);
			oKey.Close();
			if (oValue == null)
			{
				return ERROR_FILE_NOT_FOUND;
			}
			sResult = oValue.ToString() + '\0';
			return 0;
		}

		public static int CreateValueString(string sKey, string sName, string sValue)
		{
			RegistryKey oKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(sKey);
			oKey.SetValue(sName, sValue);
			oKey.Close();
			return 0;
		}
	}
}
