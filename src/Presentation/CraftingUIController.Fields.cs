/*
 * Holds the crafting panel controller's state: the input and crafting managers it depends on, the
 * fill image and time text widgets, the HUD panel, and whether a craft is running and how much
 * time is left.
 */
using ElleLia.Core.Input.Logic;
using ElleLia.VF.Crafting.Logic;
using ElleLia.VF.UI.Presentation;
using TMPro;
using UnityEngine.UI;

namespace ElleLia.VF.Crafting.Presentation
{
    public partial class CraftingUIController
    {
        private readonly IInputSceneManager _inputSceneManager;
        private readonly ICraftingObjectManager _craftingManager;
        private readonly Image _fill;
        private readonly TextMeshProUGUI _timeText;

        private HUDPanelController _hud;
        private bool _isCrafting;
        private float _timeLeft;
    }
}
