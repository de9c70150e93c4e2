/*
 * Defines a crafting blueprint asset. It points at a work-station production scheme and gives the
 * craft duration, which is either its own override value or the scheme's production time.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Settlement.Data;
using UnityEngine;

namespace ElleLia.VF.Crafting.Data
{
    [CreateAssetMenu(menuName = "Schemes/Crafting/Crafting Blueprint")]
    public class CraftingBlueprintSO : DatabaseElementSO
    {
        /// <summary>
        /// Built from the asset name: "Iron_Sword_Blueprint" becomes "Iron Sword ", with
        /// underscores turned into spaces, "Blueprint" removed and the trailing space kept.
        /// </summary>
        public override string ElementName => base.name.Replace("_", " ").Replace("Blueprint", "");
        [Header("Blueprint")]
        [SerializeField] private WorkStationItemSchemeSO _craftedItemProductionScheme = default;

        [SerializeField] private bool _overrideTime = default;

        [SerializeField, Range(1, 15)] private float _time = default;

        public WorkStationItemSchemeSO CraftedItemProductionScheme => _craftedItemProductionScheme;
        /// <summary>
        /// When _overrideTime is set, the inspector value (limited to 1–15) is used; otherwise the
        /// scheme's ProductionTime is used.
        /// </summary>
        public float Time => _overrideTime ? _time : _craftedItemProductionScheme.ProductionTime;
    }
}
