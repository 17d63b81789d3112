/*
 * Fills the attached TextMesh with the localized string for ID on Start. SetText can be called
 * again later to refresh it.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class GUI_LocalizationText : MonoBehaviour
{
    public string ID;
    private TextMesh text;

    void Start()
    {
        SetText();
    }

    public void SetText()
    {
        text = GetComponent<TextMesh>();
        if (text != null)
        {
            text.SetText(Localization.Localize(ID));
        }
    }
}
