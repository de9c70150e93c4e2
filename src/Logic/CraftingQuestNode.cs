/*
 * A quest objective that counts finished crafts of one blueprint. While the node is enabled it
 * listens to the player's OnCraftEnded; each matching craft raises the counter and publishes an
 * update, and process is published once the counter reaches _amount. The counter is reset, saved
 * and loaded, and it feeds the localized objective text.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Crafting.Data;
using UnityEngine;

namespace ElleLia.VF.Crafting.Logic
{
    public class CraftingQuestNode : QuestNode
    {
        [SerializeField]
        private CraftingBlueprintSO _blueprint = default;
        [SerializeField]
        private int _amount = 1;

        private ICraftingObjectManager _craftingManager = default;
        
        private int _counter;

        protected override void OnInitialize(IObjectContainer p_playerContainer)
        {
            _craftingManager = p_playerContainer.GetElement<ICraftingObjectManager>();
        }

        protected override void OnEnabled(IObjectContainer p_playerContainer)
        {
            _craftingManager.OnCraftEnded += CraftEndedHandler;
        }

        protected override void OnDisabled(IObjectContainer p_playerContainer)
        {
            _craftingManager.OnCraftEnded -= CraftEndedHandler;
        }

        protected override void ResetData()
        {
            _counter = 0;
        }

        private void CraftEndedHandler()
        {
            // This works because OnCraftEnded fires before the manager clears CurrentCrafting.
            if(this._craftingManager.CurrentCrafting.Blueprint != this._blueprint)
                return;
            
            _counter++;
            PublishOnUpdate();

            // Every further match beyond _amount publishes process again.
            if(_counter >= _amount)
                PublishOnProcess();
        }

        private static readonly string _key = "crafting";

        public override string GetObjectiveText()
        {
            // The shown progress is capped: with _amount 3 and _counter 5, 3 is passed.
            return string.Format(
                LocalizationManager.GetLocalizedText("Quests", _key),
                _blueprint.CraftedItemProductionScheme.ItemScheme.Data.Name,
                Mathf.Min(_amount, _counter),
                _amount
            );
        }

        /// <summary>
        /// A fixed GUID that keys this node's save register; the counter is stored at index 0.
        /// </summary>
        protected override string SaveRegisterGuid() => "b3178da7-9fbf-4b16-89ef-90e10b95af71";

        protected override void OnSave(ISaveRegisterController p_register)
        {
            p_register.SetValue(index: 0, _counter);
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
            _counter = p_register.GetValue<int>(index: 0);
        }
    }
}
