// Stand-in for UnityEngine.Animator (Unity engine): keeps the parameters its controller would read; no states run.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }
    }
}
