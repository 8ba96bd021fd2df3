/*
 * Builds a list of setting controls under SettingsList from prefabs registered per control type,
 * numbering each instance and leaving type-specific setup to InitComponent.
 */
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Settings
{
    public abstract class SettingsHelperBase : MonoBehaviour
    {
        public GameObject SettingsList;

        protected readonly List<GameObject> _setttingsControls = new List<GameObject>();
        public Dictionary<Type, GameObject> _prefabsDictionary = new Dictionary<Type, GameObject>();

        public virtual void Awake()
        {
        }

        public T AddControl<T>() where T : MonoBehaviour
        {
            if (SettingsList == null)
            {
                Debug.LogError("Can`t find SettingsList.");
                return null;
            }
            // The indexer throws KeyNotFoundException for an unregistered type; the null check
            // only catches a type registered with no prefab.
            var prefab = _prefabsDictionary[typeof(T)];

            if (prefab == null)
            {
                Debug.LogError("No good prefab for specified type.");
                return null;
            }

            var newSetting = SettingsList.AddChild(prefab, true);

            // The count is taken before adding, so the first control's name gets the prefix "0.".
            newSetting.name = _setttingsControls.Count + "." + newSetting.name;
            _setttingsControls.Add(newSetting);

            var settingControlMonobehaviour = newSetting.GetComponent<T>();
            if (settingControlMonobehaviour == null)
            {
                // After the log, InitComponent still runs and null is returned.
                Debug.LogError("settingsControlMonoBehaviour is null for " + newSetting.name);
            }
            InitComponent<T>(newSetting);

            return settingControlMonobehaviour;
        }

        protected abstract void InitComponent<T>(GameObject control);
    }
}
