/*
 * Scene-wide registry of locked blueprints, kept in a HashSet. Adding a blueprint twice keeps a
 * single entry, and removing one that is absent has no effect.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Crafting.Data;

namespace ElleLia.VF.Crafting.Logic
{
    class CraftingSceneManager : LogicManager<ISceneContainer>, ICraftingSceneManager
    {
        private readonly HashSet<CraftingBlueprintSO> _lockedBlueprints;

        public CraftingSceneManager(ISceneContainer p_container) : base(p_container)
        {
            // 50 is only the initial capacity; the set grows beyond it.
            _lockedBlueprints = new HashSet<CraftingBlueprintSO>(50);
        }

        public void AddBlueprintToLocked(CraftingBlueprintSO p_blueprint)
        {
            _lockedBlueprints.Add(p_blueprint);
        }

        public void RemoveBlueprintFromLocked(CraftingBlueprintSO p_blueprint)
        {
            _lockedBlueprints.Remove(p_blueprint);
        }

        public bool IsBlueprintLocked(CraftingBlueprintSO p_blueprint)
        {
            return _lockedBlueprints.Contains(p_blueprint);
        }
    }
}
