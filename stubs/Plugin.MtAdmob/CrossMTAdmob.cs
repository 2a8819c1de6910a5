// Stand-in for MarcTron's AdMob plugin (not served here, and an ad service): it shows no ad, it
// writes one line for each loaded interstitial that is shown.
using System;
using Xamarin.Forms;

namespace MarcTron.Plugin.Controls
{
    public class MTAdView : View { }
}

namespace MarcTron.Plugin
{
    public class CrossMTAdmob
    {
        string loaded;

        public static CrossMTAdmob Current { get; } = new CrossMTAdmob();
        public bool ComplyWithFamilyPolicies { get; set; }

        public void LoadInterstitial(string unitId) =>
            loaded = $"interstitial {unitId} shown, family policies: {ComplyWithFamilyPolicies}";

        public void ShowInterstitial()
        {
            if (loaded != null) Console.WriteLine(loaded);
            loaded = null;
        }
    }
}
