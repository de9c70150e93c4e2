/*
 * Shows a countdown panel for the player's craft. On OnCraftStarted it subscribes to the end and
 * cancel events, starts the countdown from the blueprint time, routes UI Cancel input to
 * CancelCrafting and shows the panel. OnUpdate lowers the remaining time and the fill each frame,
 * and EndCrafting undoes the subscriptions and hides the panel. The HUD reticle is hidden while
 * the panel is active.
 */
using ElleLia.Core.Input.Logic;
using ElleLia.VF.Crafting.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.UI.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Crafting.Presentation
{
    public partial class CraftingUIController : PanelController
    {
        public CraftingUIController(ref PanelControllerBaseData p_baseData) : base(ref p_baseData)
        {
            _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>();
            _craftingManager = SceneContainer.Project.Player.GetElement<ICraftingObjectManager>();

            // Panel elements 1 and 2 must hold the "Fill" image and the "Time" text.
            _fill            = this.PanelReferences.PanelElements[1].GetReference<Image>("Fill");
            _timeText        = this.PanelReferences.PanelElements[2].GetReference<TextMeshProUGUI>("Time");

            // UI input is enabled whenever this panel is active.
            _inputSceneManager.EnableUiInput += () => this.IsActive;
            _craftingManager.OnCraftStarted += StartCrafting;
        }

        public override void OnStart()
        {
            IUiSceneManager uiManager = SceneContainer.GetElement<IUiSceneManager>();
            // _hud stays null until OnStart runs, which the ?. calls below allow for.
            _hud = uiManager.GetPanel<HUDPanelController>();
        }

        #region Timer
        public override void OnUpdate()
        {
            if (_isCrafting == false) return;

            _timeLeft -= Time.deltaTime;
            // Clamped so the value never goes below zero: if the craft takes slightly longer than
            // the blueprint time, the text shows "0" and the fill stays empty.
            _timeLeft = Mathf.Max(_timeLeft, 0);

            // Rounded up, so 2.3 s left shows "3".
            _timeText.text = $"{Mathf.CeilToInt(_timeLeft)}";
            // Goes from 1 down to 0: with a blueprint time of 10 and 4 s left, the fill is 0.4.
            _fill.fillAmount = _timeLeft / _craftingManager.CurrentCrafting.Blueprint.Time;
        }
        
        private void StartCrafting()
        {
            // Subscribed per craft and removed in EndCrafting, so each craft's end or cancel is
            // handled once.
            _craftingManager.OnCraftEnded += EndCrafting;
            _craftingManager.OnCraftCanceled += EndCrafting;
            _fill.fillAmount = 1;
            _timeLeft        = _craftingManager.CurrentCrafting.Blueprint.Time;

            // Pressing Cancel during a craft stops it through the manager, whose OnCraftCanceled
            // then runs EndCrafting.
            _inputSceneManager.UiInputLayout.Cancel.OnPerformed += CancelCraftingHandler;
            _isCrafting = true;
            ShowHidePanel(true);
        }

        private void EndCrafting()
        {
            _craftingManager.OnCraftEnded -= EndCrafting;
            _craftingManager.OnCraftCanceled -= EndCrafting;

            _inputSceneManager.UiInputLayout.Cancel.OnPerformed -= CancelCraftingHandler;
            _isCrafting = false;
            ShowHidePanel(false);
        }
        #endregion

        public override void ActivationLogic()
        {
            base.ActivationLogic();
            _hud?.SetReticle(false);
        }

        public override void DeactivationLogic()
        {
            base.DeactivationLogic();
            _hud?.SetReticle(true);
        }

        private void CancelCraftingHandler()
        {
            _craftingManager.CancelCrafting();
        }
    }
}
