/*
 * Describes one work-station product: which item scheme is made, how many, how long production
 * takes and which materials it needs, each material an ItemReference carrying its own scheme and
 * amount.
 */
using ElleLia.VF.Items.Data;
using UnityEngine;

namespace ElleLia.VF.Settlement.Data
{
    public class WorkStationItemSchemeSO : ScriptableObject
    {
        [SerializeField] private ItemSchemeSO _itemScheme = default;
        /// <summary>
        /// Defaults to one item per production.
        /// </summary>
        [SerializeField] private int _amount = 1;
        [SerializeField] private float _productionTime = default;
        [SerializeField] private NeededMaterial[] _neededMaterials = default;

        public ItemSchemeSO ItemScheme => _itemScheme;
        public int Amount => _amount;
        public float ProductionTime => _productionTime;
        public NeededMaterial[] NeededMaterials => _neededMaterials;
    }

    [Serializable]
    public class NeededMaterial
    {
        [SerializeField] private ItemReference _itemReference = default;

        public ItemReference ItemReference => _itemReference;
    }
}
