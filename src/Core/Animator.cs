/*
 * Runs an object's animations as timed waits on the project's coroutine runner and reports each
 * finished pass by the animation asset's name. Play starts the queue coroutine only when none is
 * running. A configuration asking to clear the queue first empties it and stops that coroutine,
 * and a null configuration means play once without clearing. Each entry stays at the head of the
 * queue during its wait and is removed afterwards, unless it loops and nothing follows it.
 */
using System.Collections;
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Management.Logic;
using UnityEngine;

namespace ElleLia.Core.Animator.Data
{
    public class AnimationDataSO : ScriptableObject
    {
        [SerializeField] private float _length = default;

        public float Length => _length;
    }

    public class AnimationPlayConfiguration
    {
        public PlayMode PlayMode;
        public bool ClearQueue;
    }

    public enum PlayMode
    {
        Once,
        Loop
    }
}

namespace ElleLia.Core.Animator.Logic
{
    public interface IAnimatorObjectManager
    {
        event Action<string> OnAnimationEnded;
        void Play(AnimationDataSO p_animation, AnimationPlayConfiguration p_configuration = null);
    }

    // Plays queued animations one after another; a looping one repeats until another is queued.
    public class AnimatorPlayerManager : LogicManager<IObjectContainer>, IAnimatorObjectManager
    {
        private readonly ICoroutinesProjectManager _coroutines;
        private readonly Queue<(AnimationDataSO Animation, PlayMode Mode)> _queue = new();
        private Coroutine _playing;

        public AnimatorPlayerManager(IObjectContainer p_container) : base(p_container)
        {
            _coroutines = p_container.Scene.Project.GetElement<ICoroutinesProjectManager>();
        }

        public event Action<string> OnAnimationEnded;

        public void Play(AnimationDataSO p_animation, AnimationPlayConfiguration p_configuration = null)
        {
            if (p_configuration?.ClearQueue == true)
            {
                _queue.Clear();
                _coroutines.StopCoroutine(_playing, this);
                _playing = null;
            }

            _queue.Enqueue((p_animation, p_configuration?.PlayMode ?? PlayMode.Once));
            // The ??= keeps one coroutine per manager; a coroutine that is already running picks
            // up the new entry.
            _playing ??= _coroutines.StartCoroutine(PlayQueue(), this);
        }

        private IEnumerator PlayQueue()
        {
            while (_queue.Count > 0)
            {
                var (animation, mode) = _queue.Peek();
                yield return new WaitForSeconds(animation.Length);

                // Example: Start (Once, 0.5 s) is queued, then Loop. Start is dequeued after 0.5
                // s, and Loop, now alone, stays and replays. Once End is queued, Loop is dequeued
                // after its current pass and End plays next.
                if (mode == PlayMode.Once || _queue.Count > 1)
                    _queue.Dequeue();
                OnAnimationEnded?.Invoke(animation.name);
            }

            // This is cleared so that the next Play starts a fresh coroutine.
            _playing = null;
        }
    }
}
