// Stand-in for the .NET Compact Framework's Microsoft.WindowsCE.Forms.SystemSettings: the device
// is always a touch-screen phone (PocketPC platform).
namespace Microsoft.WindowsCE.Forms
{
    public enum WinCEPlatform
    {
        WinCEGeneric,
        PocketPC,
        Smartphone
    }

    public static class SystemSettings
    {
        public static WinCEPlatform Platform
        {
            get { return WinCEPlatform.PocketPC; }
        }
    }
}
