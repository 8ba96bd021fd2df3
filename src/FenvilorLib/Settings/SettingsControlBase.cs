/*
 * Holds one setting value of type T: assigning Value raises OnChange with the new value, while
 * InitValue stores it silently, for example to set the initial state.
 */
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Settings
{
    public abstract class SettingsControlBase<T> : MonoBehaviour
    {
        private T _value;

        public SettingsDelegate<T> OnChange;

        public delegate void SettingsDelegate<T1>(T value) where T1 : T;

        public T Value { get { return _value; } set { _value = value;
                if (OnChange != null) OnChange(value);
            } }
        public void InitValue(T value)
        {
            _value = value;
        }

    }
}
