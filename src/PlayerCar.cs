/*
 * Drives the player car along the road using two guide transforms. Each Update reads the axes and
 * changes currentSpeed from throttle. It then turns and pushes frontTarget forward and drags
 * rearTarget behind it at the gap measured in Init. Both targets are snapped to LevelController's
 * road height. The car body is placed at the midpoint of the targets and faces frontTarget, and
 * the visual wheels are then steered and spun from the same speed and steering angle.
 */
using UnityEngine;

/// <summary>
/// Player car. Bu classta oyuncunun aracının hareketini sağlayan algoritma bulunmaktadır.
/// Ön ve arka hedef noktaları yolun yüksekliğine göre konumlandırılarak aracın
/// yol üzerinde gitmesi sağlanıyor.
/// </summary>
public class PlayerCar : MonoBehaviour {
	
	public float steering;
	
	public Transform frontTarget;
	public Transform rearTarget;
	
	public Transform frontLeftWheel, frontRightWheel;
	public Transform rearLeftWheel, rearRightWheel;
	
	public Transform LFWheelTransform, RFWheelTransform;
	
	
	
	public Transform shadowTransform;
	
	public float currentSpeed;
	
	public float velocityY;
	
	public float maxSpeedToTurn = 1;
	
	public float power = 1200;
	public float maxSpeed = 50;
	public float carGrip = 70;
	public float turnSpeed = 2.5f;

	public Vector3 carDirection;
	public Vector3 carVelocity;
	
	
	
	
	private Vector3 carRight;
	private float slideSpeed;
	private Vector3 carFwd;
	private Vector3 tempVEC;
	private Vector3 rotationAmount;
	
	private Vector3 accel;
	private float throttle;
	private Vector3 myRight;
	private Vector3 velo;
	private Vector3 flatVelo;
	private Vector3 relativeVelocity;
	private Vector3 dir;
	private Vector3 flatDir;
	private Vector3 carUp;
	private Transform carTransform;
	private Vector3 engineForce;
	
	private Vector3 turnVec;
	private Vector3 imp;
	
	private float rev;
	
	
	private float actualGrip;
	private float actualTurn;
	
	private float carMass;


	private float steeringAngle;
	
	private float targetsDistance;
	
	private Transform[] wheelTransform = new Transform[4];
	
	void Start () {
		
		Init();
		
	}
	
	void Init()
	{
		carTransform = GetComponent<Transform>();
		
		carVelocity =Vector3.one;
		carUp = carTransform.up;
		carMass = 1;
		
		carFwd = Vector3.forward;
		carRight = Vector3.right;
		
		// The front-to-rear gap is taken once from the scene layout and reused every frame to
		// place the rear target.
		targetsDistance = Vector3.Distance(frontTarget.position,rearTarget.position);
		
		SetUpWheels();
	}
	
	void Update()
	{
		// Order matters: physics uses this frame's input, and wheel visuals use the steering angle
		// physics just computed.
		CheckInput();
		CarPhysicsUpdate();
		RotateVisualWheels();
	}
	
	void SetUpWheels()
	{
		
		if(frontLeftWheel==null || frontRightWheel == null || rearLeftWheel == null || rearRightWheel == null)
		{
			Debug.LogError("Lütfen tekerleri tanımlayın");
			return;
		}
		
		// Every wheel gets the same rotation, so the array order only groups the four wheels
		// together.
		wheelTransform[0] = frontLeftWheel;
		wheelTransform[1] = rearLeftWheel;
		wheelTransform[2] = frontRightWheel;
		wheelTransform[3] = rearRightWheel;
		
	}
	
	/// <summary>
	/// Rotates the visual wheels.
	/// </summary>
	void RotateVisualWheels()
	{
		Vector3 steeringAngles = LFWheelTransform.localEulerAngles;
		steeringAngles.y = steeringAngle;
		LFWheelTransform.localEulerAngles = steeringAngles;
		RFWheelTransform.localEulerAngles = steeringAngles;
		
		// 57.29578 converts radians to degrees, so the wheels spin in proportion to currentSpeed
		// times 1.6 per second around the car's right axis.
		rotationAmount = carRight * ((currentSpeed *1.6f) * Time.deltaTime*57.29578f);
		wheelTransform[0].Rotate(rotationAmount);
		wheelTransform[1].Rotate(rotationAmount);
		wheelTransform[2].Rotate(rotationAmount);
		wheelTransform[3].Rotate(rotationAmount);
	}
	
	void CheckInput()
	{
		steering = Input.GetAxis("Horizontal");
		throttle = Input.GetAxis("Vertical");
	}
	void CarPhysicsUpdate()
	{
		//apply acceleration
		if(throttle>0)
		{
			if(currentSpeed < maxSpeed)
				currentSpeed += throttle*10*Time.deltaTime;
		}
		//brake/reverse acceleration
		else if(throttle<0)
		{
			// While still moving forward, braking removes a fixed 50 units per second whatever the
			// throttle amount, and reverse builds only once speed reaches zero.
			if(currentSpeed > 0)
				currentSpeed -= Time.deltaTime*50;
			else if(currentSpeed > -maxSpeed)
				currentSpeed += throttle*10*Time.deltaTime;
		}
		//idle stop
		else
		{
			// With no input, speed moves toward zero by 5 units per second from either direction.
			if(currentSpeed>0)
				currentSpeed -= Time.deltaTime*5;
			else if(currentSpeed<0)
				currentSpeed += Time.deltaTime*5;
			
		}
		
		// Steering authority shrinks with speed. At 20 the rate is 0.5, so full steer gives 0.5*30
		// = 15 degrees. At zero speed the division is infinite and clamps to 100. Negative speed
		// gives a negative ratio that clamps to 0.01.
		float steeringRate = Mathf.Clamp(10/currentSpeed,0.01f,100);
		steeringAngle = Mathf.Clamp(steering*steeringRate,-1,1)*30;
		
		// The front target takes the rear target's orientation plus the steering yaw before it
		// moves, so the car turns about its rear.
		frontTarget.rotation = Quaternion.Euler(rearTarget.eulerAngles.x,rearTarget.eulerAngles.y + steeringAngle,rearTarget.eulerAngles.z);
		frontTarget.Translate(0, 0, currentSpeed*Time.deltaTime,Space.Self);
		frontTarget.position = new Vector3(frontTarget.position.x, LevelController.instance.getPosY(frontTarget.position.z),frontTarget.position.z);
		
		rearTarget.LookAt(frontTarget);
		// The rear target is put targetsDistance behind the front along the line joining them,
		// then dropped onto the road height at its own z.
		Vector3 newRearTargetPos = (rearTarget.rotation) * new Vector3(0,0,-targetsDistance) + frontTarget.position;
		newRearTargetPos.y = LevelController.instance.getPosY(newRearTargetPos.z);
		rearTarget.position = newRearTargetPos;
		
		
		
		
		
		// The body sits midway between the two road-snapped points and looks at the front one, so
		// it follows slopes as well as turns.
		carTransform.position = (frontTarget.position+rearTarget.position)/2;
		carTransform.LookAt(frontTarget);
	}
}
