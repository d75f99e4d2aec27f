using UnityEngine;
using System.Collections;

// The callback gets the event id, this tank, the related object and a text message.
public delegate void TK_TankEventHandler(TK_EVENT eid, TK_TankCtl tkCtl, GameObject go, string param);

[System.Serializable]
public class TK_TankCtl : MonoBehaviour {
	
	//Value setting
	public TK_Manager tankMngObj; //TankKitManager Object Cash
	public string tankInfoID; //ID of this tank.
	public ShellInfo shellInfo = null;
	public string tankID; //Unit ID
	public string teamID; //Team ID
	public int maxArmor; //Power of tank
	public int currentArmor;	//Current power of tank
	public float maxSpeed = 0; //Maximum moving speed
	public float rotationSpeed = 0; //Moving rotation speed value
	public float acceleration = 0; //It is a speed change move and the stop speed when moving a gear
	public float currentVelocity = 0; //Current moving speed(Variable)
	public float reloadTime = 0; //Shot of waiting time
	public int shellType = 0; //Bullet type
	public int shellCapacity; //Number of charge bullets
	public int currentShellCount; //Current remaining bullet count
	public float maxFuel; //Maximum fuel capacity
	public float currentFuel = 0; //Current remained fuel
	public float hawkeyeRadius = 0; //Radius of detecting enemies
	public float magnetRadius = 0; //Radius of detecting resupply items
	public float turretSpeed = 0; //Speed of turret horizontal rotation
	public float gunSpeed = 0; //Speed of Gun elevation and depression
	public float gunCurRotation = 0; //Current rotation value of gun
	public float resupplyTime = 0; //Time required for bullet change for resupply
	public int gold = 0; //Gold Purchase
	public float depressionAngleLimit = 0; //Angle of the sheet miniature contexture level toward
	public float elevationAngleLimit = 0; //Height angle of the level toward
	public float weight = 0; //Tank weight
	
	public Vector3 bodyCenter = Vector3.zero;
	public float bodyWidth = 0;
	public float bodyHeight = 0;
	
	//Object objects of track and turret, who have MoveTrack class component...
	public TK_MoveTrack leftTrack; //Tank's left track
	public TK_MoveTrack rightTrack; //Tank's right track
	public ParticleSystem leftTrackPaticle; //Dust of track movement
	public ParticleSystem rightTrackPaticle; //Dust of track movement
	public GameObject gunObj = null;
	public GameObject turretObj = null;
	public Transform spawnPoint = null; //Complex Firing point of this Tank
	public GameObject damageSmokeObj = null;
	
	// Internal Run-time Data
	public int gearStatus = 0; //forwad 1, backward -1, stop 0
	public float lastFire = 0; //reload time check
	public bool initFinishFlag = false; //Flag indicating the completion of initialization , ...
	public Vector3 moveTarget; //Next position to move
	public Transform aimTarget = null; //Target if you lock on
	public bool autoFireFlag = false;	//Can I go to fire automatically
	public WG_Manager waypointGuideManagerCtl; //If the waypoint using this
	public GameObject flowTextObj = null; //Disappeared Over Units  Text Name
	public AudioSource audioCtl; //Tank sound
	public BoxCollider bodyColliderHandle;
	public BoxCollider turretColliderHandle;
	public NavMeshPath path;
	public bool navMeshOn;
	public Collision collisionInfo = null;
	public bool collisionFlag = false;
	public Vector3[] pathArray;
	public int pathIdx = 0;
	public BypassGuide lastBypassGuideCtl = null;
	public bool destroyedFlag = false;
	public float goneAllTick = 0;
	public bool readyToFireFlag = false;
	public bool moveFlag = false;
	public Vector3 finalMoveTarget; //The last position to move
	private Transform compass; //Dummy object to check direction of move
	
	//UnityScript should be set in a call back function
	public TK_TankEventHandler CallBackFunction; // call back function. (ex. OnTankEventHandler)
	
	//Temporary data
	public Vector3 lastAimPos = Vector3.zero; //Position of the last shot
	public Vector3 lastMyPos = Vector3.zero; //This tank's position at the last aim
	public Vector3 lastAimPosition = Vector3.zero;
		
	public GameObject bodyObj = null;
	
	//Rebounding
	private float reboundTick = 0;
	private Vector3 reboundPosition = Vector3.zero;
	private int reboundPaceIdx = 0;

