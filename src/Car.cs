/*
 * Drives one traffic car. Each Update moves the car along its forward axis at currentSpeed and
 * spins its wheels. It also shows the mission arrow when the car is in range. Outside Multiplayer,
 * it handles a slower car ahead by speeding that car up or slowing this one down. In Police mode,
 * police cars also steer toward the bike's x in PoliceAI, checking free lanes against the pool's
 * active cars. The pool calls ReInit on spawn and the generator calls InitMission, while Pause
 * freezes Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class Car : MonoBehaviour {

	public GameObject[] flares;
	public GameObject nearmiss;
	public eCarColor carColor;
	public eCarType carType;

	public bool isBackward;
	public bool wasOverTaken;
	public GameObject siren;
    public Transform[] wheels;
	bool needArrow;
	public float minSpeed = 15;
	public float maxSpeed = 30;

	public float currentSpeed = 0;
	public float randomX =0.4f;
	bool isPaused;
	float wheelX;
	Transform Arrow;
	/// <summary>
	/// Distance window for the arrow, with x as the minimum and y as the maximum; a y of 0 means
	/// there is no window.
	/// </summary>
	Vector2 range = Vector2.zero;
    
    /// <summary>
    /// Per-car multiplier for police steering, rolled once in Start between 0.5 and 1.3.
    /// </summary>
    float thisPoliceCarAgressivity;
    float nextPoliceCarSlalomTime;
	Vector3 moveLeftPosCar = Vector3.zero;
	Vector3 moveLeftPosActual = Vector3.zero;
	
	bool retCanMoveForward = true;
	Vector3 moveForwardPosCar = Vector3.zero;
	Vector3 moveForwardPosActual = Vector3.zero;
	
	Vector3 moveRightPosCar = Vector3.zero;
	Vector3 moveRightPosActual = Vector3.zero;
    
    Transform _transform;
    float policeAngle;
	
	public void SetSiren(bool on)
	{
		if (siren != null)
			siren.SetActive (on);
	}
	public void SwitchLights(bool on)
	{
		foreach (GameObject g in flares)
			g.SetActive (on);
	}
    
	/// <summary>
	/// A second call leaves the existing arrow in place. The copy is parented at the car's origin,
	/// so it moves with the car.
	/// </summary>
	public void CreateArrow()
	{
        if (Arrow != null)
            return;
		Arrow = Instantiate (Game.Instance.Arrow);
		Arrow.parent = transform;
		Arrow.localPosition = Vector3.zero;
	}
    void Awake()
    {
        _transform = transform;
    }
	void Start()
	{
		// Makes the near-miss box share the car's box center and grow 1.6 wider and 1.35 longer; a
		// 2 by 4.5 box becomes 3.6 by 5.85.
		if (nearmiss != null) {
			BoxCollider source = GetComponent<BoxCollider>();
			BoxCollider copyTo = nearmiss.GetComponent<BoxCollider>();

			copyTo.center = source.center;
			copyTo.size = new Vector3(source. size.x + 1.6f,source. size.y ,source. size.z + 1.35f);
		}
        thisPoliceCarAgressivity = GameLogic.Instance.zzRandom.Range(0.5f, 1.3f);
        nextPoliceCarSlalomTime = GameLogic.Instance.zzRandom.Range(0f, 10f);
	}

    /// <summary>
    /// Steers a police car sideways toward the bike. The x gap becomes a direction of +1 or -1, or
    /// 0 when the gap is within 1.7 units or that side is blocked. The direction is scaled by the
    /// level's aggressivity entry (the index is clamped to the table end), this car's factor, the
    /// halving buff and the reduce skill. With direction 1 and aggressivity 0.8, the car slides 1.6
    /// units per second and its yaw eases toward 2 degrees.
    /// </summary>
    void PoliceAI()
    {
        // difference in X from the player
        float diff = BikeController.Instance.transform.position.x - _transform.position.x;
        // 1.7 is the difference where the police car stops dead (this value comes from real measurements)
        if (Mathf.Abs(diff) > 1.7f)
        {
            if (diff > 0) diff = 1f;
            else diff = -1f;
        }
        else
            diff = 0;
       
	   bool canL = CanMoveLeft();
	   bool canR = CanMoveRight();
        // block the sides if no space there
        if (diff < 0 && ! canL)
            diff = 0;
        else if (diff > 0 && ! canR)
            diff = 0;
       
       // scale aggresivity of the police
       
		float aggresivity = BalanceTheGame.policeAggresivity[Mathf.Min(BalanceTheGame.policeAggresivity.Count-1, GameLogic.GetPoliceLevel)] * thisPoliceCarAgressivity;
		if(BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.policeAgressivityHalf))
			aggresivity*=0.5f;
		aggresivity *= (1f - SkillTreeManager.Instance.GetVal(SkillTreeManager.Skill.eType.policeAgressivityReduce));
        diff *= aggresivity;
        
        nextPoliceCarSlalomTime -= Time.deltaTime;
        // After the timer drops below 0, the car weaves for up to 3 seconds, but only while both
        // sides are free and it is within 5 units of x 0. The timer is then reset to 5 to 15
        // seconds.
        if (nextPoliceCarSlalomTime < 0)
        {
			if(canL && canR)
			{
				if(Mathf.Abs(transform.position.x) < 5)
	        		diff += Mathf.Sin(nextPoliceCarSlalomTime * Mathf.PI * 1.57f * aggresivity) * 1.5f * aggresivity;
			}
            if (nextPoliceCarSlalomTime < -3)
            {
                nextPoliceCarSlalomTime = GameLogic.Instance.zzRandom.Range(5f, 15f);
            }
        }
        // Closes a fraction of the remaining angle gap (15 times deltaTime) each frame, so the yaw
        // follows steering without snapping.
        policeAngle += Util.AngleDiff(policeAngle, diff * 2.5f) * Time.deltaTime * 15.0f;

        _transform.position = new Vector3(_transform.position.x + diff * Time.deltaTime * 2.0f , _transform.position.y, _transform.position.z);
        _transform.eulerAngles = new Vector3(0f, policeAngle, 0f);

    }

	/// <summary>
	/// True unless another active car is within 15 units along z and up to 5 units to the left in
	/// x.
	/// </summary>
	private bool CanMoveLeft()
	{
		bool retCanMoveLeft = true;
		
		CarPool carPool = BikeController.Instance.GetCarPool();
		List <Car> carsList = carPool.GetActiveCars();
		moveLeftPosActual = _transform.position;
		foreach (Car item in carsList)
		{
			if (item == this)
				continue;
			moveLeftPosCar = item._transform.position;
			if (Mathf.Abs(moveLeftPosCar.z - moveLeftPosActual.z) < 15f && moveLeftPosCar.x < moveLeftPosActual.x && moveLeftPosCar.x - moveLeftPosActual.x > -5f)
			{
				retCanMoveLeft = false;
				break;
			}
		}
		
		return retCanMoveLeft;
	}
	
	public Car carAhead;
	
	/// <summary>
	/// Returns false when a car within 15 units ahead in z and 4 in x is not faster. carAhead keeps
	/// the last such car met, faster ones included, even when true is returned.
	/// </summary>
	private bool CanMoveForward()
	{
		retCanMoveForward = true;
		
		CarPool carPool = BikeController.Instance.GetCarPool();
		List <Car> carsList = carPool.GetActiveCars();
		moveForwardPosActual = _transform.position;
		foreach (Car item in carsList)
		{
			if (item == this)
				continue;
			moveForwardPosCar = item._transform.position;
			if (moveForwardPosCar.z > moveForwardPosActual.z && moveForwardPosCar.z -moveForwardPosActual.z < 15 && Mathf.Abs(moveForwardPosCar.x - moveForwardPosActual.x) < 4)
			{
				carAhead = item;
				if(carAhead.currentSpeed> currentSpeed)
					continue;
				retCanMoveForward = false;
				break;
			}
		}
		
		return retCanMoveForward;
	}
	
	/// <summary>
	/// Mirror of CanMoveLeft for the right side, with the same 15 and 5 unit limits.
	/// </summary>
	private bool CanMoveRight()
	{
		bool retCanMoveRight = true;
		
		CarPool carPool = BikeController.Instance.GetCarPool();
		List <Car> carsList = carPool.GetActiveCars();
		moveRightPosActual = _transform.position;
		foreach (Car item in carsList)
		{
			if (item == this)
				continue;
			moveRightPosCar = item._transform.position;
			if (Mathf.Abs(moveRightPosCar.z - moveRightPosActual.z) < 15f && moveRightPosCar.x > moveRightPosActual.x && moveRightPosCar.x - moveRightPosActual.x < 5f)
			{
				retCanMoveRight = false;
				break;
			}
		}
		
		return retCanMoveRight;
	}

	void Update () {
		if (isPaused)
			return;
        
        // move police
        if(User.GameMode == eGameMode.Police && carType == eCarType.policecar)
        {
            PoliceAI();
        }
        // move car
		_transform.localPosition+= _transform.forward* currentSpeed * Time.deltaTime ;
		// The wheel spin is visual only: 1200 degrees per second around local x, whatever
		// currentSpeed is.
		wheelX+=1200*Time.deltaTime;
		foreach (Transform c in wheels) {
			c.localEulerAngles = new Vector3(wheelX,0,0);
		} 
		//show arrow
		if (needArrow) {
			// The arrow is toggled here only while a distance window is set; otherwise
			// InitMission's choice stands. The test adds the bike's PlusDistance to the car's z
			// before comparing it with range.
			if (range.y > 0) {
                if(Arrow == null)
                    CreateArrow();
				bool display =  transform.position.z+ BikeController.Instance.PlusDistance > range.x && transform.position.z +BikeController.Instance.PlusDistance < range.y;
				if(Arrow.gameObject.activeSelf!=display)
					Arrow.gameObject.SetActive(display);
			}
		}

		// If the car ahead has room and its speed plus 5 stays within this car's maxSpeed, it gets
		// 5 faster; otherwise this car drops to 5 below it. For example, with the car ahead at 20
		// and maxSpeed 30, the car ahead goes to 25.
		if (!CanMoveForward() && User.GameMode != eGameMode.Multiplayer) {
			if(carAhead.CanMoveForward() && carAhead.currentSpeed +5 <= maxSpeed)
			{
				carAhead.currentSpeed = carAhead.currentSpeed + 5;
			}
			else
			{
				currentSpeed = carAhead.currentSpeed -5 ;
			}
		}
	
	}
	public void Pause(bool pause)
	{
		isPaused = pause;
	}

    /// <summary>
    /// When car appear - nearmiss listener has to be active.
    /// </summary>
	public void ReInit()
	{
		nearmiss.SetActive (true);
		isPaused = false;
		wasOverTaken = false;
        // Speed is rerolled on each spawn. In Police mode a police car's roll is multiplied again
        // by 1 to 2, so 20 can become up to 40.
        currentSpeed = GameLogic.Instance.zzRandom.Range(minSpeed, maxSpeed);
        if (User.GameMode == eGameMode.Police && carType == eCarType.policecar) // police are up to 2x faster
        {
            currentSpeed *= GameLogic.Instance.zzRandom.Range(1f, 2f);
        }
	}
    /// <summary>
    /// Init for missions and arrows
    /// </summary>
	public void InitMission()
	{
		// Decides whether this car carries the mission arrow. Each unfinished mission of the
		// current level is matched against the car's type or color. Overtake missions match only
		// forward-lane cars, while near-miss missions match either lane. Multiplayer skips the
		// loop, leaving the arrow hidden.
		needArrow = false;
		bool inRange = true;
		range = Vector2.zero;
		if (User.GameMode != eGameMode.Multiplayer) {
			MissionSystem.Level level = MissionSystem.GetActualLevel ();
			for (int i=0; i<level.missions.Count; i++) {
				MissionSystem.Mission m = level.missions [i];
				if(MissionSystem.IsMissionFinished(i))
					continue;
				bool matched = false;
				switch (m.type) {
				case MissionSystem.Mission.eType.overTakeAmbulance:
					if (!isBackward)
				if (carType == eCarType.ambulance)
							matched = true;
						break;
				case MissionSystem.Mission.eType.nearMissAmbulance:
					if (carType == eCarType.ambulance)
						matched = true;
					break;
				case MissionSystem.Mission.eType.overTakeBlueCars:
					if (!isBackward)
					if (carColor == eCarColor.blue)
							matched = true;
						break;
				case MissionSystem.Mission.eType.nearMissBlueCars:
					if (carColor == eCarColor.blue)
						matched = true;
					break;
				case MissionSystem.Mission.eType.overTakeBus:
					if (!isBackward)
					if (carType == eCarType.bus)
							matched = true;
						break;
				case MissionSystem.Mission.eType.nearMissBus:
					if (carType == eCarType.bus)
						matched = true;
					break;
				case MissionSystem.Mission.eType.overTakeFireTruck:
					if (!isBackward)
					if (carType == eCarType.firetruck)
							matched = true;
						break;
				case MissionSystem.Mission.eType.nearMissFireTruck:
					if (carType == eCarType.firetruck)
						matched = true;
					break;
				case MissionSystem.Mission.eType.overTakeGreyCars:
					if (!isBackward)
					if (carColor == eCarColor.grey)
							matched = true;
						break;
				case MissionSystem.Mission.eType.nearMissGreyCars:
					if (carColor == eCarColor.grey)
						matched = true;
					break;
				case MissionSystem.Mission.eType.overTakePolice:
					if (!isBackward)
					if (carType == eCarType.policecar)
							matched = true;
						break;
				case MissionSystem.Mission.eType.nearMissPolice:
					if (carType == eCarType.policecar)
						matched = true;
					break;
				case MissionSystem.Mission.eType.overTakeRedCars:
					if (!isBackward)
					if (carColor == eCarColor.red)
							matched = true;
						break;
				case MissionSystem.Mission.eType.nearMissRedCars:
					if (carColor == eCarColor.red)
						matched = true;
					break;
				case MissionSystem.Mission.eType.overTakeSportcar:
					if (!isBackward)
					if (carType == eCarType.sportcar)
							matched = true;
						break;
				case MissionSystem.Mission.eType.nearMissSportcar:
					if (carType == eCarType.sportcar)
						matched = true;
					break;
				case MissionSystem.Mission.eType.overTakeTaxi:
					if (!isBackward)
					if (carType == eCarType.taxi)
							matched = true;
						break;
				case MissionSystem.Mission.eType.nearMissTaxi:
					if (carType == eCarType.taxi)
						matched = true;
					break;
				case MissionSystem.Mission.eType.overTakeWhiteCars:
					if (!isBackward)
					if (carColor == eCarColor.white)
							matched = true;
						break;
				case MissionSystem.Mission.eType.nearMissWhiteCars:
					if (carColor == eCarColor.white)
						matched = true;
					break;
				}
				// Further filters: opposing-lane missions need a backward car, and police-chase
				// missions need Police mode.
				if(m.isOnlyOpposingLane && !isBackward)
					matched = false;
				if(m.isPoliceChase && User.GameMode != eGameMode.Police)
					matched = false;
				if (matched)
					needArrow = true;
				// With a distance window set, range takes the bounds of the last matched mission
				// and inRange is recomputed, so a later window overrides an earlier one.
				if(matched && m.maxDistance>0)
				{
					range.x = m.minDistance;
					range.y = m.maxDistance;	
					if(needArrow)
						inRange = transform.position.z+BikeController.Instance.PlusDistance > range.x && transform.position.z +BikeController.Instance.PlusDistance < range.y;
				}
			}
		}
		// The arrow is created here if it is missing, so this call works even when no arrow exists
		// yet.
		if(Arrow == null)
			CreateArrow();
		Arrow.gameObject.SetActive (needArrow && inRange);
	}
}
