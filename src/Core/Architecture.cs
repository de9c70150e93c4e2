/*
 * Registers managers and data by type in three linked containers: a project holding databases and
 * the player, a scene pointing at its project, and objects pointing at their scene. A manager
 * joins its container from its base constructor, and other code finds it with GetElement by class
 * or interface. ObjectContainer.Install hands itself to each installer, then initializes the
 * container's initializable elements. Database assets carry a 32-bit id, and UlongID packs an id
 * with a variant.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    public interface IContainer
    {
        void AddElement(object p_element);
        T GetElement<T>(bool p_required = true);
    }

    public interface IProjectContainer : IContainer
    {
        IObjectContainer Player { get; }
        IContainer Databases { get; }
    }

    public interface ISceneContainer : IContainer
    {
        IProjectContainer Project { get; }
    }

    public interface IObjectContainer : IContainer
    {
        ISceneContainer Scene { get; }
    }

    public class ElementContainer : IContainer
    {
        protected readonly List<object> _elements = new();

        public void AddElement(object p_element) => _elements.Add(p_element);

        // The first element of type T; a missing required one throws, a missing optional one is null.
        public T GetElement<T>(bool p_required = true)
        {
            // Elements keep insertion order and duplicates are allowed. OfType matches interfaces
            // and base classes, so the earliest match wins; for example, IEquipmentPlayerManager
            // finds EquipmentPlayerManager.
            T[] found = _elements.OfType<T>().ToArray();
            if (found.Length == 0 && p_required)
                throw new InvalidOperationException($"No {typeof(T).Name} in the container");
            return found.FirstOrDefault();
        }
    }

    public class ProjectContainer : ElementContainer, IProjectContainer
    {
        public IObjectContainer Player { get; set; }
        public IContainer Databases { get; } = new ElementContainer();
    }

    public class SceneContainer : ElementContainer, ISceneContainer
    {
        public SceneContainer(IProjectContainer p_project) => Project = p_project;

        public IProjectContainer Project { get; }
    }

    public class ObjectContainer : ElementContainer, IObjectContainer
    {
        public ObjectContainer(ISceneContainer p_scene) => Scene = p_scene;

        public ISceneContainer Scene { get; }

        public void Install(params ObjectContainerInstaller[] p_installers)
        {
            foreach (ObjectContainerInstaller installer in p_installers)
            {
                installer.Container = this;
                installer.Install();
            }

            // The elements are copied to an array so that additions during initialization do not
            // disturb the loop. Every initializable element runs, including ones added before this
            // call.
            foreach (IInitializeElement element in _elements.OfType<IInitializeElement>().ToArray())
                element.InitializeElement();
        }
    }

    public abstract class DatabaseElementSO : ScriptableObject
    {
        [SerializeField] private UintID _elementID = default;

        public UintID ElementID => _elementID;
        public virtual string ElementName => name;
    }

    public abstract class DatabaseSO<T> : ScriptableObject where T : DatabaseElementSO
    {
        public abstract T[] Elements { get; set; }
    }

    [Serializable]
    public struct UintID
    {
        public uint Value;
    }

    // An element id with its variant in the upper half.
    public readonly struct UlongID
    {
        /// <summary>
        /// The cast comes before the shift so the variant keeps its bits. Id 5 with variant 1 gives
        /// 2^32 + 5 = 4294967301, and variant 0 gives 5.
        /// </summary>
        public UlongID(uint p_id, uint p_variant) => Value = (ulong)p_variant << 32 | p_id;

        public ulong Value { get; }
    }
}

namespace ElleLia.Core.Architecture.Logic
{
    public interface ILogicManager<out T> where T : IContainer
    {
        T Container { get; }
    }

    // Adds itself to its container on construction.
    public abstract class LogicManager<T> : ILogicManager<T> where T : IContainer
    {
        protected LogicManager(T p_container)
        {
            Container = p_container;
            // This runs before the derived constructor body, so a manager whose constructor then
            // throws stays registered.
            p_container.AddElement(this);
        }

        public T Container { get; }
    }

    public interface IInitializeElement
    {
        void InitializeElement();
    }

    public abstract class ObjectContainerInstaller : MonoBehaviour
    {
        public IObjectContainer Container { get; internal set; }

        public abstract void Install();
    }
}