	public virtual void OnDestroy() { if (flowTextObj) Destroy(flowTextObj); }
	public virtual void SetFlowText(string txt) 
	{ 
		GUIText flowTextOfTank = ((GUIText)flowTextObj.GetComponent(typeof(GUIText)));
		flowTextOfTank.text = txt;
	}
	public virtual void Start()
	{
		//Set up the tank for the items necessary for the operation of the tank....
		
		//Caching TankKit manager object
		tankMngObj = ((TK_Manager)GameObject.Find("TankKitManager").GetComponent(typeof(TK_Manager)));
		
		//Run the engine sound...
		audioCtl = ((AudioSource)this.gameObject.AddComponent(typeof(AudioSource)));
		audioCtl.clip = tankMngObj.soundClip[3];
		audioCtl.loop = true;
		audioCtl.volume = 0.0f;
		audioCtl.Play();
		
		//Create the FlowText
		GameObject go;
		ObjectLabel labelCtl;
		GUIText guiTextCtl;

		go = new GameObject("FlowText");
		guiTextCtl = ((GUIText)go.AddComponent(typeof(GUIText)));
		guiTextCtl.text = this.gameObject.name;
		labelCtl = ((ObjectLabel)go.AddComponent(typeof(ObjectLabel)));
		labelCtl.target = this.transform;
		flowTextObj = go;

		//Create a hawkeye ...
		TK_RadarCtl radarCtl;
		SphereCollider radarColliderCtl;

		go = new GameObject("HawkEye");
		go.layer = 2;
		go.transform.parent = this.gameObject.transform;
		go.transform.localPosition = Vector3.zero;
		radarCtl = ((TK_RadarCtl)go.AddComponent(typeof(TK_RadarCtl)));
		radarCtl.motherCtl = this;
		radarCtl.filter = 1;
		radarColliderCtl = ((SphereCollider)go.AddComponent(typeof(SphereCollider)));
		radarColliderCtl.radius = hawkeyeRadius;
		radarColliderCtl.isTrigger = true;
		
		// Magnetic field Create....
		go = new GameObject("Magnet");
		go.layer = 2;
		go.transform.parent = this.gameObject.transform;
		go.transform.localPosition = Vector3.zero;
		radarCtl = ((TK_RadarCtl)go.AddComponent(typeof(TK_RadarCtl)));
		radarCtl.motherCtl = this;
		radarCtl.filter = 2;
		radarColliderCtl = ((SphereCollider)go.AddComponent(typeof(SphereCollider)));
		radarColliderCtl.radius = magnetRadius;
		radarColliderCtl.isTrigger = true;

		// substitute id check work for unit ID
		string baseName = this.gameObject.name;
		// The name gets a random suffix for a moment, so the path lookups below match only this
		// tank's children even when other tanks share the same base name. It is restored once the
		// lookups are done.
		this.gameObject.name = this.gameObject.name + "_" + Random.value;
		
		//Find the smoke-emitting objects of the left and right tracks of the tank..
		leftTrack = ((TK_MoveTrack)GameObject.Find(this.gameObject.name + "/" + baseName + "_Model_Track" + "/LeftTrack").GetComponent(typeof(TK_MoveTrack)));
		rightTrack = ((TK_MoveTrack)GameObject.Find(this.gameObject.name + "/" + baseName + "_Model_Track" + "/RightTrack").GetComponent(typeof(TK_MoveTrack)));
		
		//Find the gun and turret objects...
		gunObj = GameObject.Find(this.gameObject.name + "/" + baseName + "_Model_Track" + "/Turret/Cannon");
		if (gunObj == null) gunObj = GameObject.Find(this.gameObject.name + "/" + baseName + "_Model_Track" + "/Cannon");
		turretObj = GameObject.Find(this.gameObject.name + "/" + baseName + "_Model_Track" + "/Turret");
		GameObject firePointGo = null;
		if (turretObj != null) firePointGo = GameObject.Find(this.gameObject.name + "/" + baseName + "_Model_Track" + "/Turret/Cannon/FirePoint");
		else firePointGo = GameObject.Find(this.gameObject.name + "/" + baseName + "_Model_Track" + "/Cannon/FirePoint");
		spawnPoint = firePointGo.transform;
		bodyObj = GameObject.Find(this.gameObject.name + "/" + baseName + "_Model_Track/Body");
		
		// The base name is restored because later code builds resource paths and messages from it.
		this.gameObject.name = baseName;
		
		//Create the left track dust effect...
		Vector3 particlePosition = this.leftTrack.gameObject.transform.position - this.leftTrack.gameObject.transform.forward * 3 - this.leftTrack.gameObject.transform.right;
		
		go = (GameObject) Instantiate(tankMngObj.GetGameObjectByName("TankKit Resource/Etc/Tank_SmokeTrail"), particlePosition, Quaternion.identity);
		go.transform.parent = this.leftTrack.gameObject.transform;
		this.leftTrackPaticle = (ParticleSystem) go.GetComponent(typeof(ParticleSystem));
		
		//Create the right track dust effect...
		particlePosition = this.rightTrack.gameObject.transform.position - this.rightTrack.gameObject.transform.forward * 3 + this.rightTrack.gameObject.transform.right;
		go = (GameObject) Instantiate(tankMngObj.GetGameObjectByName("TankKit Resource/Etc/Tank_SmokeTrail"), particlePosition, Quaternion.identity);
		go.transform.parent = this.rightTrack.gameObject.transform;
		this.rightTrackPaticle = (ParticleSystem) go.GetComponent(typeof(ParticleSystem));

		//Initializing Value Setting ....

		this.lastFire = 0;
		// maxArmor is taken from the armor value the tank starts with, so currentArmor must be set
		// in the inspector, and any maxArmor set there is overwritten.
		this.maxArmor = this.currentArmor;
		this.readyToFireFlag = false;
		this.initFinishFlag = true;

		this.SendEventToMother(TK_EVENT.OnHello, this.gameObject, "I'm here..." + this.gameObject.name);//Deliver events that tank units are made..
		
		//Registering physics engine parameter settings ...............
		//Change the center of gravity of the tank...
		this.rigidbody.centerOfMass = new Vector3(0, -0.5f, 0);
		//Increase the micro-Friction (for dead speed) when tank is idle...
		this.rigidbody.drag = 0.1f;
		
		//Setting the collision handling of the tank and storing the instance handle
		Mesh mesh ;
		bodyColliderHandle = ((BoxCollider)bodyObj.AddComponent(typeof(BoxCollider)));
		mesh = ((MeshFilter)bodyObj.GetComponent(typeof(MeshFilter))).mesh;
		bodyColliderHandle.center = mesh.bounds.center + bodyCenter;
		bodyColliderHandle.size = mesh.bounds.size;
		Vector3 tempVector3 = bodyColliderHandle.size;
		tempVector3.x = bodyColliderHandle.size.x * this.bodyWidth;
		bodyColliderHandle.size = tempVector3;
		tempVector3 = bodyColliderHandle.size;
		tempVector3.y = bodyColliderHandle.size.y * this.bodyHeight;
		bodyColliderHandle.size = tempVector3;
		
		// The generated colliders in Body are set in this game objects.
		BoxCollider bodyColliderCtl = ((BoxCollider)this.gameObject.AddComponent(typeof(BoxCollider)));
		bodyColliderCtl.center = mesh.bounds.center + this.bodyCenter;
		
		// The generated colliders in Turret are set and stored in this game objects.
		if (this.turretObj)
		{
			turretColliderHandle = ((BoxCollider)this.turretObj.AddComponent(typeof(BoxCollider)));
			mesh = ((MeshFilter)this.turretObj.GetComponent(typeof(MeshFilter))).mesh;
			turretColliderHandle.center = mesh.bounds.center;
			turretColliderHandle.size = mesh.bounds.size;
		}
		
		/* Caching object for transform reference object */
		GameObject compassObj = new GameObject("compass");
		compassObj.transform.parent = this.gameObject.transform;
		compassObj.transform.position = Vector3.zero;
		this.compass = compassObj.transform;
		
		GameObject gmgrObj = GameObject.Find("WaypointGuideManager");
		if (gmgrObj) waypointGuideManagerCtl = ((WG_Manager)gmgrObj.GetComponent(typeof(WG_Manager)));
	}
	
