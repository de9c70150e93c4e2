/*
 * Runs a timed craft for one object. TryCraftObject checks the CanCraft votes and the inventory,
 * records the craft in CurrentCrafting, starts CraftingRoutine and plays the start and loop clips.
 * The routine hides the tools, waits the blueprint time, checks the materials again and removes
 * them, adds the product and decides whether to auto-equip it. Equipping and showing the tools
 * again happen in EquipItemOnCraftingFinished, either after the end clip or straight away;
 * CancelCrafting stops the routine and restores the tools. InitializeElement must run first,
 * because it fetches the animator and equipment managers that these steps use.
 */
using System.Collections;
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Animator.Logic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Helpers;
using ElleLia.VF.Crafting.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Data;
using ElleLia.VF.Items.Inventory.Equipment.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Settlement.Data;
using JetBrains.Annotations;
using System;
using System.Linq;
using ElleLia.VF.Combat.Logic;
using UnityEngine;
using PlayMode = ElleLia.Core.Animator.Data.PlayMode;

namespace ElleLia.VF.Crafting.Logic
{
    public class CraftingObjectManager : LogicManager<IObjectContainer>, ICraftingObjectManager
    {
        private readonly ICoroutinesProjectManager _coroutines;
        private readonly IEquipmentSceneManager _eqSceneManager;
        private readonly ICombatSceneManager _combatSceneManager;
        private readonly ItemsDatabaseSO _itemsDb;

        private IAnimatorObjectManager _animatorManager;
        private IEquipmentPlayerManager _equipmentManager;
        private IAttackerPlayer _attackerManager;

        /// <summary>
        /// Can be null; InitializeElement hooks CanInteract only when it is present.
        /// </summary>
        [CanBeNull] private IInteractionObjectManager _interaction;

        /// <summary>
        /// Handle of the running CraftingRoutine, which CancelCrafting needs in order to stop it;
        /// it is cleared when the craft ends or is cancelled.
        /// </summary>
        private Coroutine _crafting;
        /// <summary>
        /// The stack added by the last finished craft when it should be auto-equipped, otherwise
        /// null. EquipItemOnCraftingFinished reads it, possibly only after the end clip has played.
        /// </summary>
        private ItemStack _itemToEquip;

        public CraftingObjectConfigSO Config { get; }

        /// <summary>
        /// Non-null from a successful TryCraftObject until the craft completes or is cancelled. It
        /// is cleared after OnCraftEnded or OnCraftCanceled fires, so handlers of those events can
        /// still read it.
        /// </summary>
        public Crafting CurrentCrafting { get; private set; }

        public event Action OnCraftStarted;
        public event Action OnCraftEnded;
        public event Action OnCraftCanceled;

        /// <summary>
        /// Each subscriber can veto a craft; TryCraftObject combines all results with And, so a
        /// single false blocks the craft.
        /// </summary>
        public event BoolDelegate CanCraft;

        /// <summary>
        /// Scene-level and project-level services are resolved here; object-level managers wait for
        /// InitializeElement.
        /// </summary>
        public CraftingObjectManager(IObjectContainer p_container, CraftingObjectConfigSO p_config) : base(p_container)
        {
            Config = p_config;

            _coroutines = Container.Scene.Project.GetElement<ICoroutinesProjectManager>();
            _eqSceneManager = Container.Scene.GetElement<IEquipmentSceneManager>();
            _combatSceneManager = Container.Scene.GetElement<ICombatSceneManager>();
            _itemsDb = Container.Scene.Project.Databases.GetElement<ItemsDatabaseSO>();
        }

        public void InitializeElement()
        {
            _animatorManager = Container.GetElement<IAnimatorObjectManager>();
            _equipmentManager = Container.GetElement<IEquipmentPlayerManager>();
            _interaction = Container.GetElement<IInteractionObjectManager>(false);
            _attackerManager = Container.GetElement<IAttackerPlayer>();

            // Blocks interaction while a craft is in progress.
            if (_interaction != null)
                _interaction.CanInteract += () => CurrentCrafting == null;
        }

        public bool TryCraftObject(CraftingBlueprintSO p_blueprint, IInventoryObjectManager p_inventory,
            bool p_autoEquip = true)
        {
            // With no subscribers, crafting is allowed.
            if (CanCraft != null && CanCraft.InvokeAllMembers(BoolDelegateOperation.And) == false)
                return false;

            // This early check only passes the material references to HasItems. The routine checks
            // each material's amount again after the wait, before anything is removed.
            if (p_inventory.HasItems(p_blueprint.CraftedItemProductionScheme.NeededMaterials
                .Select(x => x.ItemReference).ToArray()) == false)
                return false;

            // Set before the routine starts and before OnCraftStarted fires, because both the
            // routine and the listeners read the blueprint from it.
            CurrentCrafting = new Crafting
            {
                Inventory = p_inventory,
                Blueprint = p_blueprint
            };

            _crafting = _coroutines.StartCoroutine(CraftingRoutine(p_autoEquip), this);

            // The looping clip is played after the start clip in loop mode; if either clip is
            // missing, neither is played.
            if (Config.StartAnim != null && Config.LoopAnim != null)
            {
                _animatorManager.Play(Config.StartAnim);
                _animatorManager.Play(Config.LoopAnim, new AnimationPlayConfiguration
                {
                    PlayMode = PlayMode.Loop
                });
            }

            OnCraftStarted?.Invoke();

            return true;
        }

