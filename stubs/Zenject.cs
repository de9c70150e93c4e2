// Stand-in for Zenject: a container of single instances and the scriptable-object installer that the
// scene context runs; only the members the module calls.
using UnityEngine;

namespace Zenject
{
    public class DiContainer
    {
        private readonly Dictionary<Type, object> _bound = new();

        public void BindInstance<T>(T p_instance) => _bound[typeof(T)] = p_instance;

        public ConcreteBinding BindInterfacesAndSelfTo<T>() => new(this, typeof(T));

        // Stands for the scene context: hands the installer this container and runs it.
        public void Install(ScriptableObjectInstaller p_installer)
        {
            p_installer.Container = this;
            p_installer.InstallBindings();
        }

        // Creates one instance from what is bound and binds it under its type and each interface.
        internal void CreateSingle(Type p_type)
        {
            var constructor = p_type.GetConstructors()[0];
            object instance = constructor.Invoke(constructor.GetParameters().Select(x => _bound[x.ParameterType]).ToArray());
            foreach (Type type in p_type.GetInterfaces().Append(p_type))
                _bound[type] = instance;
        }
    }

    public class ConcreteBinding
    {
        private readonly DiContainer _container;
        private readonly Type _type;

        internal ConcreteBinding(DiContainer p_container, Type p_type)
        {
            _container = p_container;
            _type = p_type;
        }

        public ConcreteBinding AsSingle() => this;

        public void NonLazy() => _container.CreateSingle(_type);
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        public DiContainer Container { get; internal set; }

        public abstract void InstallBindings();
    }
}