	public virtual bool GetNavMeshPath(Vector3 pos)
	{
		path = new NavMeshPath();
		if (NavMesh.CalculatePath(this.transform.position, pos, -1, path))
		{
			pathArray = new Vector3[path.corners.Length ];
			for (int i = 0; i < path.corners.Length ; i++)
			{
				pathArray[i] = path.corners[i];
			}
			pathIdx = 0;
			// Index 0 of a NavMesh path is the starting point, so the tank first heads there, and
			// pathIdx then points at the next corner.
			this.moveTarget = pathArray[pathIdx ++ ];
			return true;
		}
		else return false;
	}
	
	public virtual bool GetWaypointPath(Vector3 pos) //If the target location can not be directly reached the path is set to reach through a waypoint.
	{
		ArrayList aryList = new ArrayList();
		bool pathFound = waypointGuideManagerCtl.GetPath(this.transform.position, pos, aryList);
		pathArray = new Vector3[aryList.Count ];
		for (int i = 0; i < aryList.Count ; i++)
		{
			pathArray[i] = ((Vector3)aryList[i]);
		}
		pathIdx = 0;
		// The manager may skip ahead over points that are already reachable. The returned index is
		// used directly, so it must be within the array.
		pathIdx = waypointGuideManagerCtl.CheckShortCut(this.transform.position, pathArray, pathIdx);
		this.moveTarget = pathArray[pathIdx ++ ];
		return pathFound;
	}
	
	public virtual void SetFire() //Function to check the damage if a battle tank
	{
		if (!damageSmokeObj)
		{
			GameObject go = (GameObject) Instantiate(tankMngObj.GetGameObjectByName("TankKit Resource/Etc/Tank_DamageSmoke"), this.transform.position, Quaternion.identity);
			go.transform.parent = this.transform;
			damageSmokeObj = go;
		}
	}
	
	public virtual bool CheckInAim()
	{
		Vector3 fwd = this.spawnPoint.TransformDirection(Vector3.forward);
		RaycastHit hit;
		// Fires only if the first thing the barrel ray hits within 100 units is the locked target
		// itself, not something standing in front of it.
		return Physics.Raycast(this.spawnPoint.position, fwd, out hit, 100.0f) && hit.transform == this.aimTarget;
	}
	
	public virtual void OnCollisionEnter(Collision collision) //Function to check the collision when other objects hit the tank.
	{
		if ("Terrain" == collision.gameObject.name) return; //If you hit the ground, pass.
		if (collision.gameObject.GetComponent(typeof(BypassGuide)) != null) return; //If you hit the waypoint, pass.
		this.SendEventToMother(TK_EVENT.OnCollision, collision.gameObject, (this.gameObject.name + " Hit by OnCollisionEnter with " + collision.gameObject.name));
		
		// Entering a collision stops the move only when no move order is active. The current speed
		// is kept with the sign of the gear, so the tank keeps coasting.
		if (moveFlag == false)
		{
			this.moveTarget = Vector3.zero;
			this.currentVelocity = this.rigidbody.velocity.magnitude * this.gearStatus;
			this.gearStatus = 0;
			this.collisionInfo = collision;
			this.moveFlag = false;
			this.pathArray = new Vector3[0];
			this.collisionFlag = true;
		}
	}
	
	/// <summary>
	/// Unlike enter, a continuing contact always cancels the move and clears the path, whatever
	/// moveFlag says.
	/// </summary>
	public virtual void OnCollisionStay(Collision collision) //Function called continuously while colliding.
	{
		if ("Terrain" == collision.gameObject.name) return; //If you hit the ground, pass.
		if (collision.gameObject.GetComponent(typeof(BypassGuide)) != null) return; //If you hit the waypoint, pass.
		this.moveTarget = Vector3.zero;
		this.gearStatus = 0;
		this.collisionInfo = collision;
		this.moveFlag = false;
		this.pathArray = new Vector3[0];
		this.collisionFlag = true;
	}
	
	public virtual void OnCollisionExit(Collision collision)
	{
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
	}
	
	public virtual void OnTriggerExit(Collider other)
	{
	}
	
	public virtual void SetMovingPath(Vector3[] ary) //Set the passage
	{
		pathArray = new Vector3[ary.Length ];
		for (int i = 0; i < ary.Length ; i++)
		{
			pathArray[i] = ary[i];
		}
		pathIdx = 0;
	}
	
	public virtual void checkCollisionWithObstacle() //Function to check is there something blocking the way.
	{
		Vector3 from = new Vector3(this.transform.position.x, this.transform.position.y + 0.2f, this.transform.position.z);
		Vector3 to = new Vector3(this.moveTarget.x, this.moveTarget.y + 0.2f, this.moveTarget.z);
		Debug.DrawRay(from, to - from, Color.yellow); //Trace testing line.
		RaycastHit hit;
		if (Physics.Raycast(from, to - from, out hit, Vector3.Distance(from, to)))
		{
			BypassGuide guideCtl = ((BypassGuide)hit.transform.gameObject.GetComponent(typeof(BypassGuide)));
			// Bypass paths are used only without NavMesh. A hit on anything other than a
			// BypassGuide leaves the route unchanged.
			if ((guideCtl != null) && (!navMeshOn)) //Avoid obstacles and detour.
			{
				lastBypassGuideCtl = guideCtl;
				this.SetMovingPath(guideCtl.GetBypassPath(from, to));
				this.CheckShortCut();
				if (pathIdx < pathArray.Length ) this.moveTarget = pathArray[pathIdx ++ ];
				else this.moveTarget = finalMoveTarget;
			}
		}
	}
	
