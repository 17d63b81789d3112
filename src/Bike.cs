/*
 * Holds a static catalogue of bike entries and a colour palette, plus a per-bike component that
 * chooses between the showroom model, the cockpit view and the third-person view, stores a colour
 * choice and tilts the bike and camera from steering input. Bike.Awake picks the visible child by
 * comparing the loaded scene index with eScene.main. It then passes steering limits to the cockpit
 * and tps children and reapplies the saved colour through GetColor and SetColor. SetTurning is
 * then driven with turn and wheely values. In camera mode 0 it rotates the pivot and the main
 * camera itself; in mode 1 it hands the values to tps.
 */
using UnityEngine;

public static class BikeDatas 
{
	/// <summary>
	/// Palette indexed by the colour number kept in PlayerPrefs; SetColor indexes it directly, so a
	/// stored or passed index must lie in 0..8 for these nine entries.
	/// </summary>
	public static System.Collections.Generic.List<Color> bikeColors = new System.Collections.Generic.List<Color>{
		Color.white,
		Color.black,
		Color.red,
		Color.green,
		Color.gray,
		new Color( 0f, 0.5f, 0.8f ),
		new Color( 1.00f, 0.39215687f, 0.00f ),
		Color.yellow,
		Color.magenta };

	/// <summary>
	/// GetBikeDataByID returns the first entry with a matching eBike, so a second entry with the
	/// same value would never be found.
	/// </summary>
	public static System.Collections.Generic.List<BikeData> datas = new System.Collections.Generic.List<BikeData>{
		new BikeData( eBike.Scooter, eBikeCategory.scooter, "Mahaya Scooter", "Scooter", 0, 1000, 1, 0.3f,
		             // HANDLING
		             new float[]{ 67f, 69f, 71f, 73f, 75f },
		             // ACCELERATION
		             new float[]{ 13f, 14f, 15f, 16f, 17f },
		             // SPEED
		             new float[]{ 5f, 6f, 7f, 8f, 9f },
		             "http://s20.postimg.org/a4df5fe59/htr_scooter.png", false ),
		new BikeData( eBike.Speedster, eBikeCategory.scooter, "Speedster S", "Speedster", 0, 1000, 1, 0.3f,
		             // HANDLING
		             new float[]{ 67f, 69f, 71f, 73f, 75f },
		             // ACCELERATION
		             new float[]{ 13f, 14f, 15f, 16f, 17f },
		             // SPEED
		             new float[]{ 5f, 6f, 7f, 8f, 9f },
		             "http://s20.postimg.org/javpspjdp/htr_speedster.png", false ),
		new BikeData( eBike.Crusier, eBikeCategory.harley, "Crusier WL", "Crusier", 0, 3000, 1f, 0.3f,
		             // HANDLING
		             new float[]{ 68f, 70f, 72f, 74f, 76f },
		             // ACCELERATION
		             new float[]{ 9f, 10f, 12f, 14f, 16f },
		             // SPEED
		             new float[]{ 7f, 7.5f, 8f, 8.5f, 9f },
		             "http://s20.postimg.org/7qqw0oacd/htr_crusier.png", false ),
		new BikeData( eBike.Indian, eBikeCategory.harley, "Cherokee B2", "Indian", 5, 8000, 1.05f, 0.3f,
		             // HANDLING
		             new float[]{ 75f, 77f, 79f, 81f, 83f },
		             // ACCELERATION
		             new float[]{ 10f, 12f, 14f, 16f, 18f },
		             // SPEED
		             new float[]{ 7f, 8f, 9f, 10f, 11f },
		             "http://s20.postimg.org/7bfm7nof1/htr_indian.png", false ),
		new BikeData( eBike.Fighter, eBikeCategory.harley, "Sizuku Street Warrior", "Fighter", 9, 25000, 1.1f, 0.3f,
		             // HANDLING
		             new float[]{ 80f, 82f, 84f, 86f, 88f },
		             // ACCELERATION
		             new float[]{ 13f, 15f, 17f, 19f, 21f },
		             // SPEED
		             new float[]{ 10f, 11f, 12f, 13f, 14f },
		             "http://s20.postimg.org/5nggt0ajh/htr_fighter.png", false ),
		new BikeData( eBike.Adventurer, eBikeCategory.harley, "PMV Journey", "Adventurer", 13, 50000, 1.15f, 0.3f,
		             // HANDLING
		             new float[]{ 83f, 85f, 87f, 89f, 92f },
		             // ACCELERATION
		             new float[]{ 11f, 13f, 15f, 17f, 19f },
		             // SPEED
		             new float[]{ 13f, 14f, 15f, 16f, 17f },
		             "http://s20.postimg.org/ggnz1irtp/htr_adventurer.png", false ),
		new BikeData( eBike.KiwiNinja, eBikeCategory.superbike, "Kiwi Ninja ZY", "KiwiNinja", 14, 90000, 1.2f, 0.3f,
		             // HANDLING
		             new float[]{ 90f, 93f, 96f, 99f, 102f },
		             // ACCELERATION
		             new float[]{ 12f, 14f, 15f, 16f, 19f },
		             // SPEED
		             new float[]{ 14f, 15f, 17f, 18f, 20f },
		             "http://s20.postimg.org/9p25ces7x/htr_kiwininja.png", false ),
		new BikeData( eBike.MondaTH11, eBikeCategory.superbike, "Monda CBT60", "MondaTH11", 18, 150000, 1.25f, 0.3f,
		             // HANDLING
		             new float[]{ 85f, 88f, 90f, 96f, 97f },
		             // ACCELERATION
		             new float[]{ 12f, 13f, 14f, 15f, 18f },
		             // SPEED
		             new float[]{ 14f, 15f, 16f, 17f, 18f },
		             "http://s20.postimg.org/qa9rs2jbx/htr_mondath.png", false ),
		new BikeData( eBike.CB600, eBikeCategory.superbike, "Monda CT6000", "CB600", 22, 200000, 1.3f, 0.3f,
		             // HANDLING
		             new float[]{ 86f, 89f, 91f, 97f, 98f },
		             // ACCELERATION
		             new float[]{ 10f, 12f, 14f, 16f, 18f },
		             // SPEED
		             new float[]{ 15f, 16f, 17f, 18f, 19f },
		             "http://s20.postimg.org/xxs2wmsm5/htr_cb600.png", false ),
		new BikeData( eBike.MondaCBR, eBikeCategory.superbike, "Mahaya Fenzo-1", "MondaCBR", 27, 300000, 1.35f, 0.3f,
		             // HANDLING
		             new float[]{ 100f, 102f, 103f, 105f, 106f },
		             // ACCELERATION
		             new float[]{ 15f, 16f, 17f, 18f, 19f },
		             // SPEED
		             new float[]{ 15f, 16f, 17f, 18f, 19f },
		             "http://s20.postimg.org/3kamz304d/htr_mondacbr.png", false ),
		new BikeData( eBike.SizukuX1000, eBikeCategory.superbike, "Sizuku X1000", "SizukuX1000", 0, 120000, 1.4f, 0.3f,
		             // HANDLING
		             new float[]{ 87f, 90f, 92f, 98f, 99f },
		             // ACCELERATION
		             new float[]{ 13f, 15f, 16f, 17f, 20f },
		             // SPEED
		             new float[]{ 14f, 15f, 17f, 18f, 20f },
		             "http://s20.postimg.org/7vz8o3719/htr_sizukux1000.png", true ),
		new BikeData( eBike.DemonK1, eBikeCategory.superbike, "Dacuti Demon K1", "DemonK1", 0, 150000, 1.5f, 0.3f,
		             // HANDLING
		             new float[]{ 90f, 91.5f, 93f, 94.5f, 96f },
		             // ACCELERATION
		             new float[]{ 16f, 17f, 19f, 21f, 22f },
		             // SPEED
		             new float[]{ 13f, 14.5f, 16f, 17.5f, 19f },
		             "http://s20.postimg.org/tm3h7mlp9/htr_demonk1.png", true )
		};

