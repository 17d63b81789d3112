using UnityEngine;
public static class TextExtensions
{
    public static bool needLog = false;
	/// <summary>
	/// In play mode an unchanged text returns early, skipping the font swap and refit. In the
	/// editor the text is always reapplied. Fitting happens only when a GUI_TextMesh is present and
	/// fit is true.
	/// </summary>
	public static void SetText(this TextMesh label, string text,bool fit = true)
	{
        if(Application.isPlaying)
        {
		    if(label.text == text)
			    return;
        }
        if (label.font != Localization.GetFont())
            label.font = Localization.GetFont();
        if (label.GetComponent<MeshRenderer>().sharedMaterial != Localization.GetMaterial())
            label.GetComponent<MeshRenderer>().material = Localization.GetMaterial();

		label.text = text;
		var textMesh = label.GetComponent<GUI_TextMesh>();
		if (textMesh != null)
		{
			if(fit)
			    label.FitToSize(textMesh.maxCharacterSize, textMesh.width, textMesh.height);
			textMesh.UpdateOutlines();
			textMesh.UpdateShadow();
		}
		var textShadow = label.GetComponent<TextShadow>();
		if (textShadow != null)
		{
			textShadow.Refresh();
		}
	}

	public static void SetText(this TextMesh label, string text, float maxSize, int width, int height)
	{
		// This call already fits to the GUI_TextMesh sizes, if there is one. The given sizes then
		// refit the text.
		label.SetText (text);
		FitToSize(label, maxSize, width, height);
		if (label.GetComponent<TextShadow>() != null)
		{
			label.GetComponent<TextShadow>().Refresh();
		}
	}

	public static void SetTextNoFontChange(this TextMesh label, string text, float maxSize, int width, int height)
	{
		label.text = text;
		FitToSize(label, maxSize, width, height);
		if (label.GetComponent<TextShadow>() != null)
		{
			label.GetComponent<TextShadow>().Refresh();
		}
	}

    /// <summary>
    /// Scratch state shared by every call. FitToSize must never run re-entrantly.
    /// </summary>
    private static char[] delimiterChars = { ' ', '\t' };
    private static string[] words = null;
    private static string tempStr = string.Empty;
    private static bool ok = true;
    private static int len = 0;
    private static string originalText = null;
    /// <summary>
    /// Starts at maxSize and adds words one at a time, breaking the line before a word that would
    /// pass width. When the height is passed, or a word is too wide even on a line of its own, the
    /// size drops by 0.5 and the layout restarts; at size 1 or below every word is laid out as it
    /// comes. For example, maxSize 3 tries 3, 2.5, 2, 1.5 and then 1; maxSize 2.2 tries 2.2, 1.7,
    /// 1.2 and then 0.7, which is clamped back to 1 for a last pass. Width and height are compared
    /// against the renderer's world bounds.
    /// </summary>
    public static void FitToSize(this TextMesh label, float maxSize, int width, int height)
    {
        originalText = label.text;
        label.characterSize = maxSize;
        // Splits on spaces and tabs only, so existing newlines stay inside words.
        words = originalText.Split(delimiterChars);
        tempStr = string.Empty;
        ok = true;
        len = words.Length;
        Renderer tsRenderer = label.GetComponent<Renderer>();
        while (true)
        {
            tempStr = string.Empty;
            label.text = string.Empty;
            ok = true;
            for (int i = 0; i < len; i++)
            {
                tempStr = string.Empty + label.text;
                if (i > 0)
                {
                    label.text = label.text + " " + words[i];
                }
                else
                {
                    label.text = label.text + words[i];
                }

                if (tsRenderer.bounds.size.x > width)
                {
                    // Only the very first word has nothing before it to break at. A word still too
                    // wide on its own line forces a smaller size.
                    if (tempStr != string.Empty)
                    {
                        label.text = tempStr + "\n" + words[i];
                    }
                    if (tsRenderer.bounds.size.x > width && label.characterSize > 1.0f)
                    {
                        label.characterSize -= 0.5f;
                        // Pushing i past the end ends this pass, and the while loop retries at the
                        // smaller size.
                        i = words.Length;
                        ok = false;
                    }
                    if (ok)
                    {
                        if (tsRenderer.bounds.size.y > height && label.characterSize > 1.0f)
                        {
                            label.characterSize -= 0.5f;
                            i = words.Length;
                            ok = false;
                        }
                    }
                }
                if (ok)
                {
                    if (tsRenderer.bounds.size.y > height && label.characterSize > 1.0f)
                    {
                        label.characterSize -= 0.5f;
                        i = words.Length;
                        ok = false;
                    }
                }
            }
            if (ok || label.characterSize < 1.0f)
            {
                if (label.characterSize < 1.0f)
                {
                    label.characterSize = 1.0f;
                }
                if (ok)
                    break;
            }
        }
    }
}
