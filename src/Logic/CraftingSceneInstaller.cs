/*
 * Zenject installer asset that binds one CraftingSceneManager, created eagerly, under its
 * interfaces and its own type.
 */
using UnityEngine;
using Zenject;

namespace ElleLia.VF.Crafting.Logic
{
    [CreateAssetMenu(menuName = "Installers/Crafting/Crafting Scene Manager")]
    class CraftingSceneInstaller : ScriptableObjectInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<CraftingSceneManager>().AsSingle().NonLazy();
        }
    }
}