	/// <summary>
	/// Returns 1, -1 or 0 from the sign of the cross product along up. With Y up, 1 means targetDir
	/// is clockwise, to the right of fwd.
	/// </summary>
	public virtual int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		Vector3 cross = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(cross, up);
		return (dir > 0.0f ? 1 : (dir < 0.0f ? -1 : 0));
	}
	
	public virtual float GetSignedAngleFromTransform(Transform tr, Vector3 pos)
	{
		// Returns 0 for the tank's own position, so Vector3.Angle never gets a zero vector. Height
		// is ignored, and a positive result means the point is to the right.
		if (pos == tr.position) return 0;
		Vector3 posFlatten = new Vector3(pos.x, tr.position.y, pos.z);
		return Vector3.Angle(posFlatten - tr.position, tr.forward) * AngleDir(tr.forward, posFlatten - tr.position, tr.up);
	}
	
	public virtual void FixedUpdate() //The physics engine configuration for the tank, when using rigidbody resources it should be in FixedUpdate instead of Update.
	{
		//Path Drawing
		if (pathIdx < pathArray.Length)
		for (int i = 0; i < pathArray.Length - 1; i++) Debug.DrawLine(pathArray[i], pathArray[i + 1], Color.red);
		
		// Past 22 seconds the looping engine clip is sent back to its start.
		if (this.audioCtl.time > 22.0f) this.audioCtl.time = 0.0f;
		if (!this.initFinishFlag) return;
		// OnReadyToFire is sent once each time a reload ends; Fire clears the flag again.
		if (!this.readyToFireFlag && !(Time.time <= this.lastFire)) //If you fire a bullet is not ready for the move.
		{
			this.readyToFireFlag = true;
			this.SendEventToMother(TK_EVENT.OnReadyToFire, this.gameObject, "Ready to Fire!");
		}

		//Damaged by result.
		CheckRebound();
		// CheckRebound runs before the destroyed check, so recoil from a final shot still finishes
		// while the wreck waits.
		if (destroyedFlag == true)
		{
			if (Time.time <= goneAllTick) return;
			Destroy(this.gameObject);
			return;
		}

		this.CheckBodyRotate(); //When the rotation and movement , second is the movement scheduled..
		this.CheckBodyMove();
		this.CheckAim();
		
		//Auto Fire if you are in AimTarget...
		if ((readyToFireFlag == true) && (aimTarget != null) && (autoFireFlag == true))
		{
			TK_TankCtl enemyTankCtl = (TK_TankCtl)this.aimTarget.gameObject.GetComponent(typeof(TK_TankCtl));
			if (enemyTankCtl.destroyedFlag == false)
			{
				if (CheckInAim() == true)
				{
					this.Fire(); 
				}
			}
		}
		
		//Debug Ray
		if (this.moveTarget != Vector3.zero)
		{
			if (turretObj)
				Debug.DrawRay(turretObj.transform.position, this.moveTarget - turretObj.transform.position, Color.red);
			else
				Debug.DrawRay(this.transform.position, this.moveTarget - this.transform.position, Color.red);
				
			Debug.DrawRay(this.moveTarget, this.moveTarget - new Vector3(this.moveTarget.x, this.moveTarget.y * -100, this.moveTarget.z), Color.blue);
		}

		//After calculating the speed if using the rigidbody object select moving the tank to start version.
		//Calculation after the tank movement has started.
		if (this.gearStatus == 1)
		{
			if (this.leftTrack.onGroundFlag && this.rightTrack.onGroundFlag)
			{
				// Speed only builds up while both tracks touch the ground, stays at or below
				// maxSpeed plus one step, and needs fuel.
				if (!(this.currentVelocity > this.maxSpeed)) if (!(this.currentFuel <= 0)) this.currentVelocity += this.acceleration * Time.deltaTime;
			}
			else
			{
				// With a track off the ground, the tank coasts down at half the braking rate.
				if (this.currentVelocity > 0) this.currentVelocity -= this.acceleration * Time.deltaTime * 0.5f;
				else if (this.currentVelocity < 0) this.currentVelocity += this.acceleration * Time.deltaTime * 0.5f;
			}
			// Fuel is measured in seconds of driving in either gear. When it runs out, the tank
			// stops and OnOutOfGas is sent.
			if (!(this.currentFuel <= 0)) this.currentFuel -= Time.deltaTime;
			if (!(this.currentFuel > 0))
			{
				this.currentFuel = 0;
				this.gearStatus = 0;
				this.moveFlag = false;
				this.SendEventToMother(TK_EVENT.OnOutOfGas, this.gameObject, "No gas for move..." + this.gameObject.name);
			}
		}
		else if (this.gearStatus == -1) //When moving backwards , mostly the same
		{
			if (this.leftTrack.onGroundFlag && this.rightTrack.onGroundFlag)
			{
				if (!(this.currentVelocity < -this.maxSpeed)) if (!(this.currentFuel <= 0)) this.currentVelocity -= this.acceleration * Time.deltaTime;
			}
			else
			{
				if (this.currentVelocity > 0) this.currentVelocity -= this.acceleration * Time.deltaTime * 0.5f;
				else if (this.currentVelocity < 0) this.currentVelocity += this.acceleration * Time.deltaTime * 0.5f;
			}

			if (!(this.currentFuel <= 0)) this.currentFuel -= Time.deltaTime;
			if (!(this.currentFuel > 0))
			{
				this.currentFuel = 0;
				this.gearStatus = 0;
				this.moveFlag = false;
				this.SendEventToMother(TK_EVENT.OnOutOfGas, this.gameObject, "No gas for move..." + this.gameObject.name);
			}
		}
		else //When moving stop. When the gradual braking.
		{
			if (this.currentVelocity > 0) this.currentVelocity -= this.acceleration * Time.deltaTime;
			else if (this.currentVelocity < 0) this.currentVelocity += this.acceleration * Time.deltaTime;
		}

		// In order to stop in a certain time if the speed is slow while accelerating stopping speed.
		if (!(Mathf.Abs(this.currentVelocity) > this.acceleration * Time.deltaTime * 0.5f)) this.currentVelocity = 0;
		
		//If there is a movement track smoke is generated.
		if (this.currentVelocity != 0)
		{
			if (!this.leftTrackPaticle.enableEmission) //Dust on the left track is not sure it will be released to create .
			{
				this.leftTrackPaticle.enableEmission = true;
				// The dust is placed behind the track for the way it moves: 3 units behind when
				// going forward, 3 units ahead when reversing. It is only moved when emission
				// turns on.
				if (!(this.currentVelocity <= 0)) this.leftTrackPaticle.gameObject.transform.position = this.leftTrack.gameObject.transform.position - this.leftTrack.gameObject.transform.forward * 3 - this.leftTrack.gameObject.transform.right; //If you go back to re-calculate the location of the left track.
				else this.leftTrackPaticle.gameObject.transform.position = this.leftTrack.gameObject.transform.position + this.leftTrack.gameObject.transform.forward * 3 - this.leftTrack.gameObject.transform.right; //If you go back to re-calculate the location of the left track.
			}

			if (!this.rightTrackPaticle.enableEmission) //If the dust is not being released also create the right track .
			{
				this.rightTrackPaticle.enableEmission = true;
				
				if (!(this.currentVelocity <= 0)) this.rightTrackPaticle.gameObject.transform.position = this.rightTrack.gameObject.transform.position - this.rightTrack.gameObject.transform.forward * 3 + this.rightTrack.gameObject.transform.right; //If you go back to re-calculate the location of the right track ...
				else  this.rightTrackPaticle.gameObject.transform.position = this.rightTrack.gameObject.transform.position + this.rightTrack.gameObject.transform.forward * 3 + this.rightTrack.gameObject.transform.right; //If you go back to re-calculate the location of the right track ...
			}
		}
		else //If you're not running the left and right track to smoke some dust that does not appear .
		{
			if (this.leftTrackPaticle.enableEmission) this.leftTrackPaticle.enableEmission = false;
			if (this.rightTrackPaticle.enableEmission) this.rightTrackPaticle.enableEmission = false;
		}

		//Here is a simple movement by the tank in the value of the variable currentVelocity...
		if ((this.reboundPaceIdx == 0) && (currentVelocity != 0)) //Operation of the tank's movement.
		this.transform.Translate(0, 0, this.currentVelocity * Time.deltaTime);
		
		if (!(this.currentVelocity <= 0)) //When you move forward the left and right track code .
		{
			this.leftTrack.speed = this.currentVelocity * 1.2f;
			this.leftTrack.GearStatus = 1;
			this.rightTrack.speed = this.currentVelocity * 1.2f;
			this.rightTrack.GearStatus = 1;
		}
		else if (!(this.currentVelocity >= 0)) //When you move back the left and right track code .
		{
			this.leftTrack.speed = -this.currentVelocity * 1.2f;
			this.leftTrack.GearStatus = 2;
			this.rightTrack.speed = -this.currentVelocity * 1.2f;
			this.rightTrack.GearStatus = 2;
		}
		else //Stop when the left and right track code .
		{
			this.leftTrack.GearStatus = 0;
			this.rightTrack.GearStatus = 0;
		}

		//engine sound control
		if (this.currentVelocity != 0) this.audioCtl.volume = Mathf.Abs(this.currentVelocity) / this.maxSpeed + 0.2f; 
		else this.audioCtl.volume = this.audioCtl.volume - 0.005f;
	}
	
	public virtual void SendEventToMother(TK_EVENT eid, GameObject go, string param) //Handle functions to inform the Parent function that an event occurred .
	{
		if (CallBackFunction != null) 
		{
			// The callback gets the event id, this tank, the related object and a text message, in
			// that order.
			CallBackFunction(eid, this, go, param);
		}else
		{
			Debug.Log("in TankCtl, no CallBackFunction available... in SendEventToMother, gameObject.name = " + this.gameObject.name );
		}
	}
	
	public virtual float CalcSlidingDistance() //Braking distance calculation function .
	{
		float d = 0.0f;
		float v = this.currentVelocity;
		float previousV;
		// This simulates braking step by step with the current deltaTime. Stopping below 0.05 or
		// on a sign change keeps the loop finite. For example, v 2, acceleration 10 and deltaTime
		// 0.02 give 0.04 + 0.036 + 0.032 ... until v drops under 0.05.
		while (v != 0)
		{
			d += Mathf.Abs(v) * Time.deltaTime;
			previousV = v;
			if (!(v <= 0)) v -= this.acceleration * Time.deltaTime;
			else if (!(v >= 0)) v += this.acceleration * Time.deltaTime;
			if (!(Mathf.Abs(v) > 0.05f)) v = 0;
			if (!(previousV * v >= 0)) v = 0;
		}
		return d;
	}
	
	public virtual void SetMoveTarget(Vector3 pos) //This is the way to go to the specified position .
	{
		finalMoveTarget = pos;
		if (navMeshOn)
		{
			if (!GetNavMeshPath(pos)) Debug.Log("Faile to find path by NavMesh");
		}
		else
		{
			// Without waypoints the tank heads straight for the goal. A failed waypoint search
			// still leaves whatever path was returned.
			this.moveTarget = finalMoveTarget;
			if (waypointGuideManagerCtl) if (!GetWaypointPath(pos)) Debug.Log("Faile to find path by Waypoint!");
		}
		this.moveFlag = true;
	}
	
	public virtual void CheckBodyRotate() //Calculate the angle of the target position and the rotation angle of the tank perspective of the target location which will need to be directed .
	{
		Vector3 dummyMoveTarget = new Vector3(this.moveTarget.x, this.gameObject.transform.position.y, this.moveTarget.z);		//dummy vector3 calculation for only xz plane.
		if (moveFlag)
		{
			float angle = GetSignedAngleFromTransform(this.gameObject.transform, moveTarget);
			if (pathArray != null)
			{
				// A target behind the tank, more than 110 degrees off, that is close (16 units or
				// less) on a short path makes the body turn the other way and back toward it.
				// Otherwise the body turns to face it.
				if (((angle >= -110) && (angle <= 110)) || ((Vector3.Distance(this.transform.position, dummyMoveTarget) > 16.0f) || (pathArray.Length > 2))) BodyRotateByDirection((int)angle);
				else BodyRotateByDirection(-(int)angle);
			}
			else
			{
				if (((angle >= -110) && (angle <= 110)) || (Vector3.Distance(this.transform.position, dummyMoveTarget) > 16.0f)) BodyRotateByDirection((int)angle);
				else BodyRotateByDirection(-(int)angle);
			}
		}
	}
	
	public virtual void CheckShortCut() //If there is no obstacle for the path to go to the end just check .
	{
		// This only runs while following intermediate points. An empty path skips it, so
		// pathArray[Length - 1] is not read.
		if ((pathArray.Length != 0) && (this.moveTarget != this.finalMoveTarget)) 
		{
			if (CanIGoThere(this.transform.position, pathArray[pathArray.Length - 1], bodyObj.renderer.bounds.extents.x))
			{
				// Setting pathIdx past the end means the remaining points are never used and the
				// tank heads straight for finalMoveTarget.
				pathIdx = pathArray.Length;//In this regard the move will be -a force to will be completed too.
				this.moveTarget = finalMoveTarget;
			}
		}
	}
	
	public virtual void CheckBodyMove() //Called continuously while moving to move the appropriate calculation for checking the completion of the move .
	{
		CheckShortCut();
		Vector3 dummyMoveTarget = new Vector3(this.moveTarget.x, this.gameObject.transform.position.y, this.moveTarget.z);		//dummy vector3 calculation for only xz plane.
		if (moveFlag)
		{
			float angle = GetSignedAngleFromTransform(this.gameObject.transform, this.moveTarget);
			// When the target is between 15 and 165 degrees off to either side, the tank stops and
			// turns on the spot. Near straight ahead it drives forward, and near straight behind
			// it reverses.
			if ((angle > 15) && (angle < 165) || ((-165 < angle) && (-15 > angle))) //Stop First in order to adjust the direction .
			{
				gearStatus = 0;
			}
			else //Calculating the stopping distance of the tank .
			{
				float distance = Vector3.Distance(dummyMoveTarget, this.gameObject.transform.position);
				// The tank moves only if the target lies beyond its braking distance. Otherwise
				// gear 0 lets it coast to a stop near the target.
				if (distance > CalcSlidingDistance())
				if (Mathf.Abs(angle) < 30) gearStatus = 1;
				else gearStatus = -1;
				else gearStatus = 0;

				if (gearStatus != 0) checkCollisionWithObstacle();
				// Within 2 units of an intermediate point, the next path point becomes the target.
				// Reaching finalMoveTarget ends the move and sends OnMoveDone.
				if (distance < 2) if (this.finalMoveTarget != this.moveTarget)
				{
					if (pathIdx < pathArray.Length) //Check whether the last position of the path array
					{
						if (waypointGuideManagerCtl) pathIdx = waypointGuideManagerCtl.CheckShortCut(this.transform.position, pathArray, pathIdx);
						this.moveTarget = pathArray[pathIdx ++ ]; //Find the move to be achieved.
					}
					else this.moveTarget = this.finalMoveTarget;
				}
				else //At the end of moving if ....
				{
					moveFlag = false;
					this.gearStatus = 0;
					SendEventToMother(TK_EVENT.OnMoveDone, this.gameObject, "I'm arrive at moving target." + this.gameObject.name);
				}
			}
		}
	}
	
	// angle calculation value to keep pointing turret direction angle to the target.
	// return rotation angle on Y axis. positive value: clockwise, negative value: counter clockwise.
	
	public virtual float GetAngleForTurret(Vector3 pos) //The value of the angle difference between the current direction of the turret and target
	{
		Vector3 cp = turretObj.transform.rotation * Vector3.forward;
		Vector3 tp = Quaternion.LookRotation(pos - turretObj.transform.position) * Vector3.forward;
		float a = Mathf.Atan2(cp.x, cp.z) * Mathf.Rad2Deg;
		float b = Mathf.Atan2(tp.x, tp.z) * Mathf.Rad2Deg;
		return Mathf.DeltaAngle(a, b);
	}
	
	public virtual float GetGunAngle(Vector3 pos) //Difference between the angle of the gun and aiming around the target .
	{
		// This is the target's height in the gun's local space. Its sign tells whether to raise or
		// lower the gun, and it is not an angle in degrees.
		return gunObj.transform.InverseTransformPoint(pos).y;
	}
	
	public virtual float GetReloadTime() //Find the remaining time to load.
	{
		float value = lastFire - Time.time;
		if (!(value >= 0)) value = 0;
		return value;
	}

	public virtual void AimGun(Vector3 aimTargetPos)
	{
		float angle = GetGunAngle(aimTargetPos);
		if (angle != 0)
		{
			if (angle > 0)
			{
				if (!(gunCurRotation >= elevationAngleLimit))
				{
					gunObj.transform.Rotate(new Vector3(-gunSpeed * Time.deltaTime, 0, 0));
					gunCurRotation += gunSpeed * Time.deltaTime;
				}
				else //포신이 각도 제한 목표에 다다랐을 경우 새로운 조준을 한 것으로 간주합니다.
				{
					lastAimPos = aimTargetPos;
					lastMyPos = this.transform.position;
				}
			}
			else if (angle < 0)
			{
				if (!(gunCurRotation <= depressionAngleLimit))
				{
					gunObj.transform.Rotate(new Vector3(gunSpeed * Time.deltaTime, 0, 0));
					gunCurRotation -= gunSpeed * Time.deltaTime;
				}
				else //포신이 각도 제한 목표에 다다랐을 경우 새로운 조준을 한 것으로 간주합니다.
				{
					lastAimPos = aimTargetPos;
					lastMyPos = this.transform.position;
				}
			}

			// When the sign of the offset flips after this step's rotation, the gun has passed the
			// target's height and counts as aimed.
			if ((angle * GetGunAngle(aimTargetPos)) <= 0) //목표물을 조준하는 한계에 도달했는지 확인합니다.
			{
				lastAimPos = aimTargetPos;
				lastMyPos = this.transform.position;
				if ((readyToFireFlag == true) && (aimTarget != null) && (autoFireFlag == true))
				{
					TK_TankCtl enemyTankCtl = (TK_TankCtl)this.aimTarget.gameObject.GetComponent(typeof(TK_TankCtl));
					if (enemyTankCtl.destroyedFlag == false)
					{
						if (CheckInAim() == true)
						{
							this.Fire();
						}
					}
				}
			}
			
		}
		else
		{
			lastAimPos = aimTargetPos;
			lastMyPos = this.transform.position;
			if ((readyToFireFlag == true) && (aimTarget != null) && (autoFireFlag == true))
			{
				TK_TankCtl enemyTankCtl = (TK_TankCtl)this.aimTarget.gameObject.GetComponent(typeof(TK_TankCtl));
				if (enemyTankCtl.destroyedFlag == false)
				{
					if (CheckInAim() == true)
					{
						this.Fire();
					}
				}
			}
		}
	}
	
	public virtual bool CanIGoThere(Vector3 from, Vector3 target, float radius) //Checks whether they are sure to the destination
	{
		this.compass.position = from;
		compass.LookAt(target);
		
		Vector3 f = new Vector3(from.x, from.y + 1.2f, from.z);
		Vector3 t = new Vector3(target.x, target.y + 1.2f, target.z);
		RaycastHit hit;
		// Three parallel rays are cast, at -radius, 0 and +radius sideways, 1.2 units above the
		// ground, so the body width is tested and not just its centre. Only waypoint objects in
		// the way are ignored.
		for (int i = 0; i < 3; i++) /*For minimize impact on colliding... Widely measurement is good.*/
		{
			Vector3 shift = this.compass.TransformDirection(Vector3.left) * radius * (i - 1);
			if (Physics.Raycast(f + shift, t - f, out hit, Vector3.Distance(f, t)))
			{
				WG_Waypoint wgCtl = ((WG_Waypoint)hit.transform.gameObject.GetComponent(typeof(WG_Waypoint)));
				if (!wgCtl)
				return false;
			}
		}
		
		return true;
	}
	
	public virtual void CheckAim()
	{
		Vector3 aimTargetPos = new Vector3();
		// The aim point is 1.6 units above the target's origin. If there is no target, the last
		// stored aim position is used, and a zero vector there means there is nothing to aim at.
		if (this.aimTarget != null) aimTargetPos = this.aimTarget.position + this.aimTarget.up * 1.6f;
		else if (lastAimPosition != Vector3.zero) aimTargetPos = lastAimPosition;
		else return;
		
		//Understanding the current position is the direction of the target and the angle formed if in agreement with the angle would not have been rotated.
		if ((lastAimPos == aimTargetPos) && (lastMyPos == this.transform.position))
		{
			//If there is a target is automatically fired when ground automatically and is aiming at a picture goal if you let fire the moving object is automatically fired I've shot and I'm there.
			if ((readyToFireFlag == true) && (this.aimTarget != null) && (autoFireFlag == true))
			{
				TK_TankCtl enemyTankCtl = (TK_TankCtl)this.aimTarget.gameObject.GetComponent(typeof(TK_TankCtl));
				if (enemyTankCtl.destroyedFlag == false)
				{
					if (CheckInAim() == true)
					{
						this.Fire();
					}
				}
			}
		}
		else if (turretObj != null)
		{
			float dir = GetAngleForTurret(aimTargetPos);
			// Turret turns are limited to turretSpeed * deltaTime per step. A smaller remainder is
			// turned in one go, and the gun is aimed only once the turret points at the target.
			if (dir != 0)
			if (!(Mathf.Abs(dir) >= this.turretSpeed * Time.deltaTime)) turretObj.transform.Rotate(new Vector3(0, dir, 0), Space.Self);
			else if (!(dir <= 0)) turretObj.transform.Rotate(new Vector3(0, this.turretSpeed * Time.deltaTime, 0), Space.Self);
			else turretObj.transform.Rotate(new Vector3(0, -this.turretSpeed * Time.deltaTime, 0), Space.Self);
			else AimGun(aimTargetPos);
		}
		else
		{
			float angle = GetSignedAngleFromTransform(this.gameObject.transform, aimTargetPos);
			// As with a turret, the gun is aimed only once the body points at the target; aiming it
			// while the body turns on the spot would mark the aim as done and stop the turn.
			if (autoFireFlag && (int)angle != 0) BodyRotateByDirection((int)angle);
			else AimGun(aimTargetPos);
		}
	}
	
	public virtual void MoveGun(int dir) //Gun operation forward and down
	{
		if (dir > 0)
		{
			if (!(gunCurRotation <= depressionAngleLimit))
			{
				this.gunObj.transform.Rotate(new Vector3(this.gunSpeed * Time.deltaTime, 0, 0));
				gunCurRotation -= this.gunSpeed * Time.deltaTime;
			}
		}
		else if (dir < 0)
		{
			if (!(gunCurRotation >= elevationAngleLimit))
			{
				this.gunObj.transform.Rotate(new Vector3(-this.gunSpeed * Time.deltaTime, 0, 0));
				gunCurRotation += this.gunSpeed * Time.deltaTime;
			}
		}
		else Debug.Log("in TankCtl, Bad dir value in MoveGun()");
	}
	
	public virtual void TurnTurret(int dir) //Turret around Operations
	{
		if (this.turretObj != null)
		{
			if (dir > 0) this.turretObj.transform.Rotate(new Vector3(0, this.turretSpeed * Time.deltaTime, 0));
			else if (dir < 0) this.turretObj.transform.Rotate(new Vector3(0, -this.turretSpeed * Time.deltaTime, 0));
			else Debug.Log("in TankCtl, Bad dir value in TurnTurret()");
		}
		else Debug.Log("in TankCtl, This tank have no turret to turn in TurnTurret()");
	}
	
	public virtual void SetGear(int dir) //Change the tank's Gear Setting
	{
		if ((dir == 1) || (dir == -1) || (dir == 0)) //Are you in to go back or stop .
		{
			// After a collision, forward and reverse are refused until the caller sends gear 0,
			// which clears the collision state.
			if (this.collisionFlag) //If the collision is necessary only initial value to be set
			{
				if (dir == 0) collisionFlag = false;
				else this.gearStatus = 0;
			}
			else this.gearStatus = dir;
		}
		else Debug.Log("in TankCtl, Bad dir value in SetGear()");
	}
	
	public virtual void BodyRotateByDirection(int dir) //Operator tank rotation
	{
		if (dir > 0)
		{
			if (leftTrack.onGroundFlag || rightTrack.onGroundFlag) this.transform.Rotate(new Vector3(0, this.rotationSpeed * Time.deltaTime, 0)); //트랙이 한쪽만 땅에 닿고 회전할 수 있도록 수정...
			// Turning on the spot runs the tracks in opposite directions at one sixth of
			// rotationSpeed. The body rotates when at least one track is on the ground.
			this.leftTrack.speed = this.rotationSpeed / 6;
			this.leftTrack.GearStatus = 1;
			if (this.currentVelocity == 0)
			{
				if (this.leftTrack != null) leftTrack.MoveTrackByDir(1);
				this.audioCtl.volume = 0.3f;
			}
			this.rightTrack.speed = this.rotationSpeed / 6;
			this.rightTrack.GearStatus = 2;
			if (this.currentVelocity == 0)
			{
				if (this.rightTrack != null) rightTrack.MoveTrackByDir(-1);
				this.audioCtl.volume = 0.3f;
			}
		}
		else if (dir < 0)
		{
			if (leftTrack.onGroundFlag || rightTrack.onGroundFlag) this.transform.Rotate(new Vector3(0, -this.rotationSpeed * Time.deltaTime, 0)); //트랙이 한쪽만 땅에 닿고 회전할 수 있도록 수정...
			this.leftTrack.speed = this.rotationSpeed / 6;
			this.leftTrack.GearStatus = 2;
			if (this.currentVelocity == 0)
			{
				if (this.leftTrack != null) leftTrack.MoveTrackByDir(-1);
				this.audioCtl.volume = 0.3f;
			}
			this.rightTrack.speed = this.rotationSpeed / 6;
			this.rightTrack.GearStatus = 1;
			if (this.currentVelocity == 0)
			{
				if (this.rightTrack != null) this.rightTrack.MoveTrackByDir(1);
				this.audioCtl.volume = 0.3f;
			}
		}
		else
		{
			this.leftTrack.GearStatus = 0;
			this.rightTrack.GearStatus = 0;
		}
	}
	
	public virtual void ProcessHit(TK_TankCtl fromTkCtl, float damage, TK_HIT_PART hitPart, TK_HIT_REGION hitRegion) //This is the function to be called when you have been attacked .
	{
		// Hits on a tank with no armor left are ignored, so destruction and OnBye happen only
		// once.
		if (currentArmor > 0) //확인해야 할 내용을 처리합니다.
		{
			this.currentArmor = (int)(this.currentArmor - tankMngObj.damageByPartInfo.CalcDamageByPart(damage, hitPart, hitRegion));
			if (currentArmor < 0) currentArmor = 0;
			this.SendEventToMother(TK_EVENT.OnHit, fromTkCtl.gameObject, "" + hitPart + "," + hitRegion);
			
			// Integer division: with maxArmor 7 the smoke starts below 3. SetFire itself creates
			// the smoke only once.
			if (maxArmor / 2 > currentArmor) this.SetFire(); //When the current amount of armor is less than 50% of the maximum armor.
			if (currentArmor == 0) //Tank Destroyed
			{
				//Substitute object name for avoidign Find() function overlapping issue
				string dyingTankBaseName = this.gameObject.name;
				// The same renaming trick as in Start makes Find pick this tank's model, not
				// another one with the same base name. The name must be restored before the
				// "_damaged" resource path is built below.
				this.gameObject.name = this.gameObject.name + "_" + Random.value;
				
				this.leftTrack.GearStatus = 0; //Stop the tracks of the tank
				this.rightTrack.GearStatus = 0;
				Destroy(GameObject.Find(this.gameObject.name + "/" + dyingTankBaseName + "_Model_Track"));
				
				// Rollback
				this.gameObject.name = dyingTankBaseName;

				// The wreck prefab is found by the tank's base name plus "_damaged", so each tank
				// name needs a matching prefab under DamagedTank.
				GameObject go = (GameObject) Instantiate(tankMngObj.GetGameObjectByName("TankKit Resource/DamagedTank/" + this.gameObject.name + "_damaged"), this.transform.position, this.transform.rotation);
				go.transform.parent = this.transform;
				
				this.destroyedFlag = true;
				this.tankMngObj.PlaySoundAtPosition(2, this.transform.position);
				// The wreck stays for 8 seconds. After that FixedUpdate destroys the object, and
				// until then FixedUpdate does nothing else.
				goneAllTick = Time.time + 8.0f;
				Rigidbody rbCtl = (Rigidbody)this.gameObject.GetComponent(typeof(Rigidbody));
				BoxCollider colliderCtl = (BoxCollider)this.gameObject.GetComponent(typeof(BoxCollider));
				rbCtl.drag = 20;
				colliderCtl.enabled = false;
				this.SendEventToMother(TK_EVENT.OnBye, this.gameObject, "I'm Die..." + this.gameObject.name);
			}
		}
	}
	
	public virtual bool Fire() //Function shot .
	{
		if (!(currentShellCount <= 0))
		{
			// lastFire holds the time the reload ends, not the time of the last shot. A shot is
			// refused until Time.time has passed it.
			if (!(Time.time <= lastFire)) lastFire = Time.time + reloadTime;
			else return false;
			
			if (!(spawnPoint != null)) return false;
			
			readyToFireFlag = false;
			SetRebound();
			currentShellCount--;
			// The count is clamped at zero, and OnOutOfAmmo fires on the shot that uses the last
			// shell.
			if (currentShellCount <= 0)
			{
				this.SendEventToMother(TK_EVENT.OnOutOfAmmo, this.gameObject, "Last Ammo used..." + this.gameObject.name);
				currentShellCount = 0;
			}
			tankMngObj.PlaySoundAtPosition(0, spawnPoint.position);
			Instantiate(tankMngObj.GetGameObjectByName("TankKit Resource/Etc/FireEffect"), spawnPoint.position, spawnPoint.rotation);
			
			//Create a shell...
			GameObject bulletObj = (GameObject) Instantiate(tankMngObj.GetGameObjectByName("TankKit Resource/Etc/Ball"), spawnPoint.position, spawnPoint.rotation);
			TK_Ball bulletCtl = (TK_Ball)bulletObj.GetComponent(typeof(TK_Ball));
			bulletCtl.shellType = this.shellType;
			bulletCtl.shellInfo = this.shellInfo;
			bulletCtl.motherTankCtl = this;
			bulletCtl.speed = 100;
			return true;
		}
		else return false;
	}
	
	//Set Rebound
	public virtual void SetRebound()
	{
		// Five recoil steps are queued from the current position. While reboundPaceIdx is
		// non-zero, FixedUpdate skips the Translate, so driving and recoil never move the body in
		// the same step.
		reboundPaceIdx = 5;
		reboundPosition = transform.position;
	}
	
	//Function of tank fire rebound.
	public virtual void CheckRebound()
	{
		if (this.gameObject == null) return;
		if (this.gunObj == null) return;
		
		float reboundZValue = 0.0f;
		
		// Only steps 5 to 1 have an offset; at 0 or any other value the method returns without
		// touching the position.
		switch (reboundPaceIdx)
		{
			case 5:
				reboundZValue = 2.0f * 4; break;
			case 4:
				reboundZValue = 2.6f * 4; break;
			case 3:
				reboundZValue = 0.78f * 4; break;
			case 2:
				reboundZValue = 0.234f * 4; break;
			case 1:
				reboundZValue = 0.054f * 4; break;
			default:
				return;
		}

		switch (reboundPaceIdx)
		{
			case 5:
			case 4:
			case 3:
			case 2:
			case 1:
				// Each rebound step waits longer than the last: (6 - reboundPaceIdx) * 0.02
				// seconds, so 0.02 s before step 5 and 0.10 s before step 1, about 0.3 s in all.
				if (Time.time - reboundTick > (6 - reboundPaceIdx) * 0.02f)
				{
					reboundTick = Time.time;
					// Odd steps push the body one way along the gun direction and even steps pull
					// it back, each from reboundPosition rather than the current position. Step 4
					// is 2.6 * 4 * 0.005 = 0.052 units.
					Vector3 reboundTargetPos = reboundPosition +
						gunObj.transform.forward.normalized * ((reboundPaceIdx % 2 == 1) ? 1 : -1) * reboundZValue * 0.005f;
					this.gameObject.transform.position = reboundTargetPos;
					reboundPaceIdx--;
				}
				break;
		}
		
		// Once the last step has run, the body snaps back to where it stood when firing, so the
		// recoil leaves no net displacement.
		if (reboundPaceIdx == 0) transform.position = reboundPosition;
	}
}
