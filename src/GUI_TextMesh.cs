/*
 * Sets a TextMesh label's localized text on Start and can add outline and shadow copies to it. The
 * outline is a child named Outline holding four TextMesh children, offset diagonally by
 * outlineWidth. The shadow is one child TextMesh named Shadow, offset by shadowDirection. The
 * Create methods build a child only when it is missing. The Update methods copy font, style,
 * material, alpha and text from the main TextMesh into the copies, or remove the copies when the
 * flag is off. Awake finds existing children by name, so prebuilt ones are reused.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class GUI_TextMesh : MonoBehaviour
{
    public string text = "New Text";
    public float maxCharacterSize = 5;
    /// <summary>
    /// Set by SetSize, truncated to int.
    /// </summary>
    public int width = 200;
    public int height = 30;

    [Space(10)]
    public string LocalizationId = string.Empty;
    
    [Header("Outline")]
    public bool needOutline = false;
    public Color outlineColor = Color.black;
    public float outlineWidth = 1.0f;

    [Header("Shadow")]
    public bool needShadow = false;
    public Color shadowColor = Color.black;
    public Vector2 shadowDirection = new Vector2(1, -2);

    private TextMesh textMesh;
    private GameObject shadow = null;
    private GameObject outline = null;
    private TextMesh shadowTM = null;

    private void Awake()
    {
        textMesh = GetComponent<TextMesh>();

        Transform shadowTransform = transform.Find("Shadow");
        if (shadowTransform != null)
            shadow = shadowTransform.gameObject;

        Transform outlineTransform = transform.Find("Outline");
        if (outlineTransform != null)
            outline = outlineTransform.gameObject;
    }

    public void Start()
    {
        if (textMesh != null)
        {
            // LocalizationId is empty by default, and in that case the text set in the scene is
            // kept.
            if (LocalizationId != string.Empty)
            {
                textMesh.SetText(Localization.Localize(LocalizationId));
            }
        }
    }

    #region Outline

    private void OnValidate()
    {

    }

    // Creates the outlines, can be called from the editor
    public void CreateOutlines()
    {
        // Outside play mode the lookup by name always runs. In play mode it runs only when an
        // outline is wanted but none is cached.
        if ((!Application.isPlaying) || (needOutline && (outline == null)))
        {
            Transform outlineTransform = transform.Find("Outline");
            if (outlineTransform != null)
                outline = outlineTransform.gameObject;
        }

        if ((outline == null) && needOutline)
        {
            // Clears any leftover outline before building a new one. With outline null, this only
            // finds one by name outside play mode.
            DestroyOutlines2();
            outline = new GameObject("Outline");
            outline.transform.parent = transform;
            outline.transform.localPosition = Vector3.zero;
            outline.transform.localRotation = Quaternion.identity;
            outline.transform.localScale = new Vector3(1, 1, 1);

            // The four copies sit at (+w,-w), (+w,+w), (-w,+w) and (-w,-w), 0.1 further on z. With
            // outlineWidth 1, each sits one unit off along a diagonal. Their text and style are
            // filled in by UpdateOutlines.
            for (int i = 0; i < 4; ++i)
            {
                GameObject go = new GameObject();
                TextMesh outlineText = go.AddComponent<TextMesh>();
                outlineText.gameObject.layer = LayerMask.NameToLayer("UI");
                outlineText.transform.parent = outline.transform;
                outlineText.transform.localRotation = Quaternion.identity;
                outlineText.transform.localScale = new Vector3(1, 1, 1);


                switch (i)
                {
                    case 0: outlineText.transform.localPosition = new Vector3(outlineWidth, -outlineWidth, 0.1f); break;
                    case 1: outlineText.transform.localPosition = new Vector3(outlineWidth, outlineWidth, 0.1f); break;
                    case 2: outlineText.transform.localPosition = new Vector3(-outlineWidth, outlineWidth, 0.1f); break;
                    case 3: outlineText.transform.localPosition = new Vector3(-outlineWidth, -outlineWidth, 0.1f); break;
                }
            }
        }
    }

    public void UpdateOutlines()
    {
        if (needOutline)
        {
            CreateOutlines();
            if (outline != null)
            {
                if (textMesh == null)
                    textMesh = GetComponent<TextMesh>();

                for (int i = 0; i < outline.transform.childCount; ++i)
                {
                    TextMesh t = outline.transform.GetChild(i).GetComponent<TextMesh>();
                    t.anchor = textMesh.anchor;
                    t.alignment = textMesh.alignment;
                    t.GetComponent<MeshRenderer>().material = textMesh.GetComponent<MeshRenderer>().sharedMaterial;

                    Color c = outlineColor;
                    // The outline's alpha is scaled by the label's alpha, so a label at 0.5 with
                    // an opaque outline gives outline alpha 0.5.
                    c.a *= textMesh.color.a;
                    t.color = c;

                    t.font = textMesh.font;
                    t.characterSize = textMesh.characterSize;
                    t.fontStyle = textMesh.fontStyle;
                    t.lineSpacing = textMesh.lineSpacing;
                    t.richText = false; // you can't have outlines with rich text
                    // The copied text goes through Util.RemoveColorTags, since richText is off on
                    // the copies.
                    t.text = Util.RemoveColorTags(textMesh.text);
                }
            }
        }
        else
            DestroyOutlines();
    }

    /// <summary>
    /// Does nothing outside play mode, so turning needOutline off in the editor leaves an existing
    /// outline child in place.
    /// </summary>
    private void DestroyOutlines()
    {
        if (!Application.isPlaying)
            return;

        DestroyOutlines2();
    }

    private void DestroyOutlines2()
    {
        // Outside play mode, a null field falls back to a lookup by name, so an outline saved with
        // the object can still be removed.
        if ((outline == null) && !Application.isPlaying)
        {
            Transform outlineTransform = transform.Find("Outline");
            if (outlineTransform != null)
                outline = outlineTransform.gameObject;
        }

        if (outline != null)
            DestroyImmediate(outline, true);
    }
    #endregion // Outline

    #region Shadow

    // Creates the shadow, can be called from the editor
    public void CreateShadow()
    {
        // Uses the same lookup rule as CreateOutlines, applied to the Shadow child.
        if ((!Application.isPlaying) || (needShadow && (shadow == null)))
        {
            Transform shadowTransform = transform.Find("Shadow");
            if (shadowTransform != null)
                shadow = shadowTransform.gameObject;
        }

        if ((shadow == null) && needShadow)
        {
            DestroyShadow2();
            shadow = new GameObject("Shadow");
            shadow.transform.parent = transform;

            TextMesh shadowText = shadow.AddComponent<TextMesh>();
            shadowText.gameObject.layer = LayerMask.NameToLayer("UI");
            shadowText.transform.localRotation = Quaternion.identity;
            shadowText.transform.localScale = new Vector3(1, 1, 1);
            // Placed at shadowDirection and 0.1 behind. The default (1, -2) puts it one unit right
            // and two units down.
            shadowText.transform.localPosition = new Vector3(shadowDirection.x, shadowDirection.y, 0.1f);
        }
    }

    public void UpdateShadow()
    {
        if (needShadow)
        {
            CreateShadow();
            if (shadow != null)
            {
                if (textMesh == null)
                    textMesh = GetComponent<TextMesh>();

                // Read from the child on every call, so it follows a shadow that was recreated.
                shadowTM = shadow.GetComponent<TextMesh>();
                shadowTM.anchor = textMesh.anchor;
                shadowTM.alignment = textMesh.alignment;
                shadowTM.GetComponent<MeshRenderer>().material = textMesh.GetComponent<MeshRenderer>().sharedMaterial;

                Color c = shadowColor;
                // Alpha is scaled the same way as the outline's: shadow alpha times label alpha.
                c.a *= textMesh.color.a;
                shadowTM.color = c;

                shadowTM.font = textMesh.font;
                shadowTM.characterSize = textMesh.characterSize;
                shadowTM.fontStyle = textMesh.fontStyle;
                shadowTM.lineSpacing = textMesh.lineSpacing;
                shadowTM.richText = false; // you can't have shadows with rich text
                shadowTM.text = Util.RemoveColorTags(textMesh.text);
            }
        }
        else
            DestroyShadow();
    }
    /// <summary>
    /// As with DestroyOutlines, nothing is removed outside play mode.
    /// </summary>
    private void DestroyShadow()
    {
        if (!Application.isPlaying)
            return;

        DestroyShadow2();
    }

    private void DestroyShadow2()
    {
        if ((shadow == null) && !Application.isPlaying)
        {
            Transform shadowTransform = transform.Find("Shadow");
            if (shadowTransform != null)
                shadow = shadowTransform.gameObject;
        }

        if (shadow != null)
        {
            DestroyImmediate(shadow, true);
            // Cleared so that the next CreateShadow builds a new child.
            shadow = null;
        }
    }
    #endregion // Shadow

    public void SetSize(Vector2 size)
    {
        // Fractions are truncated: (200.7, 30.9) stores 200 and 30.
        width = (int)size.x;
        height = (int)size.y;
    }
}
