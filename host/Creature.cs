/*
 * Assembles the JS object from the static tables. The root gets a rigidbody, capsule, nav agent,
 * animator and audio source, then a named bone tree built by Rig, a model of blank skinned meshes
 * with blend shapes and material variants, some helper children, and finally the js5 components in
 * a fixed order. Bones feeds Rig, Humanoid maps bone names to animator slots, and Meshes feeds the
 * model. Motions and MotionEvents expand into the clips of CreatureController. BuildGhost and
 * HairDummy reuse Rig for a second tree; the ghost's tree puts physics bodies on the Ragdoll
 * bones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using RootMotion.FinalIK;
using JS5;

// The JS prefab: js5Root and its sibling components, the bone tree, the meshes with their blend shapes and
// materials, the animator clips js5Anim parses, the voice lists, the ragdoll ghost prefab
public static partial class Scene
{
	// bone, parent, local position (the bone tree "rig" is the root's child; js5Bone keys them by name)
	static readonly (string name, string parent, float x, float y, float z)[] Bones =
	{
		("hips", "rig", 0f, 0.12f, 0f), ("spine", "hips", 0f, 0.03f, 0f), ("chest", "spine", 0f, 0.04f, 0f),
		("neck", "chest", 0f, 0.04f, 0f), ("head", "neck", 0f, 0.03f, 0f),
		("ear.L", "head", -0.04f, 0.06f, 0f), ("earTop.L", "ear.L", 0f, 0.03f, 0f), ("EarPickerL", "earTop.L", 0f, 0.01f, 0f),
		("ear.R", "head", 0.04f, 0.06f, 0f), ("earTop.R", "ear.R", 0f, 0.03f, 0f), ("EarPickerR", "earTop.R", 0f, 0.01f, 0f),
		("front_hair01", "head", 0f, 0.06f, 0.04f), ("front_hair02", "front_hair01", 0f, -0.02f, 0.01f), ("front_hair03", "front_hair02", 0f, -0.02f, 0f),
		("back_hair01.L", "head", -0.03f, 0.04f, -0.04f), ("back_hair02.L", "back_hair01.L", 0f, -0.03f, 0f),
		("back_hair03.L", "back_hair02.L", 0f, -0.03f, 0f), ("back_hair04.L", "back_hair03.L", 0f, -0.03f, 0f), ("HairPicker", "back_hair04.L", 0f, -0.01f, 0f),
		("back_hair01.R", "head", 0.03f, 0.04f, -0.04f), ("back_hair02.R", "back_hair01.R", 0f, -0.03f, 0f),
		("back_hair03.R", "back_hair02.R", 0f, -0.03f, 0f), ("back_hair04.R", "back_hair03.R", 0f, -0.03f, 0f),
		("Dekopin", "head", 0f, 0.04f, 0.05f),
		("shoulder.L", "chest", -0.03f, 0.03f, 0f), ("upper_arm.L", "shoulder.L", -0.02f, 0f, 0f), ("forearm.L", "upper_arm.L", -0.03f, 0f, 0f), ("hand.L", "forearm.L", -0.03f, 0f, 0f),
		("shoulder.R", "chest", 0.03f, 0.03f, 0f), ("upper_arm.R", "shoulder.R", 0.02f, 0f, 0f), ("forearm.R", "upper_arm.R", 0.03f, 0f, 0f), ("hand.R", "forearm.R", 0.03f, 0f, 0f),
		("thigh.L", "hips", -0.025f, -0.01f, 0f), ("shin.L", "thigh.L", 0f, -0.05f, 0f), ("foot.L", "shin.L", 0f, -0.05f, 0f), ("toe.L", "foot.L", 0f, -0.01f, 0.02f),
		("thigh.R", "hips", 0.025f, -0.01f, 0f), ("shin.R", "thigh.R", 0f, -0.05f, 0f), ("foot.R", "shin.R", 0f, -0.05f, 0f), ("toe.R", "foot.R", 0f, -0.01f, 0.02f),
		("pancon", "hips", 0f, -0.01f, 0f), ("Anal", "hips", 0f, -0.01f, -0.02f), ("hipsLiftPoint", "hips", 0f, 0.02f, 0f), ("epron", "hips", 0f, 0f, 0.03f),
		("ORG-skirt_01", "hips", -0.02f, 0f, 0.02f), ("ORG-skirt_02", "hips", 0.02f, 0f, 0.02f), ("ORG-skirt_03", "hips", 0f, 0f, -0.03f),
	};

	// the ghost's bodies: the ragdoll and the points the hand takes it by
	static readonly string[] Ragdoll =
	{
		"hips", "spine", "chest", "neck", "head", "shoulder.L", "upper_arm.L", "forearm.L", "hand.L", "shoulder.R", "upper_arm.R", "forearm.R", "hand.R",
		"thigh.L", "shin.L", "foot.L", "toe.L", "thigh.R", "shin.R", "foot.R", "toe.R", "EarPickerL", "EarPickerR", "HairPicker",
	};

	/// <summary>
	/// Animator humanoid slot to bone name; each name is looked up in Rig's dictionary, so a name
	/// missing from Bones makes BuildCreature throw KeyNotFoundException.
	/// </summary>
	static readonly (HumanBodyBones id, string bone)[] Humanoid =
	{
		(HumanBodyBones.Hips, "hips"), (HumanBodyBones.Spine, "spine"), (HumanBodyBones.Chest, "chest"), (HumanBodyBones.Neck, "neck"), (HumanBodyBones.Head, "head"),
		(HumanBodyBones.LeftShoulder, "shoulder.L"), (HumanBodyBones.LeftUpperArm, "upper_arm.L"), (HumanBodyBones.LeftLowerArm, "forearm.L"), (HumanBodyBones.LeftHand, "hand.L"),
		(HumanBodyBones.RightShoulder, "shoulder.R"), (HumanBodyBones.RightUpperArm, "upper_arm.R"), (HumanBodyBones.RightLowerArm, "forearm.R"), (HumanBodyBones.RightHand, "hand.R"),
		(HumanBodyBones.LeftUpperLeg, "thigh.L"), (HumanBodyBones.LeftLowerLeg, "shin.L"), (HumanBodyBones.LeftFoot, "foot.L"), (HumanBodyBones.LeftToes, "toe.L"),
		(HumanBodyBones.RightUpperLeg, "thigh.R"), (HumanBodyBones.RightLowerLeg, "shin.R"), (HumanBodyBones.RightFoot, "foot.R"), (HumanBodyBones.RightToes, "toe.R"),
	};

	// mesh, blend shapes, material variants (0 = none), shown at start
	static readonly (string name, string shapes, int mats, bool on)[] Meshes =
	{
		("body", "eye_Close.L eye_Close.R blow_Dam.L blow_Dam.R cheek_Dam.L cheek_Dam.R eye_Half eye_Nico eye_Wide eye_Pain eye_Sad eye_Dead "
			+ "brow_Up brow_Sad brow_Angry mouth_Open mouth_Smile mouth_Sad", 0, true),
		("hair", "", 0, true), ("back_hair", "", 0, true), ("zukin", "", 3, true), ("fuku.002", "", 3, true), ("kutu", "", 3, true),
		("pants.Normal", "", 3, true), ("pants.Pancon", "Pancon", 3, true), ("bag", "", 3, true), ("bag_rope", "", 3, true), ("ribbonHead", "", 3, true),
		("namida", "", 0, false), ("namida_maji", "", 0, false), ("hoho_aka", "", 0, false), ("ikari", "", 0, false), ("fukidashi_怒り", "", 0, false),
		("aza", "aza_eye.L aza_eye.R aza_cheek.L aza_cheek.R", 0, false),
	};

	// Base Layer states = clips "rig|<name>_<stance[-stance]>_<side>": stance, sides, length (s), looping (L).
	// A state holds its last frame until the code plays another: the ends the code waits for come from the clips' events.
	static readonly string[] Motions =
	{
		"DownFace DOWN C 2 L", "DownFacetoRecover DOWN-STAND C 2 -",
		"Kame KAME C 1 L", "KamePP KAME C 2 L", "KameJitabata KAME C 2 L",
		"Hizadachi HIZA C 1 L", "Syagamikomi HIZA C 1.5 L",
		"idle001 STAND C 2 L", "Moving STAND C 1 L", "idle002 STAND C 3 L", "idle003 STAND C 3 L", "idle004 STAND C 3 L", "Loop STAND C 2 L",
		"KyoroKyoro STAND CR 3 L", "Techu001 STAND C 2 -", "Techu001b STAND C 2 -", "Techu002 STAND C 2 -", "Techu002b STAND C 2 -",
		"Techu003 STAND C 2 L", "NakiStand STAND C 2 L", "Ojigi STAND C 2 -", "Kaechitee STAND C 2 -", "Kaechitee2 STAND C 2 -",
		"Kaechitee3 STAND C 2 -", "Kaechitee4 STAND C 2 -", "KaechiteKazaru STAND L 2 -", "KaechiteToUku STAND C 2 -",
		"UnkoPose STAND C 2 L", "UnkoPP STAND C 2 L", "Mekuriage STAND C 2 L", "ShowerStand STAND C 2 L", "Kureklee STAND C 2 -",
		"UshiroArumi STAND C 2 -", "BreadFly STAND C 1 L", "MoguMogu STAND C 2 L", "PlayGetAndHold STAND C 1.5 -", "PlayHold STAND C 1 L",
		"PlayHoldToShot STAND C 1.5 -", "Toy0 STAND C 1 L", "Toy3 STAND C 1 -", "Hb_TechuParuruHead STAND C 2 L", "OsuwariShitdown STAND-SIT C 1 -",
		"Osuwari SIT CR 2 L", "NakiSuwari SIT C 2 L", "NakiSuwariSigh SIT C 2 L", "OsuwariCatch SIT C 1.5 -", "OsuwariCatchKeep SIT C 2 L",
		"OsuwariEat SIT C 2 L", "OsuwariStandup SIT-STAND C 1 -",
		"AomukeNeteru UP C 3 L", "AomukeNeteru2 UP CRL 3 L", "AomukeNeteru2b UP CRL 3 L", "AomukeKamePP UP C 2 L", "DownBack UP C 2 L",
		"DownBacktoRecover UP-STAND C 2 -", "AomukeOkiru UP-SIT C 1 -",
		"MaemukiNeteru YOKO C 3 L", "YokomukiNeteru YOKO CRL 3 L", "NemuruNormal YOKO C 3 L",
	};

	// animation events on those clips (every side): clip, function, time, string / int parameter; a one-shot the code
	// waits to leave (the greeting's backward walk, the fawning, the begging) steps back to walking at its end (KameWalk)
	static readonly (string clip, string fn, float t, string s, int i)[] MotionEvents =
	{
		("Moving", "FootStep", 0.25f, null, 1), ("Moving", "FootStep", 0.75f, null, -1),
		// the random poses' voices; a pose that ends back in idle001 says so at its end
		("idle002", "PoseVoice", 1f, "idle002", 0), ("idle003", "PoseVoice", 1f, "idle003", 0), ("idle004", "PoseVoice", 1f, "idle004", 0),
		("Loop", "PoseVoice", 1f, "Loop", 0), ("Techu003", "PoseVoice", 1f, "Techu003", 0), ("Osuwari", "PoseVoice", 1f, "Osuwari", 0),
		("KyoroKyoro", "AVoiceKyoro", 1f, null, 0), ("idle002", "PoseVoice", 2.9f, "idle001", 0), ("idle004", "PoseVoice", 2.9f, "idle001", 0),
		("Loop", "PoseVoice", 1.9f, "idle001", 0), ("KyoroKyoro", "PoseVoice", 2.9f, "idle001", 0),
		("NakiStand", "AVoiceNaki", 0.5f, null, 0), ("NakiSuwari", "AVoiceNaki", 0.5f, null, 0), ("NakiSuwariSigh", "AVoiceNaki", 0.5f, null, 0),
		("AomukeNeteru", "NeikiTes", 1.5f, null, 0), ("AomukeNeteru2", "NeikiTes", 1.5f, null, 0), ("AomukeNeteru2b", "NeikiTes", 1.5f, null, 0),
		("YokomukiNeteru", "NeikiTes", 1.5f, null, 0), ("MaemukiNeteru", "NeikiTes", 1.5f, null, 0), ("NemuruNormal", "NeikiTes", 1.5f, null, 0),
		("OsuwariShitdown", "HipStep", 0.8f, null, 0), ("DownFacetoRecover", "TransStep", 0.5f, null, 0), ("DownBacktoRecover", "TransStep", 0.5f, null, 0),
		("AomukeOkiru", "TransStep", 0.5f, null, 0), ("OsuwariStandup", "TransStep", 0.5f, null, 0),
		("UshiroArumi", "KameWalk", 2f, null, 0), ("Kureklee", "KameWalk", 2f, null, 0), ("Techu001b", "KameWalk", 2f, null, 0),
		("UnkoPose", "UnkoPoseStandby", 1f, null, 0), ("OsuwariCatch", "CatchFood", 0.6f, null, 0), ("OsuwariCatch", "CatchFoodEnd", 1.2f, null, 0),
		("PlayGetAndHold", "CatchToy", 0.5f, null, 0), ("PlayGetAndHold", "CatchToyEnd", 1.2f, null, 0), ("PlayHoldToShot", "ReleaseToy", 0.8f, null, 0),
		("PlayHoldToShot", "EndToyShot", 1.2f, null, 0),
	};

	/// <summary>
	/// Builds and returns the JS root. The bone tree must exist before the humanoid mapping and
	/// before every Set that hands over a bone, so Rig runs first and the js5 components are added
	/// last.
	/// </summary>
	static GameObject BuildCreature()
	{
		var js = new GameObject("JS");
		Engine.MakeAsset(js);
		// JS5Sensor tests a collision's root for this tag to tell another JS from the floor; Rig
		// also puts it on the live hips.
		js.tag = "JISSOU";
		Add<Rigidbody>(js);
		var cap = Add<CapsuleCollider>(js);
		// Centre 0.15 with height 0.3 makes the capsule span y 0 to 0.3 above the root's origin,
		// 0.07 thick.
		cap.center = V(0f, 0.15f, 0f);
		cap.radius = 0.07f;
		cap.height = 0.3f;
		var agent = Add<NavMeshAgent>(js);
		agent.angularSpeed = 360f;
		// The agent stops within 0.1 of its destination and turns at 360 degrees a second.
		agent.stoppingDistance = 0.1f;
		var animator = Add<Animator>(js);
		Add<AudioSource>(js);
		// ghost false: the live bones get no rigidbodies or joints, and hips takes the JISSOU tag.
		var rig = Rig(js, false);
		// Hands each Humanoid bone's transform to the animator before the controller is assigned.
		foreach (var h in Humanoid) animator.SetBone(h.id, rig[h.bone].transform);
		animator.runtimeAnimatorController = CreatureController();

		// the visible self: a container of the meshes; the farewell object, the name tag, sensors, the walk marker
		var model = Obj("JS_Model", js);
		// The container gets an empty mesh with no blend shapes of its own.
		Mesh(model, "");
		var smr = new Dictionary<string, SkinnedMeshRenderer>();
		var mats = new List<js5Material.MaterialList>();
		// Each Meshes row becomes a child of JS_Model with its renderer stored in smr by name; a
		// duplicate name would overwrite the earlier renderer.
		foreach (var m in Meshes)
		{
			var g = Obj(m.name, model);
			smr[m.name] = Mesh(g, m.shapes);
			// With mats = 3 (as for "zukin") the renderer wears zukin_0, and zukin_1 and zukin_2
			// go into the list inactive; rows with 0 get no list entry.
			if (m.mats > 0)
			{
				smr[m.name].sharedMaterials = new[] { new Material(m.name + "_0") };
				var variants = new List<js5Material.MaterialData>();
				for (int i = 1; i < m.mats; i++) variants.Add(new js5Material.MaterialData { name = m.name + "_" + i, mat = new Material(m.name + "_" + i), active = false });
				mats.Add(new js5Material.MaterialList { linkGO = g, matsData = variants });
			}
			// Hidden rows are deactivated only after setup, so their renderers are still in smr.
			if (!m.on) g.SetActive(false);
		}
		var hide = Obj("HideChara", js, V(0f, 0.15f, 0f));
		// A non-looping 2 s puff whose GameObject Unity disables when the system stops; it starts
		// inactive and is given to js5Root as _HideChara.
		var puff = Add<ParticleSystem>(hide).main;
		puff.duration = 2f;
		puff.loop = false;
		puff.stopAction = ParticleSystemStopAction.Disable;
		hide.SetActive(false);
		// The name tag sits 0.6 above the root and gets js5NameText at the end, tied to the head
		// bone.
		var tag = Obj("NameTag", js, V(0f, 0.6f, 0f));
		Add<TextMesh>(tag);
		Add<MeshRenderer>(tag);
		var marker = Obj("MoveMarker", js);
		// A 0.03 trigger just above the feet; it carries js5GhostClient.
		var ground = Obj("GroundSensor", js, V(0f, 0.01f, 0f));
		var gs = Add<SphereCollider>(ground);
		gs.radius = 0.03f;
		gs.isTrigger = true;
		// A 0.8 trigger around the body at 0.1 height; it carries js5ObjectSensor.
		var sense = Obj("ObjectSensor", js, V(0f, 0.1f, 0f));
		var os = Add<SphereCollider>(sense);
		os.radius = 0.8f;
		os.isTrigger = true;
		// Parented to the Anal bone so it follows that bone; playOnAwake is off, so it only plays
		// when started, and it is handed to js5UnkoMgr.
		var particle = Add<ParticleSystem>(Obj("UnkoParticle", rig["Anal"]));
		var spray = particle.main;
		spray.playOnAwake = false;

		// js5Root first; a part whose Start reads another part's Start results comes after it
		var root = Add<js5Root>(js).Set("_dispSelf", model).Set("_HideChara", hide).Set("_MyVarNo", 1);
		Add<js5LiveMgr>(js);
		// The bone tree root and the helper objects built above go into _ExceptGO; the model
		// meshes do not.
		Add<js5Parts>(js).Set("_ExceptGO", new[] { rig["rig"], tag, marker, hide, ground, sense }).Set("_ModelObjectKeys", new List<string>());
		// One entry per mesh with variants: with the current table, the 8 rows with mats 3.
		Add<js5Material>(js)._MatList = mats;
		Add<js5Morph>(js);
		Sounds(Add<js5Sound>(js), true);
		// The live tree with no extra bones; js5Bone keys the bones by name.
		Add<js5Bone>(js).Set("_BoneTree", rig["rig"]).Set("_AddBones", new js5Bone.AddBonesData[0]);
		Add<js5Anim>(js);
		// Each JS builds its own ghost asset here rather than sharing one.
		Add<js5Ghost>(js).Set("_AutoRecover", true)._GhostPrefab = BuildGhost();
		Add<js5BController>(js);	// after the ghost: the bone turns it queues go over the ragdoll's pose
		Add<js5Face>(js);
		Add<js5HLC>(js).Set("_LookSpeed", 0.2f).Set("_BackSpeed", 0.2f);
		Add<js5Emotion>(js);
		Add<js5AIC>(js);
		Add<js5SpotTurn>(js);
		// _LinkPoints starts as three null slots; body is the only mesh with the face blend
		// shapes.
		Add<js5Think>(js).Set("_LinkPoints", new GameObject[3]).Set("_eSkinmesh", smr["body"]).moveMarker = marker;
		// Each call adds a new SpringBone to the named bone and returns it, so calling it twice
		// for a bone gives two springs.
		var spring = new Func<string, SpringBone>(b => Add<SpringBone>(rig[b]));
		// CCDIK sits on the first bone of each hair chain; the back springs are ordered 01 to 04
		// left and then right, the front springs 01 to 03.
		Add<js5HairControl>(js).Set("_BackHairIK_L", Add<CCDIK>(rig["back_hair01.L"])).Set("_BackHairIK_R", Add<CCDIK>(rig["back_hair01.R"]))
			.Set("_FrontHairIK", Add<CCDIK>(rig["front_hair01"]))
			.Set("_BackHairSpring", Array.ConvertAll(new[] { "01.L", "02.L", "03.L", "04.L", "01.R", "02.R", "03.R", "04.R" }, s => spring("back_hair" + s)))
			.Set("_FrontHairSpring", Array.ConvertAll(new[] { "01", "02", "03" }, s => spring("front_hair" + s)));
		// The skirt bones get a spring and a BoneFixer each; neither is handed to another
		// component.
		foreach (var s in new[] { "01", "02", "03" })
		{
			spring("ORG-skirt_" + s);
			Add<BoneFixer>(rig["ORG-skirt_" + s]);
		}
		// A separate asset object: a tagged 0.05 mass ball of radius 0.02, which js5UnkoMgr
		// receives as its prefab.
		var unko = new GameObject("Unko");
		Engine.MakeAsset(unko);
		unko.tag = "UNKO";
		Add<Rigidbody>(unko).mass = 0.05f;
		Add<SphereCollider>(unko).radius = 0.02f;
		Add<UnkoController>(unko);
		Add<js5UnkoMgr>(js).Set("_UnkoPrefab", unko).Set("_Particle", particle);
		Add<js5ItemAnimation>(js).Set("_Epron", rig["epron"].transform);
		Add<js5AnimEvents>(js);
		Add<JS5Sensor>(js);
		Add<js5PanconSpring>(js).Set("_root", root);
		Add<js5NameText>(tag).Set("_HeadGO", rig["head"]).Set("_root", root);
		Add<js5GhostClient>(ground);
		Add<js5ObjectSensor>(sense);
		return js;
	}

	// the bone tree under parent; the ghost's ragdoll bones are kinematic trigger bodies until it ragdolls, each jointed to the one above it
	static Dictionary<string, GameObject> Rig(GameObject parent, bool ghost)
	{
		// The "rig" entry seeds the dictionary so the first Bones rows can find their parent;
		// every parent must come earlier in Bones, or the lookup throws.
		var rig = new Dictionary<string, GameObject> { ["rig"] = Obj("rig", parent) };
		foreach (var b in Bones)
		{
			var g = rig[b.name] = Obj(b.name, rig[b.parent], V(b.x, b.y, b.z));
			// Only the live tree's hips take the tag, so a ghost's bones do not count as a JS.
			if (b.name == "hips" && !ghost) g.tag = "JISSOU";
			// Live trees stop here for every bone; ghost trees give physics only to names in
			// Ragdoll.
			if (!ghost || Array.IndexOf(Ragdoll, b.name) < 0) continue;
			// Kinematic triggers do not push or collide until something turns them into a ragdoll.
			Add<Rigidbody>(g).isKinematic = true;
			var c = Add<SphereCollider>(g);
			c.radius = 0.02f;
			c.isTrigger = true;
			// Walks up to the nearest ancestor that has a body and joints to it, stopping at
			// "rig". toe.L joints to foot.L; EarPickerL skips earTop.L and ear.L to reach head;
			// HairPicker's back_hair chain has no bodies, so it joints to head; hips finds none
			// and stays unjointed.
			for (var t = g.transform.parent; t != rig["rig"].transform; t = t.parent)
				if (t.GetComponent<Rigidbody>() != null) { Add<CharacterJoint>(g).connectedBody = t.GetComponent<Rigidbody>(); break; }
		}
		return rig;
	}

	// the hair the pluck puts in the hand: a copy of the JS's bone tree under a js5Bone, its fields filled before its Awake
	static void HairDummy(GameObject dummy)
	{
		// Kept inactive while built, so js5Bone's Awake waits until its fields are set and the
		// object is turned back on.
		dummy.SetActive(false);
		var rig = Rig(dummy, false);
		// Rig tagged these hips JISSOU; clearing the tag stops the copy being taken for a JS.
		rig["hips"].tag = "Untagged";
		// Only the objects are renamed: "hips" becomes "HairDummy-hips", while the dictionary keys
		// stay plain, so rig["hips"] and rig["rig"] below still resolve.
		foreach (var g in rig.Values) g.name = "HairDummy-" + g.name;	// js5Bone keys "A-b" as "b"
		Add<js5Bone>(dummy).Set("_BoneTree", rig["rig"]).Set("_AddBones", new js5Bone.AddBonesData[0]);
		dummy.SetActive(true);
	}

	static GameObject BuildGhost()
	{
		var ghost = new GameObject("JS_Ghost");
		Engine.MakeAsset(ghost);
		// ghost true: the Ragdoll bones get kinematic trigger bodies and joints, and the hips are
		// left untagged.
		var rig = Rig(ghost, true);
		Add<js5Bone>(ghost).Set("_BoneTree", rig["rig"]).Set("_AddBones", new js5Bone.AddBonesData[0]);
		Add<js5GhostSensor>(rig["hips"]);
		return ghost;
	}

	// a blank mesh with the named blend shapes
	static SkinnedMeshRenderer Mesh(GameObject g, string shapes)
	{
		var mesh = new Mesh { name = g.name };
		// Empty entries are dropped, so "" gives no shapes; each name becomes one frame at weight
		// 100, giving "aza" four shapes.
		foreach (var s in shapes.Split(' ', StringSplitOptions.RemoveEmptyEntries)) mesh.AddBlendShapeFrame(s, 100f, null, null, null);
		var r = Add<SkinnedMeshRenderer>(g);
		r.sharedMesh = mesh;
		return r;
	}

	// Base Layer (starts walking-ready in the locomotion state), the breathing layer rig|_iki_N, the arm-swing layer
	static RuntimeAnimatorController CreatureController()
	{
		var clips = new List<AnimationClip>();
		foreach (var m in Motions)
		{
			// Fields: name, stance, sides, length, loop flag; every row needs all five, or the
			// indexing below throws.
			var f = m.Split(' ');
			// One clip per side letter: "AomukeNeteru2 UP CRL 3 L" gives rig|AomukeNeteru2_UP_C,
			// _R and _L, each 3 s and looping.
			foreach (char side in f[2])
			{
				// The invariant culture keeps "1.5" parsing as one and a half whatever the
				// machine's locale; "L" loops, "-" does not.
				var clip = new AnimationClip("rig|" + f[0] + "_" + f[1] + "_" + side, float.Parse(f[3], System.Globalization.CultureInfo.InvariantCulture), f[4] == "L");
				foreach (var e in MotionEvents)
					if (e.clip == f[0]) clip.AddEvent(new AnimationEvent { functionName = e.fn, time = e.t, stringParameter = e.s, intParameter = e.i });
				clips.Add(clip);
			}
		}
		// Three 3 s looping breath clips, rig|_iki_0 to rig|_iki_2.
		for (int i = 0; i < 3; i++) clips.Add(new AnimationClip("rig|_iki_" + i, 3f, true));
		clips.Add(new AnimationClip("ArmSwing", 1f, true));
		// Default state per layer in order: Base Layer starts in the walk clip, Breath has none,
		// Arm runs ArmSwing.
		return new RuntimeAnimatorController(clips.ToArray(), new[] { "Base Layer", "Breath", "Arm" }, new[] { "rig|Moving_STAND_C", null, "ArmSwing" });
	}
}
