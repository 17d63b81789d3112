/*
 * Passes the camera's rendered image through material into the destination.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ZZPostEffect : MonoBehaviour {
	public Material material;

	void OnRenderImage(RenderTexture source, RenderTexture destination) {
		Graphics.Blit(source, destination, material);
	}
}
