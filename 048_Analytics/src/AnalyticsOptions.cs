/*
 * Exposes one lazily created options object that holds the analytics setting as a BoolOption under
 * the key "analyticsEnabled".
 */
using Tools;
using UnityEngine;

namespace Analytics
{
    public class AnalyticsOptions
    {
        #region Static API

        private static AnalyticsOptions _instance;

        public static AnalyticsOptions Instance => _instance ?? (_instance = new AnalyticsOptions());

        #endregion

        public readonly BoolOption AnalyticsEnabled = new BoolOption("analyticsEnabled", true, false);
    }
}
