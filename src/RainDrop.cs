/*
 * Camera image effect that blits each rendered frame through a shader, passing the rain texture
 * and the distortion strength. It also turns the linked rainScene object on and off with the
 * component's enabled state.
 */
using UnityEngine;

[ExecuteInEditMode()]
[AddComponentMenu("Image Effects/GardeMex/RainDrop")]
[RequireComponent(typeof(Camera))]
public class RainDrop : MonoBehaviour
{

	public Texture rainTexture;	
	public float distorsionIntensity = 0f;
	public GameObject rainScene;
    public Shader shader;
    public static bool CanUse = false;

    private Material m_Material;

	protected virtual void Start()
    {	
	    // Disables itself when image effects are unsupported or the shader is missing or
	    // unsupported, so OnRenderImage stops running.
	    if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }
       
        if (!shader || !shader.isSupported)
            enabled = false;		
    }

    protected Material material
    {
        get
        {
            // Created lazily on first render and hidden from the scene and from saving. OnDisable
            // destroys it, and the next access builds a new one.
            if (m_Material == null)
            {
                m_Material = new Material(shader);
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }        
    }

    protected virtual void OnDisable()
    {
        if (m_Material)
        {
            DestroyImmediate(m_Material);
        }
		if(rainScene != null)
		{
			rainScene.SetActive(false);
		}
    }

    protected virtual void OnEnable()
    {
		if(rainScene != null)
		{
			rainScene.SetActive(true);
		}
    }

    protected virtual void OnDestroy()
    {
		if(rainScene != null)
		{
			// The rain scene object is destroyed along with this component, not only hidden.
			DestroyImmediate(rainScene);
		}
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
		material.SetTexture("_MainTex", source);	
		material.SetTexture("_RainTex", rainTexture);	
		material.SetFloat("_DistIntensity", distorsionIntensity);	
		Graphics.Blit(source, destination, material);  
    }

}
