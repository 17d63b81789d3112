/*
 * Scrolls up to three texture offsets on a renderer's material for a set time. StartEffect takes
 * the shared or per-renderer material and checks which of the MAIN_TEX, MASK and EFFECT_TEX
 * keywords are on. It then resets the matching offsets and moves each one by its x and y speed
 * every frame until duration seconds have passed.
 */
using System.Collections;
using UnityEngine;

public class ZZKZEffect : MonoBehaviour
{
    public Renderer renderer;

    public float duration = 1.0f;

    public float xSpeed_Main = 1.0f;
    public float ySpeed_Main = 1.0f;
    public Vector2 startOffset_Main;

    public float xSpeed_Mask = 1.0f;
    public float ySpeed_Mask = 1.0f;
    public Vector2 startOffset_Mask;

    public float xSpeed_Effect = 1.0f;
    public float ySpeed_Effect = 1.0f;
    public Vector2 startOffset_Effect;

    public bool useSharedMaterial = true;

    public bool playOnEnable = false;

    private Material mat;
    private bool hasMainTex;
    private bool hasMask;
    private bool hasEffectTex;

    private void OnEnable()
    {
        if (playOnEnable)
            StartEffect();
    }

    private void Init()
    {
        // With useSharedMaterial, the offsets change the material used by every renderer that
        // shares it. Otherwise Unity gives this renderer its own copy.
        if (useSharedMaterial)
            mat = renderer.sharedMaterial;
        else
            mat = renderer.material;

        // Only enabled keywords count. A texture whose keyword is off keeps its offset.
        hasMainTex = (System.Array.IndexOf(mat.shaderKeywords, "MAIN_TEX") != -1);
        hasMask = (System.Array.IndexOf(mat.shaderKeywords, "MASK") != -1);
        hasEffectTex = (System.Array.IndexOf(mat.shaderKeywords, "EFFECT_TEX") != -1);
        
        
    }

    [ContextMenu("Play")]
    public void StartEffect()
    {
        Init();

        // Each call starts a new coroutine without stopping an earlier one, so overlapping runs
        // add their speeds together.
        StartCoroutine(Effect_Co());
    }

    private IEnumerator Effect_Co()
    {
        // Set start position
        if (hasMainTex)
            mat.SetTextureOffset("_MainTex", startOffset_Main);

        if (hasMask)
            mat.SetTextureOffset("_Mask", startOffset_Mask);

        if (hasEffectTex)
            mat.SetTextureOffset("_EffectTex", startOffset_Effect);

        float t = 0;

        while (t < 1)
        {
            if (hasMainTex)
            {
                Vector2 v = mat.GetTextureOffset("_MainTex");
                v.x += xSpeed_Main * Time.deltaTime;
                v.y += ySpeed_Main * Time.deltaTime;
                mat.SetTextureOffset("_MainTex", v);
            }

            if (hasMask)
            {
                Vector2 v = mat.GetTextureOffset("_Mask");
                v.x += xSpeed_Mask * Time.deltaTime;
                v.y += ySpeed_Mask * Time.deltaTime;
                mat.SetTextureOffset("_Mask", v);
            }

            if (hasEffectTex)
            {
                Vector2 v = mat.GetTextureOffset("_EffectTex");
                v.x += xSpeed_Effect * Time.deltaTime;
                v.y += ySpeed_Effect * Time.deltaTime;
                mat.SetTextureOffset("_EffectTex", v);
            }

            // t goes from 0 to 1 over duration seconds: with duration 2 at 60 fps, each frame adds
            // about 0.0083, so the run lasts about 120 frames. Offsets are left where they end.
            t += Time.deltaTime * (1.0f / duration);
            yield return 0;
        }
    }
}
