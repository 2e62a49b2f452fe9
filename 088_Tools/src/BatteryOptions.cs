/*
 * Holds two battery options, both device-only. DeviceSleepingPreventer applies
 * PreventDeviceSleeping, which defaults to true.
 */
namespace Tools {
public class BatteryOptions
{
    private static BatteryOptions _instance;
    public static BatteryOptions Instance => _instance ?? (_instance = new());

    public readonly BoolOption LowBatteryWarning = new("triggerBatteryWarning", false, true);
    public readonly BoolOption PreventDeviceSleeping = new("preventDeviceSleeping", true, true);
}
}
