// Stand-in for the device's native plug-in behind INativePlugin (Android/iOS side of the maker's library):
// the locale is this machine's current culture; rate-us and open-app requests are recorded in Requests.
using System.Collections.Generic;
using System.Globalization;

namespace Assets.FenvilorLib.Unity3D.NativePlugins
{
    public class DeviceNativePlugin : INativePlugin
    {
        /// <summary>
        /// The store requests made so far: "RateThisApp", or "ShowOtherApp:" and the app's id.
        /// </summary>
        public static readonly List<string> Requests = new List<string>();

        public string Language()
        {
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }

        public string Country()
        {
            var name = CultureInfo.CurrentCulture.Name;
            var dash = name.LastIndexOf('-');
            return dash < 0 ? string.Empty : name.Substring(dash + 1);
        }

        public void RateThisApp()
        {
            Requests.Add("RateThisApp");
        }

        public void ShowOtherApp(string appId)
        {
            Requests.Add("ShowOtherApp:" + appId);
        }
    }
}