	/// <summary>
	/// Linear scan in list order; returns null when no entry matches bId, so callers need a null
	/// check.
	/// </summary>
	public static BikeData GetBikeDataByID( eBike bId )
	{
		foreach( BikeData data in datas )
		{
			if( data.BikeType == bId )
				return data;
		}

		return null;
	}
}

public class Bike : MonoBehaviour
{
	/// <summary>
	/// Also forms the PlayerPrefs key for the colour: the enum name joined with "color", so Scooter
	/// uses the key "Scootercolor".
	/// </summary>
	public eBike bikeType;

	[Header("Animation Datas")]
	public Vector3 camStartPosition;
    public Vector3 camStartRotation;
	/// <summary>
	/// Per-axis maximum rotation in degrees, scaled by turn and wheely in SetTurning and copied to
	/// tps in Awake.
	/// </summary>
	public Vector3 maxBikeAngles;

	public float cameraMaxX 		= 0.35f;
	public float cameraWheelyZ;
    public float cameraWheelyY      = 0.32f;

	/// <summary>
	/// Copied to cockpit and tps only in Awake, so changing it later does not reach them.
	/// </summary>
	public float maxWheelAngle		= 10f;

    public Transform pivot;
	public Transform camDummy;

	public Material[] materials;

	public GameObject flashLight;

