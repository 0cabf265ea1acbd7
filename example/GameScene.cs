/*
 * Builds the game scene in code. Build creates each object through Object, which makes it inactive
 * and records it, and attaches components through Add, which sets their fields by name with
 * reflection. Load then activates the recorded objects in the order they were made. The public
 * fields keep the built components for callers, and Step advances the engine by whole frames. The
 * missile prefab is not recorded, so it is never activated.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part: builds the game scene in code as Unity would load it. Every object is built
/// inactive, its components are added and their serialized fields set, then all are activated.
/// </summary>
public class GameScene {
	/// <summary>
	/// Each Step frame advances the engine by this much, so Step (30) covers half a second.
	/// </summary>
	public const float FrameTime = 1 / 60f;

	public Camera camera;
	public Player player;
	public PlayerBoost boost;
	public PlayerTrail trail;
	public PlayerInput input;
	public CNJoystick joystick;
	public ButtonsInput buttons;
	public AudioSource explosionAudio;
	public Planes planes;
	public Achievement[] achievements;
	public MissilesManager missiles;
	public SingleSpawner singleSpawner;
	public MissileSingleSpawner missileSingleSpawner;
	public MissileSwarmSpawner swarmSpawner;
	public GameObject missilePrefab;

	/// <summary>
	/// Objects made through Object, in creation order. Load activates exactly these, so anything
	/// made with new GameObject directly stays inactive.
	/// </summary>
	private readonly List<GameObject> objects = new List<GameObject> ();

	/// <summary>Sets a field, private ones included, as Unity's loader sets serialized fields.</summary>
	public static void Set (object target, string field, object value) {
		// The walk climbs from the runtime type through its base types, because DeclaredOnly finds
		// a private field only on the type that declares it. The loop has no other exit, so a name
		// that no type declares ends with BaseType null and a NullReferenceException.
		for (Type type = target.GetType (); ; type = type.BaseType) {
			FieldInfo info = type.GetField (field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info != null) {
				// The value must be assignable to the field's type, or SetValue throws an
				// ArgumentException.
				info.SetValue (target, value);
				return;
			}
		}
	}

	private GameObject Object (string name) {
		GameObject gameObject = new GameObject (name);
		// The object is inactive before any component is added. As in Unity, the components' Awake
		// then waits until Load activates the object, by which time Add has set their fields.
		gameObject.SetActive (false);
		objects.Add (gameObject);
		return gameObject;
	}

	/// <summary>
	/// The fields array alternates name and value, such as "orthographicSize", 10f. The values
	/// overwrite what the component's own initializers set, and an odd count makes fields[i + 1]
	/// throw.
	/// </summary>
	private T Add<T> (GameObject gameObject, params object[] fields) where T : Component, new () {
		T component = gameObject.AddComponent<T> ();
		for (int i = 0; i < fields.Length; i += 2) {
			Set (component, (string)fields[i], fields[i + 1]);
		}
		return component;
	}

	private ParticleSystem Particles (string name, float x, float y) {
		ParticleSystem particles = Add<ParticleSystem> (Object (name));
		particles.transform.localPosition = new Vector3 (x, y);
		return particles;
	}

	/// <summary>
	/// Build finishes completely before anything is activated, so every component sees all its
	/// references set when it wakes.
	/// </summary>
	public static GameScene Load () {
		GameScene scene = new GameScene ();
		scene.Build ();
		foreach (GameObject gameObject in scene.objects) {
			gameObject.SetActive (true);
		}
		return scene;
	}

	private void Build () {
		GameObject cameraObject = Object ("Camera");
		// With an orthographic size of 10, CameraController.CameraHeight reports 20 world units.
		camera = Add<Camera> (cameraObject, "orthographicSize", 10f);
		Add<CameraController> (cameraObject);

		GameObject managers = Object ("Managers");
		Add<GameState> (managers);
		Add<Settings> (managers, "inputType", Settings.InputTypes.Touch);
		Add<SoundController> (managers);
		// The Fast mode gets speed ×1.5 and missile distance ×1.2, while Normal keeps the defaults
		// of 1. GameParamsProvider.Params picks between them by the current mode.
		Add<GameParamsProvider> (managers, "normalParams", new GameParamsProvider.GameParams (),
			"fastParams", new GameParamsProvider.GameParams { speedMultiplier = 1.5f, missilesDistanceMultiplier = 1.2f });
		Add<SocialController> (managers, "normalLeaderboardId", "normal-leaderboard", "fastLeaderboardId", "fast-leaderboard");

		// There is one shop item per price, and only item 0, priced 0, starts available.
		int[] prices = { 0, 500, 2000, 5000 };
		PlaneShopItem[] items = new PlaneShopItem[prices.Length];
		for (int i = 0; i < prices.Length; i++) {
			// The arguments are evaluated left to right, so the objects are made and recorded in
			// the order "Plane i", "Locked i", "Unlocked i", and Load activates them in that
			// order.
			items[i] = Add<PlaneShopItem> (Object ("Plane " + i), "available", i == 0, "price", prices[i],
				"lockedView", Object ("Locked " + i), "unlockedView", Object ("Unlocked " + i));
		}
		GameObject profileObject = Object ("Profile");
		planes = Add<Planes> (profileObject, "planes", items);
		// The CloudSaveManager is added while the arguments are evaluated, so it is on the Profile
		// object before PlayerProfile.
		Add<PlayerProfile> (profileObject, "planes", planes, "cloudSave", Add<CloudSaveManager> (profileObject));

		achievements = new Achievement[] {
			Add<GamesPlayedAchievement> (Object ("Games played"), "googlePlayId", "games-played", "gamesPlayed", 10),
			Add<RoundPointsAchievement> (Object ("Round points"), "googlePlayId", "round-points", "numPoints", 50),
			Add<GameModeRoundPointsAchievement> (Object ("Fast round points"), "googlePlayId", "fast-round-points", "gameMode", GameMode.Fast, "numPoints", 50),
			Add<RoundStarsAchievement> (Object ("Round stars"), "googlePlayId", "round-stars", "numStars", 5),
			Add<SubsequentDaysPlayedAchievement> (Object ("Days played"), "googlePlayId", "days-played", "days", 3),
			Add<TotalShieldsAchievement> (Object ("Shields"), "googlePlayId", "total-shields", "numShields", 10),
			Add<TotalSpeedsAchievement> (Object ("Speeds"), "googlePlayId", "total-speeds", "numSpeeds", 10),
			Add<TotalStarsAchievement> (Object ("Stars"), "googlePlayId", "total-stars", "numStars", 100),
			Add<UnlockPlanesAchievement> (Object ("Planes"), "googlePlayId", "unlock-planes", "unlockedPlanes", 3)
		};
		// The AchievementsController gets the same nine-item array that the achievements field
		// keeps.
		Add<AchievementsController> (Object ("Achievements"), "achievements", achievements);

		GameObject plane = Object ("Plane");
		Add<Rigidbody2D> (plane);
		// The plane's collider radius is 0.5, against 0.3 for each missile.
		Add<CircleCollider2D> (plane, "radius", 0.5f);
		Add<AudioSource> (plane);
		ParticleSystem explosion = Particles ("Explosion", 0, 0);
		// This AudioSource sits on the explosion's own object and is shared with Player's field.
		explosionAudio = Add<AudioSource> (explosion.gameObject);
		// Field names such as "explostion" must match Player's declared fields exactly, since Set
		// looks them up by name. The Animator is added as an argument, so it exists on the plane
		// before Player.
		player = Add<Player> (plane, "menuSpeed", 3f, "speed", 5f, "angularSpeed", 2f, "render", Object ("Render"), "shield", Object ("Shield"),
			"explostion", explosion, "explotionAudio", explosionAudio, "gameCamera", camera, "animator", Add<Animator> (plane));
		boost = Add<PlayerBoost> (plane);
		// The two trail particle objects are placed 0.3 left and right of the origin and 0.5 down.
		trail = Add<PlayerTrail> (plane, "trailLeft", Particles ("Trail left", -0.3f, -0.5f), "trailRight", Particles ("Trail right", 0.3f, -0.5f),
			"additionalParticleSystems", new ParticleSystem[0],
			"adjustment1Up", -0.55f, "adjustment2Up", -0.6f, "adjustment3Up", -0.65f, "adjustment4Up", -0.7f,
			"adjustment1Down", -0.45f, "adjustment2Down", -0.4f, "adjustment3Down", -0.35f, "adjustment4Down", -0.3f);
		joystick = Add<CNJoystick> (Object ("Joystick"));
		buttons = Add<ButtonsInput> (Object ("Buttons"));
		// PlayerInput shares the plane object and references the separately recorded Joystick and
		// Buttons objects.
		input = Add<PlayerInput> (plane, "gameCamera", camera, "joystick", joystick, "buttonsInput", buttons, "touchDeadSpotHeight", 2f);

		// The missile prefab stays inactive, as an asset does; the pool copies it.
		missilePrefab = new GameObject ("Missile");
		missilePrefab.SetActive (false);
		// Copies the pool makes with Instantiate keep this tag and these components.
		missilePrefab.tag = "Missile";
		missilePrefab.AddComponent<Rigidbody2D> ();
		missilePrefab.AddComponent<CircleCollider2D> ().radius = 0.3f;
		missilePrefab.AddComponent<Missile> ();

		GameObject spawning = Object ("Missiles");
		// One pool serves all three spawners, so every missile comes from the same set of copies.
		ObjectPool pool = Add<ObjectPool> (spawning, "prefab", missilePrefab);
		singleSpawner = Add<SingleSpawner> (spawning, "missilePools", new [] { pool });
		// With kind Linear, Function.Value gives 2 + 0.5x. For example, Value (4) = 2 + 2 = 4.
		missileSingleSpawner = Add<MissileSingleSpawner> (spawning, "missilePool", pool, "activeAtMissiles", new IntRange (1, -1),
			"spawnFunction", new Function.Parameters { kind = Function.Kind.Linear, value = 2, slope = 0.5f },
			"minAngleDelta", 20f, "spawnDistanceOffset", -5f, "spawnDistancePostMultiplierOffset", 5f);
		// Kind defaults to Constant, so these two functions always return 1 and 3. Because
		// repeatable is false, MissilesManager picks this spawner at most once a round.
		swarmSpawner = Add<MissileSwarmSpawner> (spawning, "missilePool", pool, "activeAtMissiles", new IntRange (2, -1), "repeatable", false,
			"spawnFunction", new Function.Parameters { value = 1 }, "swarmSpawnFunction", new Function.Parameters { value = 3 });
		// The first wave comes 1.5 s after StartSpawning. PickSpawner walks the spawners in this
		// array order.
		missiles = Add<MissilesManager> (spawning, "spawnInterval", 1.5f, "playerTransform", plane.transform,
			"spawners", new MissileSpawner[] { singleSpawner, missileSingleSpawner, swarmSpawner });
		// GameController is added last, once the player and the missiles manager it references
		// exist. It sits on the Managers object and wakes with it.
		Add<GameController> (managers, "player", player, "missilesManager", missiles);
	}

	/// <summary>
	/// A count of zero or less steps nothing.
	/// </summary>
	public static void Step (int frames) {
		for (int i = 0; i < frames; i++) {
			EngineLoop.Step (FrameTime);
		}
	}
}
