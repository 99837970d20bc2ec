/*
 * Registers a builder for each path Resources.Load is asked for: one vehicle per VehiclePrefab
 * value, three guns, two HUD markers, a selector material and a fire effect. Each builder puts
 * together a bare hierarchy with Child, which parents a new object and adds the listed components.
 * Vehicle loads the fire effect through Resources.Load while it is built. The tank gun and the
 * artillery build their explosion or shell as separate root objects and link them to the gun
 * through a field.
 */
using UnityEngine;
using GO.Battle;
using GO.BattleUI;

/// <summary>
/// The assets that Resources.Load and the prefabs' fields reach: vehicles, ammunition, HUD markers
/// and effects, built as plain placeholders (colliders, renderers, emitters, lights, sounds; no art).
/// </summary>
public static partial class Scenes
{
	static void RegisterAssets()
	{
		// Every VehiclePrefab value gets a path, so a value added to the enum gets a vehicle under
		// its own name with no other change here.
		foreach (VehiclePrefab v in System.Enum.GetValues(typeof(VehiclePrefab)))
		{
			// The copy gives each deferred lambda its own value to build from.
			VehiclePrefab prefab = v;
			Engine.AddAsset("Vehicles/" + v, () => Vehicle(prefab));
		}
		// Each key is "Ammo/" plus the AmmoPrefab name, which is the path
		// AmmoMeta.InstantiatePrefab loads.
		Engine.AddAsset("Ammo/" + AmmoPrefab.MachineGun, MachineGun);
		Engine.AddAsset("Ammo/" + AmmoPrefab.TankGun, TankGun);
		Engine.AddAsset("Ammo/" + AmmoPrefab.Artillery, Artillery);
		Engine.AddAsset("HUD/NAP", () => Marker("NAP", "nap"));
		Engine.AddAsset("HUD/FIP", () => Marker("FIP", "fip"));
		Engine.AddAsset("HUD/selector mtr", () => new Material { name = "selector mtr" });
		Engine.AddAsset("Effects/Fire", () => Child(null, "Fire", typeof(ParticleEmitter), typeof(OnFire)));
	}

