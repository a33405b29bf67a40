/*
 * On enable, replaces the displayed card with a new instance of skin.Look, puts mat in its second
 * material slot and hides the trophy until disable.
 */
using UnityEngine;

public class CardUnlockWindow : MonoBehaviour
{
    public Transform cardContainer;
    public CardSkin skin;
    public GameObject Thropy;
    public Material mat;

    private void OnEnable()
    {
        Thropy.SetActive(false);
        for (int i = 0; i < cardContainer.childCount; i++)
            Destroy(cardContainer.GetChild(i).gameObject);

        GameObject go = Instantiate(skin.Look);
        go.transform.SetParent(cardContainer, false);
        MeshRenderer renderer = go.GetComponentInChildren<MeshRenderer>();
        // sharedMaterials returns a copy, so the edited array must be assigned back.
        Material[] materials = renderer.sharedMaterials;
        materials[1] = mat;
        renderer.sharedMaterials = materials;
    }

    private void OnDisable()
    {
        Thropy.SetActive(true);
    }
}
