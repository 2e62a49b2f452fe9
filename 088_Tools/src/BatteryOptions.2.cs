/*
 * Shared instance, created on first Instance access, holding one BoolOption keyed
 * "triggerBatteryWarning" with default false.
 */
namespace Tools
{
    public class BatteryOptions
    {
        static BatteryOptions _instance;
        public static BatteryOptions Instance => _instance ??= new BatteryOptions();

        public readonly BoolOption LowBatteryWarning = new BoolOption("triggerBatteryWarning",false, true);
    }
}
