using Assets.FenvilorLib.Unity3D.LocalStorage;

namespace Assets.FenvilorLib.Unity3D.Application
{
    /// <summary>
    /// Holds the options that notifications read.
    /// </summary>
    public class NotificationBase
    {
        public static OptionsProviderBase Options;
    }
}
