/*
 * Asset-based factory for the crafting HUD panel: CreatePanelController builds a
 * CraftingUIController and passes it the base data by reference, as the overridden signature
 * requires.
 */
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.Crafting.Presentation
{
    [CreateAssetMenu(menuName = "UI/Gameplay/HUD/Crafting UI Controller Scheme")]
    public class CraftingUIControllerSchemeSO : PanelControllerSchemeSO
    {
        #region Control

        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new CraftingUIController(ref p_baseData);
        }

        #endregion
    }
}
