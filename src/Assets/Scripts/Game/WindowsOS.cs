using System;

public static class WindowsOS
{
    // Major version of the Windows the game runs on (5 for XP, 6 for Vista to 8.1, 10 after); 0 on other systems.
    public static int CurrentGeneration
    {
        get
        {
            OperatingSystem os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT ? os.Version.Major : 0;
        }
    }
}