        public void CancelCrafting()
        {
            if (CurrentCrafting == null)
                return;

            _coroutines.StopCoroutine(_crafting, this);
            // A cancel shows the tools again at once, whereas a normal finish shows them only
            // after the end clip.
            SetTools(true);

            if (Config.EndAnim != null)
            {
                // ClearQueue lets the end clip replace whatever is queued, such as the looping
                // clip.
                _animatorManager.Play(Config.EndAnim, new AnimationPlayConfiguration
                {
                    ClearQueue = true
                });
            }

            OnCraftCanceled?.Invoke();

            // Cleared after the event, so handlers can still see which craft was cancelled.
            CurrentCrafting = null;
            _crafting = null;
        }

        #region Private Methods

        private IEnumerator CraftingRoutine(bool p_autoEquip)
        {
            // Tools are hidden for the whole wait and shown again in EquipItemOnCraftingFinished or
            // CancelCrafting.
            SetTools(false);

            // Materials are checked again after the wait because the inventory can change
            // meanwhile. If any is missing the craft is cancelled.
            yield return new WaitForSeconds(CurrentCrafting.Blueprint.Time);

            // The first pass only checks, so a craft that lacks any material leaves the inventory
            // untouched.
            for (int i = 0; i < CurrentCrafting.Blueprint.CraftedItemProductionScheme.NeededMaterials.Length; i++)
            {
                ItemReference material = CurrentCrafting.Blueprint.CraftedItemProductionScheme.NeededMaterials[i]
                    .ItemReference;

                if (CurrentCrafting.Inventory.HasItem(material.ItemScheme, "", material.GetAmount()) == false)
                {
                    // CancelCrafting stops this routine through _crafting, shows the tools and
                    // fires OnCraftCanceled.
                    CancelCrafting();
                    yield break;
                }
            }

            for (int i = 0; i < CurrentCrafting.Blueprint.CraftedItemProductionScheme.NeededMaterials.Length; i++)
            {
                ItemReference material = CurrentCrafting.Blueprint.CraftedItemProductionScheme.NeededMaterials[i]
                    .ItemReference;

                CurrentCrafting.Inventory.Remove(material.ItemScheme, "", material.GetAmount());
            }

            WorkStationItemSchemeSO itemCraftingScheme = CurrentCrafting.Blueprint.CraftedItemProductionScheme;

            ItemStack newItem = null;
            // The product is added under the scheme's ID, with 0 as the second part, and in the
            // scheme's Amount. newItem receives the added stack, which is read on the next line.
            CurrentCrafting.Inventory.Add(new UlongID(itemCraftingScheme.ItemScheme.ElementID.Value, 0), ref newItem, "",
                itemCraftingScheme.Amount);

            // An instance is built from the scheme using the new stack's GUID; here it is only
            // used to test for IEquippableItem.
            Item item = itemCraftingScheme.ItemScheme.CreateEntityInstance(Container.Scene, 0, newItem.Item.GUID.ToString());

            if (p_autoEquip && item is IEquippableItem)
                _itemToEquip = newItem;
            else
                _itemToEquip = null;

            if (Config.EndAnim != null)
            {
                _animatorManager.Play(Config.EndAnim);
                // The handler unsubscribes on its first call and ignores the clip name, so
                // whichever animation ends next triggers it.
                _animatorManager.OnAnimationEnded += EquipItemOnCraftingFinished;
            }
            else
            {
                EquipItemOnCraftingFinished(string.Empty);
            }

            // When an end clip is playing, this fires before the item is equipped; without one, it
            // fires after.
            OnCraftEnded?.Invoke();

            CurrentCrafting = null;
            _crafting = null;
        }

        private void EquipItemOnCraftingFinished(string p_animName)
        {
            // Otherwise, and for items that cannot be equipped, the tools are put back in hand.
            if (_itemToEquip != null && CanEquipCraftedItem())
                _equipmentManager.EquipWithAnimation(_itemToEquip);
            else
                _equipmentManager.ToggleToolsInHands(true, true);

            SetTools(true);
            SetBowsAndArrowsGameObjects();

            _animatorManager.OnAnimationEnded -= EquipItemOnCraftingFinished;
        }

        /// <summary>
        /// Shows the tools with both flags true and hides them with both flags false.
        /// </summary>
        private void SetTools(bool p_set)
        {
            if (p_set)
                _equipmentManager.ToggleToolsInHands(true, true);
            else
                _equipmentManager.ToggleToolsInHands(false, false);
        }

        /// <summary>
        /// Any non-arrow item passes; an arrow passes only when GetItemInQuiver returns null.
        /// </summary>
        private bool CanEquipCraftedItem()
        {
            if (_itemToEquip.Item.ItemCategory != _combatSceneManager.Config.ArrowCategory)
                return true;

            if (_equipmentManager.GetItemInQuiver() == null)
                return true;

            return false;
        }

        /// <summary>
        /// The quiver object is shown only while a bow-category item is in the hand slot; if the
        /// quiver slot has no GameObject, nothing changes.
        /// </summary>
        private void SetBowsAndArrowsGameObjects()
        {
            EquipmentSlot handSlot = _equipmentManager.GetHandSlot();
            EquipmentSlot quiverSlot = _equipmentManager.GetQuiverSlot();

            if (quiverSlot.GO == null)
                return;

            if (handSlot.HasItem && handSlot.ItemStack.Item.ItemCategory ==
                _combatSceneManager.Config.BowsCategory)
            {
                quiverSlot.GO.SetActive(true);
            }
            else
            {
                quiverSlot.GO.SetActive(false);
            }
        }

        #endregion
    }

    /// <summary>
    /// Record of the craft in progress: the inventory that supplies the materials and receives the
    /// product, and the blueprint.
    /// </summary>
    public class Crafting
    {
        public IInventoryObjectManager Inventory;
        public CraftingBlueprintSO Blueprint;
    }
}