	/// <summary>A new object under parent with the given components.</summary>
	static GameObject Child(Transform parent, string name, params System.Type[] components)
	{
		// The position is reset only when there is a parent, so a child starts on its parent's
		// origin.
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
		}
		foreach (System.Type t in components) go.AddComponent(t);
		return go;
	}

	static GameObject Vehicle(VehiclePrefab prefab)
	{
		GameObject root = Child(null, prefab.ToString(), typeof(uLink.NetworkView), typeof(AudioSource));
		// Vehicle and its prefab go on the root before any child is made, because LifeBar's Awake
		// reads the parent's Vehicle and looks up its HP in DataStore by prefab.
		Vehicle vehicle = root.AddComponent<Vehicle>();
		vehicle.prefab = prefab;
		vehicle.onFire = Resources.Load("Effects/Fire") as GameObject;
		vehicle.aS = new AudioClip();
		vehicle.aF = new AudioClip();
		// With no gravity and a frozen Y position, the body stays at its height. Mass 10 and drag
		// 7 set how it answers to forces.
		Rigidbody body = root.AddComponent<Rigidbody>();
		body.mass = 10;
		body.drag = 7;
		body.useGravity = false;
		body.constraints = RigidbodyConstraints.FreezePositionY;
		// The outer box spans y 0.25 to 2.75 (centre 1.5, height 2.5), which lies inside the
		// platform's hull box, spanning y 0 to 3.
		BoxCollider bounds = root.AddComponent<BoxCollider>();
		bounds.size = new Vector3(5, 2.5f, 7);
		bounds.center = new Vector3(0, 1.5f, 0);
		NavLine nav = root.AddComponent<NavLine>();
		nav.LineMaterial = new Material();
		nav.FrontTex = new Texture2D();
		nav.EndTex = new Texture2D();

		GameObject platform = Child(root.transform, "Platform", typeof(AnimTextureUV));
		// LandRaider moves as a car; every other vehicle moves as a tank.
		platform.AddComponent<Platform>().movementType = prefab == VehiclePrefab.LandRaider ? Platform.movement.normal_car : Platform.movement.normal_tank;
		BoxCollider hull = platform.AddComponent<BoxCollider>();
		hull.size = new Vector3(6, 3, 8);
		hull.center = new Vector3(0, 1.5f, 0);
		platform.tag = "platform";
		platform.layer = 9;
		Child(platform.transform, "smoke", typeof(ParticleEmitter));

		Child(root.transform, "Turret", typeof(Turret), typeof(AnimTextureUV)).transform.localPosition = new Vector3(0, 1, 0);
		Child(root.transform, "LifeBar", typeof(LifeBar), typeof(MeshRenderer)).GetComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
		// The selector starts hidden, with both its script and its renderer off.
		GameObject selector = Child(root.transform, "selector", typeof(MeshRenderer), typeof(Selector));
		selector.GetComponent<Selector>().enabled = false;
		selector.GetComponent<MeshRenderer>().enabled = false;
		FireRadius radius = Child(root.transform, "FireRadius").AddComponent<FireRadius>();
		radius.FireLineMaterial = new Material();
		radius.NoFireLineMaterial = new Material();
		radius.FireLineSegments = 60;
		radius.NoFireLineSegments = 30;
		radius.Width = 3;
		Child(root.transform, "Trails", typeof(VehicleTrails));
		return root;
	}

	/// <summary>The muzzle flash every gun has: an emitter with a light.</summary>
	static GameObject Gun(string name, System.Type ammo)
	{
		GameObject root = Child(null, name, ammo, typeof(AudioSource));
		Child(root.transform, "fire fx", typeof(ParticleEmitter), typeof(Light));
		return root;
	}

	static GameObject MachineGun()
	{
		GameObject gun = Gun("MachineGun", typeof(MAmmo));
		gun.AddComponent<LineRenderer>();
		Child(gun.transform, "fire line", typeof(ParticleEmitter));
		Child(gun.transform, "sparks", typeof(ParticleEmitter));
		return gun;
	}

	/// <summary>An explosion with its crater mark, hidden until placed.</summary>
	static GameObject Explosion(string name, System.Type script)
	{
		GameObject expl = Child(null, name, script, typeof(AudioSource));
		((Behaviour)expl.GetComponent(script)).enabled = false;
		Child(expl.transform, "explosionMark", typeof(MeshRenderer)).GetComponent<MeshRenderer>().enabled = false;
		Child(expl.transform, "sparks", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>().enabled = false;
		return expl;
	}

	static GameObject TankGun()
	{
		GameObject gun = Gun("TankGun", typeof(TAmmo));
		// The explosion is a separate root object, not a child of the gun; the gun keeps only its
		// transform, in TAmmo.explosion.
		gun.GetComponent<TAmmo>().explosion = Explosion("TankExplosion", typeof(TExplosion)).transform;
		return gun;
	}

	static GameObject Artillery()
	{
		// The shell is built first as an explosion object. It then gets a Rigidbody, a trigger
		// sphere, a visible bullet and a disabled burst emitter, and is stored in
		// AAmmo.MissilePrefab.
		GameObject shell = Explosion("Missile", typeof(AExplosion));
		shell.AddComponent<Rigidbody>();
		shell.AddComponent<SphereCollider>().isTrigger = true;
		Child(shell.transform, "bullet", typeof(MeshRenderer), typeof(ParticleEmitter));
		Child(shell.transform, "explosion", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>().enabled = false;
		GameObject gun = Gun("Artillery", typeof(AAmmo));
		gun.GetComponent<AAmmo>().MissilePrefab = shell.transform;
		return gun;
	}

	/// <summary>A waypoint or fire point marker: a small trigger on the clickable layer, a ring and an arrow.</summary>
	static GameObject Marker(string name, string tag)
	{
		// The tag, "nap" or "fip", is the only difference between the two markers; both get a
		// radius 2 trigger on layer 9, the layer the platform and the ground also use.
		GameObject marker = Child(null, name, typeof(Nap), typeof(Animation));
		SphereCollider c = marker.AddComponent<SphereCollider>();
		c.radius = 2;
		c.isTrigger = true;
		marker.tag = tag;
		marker.layer = 9;
		Child(marker.transform, "napRing", typeof(MeshRenderer), typeof(NapRing));
		Child(marker.transform, "arrow", typeof(MeshRenderer), typeof(NapArrow));
		return marker;
	}
}
