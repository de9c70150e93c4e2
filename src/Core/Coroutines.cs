/*
 * Runs coroutines for code that is not a MonoBehaviour, on one runner component created with the
 * manager. Callers find the manager in the project container and keep the returned handle to stop
 * the routine later.
 */
using System.Collections;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Management.Logic
{
    public interface ICoroutinesProjectManager
    {
        Coroutine StartCoroutine(IEnumerator p_routine, object p_owner);
        void StopCoroutine(Coroutine p_routine, object p_owner);
    }

    public class CoroutinesProjectManager : LogicManager<IProjectContainer>, ICoroutinesProjectManager
    {
        private readonly MonoBehaviour _runner = new GameObject("Coroutines").AddComponent<MonoBehaviour>();

        public CoroutinesProjectManager(IProjectContainer p_container) : base(p_container) { }

        public Coroutine StartCoroutine(IEnumerator p_routine, object p_owner) => _runner.StartCoroutine(p_routine);

        public void StopCoroutine(Coroutine p_routine, object p_owner) => _runner.StopCoroutine(p_routine);
    }
}
