// Stands in for the Chartboost ads SDK (ChartboostSDK): an interstitial shows nothing; the call is printed.
namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string name;

        CBLocation(string name) => this.name = name;

        public override string ToString() => name;
    }

    public static class Chartboost
    {
        public static void showInterstitial(CBLocation location) => System.Console.WriteLine("Chartboost: interstitial at " + location + " (not shown)");
    }
}
