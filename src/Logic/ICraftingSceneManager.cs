/*
 * Scene-level contract for locking blueprints, unlocking them and asking whether one is locked.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Crafting.Data;

namespace ElleLia.VF.Crafting.Logic
{
    public interface ICraftingSceneManager : ILogicManager<ISceneContainer>
    {
        void AddBlueprintToLocked(CraftingBlueprintSO p_blueprint);
        void RemoveBlueprintFromLocked(CraftingBlueprintSO p_blueprint);
        bool IsBlueprintLocked(CraftingBlueprintSO p_blueprint);
    }
}
