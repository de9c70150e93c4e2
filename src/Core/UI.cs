/*
 * Gives each panel a controller built from its scheme, holding the scene and the panel's view, and
 * runs those controllers on the project's coroutine runner. A panel counts as shown while its
 * view's GameObject is active, and ShowHidePanel routes to the overridable activation and
 * deactivation steps. Controllers find their widgets on the view through panel elements, by
 * component type and GameObject name.
 */
using System.Collections;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Management.Logic;
using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    public struct PanelControllerBaseData
    {
        public ISceneContainer SceneContainer;
        public PanelReferences PanelReferences;
    }

    // Sits on the panel's view and holds the components its controller looks up.
    public class PanelReferences : MonoBehaviour
    {
        [SerializeField] private PanelElement[] _panelElements = default;

        public PanelElement[] PanelElements => _panelElements;
    }

    [Serializable]
    public class PanelElement
    {
        [SerializeField] private Component[] _references = default;

        public T GetReference<T>(string p_name) where T : Component =>
            _references.OfType<T>().First(x => x.name == p_name);
    }

    public abstract class PanelController
    {
        protected PanelController(ref PanelControllerBaseData p_baseData)
        {
            SceneContainer = p_baseData.SceneContainer;
            PanelReferences = p_baseData.PanelReferences;
        }

        public ISceneContainer SceneContainer { get; }
        public PanelReferences PanelReferences { get; }
        /// <summary>
        /// activeSelf ignores the parents' state, so a panel can count as active under a hidden
        /// parent.
        /// </summary>
        public bool IsActive => PanelReferences.gameObject.activeSelf;

        public virtual void OnStart() { }
        public virtual void OnUpdate() { }
        public virtual void ActivationLogic() => PanelReferences.gameObject.SetActive(true);
        public virtual void DeactivationLogic() => PanelReferences.gameObject.SetActive(false);

        public void ShowHidePanel(bool p_show)
        {
            if (p_show)
                ActivationLogic();
            else
                DeactivationLogic();
        }
    }

    public abstract class PanelControllerSchemeSO : ScriptableObject
    {
        public abstract PanelController CreatePanelController(ref PanelControllerBaseData p_baseData);
    }

    public interface IUiSceneManager
    {
        T GetPanel<T>() where T : PanelController;
    }

    // Creates each panel from its scheme and view, starts them all, then updates them every frame.
    public class UiSceneManager : LogicManager<ISceneContainer>, IUiSceneManager
    {
        private readonly List<PanelController> _panels = new();

        public UiSceneManager(ISceneContainer p_container,
            params (PanelControllerSchemeSO Scheme, PanelReferences References)[] p_panels) : base(p_container)
        {
            foreach (var (scheme, references) in p_panels)
            {
                PanelControllerBaseData data = new() { SceneContainer = p_container, PanelReferences = references };
                _panels.Add(scheme.CreatePanelController(ref data));
            }

            // OnStart runs only after every controller exists. The manager is already in the scene
            // from its base constructor, so an OnStart can reach other panels through GetPanel.
            _panels.ForEach(x => x.OnStart());
            // The coroutine manager must already be in the project, or GetElement throws.
            p_container.Project.GetElement<ICoroutinesProjectManager>().StartCoroutine(UpdatePanels(), this);
        }

        public T GetPanel<T>() where T : PanelController => _panels.OfType<T>().FirstOrDefault();

        private IEnumerator UpdatePanels()
        {
            while (true)
            {
                // Yielding first puts the first update on the next frame, after OnStart.
                yield return null;
                _panels.ForEach(x => x.OnUpdate());
            }
        }
    }
}