	[Space(20)]
	public Transform model;
	public ICockPit cockpit;
	public TPSModel tps;

	[Header("Sound Datas")]
	public float transmissionDelay = 1.0f;
	public float snapshotTransitionTime = 0.3f;
	public float transmissionPitchDecrease = 0.2f;

	public AudioSource engineSound;
	public Vector2[] Pitches;

	/// <summary>
	/// Fallback colour index used by GetColor when nothing has been stored for this bikeType.
	/// </summary>
	public int starterColor;

	/// <summary>
	/// Saves the index before tinting, then sets every material in materials to the palette colour
	/// at that index.
	/// </summary>
	public void SetColor( int index )
	{
		PlayerPrefs.SetInt( bikeType+"color", index );
		
		foreach( Material m in materials )
			m.color = BikeDatas.bikeColors[index];
	}

	/// <summary>
	/// Finds the shader by name and assigns it to each child renderer's sharedMaterial, so any
	/// other renderer using the same material changes too.
	/// </summary>
	public void ChangeToDiffuse()
	{
		MeshRenderer[] mrs = GetComponentsInChildren<MeshRenderer>();
		foreach( MeshRenderer mr in mrs )
		{
			mr.sharedMaterial.shader = Shader.Find("Mobile/Diffuse");
		}
	}
	
	public int GetColor()
	{
		return PlayerPrefs.GetInt( bikeType+"color", starterColor );
	}
	
	void Awake()
	{
		// The scene-index check decides the mode: the main scene shows only the showroom model,
		// and any other scene hides it and shows the view picked by User.CameraMode.
		if( Application.loadedLevel == (int)eScene.main )
		{
			if (model != null) model.gameObject.SetActive(true);
			if (cockpit != null) cockpit.gameObject.SetActive(false);
			if (tps != null) tps.gameObject.SetActive(false);
		}
		else
		{
			if( model != null ) model.gameObject.SetActive(false);
			// Mode 0 shows the cockpit and mode 1 shows tps; any other value leaves both hidden.
			if( cockpit != null ) cockpit.gameObject.SetActive(User.CameraMode == 0);
			if( tps != null ) tps.gameObject.SetActive(User.CameraMode == 1);
		}

		if( cockpit != null ) cockpit.maxWheelTurn = maxWheelAngle;
		if( tps != null )
		{
			tps.maxWheelTurn = maxWheelAngle;
			tps.maxBikeAngles = maxBikeAngles;
		}

		// Reapplies the stored colour, or starterColor, and writes the same value back to
		// PlayerPrefs.
		SetColor ( GetColor() );
	}

	/// <summary>
	/// Start runs after every Awake, so RoadGenerator.Instance can be set by then; without it, the
	/// flashlight is turned off.
	/// </summary>
	void Start()
	{
		if( flashLight != null && RoadGenerator.Instance != null )
			flashLight.SetActive( RoadGenerator.Instance.levelData.NeedFlashLight );
		else if( flashLight != null )
			flashLight.SetActive( false );
	}
	
	/// <summary>
	/// Example with maxBikeAngles (10, 20, 30), turn 0.5 and wheely 1: the pivot gets x 10, y 10, z
	/// -15, and the camera gets y -5, z 7.5, x camStartRotation.x - 8.
	/// </summary>
	public void SetTurning( float turn, float wheely )
	{
		if( User.CameraMode == 0 )
		{
			// All three pivot angles are overwritten, so nothing of the earlier pivot rotation
			// carries over between calls.
			Vector3 tmpRot = pivot.localEulerAngles;
			tmpRot.y = maxBikeAngles.y * turn;
			tmpRot.z = maxBikeAngles.z * -turn;
			tmpRot.x = maxBikeAngles.x * wheely;
			pivot.localEulerAngles = tmpRot;

			// The main camera turns half as far against the bike's yaw and roll, and its pitch is
			// offset from camStartRotation.x.
			Vector3 tmp = Camera.main.transform.localEulerAngles;
			tmp.y = maxBikeAngles.y * -turn * 0.5f;
			tmp.z = maxBikeAngles.z * turn * 0.5f;
			tmp.x = camStartRotation.x + maxBikeAngles.x * -wheely * 0.8f;
			Camera.main.transform.localEulerAngles = tmp;

			if( cockpit != null ) cockpit.SetWheel( turn );
		}

		// In mode 1 with no tps child, the call does nothing.
		if( User.CameraMode == 1 && tps != null )
		{
			tps.SetTurning( turn, wheely );
		}
	}
}
