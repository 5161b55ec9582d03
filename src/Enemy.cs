/*
 * A pooled enemy that grows in, moves, and is drained while within the player's drain distance,
 * shrinking over SecondsToDie seconds (or first filling a bubble) until the game manager kills it
 * at 15% of its start size. Subclasses set type and defaults, then call base Awake, which adds
 * Movement and caches child renderers and scene objects. After that they call ApplyTheme, which
 * also builds the trail array that OnSpawned and Die loop over. OnSpawned and Initialize reset a
 * reused instance, and MoveTo can queue an entry move. Update drives every phase, and Die starts a
 * shrink that ends in despawn.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Enemy : PoolableObject {

	public Transform thisTransform;
	private GameManager _gameManager;

	public ThemeVariant Theme;

	private PlayerController player;
	public Movement Movement;

	protected GameObject parent;
	public EnemyType EnemyType;

	private GlowLine line;
	private readonly string PREFAB_NAME_GLOWLINE = "GlowLine";

	/// <summary>
	/// Screen-height percentage of the top panel hook; IsOnTheScreen treats anything at or above it
	/// as off screen.
	/// </summary>
	private float maxYTargetPct;

	public float TargetSize = 7; // %
	public float targetRadius = 25; // %

	public float SecondsToDie = 4; //s
	public float DefaultSecondsToDie = 1f;

	public float DefaultTargetSize = 1;



	private float size = 1;

	private float radius = 1;

	private float startSize = 1;

	private Vector3 targetScale;

	public PowerBar powerBar;
	/// <summary>
	/// Seconds left before a connection may form; set to 0.5 on spawn and 0.1 after each
	/// disconnect, and counted down in Update.
	/// </summary>
	public float connectionAvailableIn;

	private float healthStep;
	 
	private bool growing = true;

	protected float rotationSpeed = -100f;

	private float minScale;


	private bool shrinking;

	public bool IsConnected;

	public bool IsDead;

	

	private readonly float DELAY_BETWEEN_CONNECTIONS = 0.1f;

	private bool freeMove;

	private float radiusSpritePctSize;
	private float radiusSpriteSize;

	private bool bubbleActive;

	private Vector3 maxBubbleScale = Vector3.one;

	public float RadiusRangeMultip = 1f;

	private Color healthRadiusSpriteTargetColor;
	private Color lightSpriteTargetColor;
	private Color healthRadiusSprite_ALPHA_COLOR;
	private Color healthRadiusSprite_NO_ALPHA_COLOR;
	private Color lightSprite_ALPHA_COLOR;
	private Color lightSprite_NO_ALPHA_COLOR;

	private bool despawning;
	private float despawningIn = 0f;

	public Transform Body;

	private Sprite normalBodySprite;
	private Sprite activeBodySprite;

	protected SpriteRenderer bodySprite;
	protected SpriteRenderer bubbleSprite;
	protected GameObject bubbleSpriteGameobject;
	protected SpriteRenderer healthRadiusSprite;
	protected SpriteRenderer lightSprite;

	protected TrailRenderer trails1;
	protected TrailRenderer trails3;

	private TrailRenderer trailIt;
	private TrailRenderer[] allTrails;
	private TrailRenderer tr;

	private PowerBullet powerBullet;

	private float takingDamageTimeLeft = 0f;
	private readonly float TAKING_DAMAGE_DURATION = 0.5f;
	private float additionalDamage = 0f;

	/// <summary>
	/// Time.time in milliseconds after which the next power bullet may fire; Update pushes it 300
	/// ms ahead per bullet.
	/// </summary>
	public float NextPowerBulletTime { get; set; }

	public float targetSizeMultiplier = 1;
	public float targetSecondsToDieMultiplier = 1;
	public float targetMoveSpeedMultiplier = 1;

	/// <summary>
	/// True only strictly inside 0 to 100% horizontally and between 0% and the top panel's height
	/// percentage vertically.
	/// </summary>
	public bool IsOnTheScreen() {
		float xInPct = TransformUtils.XInPercent(this);
		float yInPct = TransformUtils.YInPercent(this);
		return xInPct > 0f && xInPct < 100f && yInPct > 0f && yInPct < maxYTargetPct;
	}

	/// <summary>
	/// Multipliers below 0.35 are raised to 0.35, and SecondsToDie and TargetSize use the raised
	/// values.
	/// </summary>
	public void Initialize(float targetSizeMultiplier=1, float secondsToDieMultiplier=1, float movementSpeedMultiplier=1, bool bubbleActive = false) {
		transform.localScale = Vector3.one;

		// Die leaves IsDead, shrinking and despawning set, so a reused instance must clear them or
		// Update would keep shrinking it.
		growing = true;
		IsDead = false;
		shrinking = false;
		despawning = false;

		this.targetSizeMultiplier = targetSizeMultiplier;
		this.targetSecondsToDieMultiplier = secondsToDieMultiplier;
		this.targetMoveSpeedMultiplier = movementSpeedMultiplier;

		if(this.targetSizeMultiplier < 0.35f) {
			this.targetSizeMultiplier = 0.35f;
		}
		if(this.targetSecondsToDieMultiplier < 0.35f) {
			this.targetSecondsToDieMultiplier = 0.35f;
		}
		if (this.targetMoveSpeedMultiplier < 0.35f) {
			this.targetMoveSpeedMultiplier = 0.35f;
		}

		// Example: a green enemy (0.57 s, 3.2%) with multipliers 2 and 0.2 gets SecondsToDie 1.14
		// and TargetSize 3.2 × 0.35 = 1.12.
		SecondsToDie = DefaultSecondsToDie * this.targetSecondsToDieMultiplier;
		TargetSize = DefaultTargetSize * this.targetSizeMultiplier;

		float newScaleValue = TransformUtils.PercentToHeight(bodySprite, TargetSize);
		// startSize is the full-health scale; drain and damage both subtract fractions of it from
		// size.
		size = startSize = newScaleValue;

		Body.localScale = Vector3.one * newScaleValue;

		radius = TransformUtils.PercentToHeight(bodySprite, 20);
		// The radius sprite is detached while being sized so Body's current scale does not factor
		// in; SetParent keeps the world transform by default, so reattaching preserves that size
		// under Body.
		healthRadiusSprite.transform.SetParent(null);

		radiusSpritePctSize = TransformUtils.HeightToPercent(radius);
		radiusSpriteSize = TransformUtils.PercentToHeight(healthRadiusSprite, radiusSpritePctSize);
		
		TransformUtils.SetSize(healthRadiusSprite, radiusSpriteSize, radiusSpriteSize);
		healthRadiusSprite.transform.SetParent(Body.transform);

		// Computed from the full scale before Body is zeroed below; Update kills the enemy once
		// Body's x scale reaches this 15% mark.
		minScale = Body.localScale.x * 0.15f;

		// Both glow sprites start invisible and fade in only after JustConnected sets visible
		// target colors.
		Color spriteColor = healthRadiusSprite.color;
		spriteColor.a = 0f;
		healthRadiusSprite.color = spriteColor;

		spriteColor = lightSprite.color;
		spriteColor.a = 0f;
		lightSprite.color = spriteColor;
		
		// Body starts at zero and Update's growing phase lerps it to targetScale, so connection
		// and damage wait until it has grown in.
		targetScale = Body.localScale;
		Body.localScale = Vector3.zero;

		Movement.SpeedMultiplier = this.targetMoveSpeedMultiplier;
		Movement.SetMoveSpeed(MovementSpeed.NORMAL);

		this.bubbleActive = bubbleActive;
		if(bubbleActive) {
			bubbleSpriteGameobject.SetActive(true);
			TransformUtils.SetSize(bubbleSprite, TransformUtils.GetWidth(bodySprite), TransformUtils.GetHeight(bodySprite));
			// The bubble starts at body size and pops in Update once it reaches 1.5 times that
			// scale.
			maxBubbleScale = bubbleSprite.transform.localScale * 1.5f;
		}
		else {
			if(bubbleSpriteGameobject.activeInHierarchy) {
				bubbleSpriteGameobject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Clears connection and damage state so none of it carries into the next spawn from the pool.
	/// </summary>
	public override void OnDespawned() {
		Movement.DisableConstantRotation();
		IsConnected = false;
		takingDamageTimeLeft = 0;
		additionalDamage = 0;
		connectionAvailableIn = 0f;
	}

	public void ToggleEffects(bool effects) {
		trails1.gameObject.SetActive(effects);
		trails3.gameObject.SetActive(effects);
	}

	/// <summary>
	/// Restores the trails, which Die shrank to zero width and time, and blocks connecting for the
	/// first 0.5 s.
	/// </summary>
	public override void OnSpawned() {
		Movement.connected = false;
		bubbleActive = false;

		// prepare for trail renderers
		for(int x=0; x<allTrails.Length; x++) {
			trailIt = allTrails[x];
			trailIt.Clear();
			trailIt.time = 0.5f;
			trailIt.startWidth = 0.015f;
			trailIt.endWidth = 0.015f;
			trailIt.Clear();
		}
		connectionAvailableIn = 0.5f;
		initialMovement = false;

		// MoveTo appends to this list, so it must be emptied here or actions from a previous life
		// would run again.
		moveCompletedEventTypes.Clear();
	}

	/// <summary>
	/// Subclasses set DefaultTargetSize and DefaultSecondsToDie before calling this, since it
	/// copies them into TargetSize and SecondsToDie, and set Movement speeds after it, since
	/// Movement is added here.
	/// </summary>
	protected virtual void Awake () {
		thisTransform = transform;

		_gameManager = FindObjectOfType<GameManager>();
		
		Movement = gameObject.AddComponent<Movement>();

		maxYTargetPct = TransformUtils.YInPercent(_gameManager.topPanelHook.transform);
		Body = transform.Find("Body");
		
		bodySprite = transform.Find("Body/BodySprite").GetComponent<SpriteRenderer>();
		bubbleSprite = transform.Find("Body/BubbleSprite").GetComponent<SpriteRenderer>();
		bubbleSpriteGameobject = bubbleSprite.gameObject;
		healthRadiusSprite = transform.Find("Body/HealthRadiusSprite").GetComponent<SpriteRenderer>();
		lightSprite = transform.Find("Body/LightSprite").GetComponent<SpriteRenderer>();

		trails1 = transform.Find("Body/Trails/1").GetComponent<TrailRenderer>();
		trails3 = transform.Find("Body/Trails/3").GetComponent<TrailRenderer>();
		

		player = FindObjectOfType<PlayerController>();
		powerBar = FindObjectOfType<PowerBar>();


		TargetSize = DefaultTargetSize;
		SecondsToDie = DefaultSecondsToDie;
	}

	protected virtual void Start () {
	}
	
	/// <summary>
	/// Must run before OnSpawned or Die, which both loop over the allTrails array built here.
	/// </summary>
	protected virtual void ApplyTheme(ThemeVariant theme) {
		Theme = theme;
	
		normalBodySprite = theme.bodySprite;
		activeBodySprite = GlobalAssets.Instance().blank;

		bodySprite.sprite = normalBodySprite;
		bubbleSprite.color = theme.bodyColor;
		lightSprite.sprite = GlobalAssets.Instance().smoke;
		lightSprite.color = theme.lightColor;

		
		// Connected and disconnected targets keep the theme hue and differ only in alpha (0.75 or
		// 0 for the light, 0.1 or 0 for the radius ring), so Update's fades change only
		// transparency.
		lightSprite_ALPHA_COLOR = theme.lightColor;
		lightSprite_ALPHA_COLOR.a = 0.75f;
		lightSprite_NO_ALPHA_COLOR = lightSprite_ALPHA_COLOR;
		lightSprite_NO_ALPHA_COLOR.a = 0f;

		healthRadiusSprite.sprite = GlobalAssets.Instance().circum;
		healthRadiusSprite.color = theme.radiusColor;
		healthRadiusSprite_ALPHA_COLOR = theme.radiusColor;
		healthRadiusSprite_ALPHA_COLOR.a = 0.1f;
		healthRadiusSprite_NO_ALPHA_COLOR = healthRadiusSprite_ALPHA_COLOR;
		healthRadiusSprite_NO_ALPHA_COLOR.a = 0f;
	

		allTrails = new TrailRenderer[]{ trails1, trails3 };
		for(int x=0; x<allTrails.Length; x++) {
			TrailRenderer tr = allTrails[x];

			Gradient gradient;
			GradientColorKey[] colorKeys;
			GradientAlphaKey[] alphaKeys;
			// Each trail runs in the body color from half alpha at its head to fully transparent
			// at its tail.
			gradient = new Gradient();
			colorKeys = new GradientColorKey[2];
			colorKeys[0].color = theme.bodyColor;
			colorKeys[0].time = 0.0F;
			colorKeys[1].color = theme.bodyColor;
			colorKeys[1].time = 1.0F;
			alphaKeys = new GradientAlphaKey[2];
			alphaKeys[0].alpha = 0.5f;
			alphaKeys[0].time = 0.0F;
			alphaKeys[1].alpha = 0.0F;
			alphaKeys[1].time = 1.0F;
			gradient.SetKeys(colorKeys, alphaKeys);
			tr.colorGradient = gradient;
		}
	}

	protected virtual void Update () {
		// Milliseconds, to compare with NextPowerBulletTime.
		float now = Time.time * 1000f;
		// The despawn countdown sits before the shrinking early return, so a dying enemy still
		// goes back to the pool 0.5 s after Die.
		if(despawning) {
			despawningIn -= Time.deltaTime;
			if(despawningIn < 0) {
				ObjectPool.Instance().Despawn(gameObject);
			}
		}
		if(shrinking) {
			Body.transform.localScale = Vector3.Lerp(Body.transform.localScale, Vector3.zero, Time.deltaTime * 10);
			return;
		}

		// Runs even while growing; Lerp clamps progress at 1, so the body settles on the target
		// and the 0.01 distance check then calls OnInitialMoveCompleted.
		if(initialMovement) {
			initialMoveProgress += Time.deltaTime / initialMovementTime;
			Movement.Rigidbody.MovePosition(Vector3.Lerp(startPos, initialTargetPos, initialMoveProgress));

			float distance = Vector2.Distance(Movement.Rigidbody.position, initialTargetPos);
			if(distance < 0.01f) {
				OnInitialMoveCompleted();
			}
		}

		if(growing) {
			Body.localScale = Vector3.Lerp(Body.localScale, targetScale, Time.deltaTime * 15);
			
			// Growth stops within 0.05 of the target without snapping to it, and the early return
			// holds off connection and damage until then.
			float scaleGap = Body.localScale.x - targetScale.x;
			if(Mathf.Abs(scaleGap) < 0.05f) {
				growing = false;
			}
			return;
		}

		if(IsDead) {
			return;
		}
		
		// Each TakeDamage restarts a 0.5 s window; over a full window the enemy loses startSize ×
		// additionalDamage, e.g. 0.2 removes 20% of its start size. The accumulated amount resets
		// only once the window runs out.
		takingDamageTimeLeft -= Time.deltaTime;
		if(takingDamageTimeLeft < 0) {
			takingDamageTimeLeft = 0;
			additionalDamage = 0;
		}
		if(takingDamageTimeLeft > 0) {
			size -= startSize * additionalDamage * Time.deltaTime * (1 / TAKING_DAMAGE_DURATION);
			Body.localScale = Vector3.one * size;
		}
		
		connectionAvailableIn -= Time.deltaTime;
		if (connectionAvailableIn < 0) connectionAvailableIn = 0;

		// Distance Between Me and the Player
		float dis = Vector2.Distance(Movement.Rigidbody.position, player.transform.position);
		float drainDis = player.DrainMaximumDistance;

		// Connects once per entry into drain range after the cooldown ends; leaving range notifies
		// the player and imposes a 0.1 s cooldown before reconnecting.
		if (dis < drainDis && connectionAvailableIn <= 0) {

			if (!IsConnected) {
				player.ConnectionAchieved(this);
				JustConnected();
			}

			IsConnected = true;
		} else {

			if(IsConnected) {
				player.ConnectionLost(this);
				connectionAvailableIn = DELAY_BETWEEN_CONNECTIONS;
				JustDisconnected();
			}

			IsConnected = false;
		}

		// Fades each glow sprite toward its target color at rate 5 per second, stopping once
		// within 0.01 alpha.
		float alphaGap = healthRadiusSprite.color.a - healthRadiusSpriteTargetColor.a;
		if(Mathf.Abs(alphaGap) > 0.01f) {
			healthRadiusSprite.color = Color.Lerp(healthRadiusSprite.color, healthRadiusSpriteTargetColor, Time.deltaTime*5f);
		}
		alphaGap = lightSprite.color.a - lightSpriteTargetColor.a;
		if (Mathf.Abs(alphaGap) > 0.01f) {
			lightSprite.color = Color.Lerp(lightSprite.color, lightSpriteTargetColor, Time.deltaTime*5f);
		}

		if(IsConnected) {

			if(line != null) {
				// Width is size divided by distance, capped at the line's maxWidth, so the line
				// thickens as the enemy gets closer or larger.
				float lineWidth = Mathf.Clamp((1/dis)*size, 0, line.maxWidth);
				line.SetWidth(lineWidth);
			}
			

			// Keeps the enemy rotated toward the player while connected.
			Vector3 diff = player.transform.position - thisTransform.position;
			float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;


			Movement.EnableConstantRotation(rot_z);

			// With a bubble, the drain fills the bubble instead of shrinking the body; starting at
			// 1/1.5 of maxBubbleScale and growing by maxBubbleScale/SecondsToDie per second, it
			// pops after SecondsToDie/3 seconds.
			if (bubbleActive) {
				bubbleSprite.transform.localScale += (Time.deltaTime * maxBubbleScale/SecondsToDie);
			} else {
				// Drains startSize/SecondsToDie per second; since death comes at 15%, a full-size
				// enemy dies after 0.85 × SecondsToDie, about 0.48 s for a green one.
				healthStep = Time.deltaTime * (startSize/SecondsToDie);
				size -= healthStep;
				Body.localScale = Vector3.one * size;
			}

			// Bullets spawn at the player aimed at this enemy, at most every 300 ms, and only
			// while the power bar's current type matches this enemy's type.
			if(now > NextPowerBulletTime && player.powerBar.GetCurrentPowerType() == EnemyType) {
				NextPowerBulletTime = now + 300;

				powerBullet = ObjectPool.Instance().Spawn(ObjectPool.POWERBULLET, player.transform.position, Vector3.zero).GetComponent<PowerBullet>();
				powerBullet.SetTarget(this);
				powerBullet.SetColors(Theme);
			}

		}

		// Popping zeroes the bubble and clears bubbleActive, so later connection time shrinks the
		// body as usual.
		if(bubbleActive) {
			if (bubbleSprite.transform.localScale.x >= maxBubbleScale.x) {
				bubbleSprite.transform.localScale = Vector3.zero;
				bubbleActive = false;
				SoundMgr.Instance().PlayBubble();

				BubbleParticles bubbleParticles = ObjectPool.Instance().Spawn(ObjectPool.BUBBLEPARTICLES, thisTransform.position, Vector3.zero).GetComponent<BubbleParticles>();
				bubbleParticles.Initialize(Theme.bodyColor);
			}
		}

		// Death by Draining
		if (Body.localScale.x <= minScale) {
			_gameManager.Kill(this, false);
			return;
		}

		// Death by being off screen
		float xInPct = TransformUtils.XInPercent(thisTransform);
		float yInPct = TransformUtils.YInPercent(thisTransform);
		// Killed once more than a full screen width or height past any edge.
		if(xInPct < -100 || xInPct > 200) {
			_gameManager.Kill(this, false);
			return;
		}else if (yInPct < -100 || yInPct > 200) {
			_gameManager.Kill(this, false);
			return;
		}


	}

	/// <summary>
	/// Ignored when already dead. It disconnects unconditionally, zeroes the trails, and leaves the
	/// shrink and a 0.5 s despawn countdown to Update.
	/// </summary>
	public void Die() {
		if (IsDead) return;

		JustDisconnected();
		player.ConnectionLost(this);

		Movement.MovementEnabled = false;

		if(_gameManager.GameRunning || _gameManager.bossTransition) {
			SoundMgr.Instance().PlayCrystalBreak(EnemyType);
		}

		for(int x=0; x<allTrails.Length; x++) {
			tr = allTrails[x];
			tr.Clear();
			tr.time = 0f;
			tr.startWidth = 0f;
			tr.endWidth = 0f;
			tr.Clear();
		}

		IsDead = true;
		shrinking = true;
		despawning = true;
		despawningIn = 0.5f;
	}

	/// <summary>
	/// Switches to the visible glow targets and slow-motion speed, and spawns a pooled glow line
	/// between this enemy and the player whose width Update keeps setting while connected.
	/// </summary>
	protected virtual void JustConnected() {
		Movement.connected = true;

		healthRadiusSpriteTargetColor = healthRadiusSprite_ALPHA_COLOR;
		lightSpriteTargetColor = lightSprite_ALPHA_COLOR;
		Movement.SetMoveSpeed(MovementSpeed.SLOWMO);

		line = ObjectPool.Instance().Spawn(PREFAB_NAME_GLOWLINE, Vector3.zero, Vector3.zero).GetComponent<GlowLine>();
		line.SetColor(Theme.lightColor);
		line.target1 = transform;
		line.target2 = player.transform;

		bodySprite.color = Colors.WHITE;
		bodySprite.sprite = activeBodySprite;
	}

	protected virtual void JustDisconnected() {
		Movement.connected = false;

		healthRadiusSpriteTargetColor = healthRadiusSprite_NO_ALPHA_COLOR;
		lightSpriteTargetColor = lightSprite_NO_ALPHA_COLOR;
		Movement.SetMoveSpeed(MovementSpeed.NORMAL); 
	
		// The line is told to scale down and the reference is dropped, so Update stops resizing
		// it.
		if (line != null) {
			line.ScalingDown = true;
            line = null;
		}
		
		bodySprite.sprite = normalBodySprite;

		Movement.DisableConstantRotation();
	}

	/// <summary>
	/// healthPercent is a fraction of start size, summed across calls within the damage window;
	/// Update applies it, not this method.
	/// </summary>
	public void TakeDamage(float healthPercent) {
		takingDamageTimeLeft = TAKING_DAMAGE_DURATION;
		additionalDamage += healthPercent;
	}

	/// <summary>
	/// Levels cycle every 80, with each block of ten mapping to one type. A remainder of 0 or a
	/// negative level falls through to SILVER, e.g. 80 gives SILVER and 81 gives BLUE.
	/// </summary>
	public static EnemyType GetTypeByLevelNumber(int level) {
		level = level % 80;

		if(level > 0 && level <= 10) { // 1-10
			return EnemyType.BLUE;
		}else if(level > 10 && level <= 20) { // 11 - 20
			return EnemyType.GREEN;
		}else if(level > 20 && level <= 30) { // 21 - 30
			return EnemyType.ORANGE;
		}else if (level > 30 && level <= 40) { // 31 - 40
			return EnemyType.RED;
		}else if(level > 40 && level <= 50) { // 41 - 50
			return EnemyType.NATURE_GREEN;
		}else if (level > 50 && level <= 60) { // 51 - 60
			return EnemyType.PURPLE;
		}else if (level > 60 && level <= 70) { // 61 - 70
			return EnemyType.YELLOW;
		}else { // 71 - 80
			return EnemyType.SILVER;
		}
	}

	/// <summary>
	/// One shared list reused by every call, so a list returned earlier changes on the next call.
	/// </summary>
	private static List<EnemyType> unlockedTypes = new List<EnemyType>(8);
	/// <summary>
	/// BLUE and GREEN always, plus one more type for each multiple of ten that LEVELS_UNLOCKED
	/// exceeds up to 60; e.g. 25 gives BLUE, GREEN, ORANGE, RED.
	/// </summary>
	public static List<EnemyType> GetUnlockedEnemyTypes() {
		unlockedTypes.Clear();
		
		// always
		unlockedTypes.Add(EnemyType.BLUE);
		unlockedTypes.Add(EnemyType.GREEN);

		int unlockedLevels = LevelManager.Instance().LEVELS_UNLOCKED;
		if(unlockedLevels > 10) { // level 11
			unlockedTypes.Add(EnemyType.ORANGE);
		}
		if (unlockedLevels > 20) { // level 21
			unlockedTypes.Add(EnemyType.RED);
		}
		if (unlockedLevels > 30) { // level 31
			unlockedTypes.Add(EnemyType.NATURE_GREEN);
		}
		if (unlockedLevels > 40) { // level 41
			unlockedTypes.Add(EnemyType.PURPLE);
		}
		if (unlockedLevels > 50) { // level 51
			unlockedTypes.Add(EnemyType.YELLOW);
		}
		if (unlockedLevels > 60) { // level 61
			unlockedTypes.Add(EnemyType.SILVER);
		}

		return unlockedTypes;
	}

	public static EnemyType GetRandomUnlockedType() {
		List<EnemyType> unlocked = GetUnlockedEnemyTypes();
		// The integer Range excludes its maximum, so each unlocked type is equally likely; the
		// list always holds at least BLUE and GREEN.
		return unlocked[UnityEngine.Random.Range(0, unlocked.Count)];
	}

	#region Initial Move

	private bool initialMovement = false;
	private List<MoveCompletedEventType> moveCompletedEventTypes = new List<MoveCompletedEventType>(5);
	private Vector2 startPos;
	private Vector2 initialTargetPos;
	private float initialMovementTime = 1;
	private float initialMoveProgress = 0f;

	/// <summary>
	/// Applies the queued actions in the order MoveTo added them; MOVE_TO_POWER_SOURCE aims
	/// movement at this type's region on the power bar.
	/// </summary>
	private void OnInitialMoveCompleted() {
		initialMovement = false;

		for(int x=0; x<moveCompletedEventTypes.Count; x++) {
			switch(moveCompletedEventTypes[x]) {
				case MoveCompletedEventType.ENABLE_MOVEMENT:
					Movement.MovementEnabled = true;
					break;

				case MoveCompletedEventType.ENABLE_COLLIDER:
					Movement.ColliderEnabled = true;
					break;

				case MoveCompletedEventType.MOVE_TO_POWER_SOURCE:
					Movement.Direction = (_gameManager.powerBar.GetRegionPosition(EnemyType) - this.transform.position).normalized;
					break;
			}
		}
	}
	
	/// <summary>
	/// Starts a timed move from startPos to targetPos. The direction takes effect at once, and
	/// eventTypes are appended to a queue that only OnSpawned empties.
	/// </summary>
	public void MoveTo(Vector2 startPos, Vector2 targetPos, Vector2 direction, float time, List<MoveCompletedEventType> eventTypes) {
		this.startPos = startPos;
		initialTargetPos = targetPos;
		initialMovement = true;
		initialMovementTime = time;
		initialMoveProgress = 0f;
		Movement.Direction = direction;

		for(int x=0; x<eventTypes.Count; x++) {
			moveCompletedEventTypes.Add(eventTypes[x]);
		}
	}

	#endregion
}
