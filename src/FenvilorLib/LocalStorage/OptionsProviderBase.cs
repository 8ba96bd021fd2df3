/*
 * Stores the launch count and the first launch time as invariant-culture strings in PlayerPrefs,
 * and reads them back converted to the type of their defaults.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.LocalStorage
{
    /// <summary>
    /// Settings kept in PlayerPrefs; a value comes back with the type of its default.
    /// </summary>
    public abstract class OptionsProviderBase
    {
        private const string LaunchCountKey = "LaunchCount";
        private const string FirstLaunchKey = "FirstLaunch";

        public int LaunchCount
        {
            get { return (int)GetValueOrDefault(LaunchCountKey, 0); }
            set { Save(LaunchCountKey, value); }
        }

        public DateTime FirstLaunch
        {
            // When nothing is stored, each read returns the current time, so the result changes
            // from one read to the next.
            get { return (DateTime)GetValueOrDefault(FirstLaunchKey, DateTime.Now); }
            set { Save(FirstLaunchKey, value); }
        }

        protected object GetValueOrDefault(string key, object defaultValue)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }

            // The default's runtime type chooses the conversion, so the default must not be null;
            // for example, a stored "3" with default 0 comes back as int 3.
            return Convert.ChangeType(PlayerPrefs.GetString(key), defaultValue.GetType(), CultureInfo.InvariantCulture);
        }

        protected void Save(string key, object value)
        {
            PlayerPrefs.SetString(key, Convert.ToString(value, CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }
    }
}
