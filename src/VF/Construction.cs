/*
 * Describes construction menu entries and fills a group of text rows with the resources a build
 * needs.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Items.Data;
using TMPro;
using UnityEngine;

namespace ElleLia.VF.Construction.Presentation
{
    public interface IConstructionUIElement { }

    public class ConstructionUIElementSO : ScriptableObject, IConstructionUIElement { }

    public interface IConstructionRadialMenuController
    {
        void Initialize(ISceneContainer p_container, Action p_hideRadialMenu, ItemSchemeSO[] p_ignoreItemSchemes);
        bool HandleUIBlueprintClick(IConstructionUIElement p_uiBlueprint);
        bool SetupBlueprintDescription(IConstructionUIElement p_uiBlueprint, TextMeshProUGUI p_resourceTitle,
            Transform p_descResourceGroup, Transform p_resourcesImagesGroup, TextMeshProUGUI p_descriptionTitle,
            TextMeshProUGUI p_descriptionText);
        bool IsAvailable(IConstructionUIElement p_uiBlueprint);
    }

    public class ConstructionUIBlueprintController
    {
        // One row of the group per resource, showing its name and amount; rows beyond them are hidden.
        public static void SetupResourcesRequirements(Transform p_group, ItemReference[] p_resources)
        {
            for (int i = 0; i < p_group.childCount; i++)
            {
                GameObject row = p_group.GetChild(i).gameObject;
                // Example: with three rows and two resources, rows 0 and 1 are filled and row 2 is
                // hidden. Resources beyond the row count are not shown at all.
                row.SetActive(i < p_resources.Length);
                // Each row needs a TextMeshProUGUI on its own GameObject, or setting the text
                // fails.
                if (i < p_resources.Length)
                    row.GetComponent<TextMeshProUGUI>().text = $"{p_resources[i].ItemScheme.Data.Name} x{p_resources[i].GetAmount()}";
            }
        }
    }
}
