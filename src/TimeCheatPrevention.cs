using System;

/// <summary>
/// The UTC time every cooldown reads. No time server is reachable, so it is the device clock.
/// </summary>
public static class TimeCheatPrevention
{
    public static DateTime GetDateTimeUTC()
    {
        return DateTime.UtcNow;
    }
}
