/*
 * Moves a pooled 2D body in a straight line in fixed steps, and can pull it toward the player. Its
 * speed is scaled by the normal or slow-motion mode, global game multipliers, a start-up ramp and
 * time warp. Awake adds its own Rigidbody2D and circle collider and picks a random heading.
 */
using UnityEngine;

public class Movement : PoolableObject 
{
	public bool ColliderEnabled = false;

	public float NormalMoveSpeed = 6.6f;
	public float SlowmoMoveSpeed = 1.7f;
	public float SpeedMultiplier = 1f;
	public float initialSpeedMultiplier = 0.1f;
	public bool InitialSpeedUp = true;

	public PhysicsMaterial2D physicsMaterial;

	[SerializeField]
	public bool MovementEnabled = true;
	public bool RotationEnabled = true;

	public bool affectedByGlobalSpeeds = true;

    public Rigidbody2D Rigidbody;
    private Vector2 _stepDisplacement = Vector3.zero;
	private MovementSpeed movementSpeed;

    [SerializeField]
    public Vector2 Direction;
    public CircleCollider2D Collider;

	public bool connected = false;

	public PlayerController player;

    	[SerializeField]
    	public float RotationSpeed;

    void Awake()
    {
		player = FindObjectOfType<PlayerController>();

		Rigidbody = gameObject.AddComponent<Rigidbody2D>();

		Rigidbody.sharedMaterial = physicsMaterial;

        Collider = gameObject.AddComponent<CircleCollider2D>();
        Collider.radius = 0.25f;
        Rigidbody.mass = 1;

		Rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
		Rigidbody.interpolation = RigidbodyInterpolation2D.Interpolate;

        TiltDirection();
    }

    void Start()
    {
        SetMoveSpeed(MovementSpeed.NORMAL);

		// With the ramp turned off in the inspector, the multiplier starts at full speed.
		if(!InitialSpeedUp)
			initialSpeedMultiplier = 1f;
    }

    public override void OnSpawned() 
    {
		SpeedMultiplier = 1f;
    }

    private Vector2 attractForce;

	void Update()
	{
		// The ramp adds elapsed seconds to the multiplier, so starting from 0.1 it reaches 1 after
		// 0.9 s and then stops.
		if (InitialSpeedUp)
		{
			initialSpeedMultiplier += Time.deltaTime;
			if(initialSpeedMultiplier >= 1f)
			{
				initialSpeedMultiplier = 1f;
				InitialSpeedUp = false;
			}
		}
	}

	void FixedUpdate() 
	{	
		// Direction is renormalized each step, so only its heading matters and its length never
		// changes the speed.
		Direction = Direction.normalized;
		if(RotationEnabled)
		{
			Rigidbody.MoveRotation (Rigidbody.rotation + RotationSpeed * Time.fixedDeltaTime);
		}

		if(affectedByGlobalSpeeds)
		{
			// At normal speed, with every multiplier at 1 and a 0.02 s fixed step, the body moves
			// 6.6 × 0.02 = 0.132 units per step.
			_stepDisplacement = Direction * ((movementSpeed == MovementSpeed.NORMAL) ? NormalMoveSpeed : SlowmoMoveSpeed) * GameManager.GLOBAL_SLOWMO * SpeedMultiplier * initialSpeedMultiplier * Time.fixedDeltaTime;
		} else {
			_stepDisplacement = Direction * NormalMoveSpeed * SpeedMultiplier * initialSpeedMultiplier * Time.fixedDeltaTime;
		}
		

		if(connected)
		{
			// The pull toward the player grows with follow speed: at level 2 it is 0.6 + 0.4 = 1
			// unit per second. It is then scaled by 0.7 in X and 0.1 in Y, so it acts mostly
			// sideways.
			attractForce = (player.transform.position- Rigidbody.transform.position).normalized * Time.fixedDeltaTime * (0.6f + PlayerData.Instance().GetPlayerFollowSpeed() * 0.2f);

			float dist = Vector2.Distance((Vector2)player.transform.position, Rigidbody.position);

			if(dist > 0.1f)
			{
				_stepDisplacement += new Vector2(attractForce.x * 0.7f, attractForce.y * 0.1f);
			}
		}

		// Time warp scales the whole step, including the pull, but only when it is positive.
		if(GameManager.TIME_WARP > 0f &&  affectedByGlobalSpeeds)
		{
			_stepDisplacement *= GameManager.TIME_WARP;
		}

		if(MovementEnabled) 
		{
			Rigidbody.MovePosition (Rigidbody.position + _stepDisplacement);
		}
	}

	void TiltDirection()
	{
		Direction = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
	}

	public void SetMoveSpeed(MovementSpeed movementSpeed)
	{
		this.movementSpeed = movementSpeed;
	}

	public void EnableConstantRotation(float angle)
	{
		Rigidbody.MoveRotation(angle);

		RotationEnabled = false;
	}

	public void DisableConstantRotation()
	{
		RotationEnabled = true;
	}

	public void ConnectionAchieved()
	{
		connected = true;
	}

	public void ConnectionLost()
	{
		connected = false;
	}
}
