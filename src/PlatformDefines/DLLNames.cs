/*
 * Points the DllImport names at coredll.dll, the Windows CE core library.
 */
namespace EvleTro.PlatformDefines
{
	public class DLLNames
	{
		public const string user32 = "coredll.dll";
		public const string advapi32 = "coredll.dll";
	}
}
