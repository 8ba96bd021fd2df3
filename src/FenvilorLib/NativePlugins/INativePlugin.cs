namespace Assets.FenvilorLib.Unity3D.NativePlugins
{
    /// <summary>
    /// What the device's native side does for the game.
    /// </summary>
    public interface INativePlugin
    {
        /// <summary>Two-letter language code of the device, e.g. "en".</summary>
        string Language();

        /// <summary>Two-letter country code of the device, e.g. "US".</summary>
        string Country();

        /// <summary>Opens the store page where the user rates this app.</summary>
        void RateThisApp();

        /// <summary>Opens the store page of another app.</summary>
        void ShowOtherApp(string appId);
    }
}
