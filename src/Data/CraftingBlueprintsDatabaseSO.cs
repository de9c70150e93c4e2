/*
 * Holds the serialized array of crafting blueprints, which the generic DatabaseSO base exposes as
 * its elements.
 */
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.VF.Crafting.Data
{
    [CreateAssetMenu(menuName = "Databases/Crafting/Crafting Blueprints Database")]
    public class CraftingBlueprintsDatabaseSO : DatabaseSO<CraftingBlueprintSO>
    {
        [field: SerializeField] public override CraftingBlueprintSO[] Elements { get; set; } = default;
    }
}
