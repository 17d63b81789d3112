using UnityEngine;

/// <summary>
/// Keeps a shadow copy of a TextMesh's text; SetText calls Refresh after every change.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class TextShadow : MonoBehaviour {

	public TextMesh shadow;

	/// <summary>
	/// Font and material follow too, since SetText swaps them when the language changes.
	/// </summary>
	public void Refresh() {
		TextMesh text = GetComponent<TextMesh>();

		shadow.text = text.text;
		shadow.font = text.font;
		shadow.characterSize = text.characterSize;
		shadow.GetComponent<MeshRenderer>().material = text.GetComponent<MeshRenderer>().sharedMaterial;
	}
}
