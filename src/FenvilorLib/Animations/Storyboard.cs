using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Animations
{
    // Runs its Children on frame time from Begin() on. Completed is raised once every child that does not repeat
    // forever has ended; the storyboard then stops, unless some child repeats forever (those run until Stop()).
    public class Storyboard : MonoBehaviour
    {
        public List<AnimationBase> Children = new List<AnimationBase>();

        public event EventHandler Completed;

        // the children that have ended and been left at their end
        private readonly List<AnimationBase> _ended = new List<AnimationBase>();
        private double _time;
        private bool _isEnabled;
        private bool _isCompleted;

        // between Begin() and its end or Stop()
        public bool IsEnabled
        {
            get { return _isEnabled; }
        }

        public void Begin()
        {
            _time = 0;
            _ended.Clear();
            _isCompleted = false;
            _isEnabled = true;
        }

        public void Stop()
        {
            _isEnabled = false;
        }

        private void Update()
        {
            if (!_isEnabled)
            {
                return;
            }

            _time += Time.deltaTime;

            var allEnded = true;
            var anyEnding = false;
            var anyForever = false;
            foreach (var child in Children.ToArray())
            {
                if (!_ended.Contains(child) && child.Seek(_time))
                {
                    _ended.Add(child);
                }

                var ended = _ended.Contains(child);

                if (child.RepeatForever)
                {
                    anyForever = true;
                }
                else
                {
                    anyEnding = true;
                    allEnded &= ended;
                }
            }

            // a Tick may have stopped it
            if (!_isEnabled || _isCompleted || !allEnded || (anyForever && !anyEnding))
            {
                return;
            }

            _isCompleted = true;
            if (!anyForever)
            {
                _isEnabled = false;
            }

            if (Completed != null)
            {
                Completed(this, EventArgs.Empty);
            }
        }
    }
}
