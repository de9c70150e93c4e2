/*
 * Contract for a per-object crafting manager: start and cancel a craft, read its config and
 * current craft, subscribe to start, end and cancel events, and veto crafts through CanCraft.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Helpers;
using ElleLia.VF.Crafting.Data;
using ElleLia.VF.Items.Inventory.Logic;

namespace ElleLia.VF.Crafting.Logic
{
    public interface ICraftingObjectManager : ILogicManager<IObjectContainer>, IInitializeElement
    {
        event Action OnCraftStarted;
        event Action OnCraftEnded;
        event Action OnCraftCanceled;
        event BoolDelegate CanCraft;
        
        CraftingObjectConfigSO Config { get; }
        Crafting CurrentCrafting { get; }
        bool TryCraftObject(CraftingBlueprintSO p_blueprint, IInventoryObjectManager p_inventory, bool p_autoEquip = true);
        void CancelCrafting();
    }
}
