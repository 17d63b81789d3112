/*
 * Drives the player's motorbike along an endless road. Each frame, Update runs UpdateControl,
 * which reads keyboard and tilt input, moves the bike in MoveBike and animates it in AnimateBike;
 * SoundUpdate then sets the engine pitch. The bike's z is then passed to the road, barrier and car
 * generators. When z passes ResetDistance, PutBack shifts the bike and every generator back
 * together and PlusDistance keeps the running total, so z + PlusDistance stays continuous. Crashes
 * come from Traffic triggers or from leaving the road width and go to GameLogic.OnDie, or in
 * multiplayer to CrashMultiplayer, which tumbles the bike and then resumes the race. In
 * multiplayer, positions are sampled every recordTime seconds and saved as ghost data at the
 * finish line.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EZCameraShake;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// One recorded sample: the bike's x and z on the road, plus the bike pivot's Euler angles.
/// </summary>
[System.Serializable]
public class BikePosition{

	/// <summary>
	/// Only x and z are folded; y is stored as given.
	/// </summary>
	public BikePosition(Vector2 pos, Vector3 ang){
		// Euler angles above 180 are folded as a-360, so 350 becomes -10; the stored x and z keep
		// the lean's size and sign.
		this.pos = pos;Vector3 ang2 = ang;if(ang.x > 180){ang2.x = ang.x-360;}if(ang.z > 180){ang2.z = ang.z-360;}
		this.ang = ang2;
	}

	public Vector2 pos;
	public Vector3 ang;
}

public class BikeController : MonoBehaviour 
{
   /// <summary>
   /// Seconds between motion samples, so 0.25 gives four samples per second of riding.
   /// </summary>
   public static readonly float recordTime = 0.25f;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it refers to the most recently awakened
	/// controller.
	/// </summary>
	public static BikeController Instance;

	/// <summary>
	/// Found in Start. GetCarPool, InitMissions and PutBack use only element 0, so at least one
	/// generator must exist.
	/// </summary>
	CarGenerator[] carGenerators;
	bool isPaused;
	bool isDied;
	bool isNitro;
	bool isFinished;
	bool isCrashed;
	float lastCrashTime;

	/// <summary>
	/// One-frame input flags: they are set before movement, read by MoveBike and AnimateBike, then
	/// cleared at the end of UpdateControl, so held input must be set again every frame.
	/// </summary>
	public bool turnRight, turnLeft, nitro, brake, accelerate_manual, outoffuel;
	[System.NonSerialized]
	public bool isManualAccelerationEnabled;
	/// <summary>
	/// Incremented by every Revive and set back to zero when Revive resets the position; Die
	/// compares it with the revive cost table to decide which revive offer to show.
	/// </summary>
	[System.NonSerialized]
	public int reviveCount;
	ICockPit cockPit;

	[HideInInspector] public Bike bike;

	public float currentSpeed;
	float acceleration;
	float braking;
	/// <summary>
	/// Update treats |x| &gt;= 9.25, half of this width, as leaving the road.
	/// </summary>
	float roadWidth = 18.5f;
	public float turning = 1f;
	float steering = 1f;

	[HideInInspector] public float maxSpeed = 10f;

	Vector3 camCurrentPos, camCurrentRot;
	Vector3 camStartPos, camStartRot;
	float animBlend, wheelyBlend;
	float camMaxX, cameraSpeedX, animSpeed = 5f;
	float cameraWheelyY, cameraWheelyZ;

	public ParticleSystem speedFx;

	public AudioMixer audioMixer;
	AudioSource audio_EngineLoop;
	AudioMixerSnapshot audioState_Onload;
	AudioMixerSnapshot audioState_Offload;
	Vector2[] audio_Pitches;
	float transmissionDelay, transmissionTime;
	float snapshotTransTime = 0.3f;
	float startPoliceVal = 0.75f;
	float picthDecreaseTransmission = 0.2f;

	public GameObject audio_Helicopter;
	public GameObject audio_PoliceRadio;
	public GameObject audio_PoliceSiren;

	/// <summary>
	/// Outside multiplayer the world is shifted back each time z passes 1000; multiplayer uses
	/// float.MaxValue, so no shift ever happens there.
	/// </summary>
	float ResetDistance = 1000f;
	/// <summary>
	/// Sum of all shifts. For example, after two shifts and with the bike at z = 300, GetDistance
	/// returns 2300.
	/// </summary>
	[HideInInspector] public float PlusDistance;

	public Animation Helicopter;
	public Animation PoliceRadio;
	public Animation PoliceSiren;

	public Transform BikeFollow;
	public Transform SirenParent;

	public GameObject Lightning;

	public Collider gameplayCollider;
	public Collider crashCollider;

	void Awake(){
		Instance = this;
	}

	public float GetDistance(){
		return transform.position.z + PlusDistance;
	}

	/// <summary>
	/// Start countdown, restarted at 4 by Revive. While above 0 the lean target is forced to zero;
	/// tilt input is read once it drops below 1, and speed changes once it is at or below 1.
	/// </summary>
	public float counter = 4f;
	bool recordMotion;
	float lastSmallCollisionTime;
	float lastC, turning2,lastTurning,lastTurning2;
	float waitForNextHelicopter;
	/// <summary>
	/// Copies brake after movement but before the flags are cleared, so it can be read after the
	/// frame's input is gone.
	/// </summary>
	public bool IsBrakingBike;

	/// <summary>
	/// InitBikeDatas must run first because it creates the bike, and InitAnimation and InitSound
	/// read from it.
	/// </summary>
	void Start () 
	{
		carGenerators = FindObjectsOfType<CarGenerator>();
		if (User.GameMode == eGameMode.Multiplayer) {
			ResetDistance = float.MaxValue;
			recordMotion = true;
		}
		else {
			ResetDistance = 1000f;
			recordMotion = false;
		}

		// In manual modes, Acceleration is zero unless accelerate_manual or nitro is set.
		isManualAccelerationEnabled = User.ControlType == eControlType.Tilt_Manual || User.ControlType == eControlType.TouchOneSide_Manual;

		InitBikeDatas();
		InitAnimation();
		InitSound();

		RoadGenerator.Instance.OnDistanceTaken(0f);

		// A Pause called before Start returned early because carGenerators was still null; calling
		// it again here applies the pause to the generators and the sound.
		if(isPaused)
			Pause(true);

		// Stays hidden until EnableHelicopter is called, which shows it only in Police mode.
		Helicopter.gameObject.SetActive(false);
	}

    public CarPool GetCarPool()
    {
        return carGenerators[0].pool;
    }

	public void EnableHelicopter(){
		Helicopter.gameObject.SetActive(User.GameMode == eGameMode.Police);
	}

	
	public void InitMissions()
	{
		carGenerators[0].pool.InitMission();
	}
	
	public bool IsPaused()
	{
		return isPaused;
	}

	public bool IsCrashed()
	{
		return isCrashed;
	}

	public bool IsFinished()
	{
		return isFinished;
	}

	/// <summary>
	/// Each stat is taken from the bike data at the player's upgrade level for that stat.
	/// </summary>
	void InitBikeDatas()
	{		
		Debug.Log(User.SelectedBike);
		BikeData data = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);

		maxSpeed = data.MaxSpeed[User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed)];
		// Multiplayer starts at a fixed 20.1 whatever the bike; other modes start at 30% of
		// maxSpeed, for example 30 when maxSpeed is 100.
		if (User.GameMode == eGameMode.Multiplayer)
			currentSpeed = 20.1f;
		else
			currentSpeed = maxSpeed * 0.3f;
		acceleration = maxSpeed * 0.15f;

		steering = data.Handling[User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling)];
		
		// Braking is four times the data entry taken at the brake upgrade level.
		braking = 4f * data.Fuel[User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake)];
		
		// The prefab is loaded by name from Resources and placed at this object's origin as a
		// child, so it moves with this transform.
		bike = Instantiate(Resources.Load<Bike>(data.PrefabName));
		bike.transform.parent = transform;
		bike.transform.localPosition = Vector3.zero;

		transmissionDelay = bike.transmissionDelay;
		snapshotTransTime = bike.snapshotTransitionTime;
		picthDecreaseTransmission = bike.transmissionPitchDecrease;

		startPoliceVal = data.PoliceLimit;
	}

	/// <summary>
	/// True while the gear-shift timer runs. SoundUpdate starts the timer on each gear change and
	/// counts it down; AnimateBike switches to the Offload mix while it is running.
	/// </summary>
	bool IsTransmission()
	{
		return transmissionTime > 0f;
	}

	void InitAnimation()
	{
		camStartPos = bike.camStartPosition;
		camStartRot = bike.camStartRotation;
		camCurrentPos = camStartPos;
		camCurrentRot = camStartRot;

		// In camera mode 0, the main camera's parent object is moved under the bike's camDummy.
		if(User.CameraMode == 0)
			Camera.main.transform.parent.parent = bike.camDummy;

		camMaxX = bike.cameraMaxX;

		cameraWheelyY = bike.cameraWheelyY;
		cameraWheelyZ = bike.cameraWheelyZ;
	}

	void InitSound()
	{
		audio_EngineLoop = bike.engineSound;

		audio_Pitches = bike.Pitches;

		audioState_Offload = audioMixer.FindSnapshot("Offload");
		audioState_Onload = audioMixer.FindSnapshot("Onload");

		audio_Helicopter.gameObject.SetActive(User.SoundEnabled);
		audio_PoliceSiren.gameObject.SetActive(User.SoundEnabled);
		audio_PoliceRadio.gameObject.SetActive(User.SoundEnabled);
	}

	void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// A Traffic hit below speed 40 only counts as a small bump if the bike is more than 2 units
	/// behind the other object and more than 5 s have passed since the last bump. For example, at
	/// speed 35 with the bike at z 100 and a car at z 103, 100 &lt; 101, so speed drops to 10 and
	/// steering is zeroed. Any other Traffic hit is fatal. Non-Traffic triggers only play a whoosh,
	/// plus a horn 10% of the time.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
        if (other.gameObject.layer == LayerMask.NameToLayer("Traffic"))
        {
            if (isFinished) return;
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.Game_Crash_01);
            if (currentSpeed < 40)
            {
                if (transform.position.z < other.transform.position.z - 2 && Time.time - lastSmallCollisionTime > 5f)
                {
                    lastSmallCollisionTime = Time.time;
                    currentSpeed = 10;
                    turning = 0;
                    Camera.main.GetComponent<BikeCamera>().OnCollided();
                    CameraShaker.Instance.PlayShake(CameraShaker.eShakeType.SmallHit);
                    return;
                }
            }
            CameraShaker.Instance.PlayShake(CameraShaker.eShakeType.BigHit);
            if (User.GameMode == eGameMode.Multiplayer)
            {
                Debug.Log("CRASH - " + other.gameObject.name);
                StartCoroutine(CrashMultiplayer(false));
            }
            else
            {
                StartCoroutine(GameLogic.Instance.OnDie(other.gameObject.name));
            }
        }
        else
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.Game_whoosh);
            if (Random.value < 0.1f)
                SoundManager.Instance.PlayRandom2D(SoundManager.eSoundClip2D.fx_horn1, 2, 1);
        }
	}

	/// <summary>
	/// A non-Traffic collider whose parent has a Car counts as a near miss. The collider's object
	/// is then deactivated, so the same car cannot trigger it again.
	/// </summary>
	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer != LayerMask.NameToLayer("Traffic"))
		{
			Car car = other.transform.parent.GetComponent<Car>();
			if (car == null) return;
			GameLogic.Instance.OnNearMiss(car.carType, car.carColor);
			other.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only ever sets flags to true; clearing them is left to UpdateControl. It also resets turning
	/// to 1 each frame, and TiltControl, which runs later, overwrites it.
	/// </summary>
	void KeyboardControl()
	{
		if(Input.GetKey(KeyCode.LeftArrow))
			turnLeft = true;

		if(Input.GetKey(KeyCode.RightArrow))
			turnRight = true;

		if(Input.GetKey(KeyCode.UpArrow))
			accelerate_manual = true;

		if(Input.GetKey(KeyCode.DownArrow))
			brake = true;
		
		if(Input.GetKey(KeyCode.LeftControl))
			nitro = true;

		turning = 1f;
	}

	/// <summary>
	/// Squares the scaled tilt, clamps it to 1 and restores its sign. For example, x = 0.05 gives
	/// 0.15, squared times 15 is 0.3375, while x = 0.1 already clamps to 1. The result is then
	/// eased twice, and the second ease speeds up when the signed value changes quickly.
	/// </summary>
	void TiltControl1()
	{
		float ac = Input.acceleration.x;
		ac *= 3f;
		float nc = Mathf.Clamp(ac*ac*15f, 0f, 1f);
		// Mathf.Sign(nc) is always 1 here because nc is never negative, so only a negative ac
		// flips the sign.
		if (Mathf.Sign(ac) != Mathf.Sign(nc))
			nc = -1 * nc;
		ac = nc;
		turning2 += (ac-turning2)*Time.deltaTime*30;
		turning = Mathf.Abs(turning2);
		float s = Mathf.Sign(turning2);

		turning = Mathf.Lerp(lastTurning, turning, Time.deltaTime*(2f+Mathf.Abs(turning2-lastTurning2)*3.5f));
		lastTurning = turning;
		lastTurning2 = s*turning;

		if (turning >= 0f) {
			if (ac < 0f)
				turnLeft = true;
			else
				turnRight = true;
		}

		lastC = ac;
	}

	/// <summary>
	/// A sensitivity of 0..1 maps to a gain of 2..9. For example, at 0.5 the gain is 5.5, so a tilt
	/// of 0.1 gives 0.55 and a tilt of 0.2 clamps to 1. A tilt of exactly zero sets turnRight with
	/// turning 0.
	/// </summary>
	void TiltControl()
	{
        var deviceInput = Mathf.Lerp(2f, 9f, User.TiltSensitivity);
		float input = Input.acceleration.x;
		input *= deviceInput;
		if (input < -1)
			input = -1;
		if (input > 1)
			input = 1;

		turning = input;
		if(input < 0)
			turnLeft = true;
		else
			turnRight = true;
		turning = Mathf.Abs(turning);
	}

	void UpdateHelicopterAnim(){
		// Picks one of clips 1 to 5 (the integer Random.Range excludes its upper bound), then
		// waits for that clip's length plus 10 to 15 s before playing another.
		if (Helicopter.gameObject.activeSelf && !Helicopter.isPlaying && waitForNextHelicopter <= 0f) {
			string heli = "Helicopter_Fly_0"+Random.Range(1,6);
			Helicopter.Play(heli);
			waitForNextHelicopter = Helicopter[heli].length + Random.Range(10f, 15f);
		}
		if(waitForNextHelicopter > 0f)
			waitForNextHelicopter -= Time.deltaTime;
	}

	void UpdateRadioAnim(){
		if (!PoliceRadio.isPlaying) {
			string rad = "PoliceRadio_0"+Random.Range(1,4);
			PoliceRadio.Play(rad);
		}
	}

	void UpdateSirenAnim(){
		if (!PoliceSiren.isPlaying) {
			string rad = "PoliceSounds_0"+Random.Range(1,4);
			PoliceSiren.Play(rad);
		}
	}

	/// <summary>
	/// Moves the bike and every generator's content back by the same amount, so their positions
	/// relative to each other are kept while the coordinates stay small.
	/// </summary>
	void PutBack(float dist){
		Debug.Log("PutBack");
		transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z-dist);
		carGenerators[0].pool.PutBack(dist);
		RoadGenerator.Instance.PutBack(dist);
		BarrierGenerator.Instance.barrierpool.PutBack(dist);
	}

	void Update(){
		// The world shift is done before the pause check, so it still happens while paused.
		BikeFollow.position = new Vector3(0, 0, transform.position.z);
		if (transform.position.z > ResetDistance) {
			PutBack(ResetDistance);
			PlusDistance += ResetDistance;
		}

		if (isPaused)
			return;

		// Controls and sound keep running after death, so an out-of-fuel bike can coast to a stop;
		// everything below stops once isDied is set.
		UpdateControl();
		if(!isCrashed)
			SoundUpdate();

		if (isDied)
			return;

		if (counter >= 0f) {
			counter -= Time.deltaTime;
		}


		if (recordMotion) {
			currentRecordTime += Time.deltaTime;
			if (currentRecordTime > recordTime) {
				currentRecordTime -= recordTime;
				positions.Add (new BikePosition (new Vector2(transform.position.x,transform.position.z), bike.pivot.eulerAngles));
			}
		}

		if (User.GameMode == eGameMode.Police) {
			UpdateHelicopterAnim ();
			UpdateRadioAnim ();
			UpdateSirenAnim ();

			SirenParent.transform.localPosition = new Vector3(0f, 0f, 5f);
		}

		// The off-road check returns before the generators and GameLogic are fed for this frame.
		if (Mathf.Abs (transform.position.x) >= roadWidth / 2f) {
 			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.Game_Crash_01);
			if(User.GameMode == eGameMode.Multiplayer)
				StartCoroutine(CrashMultiplayer (true));
			else
				StartCoroutine(GameLogic.Instance.OnDie("OutOfRoad"));			
			return;
		}

		Camera.main.GetComponent<BikeCamera>().Set(camCurrentPos, camCurrentRot, currentSpeed);
		RoadGenerator.Instance.OnDistanceTaken(transform.position.z);
		BarrierGenerator.Instance.OnDistanceTake(transform.position.z + PlusDistance);
		foreach(CarGenerator g in carGenerators){
			g.OnDistanceTaken(transform.position.z);
		}
		// If both buffs are active, distance3x wins because it is checked last.
		float mult = 1f;
		if(BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.distance2x))
			mult = 2f;
		if(BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.distance3x))
			mult = 3f;
		// Reports the raw distance, the buff-scaled distance, a flag for x < -1 in Reverse mode,
		// nitro use, and whether speed is above 75% of maxSpeed.
		GameLogic.Instance.OnDistanceTaken(transform.position.z+PlusDistance, (transform.position.z+PlusDistance)* mult, transform.position.x < -1f && User.GameMode == eGameMode.Reverse, isNitro, (currentSpeed > maxSpeed*0.75f));

		// Cleared after the report; UpdateControl sets it again next frame if nitro is still held.
		isNitro = false;

		if (User.GameMode == eGameMode.Multiplayer) {
			// isFinished makes this run once, and its later checks stop nitro and begin the
			// braking in MoveBike.
			if (transform.position.z >= GameLogic.MULTIPLAYER_FINNISH_LINE && !isFinished) {
				isFinished = true;
				SaveRecordedMotion();
				StartCoroutine(GameLogic.Instance.OnMultiplayerFinished());
			}
		}
	}

	void UpdateControl()
	{
		KeyboardControl();

		// Runs after KeyboardControl, so tilt input replaces the keyboard's turning value once the
		// countdown drops below 1.
		if (counter < 1f) {
			if (User.ControlType == eControlType.Tilt || User.ControlType == eControlType.Tilt_Manual)
				TiltControl ();
		}

 		// Nitro counts only while fuel remains and the race is not finished.
 		isNitro = nitro && !outoffuel && !isFinished;
		MoveBike();
		AnimateBike();

		IsBrakingBike = brake;

		turnLeft = false;
		turnRight = false;
		nitro = false;
		brake = false;
		accelerate_manual = false;
	}

	/// <summary>
	/// Speed band within maxSpeed, one band per pitch entry. For example, with 5 pitches and
	/// maxSpeed 100 each band is 20, so speed 45 gives gear 3 and speed 100 is capped at gear 5.
	/// </summary>
	int Gear{
		get{ return Mathf.Min(bike.Pitches.Length, (int)(currentSpeed/(maxSpeed/bike.Pitches.Length))+1); }
	}

	/// <summary>
	/// Loses 10% per gear, and nitro multiplies it by 1.75. For example, a base of 15 in gear 3
	/// gives 10.5, or 18.375 with nitro.
	/// </summary>
	float Acceleration{
		get{ if(isManualAccelerationEnabled && !nitro && !accelerate_manual)
				return 0f;
			float v = acceleration * (1f-Gear*0.1f);
			if(nitro) v*=1.75f;return v;
		}
	}

	/// <summary>
	/// Fraction of the way through the current gear's band, measured against MaxSpeed, with a floor
	/// of 5% per pitch entry. For example, 5 pitches, MaxSpeed 100 and speed 45 in gear 3 give (45
	/// - 40) / 20 = 0.25.
	/// </summary>
	float RPM{
		get{ return Mathf.Max( (currentSpeed-(Gear-1)*(MaxSpeed/audio_Pitches.Length))/(MaxSpeed/audio_Pitches.Length), audio_Pitches.Length*0.05f ); }
	}

	/// <summary>
	/// Nitro raises the speed cap by 20%.
	/// </summary>
	float MaxSpeed{
		get{ if(nitro) return maxSpeed*1.2f; return maxSpeed; }
	}

	void MoveBike()
	{
		if(isCrashed)
			return;

		// Sideways motion follows the lean blend rather than the raw input, scaled to 35% under
		// nitro, and happens only while the bike is moving forward.
		Vector3 pos = transform.position;
		if (currentSpeed > 0)
			pos.x += steering * Time.deltaTime * animBlend * (isNitro ? 0.35f : 1f);

		if (counter <= 1f) {
			if (isFinished) {
				currentSpeed -= braking * 0.75f * Time.deltaTime;
				currentSpeed = Mathf.Max (0f, currentSpeed);
			} else if (!brake && !outoffuel) {
                if (turnLeft || turnRight)
                {
                    // While turning, the target is MaxSpeed reduced by a tenth of turning. For
                    // example, MaxSpeed 100 and turning 1 give a target of 90: at speed 95 the
                    // bike loses Acceleration * 0.5 per second, and below 90 it gains Acceleration
                    // * 0.8. This branch has no upper clamp.
                    float fd = MaxSpeed * (1f - turning / 10) - currentSpeed;
                    if (fd < 0)
                        fd = -Acceleration * (1f - turning / 2) * Time.deltaTime;
                    else
                        fd = Acceleration * (1 - turning / 5f) * Time.deltaTime;

                    currentSpeed += fd;
                }
                else
                {
                    currentSpeed += Acceleration * Time.deltaTime;
                    currentSpeed = Mathf.Min(currentSpeed, MaxSpeed);
                }
			} else {
				// Braking can't take the speed below 30; running out of fuel brakes at 1.2 times
				// the normal rate all the way to 0.
				currentSpeed -= (outoffuel ? braking*1.2f : braking) * Time.deltaTime;
				currentSpeed = Mathf.Max (outoffuel ? 0f : 30f, currentSpeed);
			}
		}
	
		pos.z += currentSpeed * Time.deltaTime;
		
		transform.position = pos;
	}

	//wheelyBlend WHEELEY
	//animBlend TURN
    float currentRecordTime = 1f;

	void AnimateBike()
	{
		// The lean target is the signed turning value, cut to 35% under nitro and forced to zero
		// during the countdown.
		float val = 0f;
		if(turnLeft || turnRight)
			val = turnLeft ? -turning : turning;
		val *= isNitro ? 0.35f : 1f;
		if (counter > 0f)
			val = 0f;

		// Lean follows faster at higher speed, with speed counted as at least half of MaxSpeed,
		// and it returns to centre 2.3 times faster than it leans in. For example, at speed 30
		// with MaxSpeed 100 it leans in at a rate of 1.5 per second.
		float speedPercent = Mathf.Max (currentSpeed, MaxSpeed*0.5f) / MaxSpeed;
		if(turnLeft || turnRight)
			animBlend = Mathf.Lerp(animBlend, val, Time.deltaTime*3f*(outoffuel?1f:speedPercent));
		else
			animBlend = Mathf.Lerp(animBlend, val, Time.deltaTime*3f*(outoffuel?1f:speedPercent*2.3f));

		if (nitro) {
			animSpeed = 5f;
			wheelyBlend = Mathf.Lerp (wheelyBlend, 1f, animSpeed * Time.deltaTime);
		}
		else
			wheelyBlend -= animSpeed*Time.deltaTime;

		// On the first frame the wheelie drops below zero, the landing shake plays once and
		// animSpeed goes to 0, which holds wheelyBlend at 0 until nitro sets animSpeed back to 5.
		if (wheelyBlend < 0f && animSpeed > 0f) {
			CameraShaker.Instance.PlayShake(CameraShaker.eShakeType.Wheelie);
			animSpeed = 0f;
		}

		wheelyBlend = Mathf.Clamp01(wheelyBlend);

		bike.SetTurning(animBlend, wheelyBlend);

		// The camera's sideways speed grows with the square of its distance from the target and
		// with the speed ratio, capped at 14 camMaxX times that ratio. For example, a gap of 0.5
		// at full speed moves it 5 units per second.
		cameraSpeedX = Mathf.Abs (val*camMaxX - camCurrentPos.x);
		cameraSpeedX *= cameraSpeedX*20f*(currentSpeed/MaxSpeed);

		cameraSpeedX = Mathf.Min (camMaxX * 14f*(currentSpeed/MaxSpeed), cameraSpeedX);
		if (camCurrentPos.x < val * camMaxX)
			camCurrentPos.x += cameraSpeedX * Time.deltaTime;
		if (camCurrentPos.x > val * camMaxX)
			camCurrentPos.x -= cameraSpeedX * Time.deltaTime;
		// The camera rises and moves with the wheelie, and dips by 0.1 for each unit of sideways
		// offset.
		camCurrentPos.y = camStartPos.y + wheelyBlend * cameraWheelyY - Mathf.Abs(camCurrentPos.x)*0.1f;
		camCurrentPos.z = camStartPos.z + wheelyBlend * cameraWheelyZ - Mathf.Abs(camCurrentPos.x)*0.1f;

		if (bike.cockpit != null) bike.cockpit.UpdateCock(RPM, currentSpeed, Gear);

		if (GUI2D.Instance.GetHUD() != null) GUI2D.Instance.GetHUD().UpdateSpeed(Mathf.RoundToInt(currentSpeed), Mathf.RoundToInt(maxSpeed));

		// The mixer changes snapshot only when the off-load state changes, tracked in lastBrake,
		// so the transition is not restarted every frame.
		if((brake || outoffuel || IsTransmission()) != lastBrake){
			if(brake || outoffuel || IsTransmission())
				audioMixer.TransitionToSnapshots(new AudioMixerSnapshot[]{audioState_Offload}, new float[]{1f}, snapshotTransTime); 
			else
				audioMixer.TransitionToSnapshots(new AudioMixerSnapshot[]{audioState_Onload}, new float[]{1f}, snapshotTransTime);
		}
		lastBrake = brake || outoffuel || IsTransmission();
	}

    /// <summary>
    /// The flag is stored even before Start; the early return leaves the rest for Start to apply.
    /// </summary>
    public void Pause(bool pause)
    {
        isPaused = pause;
        if (carGenerators == null)
            return;
        foreach (CarGenerator item in carGenerators)
        {
            item.Pause(pause);
        }
        SoundPause(pause);

        if (pause)
        {
            speedFx.Pause();

            PoliceRadio.gameObject.SetActive(false);
            PoliceSiren.gameObject.SetActive(false);
        }
        else
        {
            speedFx.Play();

            if (User.GameMode == eGameMode.Police)
            {
                // Police audio objects are hidden on every pause but shown again on resume only in
                // Police mode.
                PoliceRadio.gameObject.SetActive(true);
                PoliceSiren.gameObject.SetActive(true);
            }
        }
    }
	

	/// <summary>
	/// With resetPos the bike goes back to the origin and the count returns to zero after its
	/// increment. Otherwise z is kept, x is centred and the count keeps growing. Either way the 4 s
	/// countdown restarts at half of maxSpeed.
	/// </summary>
	public void Revive(bool resetPos = true)
	{
		isDied = false;
		isPaused = false;
		isCrashed = false;
		isFinished = false;
		reviveCount++;

		counter = 4f;

		currentSpeed = maxSpeed*0.5f;
		Debug.Log("RESTART - " + Time.realtimeSinceStartup);
		if (resetPos) {
			transform.position = Vector3.zero;
			reviveCount = 0;
		}
		else
			transform.position = new Vector3 (0f, transform.position.y, transform.position.z);

		isPaused = false;
		foreach(CarGenerator g in carGenerators)
		{
			g.Restart();
		}
		BarrierGenerator.Instance.Restart();
		Camera.main.GetComponent<BikeCamera>().Restart();

		SoundPause(false);
		speedFx.Play();

		outoffuel = false;
    }

	/// <summary>
	/// A second crash within 2 s of the last one is ignored for traffic hits while |x| &lt; 7.4,
	/// which is 80% of half the road; going off-road always counts. The lastCrashTime &gt; 0 check
	/// lets the first crash through.
	/// </summary>
	public IEnumerator CrashMultiplayer(bool isOutOfRoad){
		if (isCrashed)
			yield break;
		if (Time.time - lastCrashTime < 2f && lastCrashTime > 0f) {
			if (Mathf.Abs(transform.position.x) < roadWidth / 2f * 0.8f && !isOutOfRoad) {
				yield break;
			}
		}

		isCrashed = true;
		Debug.Log ("CrashMultiplayer - " + Time.realtimeSinceStartup);
		float speed = currentSpeed;
		currentSpeed = 0f;

		Vector3 oPos = transform.position;
		
		// The tumble is started by name so it can be stopped once the camera's crash sequence
		// ends, whether or not it has finished.
		StartCoroutine("OnDied", speed);
		yield return GameLogic.Instance.StartCoroutine(Camera.main.GetComponent<BikeCamera>().OnDied(speed));
		StopCoroutine("OnDied");

		transform.rotation = Quaternion.identity;

        // The position captured before the tumble is restored, except that a crash past the finish
        // line is placed at z 5010.
        if (transform.position.z >= GameLogic.MULTIPLAYER_FINNISH_LINE)
            oPos.z = 5010f;

        transform.position = oPos;
        transform.rotation = Quaternion.identity;

        currentSpeed = maxSpeed * 0.4f;

        Debug.Log("reset multiplayer pos - " + Time.realtimeSinceStartup);
        transform.position = new Vector3(0.0f, transform.position.y, transform.position.z);
        Camera.main.GetComponent<BikeCamera>().Restart();

        isCrashed = false;
        lastCrashTime = Time.time;
	}

	/// <summary>
	/// Starts with a random spin and a velocity scaled by the impact speed, capped at 90. For
	/// example, speed 90 gives (0, 16.65, 45). Near either edge (|x| &gt; 8.5) it pushes back
	/// inward at 2. Gravity grows each step, y never goes below 0.3, and the loop ends once the
	/// damped velocity's squared size reaches 0.5 or less.
	/// </summary>
	public IEnumerator OnDied(float speed){
		Vector3 pos = transform.position;
		Vector3 rot = new Vector3 (Random.Range (-0.005f, 0.005f), Random.Range (-0.3f, 0.3f), Random.Range (-0.5f, 0.5f));
		rot *= Random.Range (10f, 20f);
		speed = Mathf.Min (speed, 90f);
		Vector3 vel = new Vector3 (0f, 0.23f - speed*0.0005f, 0.5f) * speed;
		float gravity = -10f;

		if (pos.x < -8.5f)
			vel.x = 2f;
		if (pos.x > 8.5f)
			vel.x = -2f;

		while (vel.sqrMagnitude > 0.5f) {
			gravity -= 10 * GameLogic.DeltaTime;
			pos += (vel + Vector3.up * gravity) * GameLogic.DeltaTime;
			if (pos.y < 0.3f)
				pos.y = 0.3f;

			transform.position = pos;
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (rot) * transform.rotation, GameLogic.DeltaTime * 20f);
			yield return 0;
			vel = Vector3.Lerp (vel, Vector3.zero, Time.deltaTime);
		}
	}
    /// <summary>
    /// Passing true for fuel means running out of fuel. In that case speed is kept and isCrashed
    /// stays false, so MoveBike's out-of-fuel branch coasts the bike to a stop; a crash instead
    /// zeroes speed, hides the HUD and waits for the camera's crash sequence.
    /// </summary>
    public IEnumerator Die(bool fuel = false)
    {
        SoundManager.Instance.Stop2D(SoundManager.eSoundClip2D.siren);
        speedFx.Stop();
        SoundStop();

        isDied = true;
        isCrashed = !fuel;
        outoffuel = fuel;
        foreach (CarGenerator g in carGenerators)
        {
            g.Pause(true);
        }

        float speed = currentSpeed;

        if (!fuel)
            currentSpeed = 0;

        if (!fuel)
        {
            if (GUI2D.Instance.GetHUD() != null) GUI2D.Instance.GetHUD().ShowHUD(0);
            yield return GameLogic.Instance.StartCoroutine(Camera.main.GetComponent<BikeCamera>().OnDied(speed));
        }

        if (!MissionSystem.IsLevelCompleted())
        {
            // The free revive needs this to be the first death of the run and the skill; paid
            // revives are offered only while reviveCount is within the cost table, past mission
            // level 0, and outside multiplayer.
            if (reviveCount == 0 && SkillTreeManager.Instance.GetVal(SkillTreeManager.Skill.eType.reviveFree) > 0)
            {
                if (GUI2D.Instance.GetHUD() != null)
                    GUI2D.Instance.StartCoroutine(GUI2D.Instance.GetHUD().OnVideoCompleted());
            }
            else if (reviveCount < GameLogic.REVIVE_CASH_COST.Length && User.MissionLevel > 0 && User.GameMode != eGameMode.Multiplayer)
            {
                if (GUI2D.Instance.GetHUD() != null)
                    yield return GameLogic.Instance.StartCoroutine(GUI2D.Instance.GetHUD().WaitForRevive(reviveCount));
            }
        }
        if (outoffuel) yield return new WaitForSeconds(3);
        if (User.MissionLevel == 0 && MissionSystem.GetActualLevelProgress() < 1)
        {
            if (GUI2D.Instance.GetHUD() != null)
                GUI2D.Instance.StartCoroutine(GUI2D.Instance.GetHUD().OnVideoCompleted());
        }
        if (!GameLogic.wasRevived)
            RoadGenerator.Instance.Pause(true);
    }


    #region Sound
    /// <summary>
    /// Does nothing after SoundStop(true). In multiplayer, once past the finish line with the
    /// engine already stopped, it stops updating.
    /// </summary>
    public void SoundUpdate(){
		if (dontUpdateSound)
			return;
		if (User.GameMode == eGameMode.Multiplayer) {
			if (transform.position.z > GameLogic.MULTIPLAYER_FINNISH_LINE && !audio_EngineLoop.isPlaying) {
				return;
			}
		}

		int newGear = Gear;
		if(lastGear != newGear)
			transmissionTime = transmissionDelay;
		lastGear = newGear;

		if (!User.SoundEnabled && audio_EngineLoop.isPlaying)
			audio_EngineLoop.Stop();
		if (User.SoundEnabled && !audio_EngineLoop.isPlaying)
			audio_EngineLoop.Play();

		// Pitch runs from the gear's x at RPM 0 to its y at RPM 1. For example, the pair (0.8,
		// 1.4) at RPM 0.25 gives 0.95.
		float audio_Pitch = ( audio_Pitches[Gear-1].y - audio_Pitches[newGear-1].x ) * RPM+audio_Pitches[newGear-1].x;
		
		if(IsTransmission())
		{
			// The value is 1 at both ends of the shift and 0 at its midpoint, so the pitch dips
			// most halfway through. For example, with a delay of 0.4 at 0.2 remaining, the full
			// decrease applies.
			float transAudioVal = Mathf.Abs(transmissionTime-transmissionDelay/2f) / (transmissionDelay/2f);
			audio_Pitch -= picthDecreaseTransmission*(1f-transAudioVal);
		}

		audio_EngineLoop.pitch = audio_Pitch;

		transmissionTime -= Time.deltaTime;
		transmissionTime = Mathf.Clamp(transmissionTime, 0f, 10f);
	}
	
	bool dontUpdateSound;
	/// <summary>
	/// Passing true also blocks SoundUpdate until a later call passes false.
	/// </summary>
	public void SoundStop(bool update = false)
	{
		dontUpdateSound = update;
		audio_EngineLoop.Stop();
	}

	public void SoundStart()
	{
		if(User.SoundEnabled) audio_EngineLoop.Play();
	}
	
	public void SoundPause(bool pause)
	{
		if(pause)
			audio_EngineLoop.Pause();
		else
		{
			if(User.SoundEnabled)
				audio_EngineLoop.UnPause();
		}
	}
	#endregion
	#region gifprodunciton
	/// <summary>
	/// Samples taken since Start, kept for the whole run and handed to the ghost data at the
	/// finish.
	/// </summary>
	List<BikePosition> positions = new List<BikePosition>();

	bool lastBrake;
	int lastGear;
	/// <summary>
	/// Within a single frame, it adds the frame time in steps and moves the bike forward at
	/// maxSpeed each step until a full interval has passed since the last sample, then takes the
	/// final sample. The ghost stores the bike, its upgrade levels, its top speed at that level,
	/// the random seed, the finish time and the samples, and is appended to a shared list that is
	/// created on first use.
	/// </summary>
	public void SaveRecordedMotion(){
		if (recordMotion == false) {
			return;
		}
		currentRecordTime += Time.deltaTime;
		while(currentRecordTime < recordTime){
			currentRecordTime += Time.deltaTime;
			transform.Translate(0f,0f, maxSpeed*Time.deltaTime);
		}
		positions.Add(new BikePosition(new Vector2(transform.position.x,transform.position.z), bike.pivot.eulerAngles));
		GhostData data = new GhostData();
		data.bike = (eBike)User.SelectedBike;
		data.upg_brake = User.GetBikeLevel(bike.bikeType, eUpgrade.brake);
		data.upg_handling = User.GetBikeLevel(bike.bikeType, eUpgrade.handling);
		data.upg_speed = User.GetBikeLevel(bike.bikeType, eUpgrade.speed);
		data.effectiveSpeed = BikeDatas.GetBikeDataByID(bike.bikeType).MaxSpeed[User.GetBikeLevel(bike.bikeType, eUpgrade.speed)];
		data.randomSeed = GameLogic.Instance.zzRandom.GetSeed();
		data.finishTime = GameLogic.Instance.time;
		data.bps = positions;

		if (GhostData.ghostDatas == null)
			GhostData.ghostDatas = new List<GhostData> ();
		
		GhostData.ghostDatas.Add (data);
		GhostData.SaveAppend (data);
	}
	#endregion
}
