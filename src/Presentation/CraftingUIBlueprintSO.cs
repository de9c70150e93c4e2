/*
 * Radial-menu asset that ties a construction UI element to a CraftingBlueprintSO, which the
 * blueprint controller reads through Blueprint for crafting and for listing materials.
 */
using ElleLia.VF.Construction.Presentation;
using ElleLia.VF.Crafting.Data;
using UnityEngine;

namespace ElleLia.VF.Crafting.Presentation
{
    [CreateAssetMenu(menuName = "UI/Gameplay/Construction/Radial Menu/Crafting UI Blueprint")]
    public class CraftingUIBlueprintSO : ConstructionUIElementSO
    {
        [SerializeField]
        private CraftingBlueprintSO _blueprint;
         
        public CraftingBlueprintSO Blueprint => _blueprint;
    }
}
