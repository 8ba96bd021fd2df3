namespace Assets.FenvilorLib.Unity3D.NativePlugins
{
    /// <summary>
    /// Hands out the native plug-in of the device the game runs on.
    /// </summary>
    public class NativePluginFactory
    {
        public INativePlugin GetNativePlugin()
        {
            return new DeviceNativePlugin();
        }
    }
}
