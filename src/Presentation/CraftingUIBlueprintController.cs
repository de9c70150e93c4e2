/*
 * Handles crafting entries in the construction radial menu. Each method first checks that the menu
 * element is a CraftingUIBlueprintSO; if it is not, it returns false, or true in IsAvailable.
 * Initialize must run first, because the other methods use the managers it looks up. A click tries
 * to craft the blueprint from the player's inventory, and only on success resets movement and
 * hides the menu. The description view lists the needed materials through the construction
 * controller's static helper.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Construction.Presentation;
using ElleLia.VF.Crafting.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Movement.Logic;
using TMPro;
using UnityEngine;

namespace ElleLia.VF.Crafting.Presentation
{
    public class CraftingUIBlueprintController : IConstructionRadialMenuController
    {
        #region Specific

        private ISceneContainer _sceneContainer;
        private ICraftingSceneManager _craftingSceneManager;
        private IInventoryObjectManager _playerInventory;
        private IMovementPlayerManager _playerMovement;
        private ICraftingObjectManager _playerCrafting;

        /// <summary>
        /// Supplied by the menu owner and may be null, so it is invoked with a null-conditional
        /// call.
        /// </summary>
        private Action _hideRadialMenu;
        
        #endregion

        #region Initialization

        public void Initialize(ISceneContainer p_container, Action p_hideRadialMenu, ItemSchemeSO[] p_ignoreItemSchemes)
        {
            _sceneContainer = p_container;
            _hideRadialMenu = p_hideRadialMenu;
            
            // The player's inventory, movement and crafting managers come from the project-level
            // player, and the crafting manager from the scene container. The later methods use
            // them without null checks.
            _playerInventory = _sceneContainer.Project.Player.GetElement<IInventoryObjectManager>(true);
            _playerMovement = _sceneContainer.Project.Player.GetElement<IMovementPlayerManager>(true);
            _playerCrafting = _sceneContainer.Project.Player.GetElement<ICraftingObjectManager>(true);
            _craftingSceneManager = _sceneContainer.GetElement<ICraftingSceneManager>(true);
        }

        #endregion

        #region Control

        public bool HandleUIBlueprintClick(IConstructionUIElement p_uiBlueprint)
        {
            if (p_uiBlueprint is not CraftingUIBlueprintSO craftingUIBlueprint)
                return false;
            
            // If crafting fails, nothing else changes and the menu stays open.
            if (!_playerCrafting.TryCraftObject(craftingUIBlueprint.Blueprint, _playerInventory, true))
                return false;
            
            // Movement is reset and the menu is hidden only after a successful craft.
            _playerMovement.Reset();
            
            _hideRadialMenu?.Invoke();

            return true;
        }

        public bool SetupBlueprintDescription(
            IConstructionUIElement p_uiBlueprint,
            TextMeshProUGUI p_resourceTitle,
            Transform p_descResourceGroup,
            Transform p_resourcesImagesGroup,
            TextMeshProUGUI p_descriptionTitle,
            TextMeshProUGUI p_descriptionText)
        {
            if (p_uiBlueprint is not CraftingUIBlueprintSO craftingUIBlueprint)
                return false;

            // Crafting entries show a resource list instead of text, so the description widgets
            // are hidden and the resource section is shown by default.
            p_descriptionTitle.transform.gameObject.SetActive(false);
            p_descriptionText.transform.gameObject.SetActive(false);
            
            p_resourceTitle.transform.gameObject.SetActive(true);
            p_descResourceGroup.transform.gameObject.SetActive(true);
            
            // Each needed material gives one ItemReference, so a scheme with two materials yields
            // a two-element array.
            ItemReference[] resources =
                craftingUIBlueprint.Blueprint.CraftedItemProductionScheme.NeededMaterials.Select(x => x.ItemReference).ToArray();

            // With no materials, the resource section is hidden as well, leaving neither section
            // visible, and the element still counts as handled.
            if (resources.Length == 0)
            {
                p_resourceTitle.transform.gameObject.SetActive(false);
                p_descResourceGroup.transform.gameObject.SetActive(false);
                
                return true;
            }

            ConstructionUIBlueprintController.SetupResourcesRequirements(p_descResourceGroup, resources);

            return true;
        }
        
        public bool IsAvailable(IConstructionUIElement p_uiBlueprint)
        {
            // Non-crafting elements count as available. A crafting element is available only if
            // the scene manager does not report its blueprint as locked.
            return p_uiBlueprint is not CraftingUIBlueprintSO craftingUIBlueprint ||
                   !_craftingSceneManager.IsBlueprintLocked(craftingUIBlueprint.Blueprint);
        }

        #endregion

      
    }
}
