/*
 * Install creates a CraftingObjectManager from the installer's Container and the config asset
 * assigned in the inspector, and does not keep the new object.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Crafting.Data;
using UnityEngine;

namespace ElleLia.VF.Crafting.Logic
{
    public class CraftingObjectInstaller : ObjectContainerInstaller
    {
        [SerializeField] 
        private CraftingObjectConfigSO _config;
        
        public override void Install()
        {
            new CraftingObjectManager(Container, _config);
        }
    }
}
