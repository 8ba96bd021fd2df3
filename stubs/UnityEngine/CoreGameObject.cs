// Stand-in for UnityEngine.GameObject, Component, Behaviour and MonoBehaviour (Unity engine): components,
// activation through the hierarchy, Unity's order of messages (Awake, OnEnable, Start, Update, OnDisable,
// OnDestroy), SendMessage to every component (private methods too) and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool ActiveSelfFlag = true;
        private bool _appliedActive;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool inactiveUntilRefresh)
        {
            this.name = name;
            Attach(new Transform());
            Engine.Objects.Add(this);
            if (!inactiveUntilRefresh)
            {
                RefreshActivation();
            }
        }

        public Transform transform
        {
            get { return (Transform) Components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return ActiveSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get { return !IsDestroyed && ActiveSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            ActiveSelfFlag = value;
            RefreshActivation();
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
        }

        internal void RefreshActivation()
        {
            bool active = activeInHierarchy;
            if (active != _appliedActive)
            {
                _appliedActive = active;
                foreach (var component in Components.ToArray())
                {
                    var behaviour = component as MonoBehaviour;
                    if (behaviour == null || component.IsDestroyed)
                    {
                        continue;
                    }
                    if (active)
                    {
                        behaviour.Activate();
                    }
                    else
                    {
                        behaviour.Deactivate();
                    }
                }
            }
            foreach (var child in transform.Children.ToArray())
            {
                child.gameObject.RefreshActivation();
            }
        }

        public Component AddComponent(Type type)
        {
            var component = (Component) Activator.CreateInstance(type, true);
            Attach(component);
            if (_appliedActive && component is MonoBehaviour behaviour)
            {
                behaviour.Activate();
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T) AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var component in Components)
            {
                if (!component.IsDestroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var component in Components)
            {
                if (!component.IsDestroyed && component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (var component in Components)
            {
                if (!component.IsDestroyed && component is T found)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            result.AddRange(GetComponents<T>());
            foreach (var child in transform.Children)
            {
                child.gameObject.CollectInChildren(result, includeInactive);
            }
        }

        /// <summary>
        /// The options are ignored: when no component has the method, nothing happens, whereas
        /// Unity logs an error under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var component in Components.ToArray())
            {
                if (!component.IsDestroyed)
                {
                    Messages.Send(component, methodName, value);
                }
            }
        }

        internal override void DestroyNow()
        {
            if (IsDestroyed)
            {
                return;
            }
            ActiveSelfFlag = false;
            RefreshActivation();
            foreach (var child in transform.Children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (var component in Components.ToArray())
            {
                component.DestroyNow();
            }
            transform.SetParent(null, false);
            IsDestroyed = true;
        }
    }

    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
            internal set { _gameObject = value; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public override string name
        {
            get { return _gameObject != null ? _gameObject.name : base.name; }
            set { _gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessage(methodName, value, options);
        }

        internal override void DestroyNow()
        {
            if (IsDestroyed)
            {
                return;
            }
            (this as MonoBehaviour)?.Deactivate();
            (this as MonoBehaviour)?.Destroyed();
            if (!(this is Transform))
            {
                gameObject.Components.Remove(this);
            }
            IsDestroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool EnabledFlag = true;

        public bool enabled
        {
            get { return EnabledFlag; }
            set
            {
                EnabledFlag = value;
                (this as MonoBehaviour)?.ApplyEnabled();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return EnabledFlag && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool EnabledApplied;
        internal bool Started;

        internal void Activate()
        {
            if (!Awoken)
            {
                Awoken = true;
                Engine.Behaviours.Add(this);
                Messages.Send(this, "Awake", null);
            }
            ApplyEnabled();
        }

        internal void Deactivate()
        {
            if (EnabledApplied)
            {
                EnabledApplied = false;
                Messages.Send(this, "OnDisable", null);
            }
            StopAllCoroutines();
        }

        internal void ApplyEnabled()
        {
            bool wanted = EnabledFlag && Awoken && !IsDestroyed && gameObject.activeInHierarchy;
            if (wanted && !EnabledApplied)
            {
                EnabledApplied = true;
                Messages.Send(this, "OnEnable", null);
            }
            else if (!wanted && EnabledApplied)
            {
                EnabledApplied = false;
                Messages.Send(this, "OnDisable", null);
            }
        }

        internal void Destroyed()
        {
            if (Awoken)
            {
                Messages.Send(this, "OnDestroy", null);
            }
            Engine.Behaviours.Remove(this);
        }

        /// <summary>
        /// The coroutine starts even when the owner or its object is inactive, where Unity refuses
        /// and logs an error. As in Unity, its first step runs at once, before this returns.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.Finished = true;
            }
        }

        /// <summary>
        /// This stops matching routines among every behaviour's coroutines, not only among this
        /// behaviour's own as in Unity.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var coroutine in Engine.Coroutines)
            {
                if (coroutine.Routine == routine)
                {
                    coroutine.Finished = true;
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in Engine.Coroutines)
            {
                if (coroutine.Owner == this)
                {
                    coroutine.Finished = true;
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal bool Finished;
        internal int ResumeFrame;
        internal float ResumeTime;
        internal bool AtEndOfFrame;
        internal Coroutine WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }

        internal bool Ready
        {
            get { return !AtEndOfFrame && ResumeFrame <= Time.frameCount && ResumeTime <= Time.time && (WaitFor == null || WaitFor.Finished); }
        }

        internal void Step()
        {
            if (Finished || Owner.IsDestroyed)
            {
                Finished = true;
                return;
            }
            WaitFor = null;
            AtEndOfFrame = false;
            ResumeTime = 0f;
            if (!Routine.MoveNext())
            {
                Finished = true;
                return;
            }
            ResumeFrame = Time.frameCount + 1;
            var current = Routine.Current;
            if (current is WaitForSeconds wait)
            {
                ResumeFrame = 0;
                ResumeTime = Time.time + wait.Seconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                AtEndOfFrame = true;
            }
            else if (current is Coroutine other)
            {
                ResumeFrame = 0;
                WaitFor = other;
            }
            else if (current is IEnumerator nested)
            {
                ResumeFrame = 0;
                WaitFor = Owner.StartCoroutine(nested);
            }
        }
    }

    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> Cache = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(object target, string methodName, object value)
        {
            var method = Find(target.GetType(), methodName);
            if (method == null)
            {
                return;
            }
            var parameters = method.GetParameters();
            // An exception thrown by the called method comes out of Invoke wrapped in a
            // TargetInvocationException and leaves the frame. Unity instead logs the exception and
            // goes on with the other messages.
            var result = method.Invoke(target, parameters.Length == 0 ? null : new[] { value });
            if (result is IEnumerator routine && target is MonoBehaviour behaviour)
            {
                behaviour.StartCoroutine(routine);
            }
        }

        private static MethodInfo Find(Type type, string methodName)
        {
            if (Cache.TryGetValue((type, methodName), out var cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (var method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length <= 1 && !method.IsGenericMethodDefinition)
                    {
                        found = method;
                        break;
                    }
                }
            }
            Cache[(type, methodName)] = found;
            return found;
        }
    }
}
