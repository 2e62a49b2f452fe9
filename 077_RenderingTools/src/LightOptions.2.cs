/*
 * Lazily created shared holder for the "lightEnabled" boolean option, defaulting to true, which
 * the lighting components observe.
 */
using Tools;

namespace RenderingTools
{
    public class LightOptions
    {
        private static LightOptions _instance;

        public static LightOptions Instance => _instance ?? (_instance = new LightOptions());

        public readonly BoolOption LightsEnabled;

        public LightOptions()
        {
            LightsEnabled = new BoolOption("lightEnabled", true);
        }
    }
}
