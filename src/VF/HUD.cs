/*
 * Shows or hides the HUD's reticle: the scheme asset builds the controller, which finds the
 * reticle once when built and afterwards only toggles it.
 */
using ElleLia.Core.UI.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.UI.Presentation
{
    public class HUDPanelController : PanelController
    {
        private readonly GameObject _reticle;

        public HUDPanelController(ref PanelControllerBaseData p_baseData) : base(ref p_baseData)
        {
            // Taken from the first panel element under the key "Reticle", so that element must
            // provide it.
            _reticle = PanelReferences.PanelElements[0].GetReference<Image>("Reticle").gameObject;
        }

        public void SetReticle(bool p_show) => _reticle.SetActive(p_show);
    }

    public class HUDPanelControllerSchemeSO : PanelControllerSchemeSO
    {
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData) =>
            new HUDPanelController(ref p_baseData);
    }
}
