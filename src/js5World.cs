/*
 * Holds world-wide state under the object named "GameWorld": the player and the scene points
 * around them, rooms as axis-aligned boxes, registered JS, capped food objects, volume, quality
 * settings and statistics. js5PlayerSensor fills the current JS and object each physics step.
 * Rooms answer containment, signed-distance and grid-cell queries, and GetField picks the room for
 * any position. The volume setters and Update push master times category volume into every
 * registered js5Sound, dropping destroyed ones first. Start resets the quality fields to defaults
 * and applies them.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

// ゲームワールド（"GameWorld"）：プレイヤー、部屋、JSの登録、サウンド、画質設定、統計
public class js5World : MonoBehaviour {

	#region Types.
	public enum FindType {
		none,
		yBase
	}

	public enum JSObjectType {
		none,
		toy
	}

	// 値はフィールドに置けるエサの数
	public enum JSFieldObjectMaxCnt {
		/// <summary>
		/// The cast value is the cap AddFoodObject enforces through ObjectMaxCnt.
		/// </summary>
		Low		= 20,
		Mid		= 40,
		High	= 80
	}

	public enum BGM {
		BOTURE
	}

	// 部屋（フィールド）。vectorsが範囲、heightが床の高さ、maxRangeが歩く幅とグリッドの間隔
	[System.Serializable]
	public class GameField {
		public string	name;
		public string	area;		// "ROOM" など、プレイヤーのいるエリア名
		public Bounds	vectors;
		public float	height;
		/// <summary>
		/// maxRange is also the grid cell edge used by FindID and GetIndexPoint.
		/// </summary>
		public float	maxRange = 1f;
		public FindType	findType;

		// 範囲までの符号付き距離（中は負）
		float Signed(Vector3 pos, bool useY)
		{
			// On each axis, the larger of the two overshoots is positive outside the box and
			// negative inside. Inside, the result is the largest of these, i.e. minus the distance
			// to the nearest face. Outside, it is the Euclidean length of the positive parts. For
			// a box spanning x,z 0..10, (5,_,2) gives -2 and (13,_,14) gives 5.
			Vector3 lo = vectors.min, hi = vectors.max;
			float dx = Mathf.Max(lo.x - pos.x, pos.x - hi.x);
			float dz = Mathf.Max(lo.z - pos.z, pos.z - hi.z);
			// Without Y, dy is negative infinity: it never wins the max and contributes 0 outside.
			float dy = useY ? Mathf.Max(lo.y - pos.y, pos.y - hi.y) : float.NegativeInfinity;
			float inside = Mathf.Max(dx, dy, dz);
			if(inside <= 0f) return inside;
			Vector3 o = new Vector3(Mathf.Max(dx, 0f), Mathf.Max(dy, 0f), Mathf.Max(dz, 0f));
			return o.magnitude;
		}

		// 境界からmargin以内なら0、それより内側は負、外側は正
		static float Band(float d, float margin)
		{
			// With margin 1: d 3 gives 2, d -3 gives -2, and d 0.5 gives 0.
			if(d > margin) return d - margin;
			if(d < -margin) return d + margin;
			return 0f;
		}

		// 平面（x,z）での距離
		public float CheckDistance(Vector3 pos, float margin)
		{
			return Band(Signed(pos, false), margin);
		}

		// 高さも含めた距離（同じ階にいるか）
		public float CheckVisible0Cnt(Vector3 pos, float margin)
		{
			return Band(Signed(pos, true), margin);
		}

		public bool Contains(Vector3 pos)
		{
			// The boundary counts as inside, and height is checked too.
			return Signed(pos, true) <= 0f;
		}

		int Cells(float len)
		{
			// This is at least one cell, and a partial cell counts whole: length 10 with maxRange
			// 3 gives 4.
			return Mathf.Max(1, Mathf.CeilToInt(len / maxRange));
		}

		// maxRange間隔のグリッドの番号（範囲外は-1）
		public int FindID(Vector3 pos)
		{
			int nx = Cells(vectors.size.x);
			// FloorToInt makes positions just below min come out as -1, so they fail the range
			// check.
			int ix = Mathf.FloorToInt((pos.x - vectors.min.x) / maxRange);
			int iz = Mathf.FloorToInt((pos.z - vectors.min.z) / maxRange);
			if(ix < 0 || iz < 0 || ix >= nx || iz >= Cells(vectors.size.z)) return -1;
			// Row-major: size x 10 with maxRange 1 gives nx 10, so cell ix 3, iz 2 is id 23.
			return iz * nx + ix;
		}

		public Vector3 GetIndexPoint(int id)
		{
			int nx = Cells(vectors.size.x);
			// This is the inverse of FindID and returns the cell centre at floor height. Id 23 in
			// the room above with min 0 gives x 3.5, z 2.5.
			return new Vector3(vectors.min.x + (id % nx + 0.5f) * maxRange, height, vectors.min.z + (id / nx + 0.5f) * maxRange);
		}
	}
	#endregion

	#region Inspector.
	[SerializeField]
	private GameObject		_Player;

	[SerializeField]
	private GameObject		_PlayerEye;

	[SerializeField]
	private js5HUDPanel		_HUD;

	public GameField[]		FieldEntiry;

	[SerializeField]
	private Transform		_JSBed;

	[SerializeField]
	private Transform		_JSBedTurnPoint;

	[SerializeField]
	private Transform		_JSToilet;

	[SerializeField]
	private Transform		_JSToiletTurnPoint;

	[SerializeField]
	private GameObject		_BenkiPoint;

	[SerializeField]
	private GameObject		_NetrualTarget;

	[SerializeField]
	private AudioSource		_BGMSource;

	[SerializeField]
	private AudioClip[]		_BGMClips;

	// 死んだJSの番号札
	public GameObject[]		_BodyNumber;
	#endregion

	public static float		_PakchiHeightRatio = 0.5f;

	// プレイヤーの前のJSと物、手に持っているJS、ロックオン
	private GameObject		_CurrentJS;
	private js5Root			_CurrentJSRoot;
	private GameObject		_CurrentObject;
	public js5Root			HandedJS;
	public GameObject		LockonTargetJS;

	public float			CallJS;
	public bool				PrintNameText = true;
	public float			ImpactPower = 1f;

	private List<js5Root>	_JSList = new List<js5Root>();
	private List<GameObject> _FoodObjects = new List<GameObject>();
	[SerializeField]
	private bool			_JSBoxActive = true;

	// サウンド
	private List<js5Sound>	_VoiceSounds = new List<js5Sound>();
	private List<js5Sound>	_SESounds = new List<js5Sound>();
	private List<js5Sound>	_EnvSounds = new List<js5Sound>();
	const float				DefaultVolume = 1f;
	[SerializeField]
	private float			_MasterVolume = DefaultVolume;
	[SerializeField]
	private float			_VoiceVolume = DefaultVolume;
	[SerializeField]
	private float			_SEVolume = DefaultVolume;
	[SerializeField]
	private float			_EnVolume = DefaultVolume;

	[SerializeField]
	private float			_PlayTime;
	/// <summary>
	/// StopPlayTimer clears this, after which Update stops adding to _PlayTime.
	/// </summary>
	private bool			_PlayTimer = true;

	// 画質
	public int						GR_AntiAliasLevel;
	public int						GR_TextureLevel;
	public ShadowResolution			GR_ShadowLevel;
	public JSFieldObjectMaxCnt		GR_ViewObjectLevel;
	public bool						GR_PrintFPS;
	public JSFieldObjectMaxCnt		ObjectMaxCnt;

	// 統計
	public int		GR_KickCnt;
	public int		GR_PunchCnt;
	public int		GR_DekopinCnt;
	public int		GR_PickupCnt;
	public int		GR_HairFrontPluckCnt;
	public int		GR_HairBackPluckCnt;
	public int		GR_GivenFoods;
	public int		GR_GivenKonpeito;
	public int		GR_GivenDDNP;
	public int		GR_WellcomJS;
	public int		GR_PakinJS;
	public float	GR_MinLivingJSTime = Mathf.Infinity;
	public float	GR_MaxLivingJSTime;

	// ゲームオーバーの記録
	public bool		_GameOver;
	public bool		_GameOver2;
	public int		_GameOverResultBodyNumber;
	public int		_GameOverResultUnkotank;

	public UR.LineManager	_lineMgr = new UR.LineManager();

	#region Player sensor.
	// js5PlayerSensorが呼ぶ：プレイヤーの前にいるJS（js5Rootのある GameObject）、なければnull
	public void SetCurrentJS(GameObject js)
	{
		_CurrentJS = js;
		// The root is looked up once here, so GetCurrentJSRoot is a plain read.
		_CurrentJSRoot = js != null ? js.GetComponent<js5Root>() : null;
	}

	// js5PlayerSensorが呼ぶ：プレイヤーの前にある物、なければnull
	public void SetCurrentObject(GameObject obj)
	{
		_CurrentObject = obj;
	}

	public GameObject GetCurrentJSGo()		{ return _CurrentJS; }
	public js5Root GetCurrentJSRoot()		{ return _CurrentJSRoot; }
	public GameObject GetCurrentObjectGO()	{ return _CurrentObject; }
	#endregion

	#region JS.
	// js5Root.RegisterJSから：登録してIDを返す
	public int AddJS(js5Root root)
	{
		// A root already in the list gets its old index back, so ids are list positions and
		// registering twice adds nothing.
		int id = _JSList.IndexOf(root);
		if(id >= 0) return id;
		_JSList.Add(root);
		return _JSList.Count - 1;
	}

	public js5Root GetJSRoot(GameObject go)
	{
		for(int i = 0; i < _JSList.Count; i++)
		{
			// This compares each root's GameObject in registration order and gives null when none
			// matches.
			if(_JSList[i].gameObject == go) return _JSList[i];
		}
		return null;
	}

	public void JSBox(bool sw)
	{
		_JSBoxActive = sw;
	}

	// フィールドのエサ。多すぎたら誰も持っていない古いものから消す
	public void AddFoodObject(GameObject go)
	{
		// Destroyed entries are dropped first, so they neither count toward the cap nor get
		// GetComponent calls.
		_FoodObjects.RemoveAll(f => f == null);
		_FoodObjects.Add(go);
		// The loop runs from the oldest entry, and the new last entry is never a candidate. Owned
		// entries are skipped by advancing i, while unowned ones are destroyed in place without
		// advancing. With cap 20, 21 entries and an unowned oldest, that one goes and the loop
		// ends. If every older entry is owned, the list stays above the cap.
		for(int i = 0; i < _FoodObjects.Count - 1 && _FoodObjects.Count > (int)ObjectMaxCnt; )
		{
			js5ObjectPositioner pos = _FoodObjects[i].GetComponent<js5ObjectPositioner>();
			if(pos.CheckOwner())
			{
				i++;
				continue;
			}
			Destroy(_FoodObjects[i]);
			_FoodObjects.RemoveAt(i);
		}
	}

	public GameObject Unko
	{
		// This searches the scene on every read and gives one active object tagged UNKO, or null
		// if there is none.
		get { return GameObject.FindWithTag("UNKO"); }
	}
	#endregion

	#region Player and fields.
	// プレイヤーはひとり：呼び出し元はnullを渡す
	public GameObject GetPlayer(GameObject asker = null)
	{
		// asker is ignored; the single configured player is always returned.
		return _Player;
	}

	public GameObject GetPlayerEye()
	{
		return _PlayerEye;
	}

	public GameField GetPlayerField()
	{
		// Through GetField, a player standing outside every room still gets the nearest one.
		return GetField(_Player.transform.position);
	}

	public string PlayerArea
	{
		get { return GetPlayerField().area; }
	}

	// 部屋に属さない音（プレイヤー、HUD）は常に同じ部屋
	public bool IsPlayerSameRoom(GameField gf)
	{
		return gf == null || gf.name == GetPlayerField().name;
	}

	// 呼ばれたJSがエサがないときに向かう先：プレイヤーの部屋と同じ名前のオブジェクト
	public string CallJSMenberField
	{
		get { return GetPlayerField().name; }
	}

	// 位置を含む部屋、どこにも入っていなければ一番近い部屋
	public GameField GetField(Vector3 pos)
	{
		// When rooms overlap, the first containing room in array order wins. Otherwise the nearest
		// by 3D distance with margin 0 is returned, keeping the earlier room on ties. The result
		// is null when FieldEntiry is empty.
		for(int i = 0; i < FieldEntiry.Length; i++)
		{
			if(FieldEntiry[i].Contains(pos)) return FieldEntiry[i];
		}
		GameField near = null;
		float best = Mathf.Infinity;
		for(int i = 0; i < FieldEntiry.Length; i++)
		{
			float d = FieldEntiry[i].CheckVisible0Cnt(pos, 0f);
			if(d < best)
			{
				best = d;
				near = FieldEntiry[i];
			}
		}
		return near;
	}

	GameField FindField(string name)
	{
		for(int i = 0; i < FieldEntiry.Length; i++)
		{
			// Exact name match; null when no room has the name.
			if(FieldEntiry[i].name == name) return FieldEntiry[i];
		}
		return null;
	}

	// 部屋の外の点を部屋の床の上に戻す
	public Vector3 FixOutOfArea(string name, Vector3 pos)
	{
		GameField gf = FindField(name);
		// x and z are clamped to the room box and y is set to the floor height, so x 12 in a 0..10
		// room becomes 10.
		return new Vector3(Mathf.Clamp(pos.x, gf.vectors.min.x, gf.vectors.max.x), gf.height, Mathf.Clamp(pos.z, gf.vectors.min.z, gf.vectors.max.z));
	}

	public Vector3 GetRandomPoint(string name)
	{
		GameField gf = FindField(name);
		// The point is uniform in x and z over the room box, at floor height.
		return new Vector3(Random.Range(gf.vectors.min.x, gf.vectors.max.x), gf.height, Random.Range(gf.vectors.min.z, gf.vectors.max.z));
	}

	public Vector3 GetJSBed()					{ return _JSBed.position; }
	public Transform GetJSBedTurnPoint()		{ return _JSBedTurnPoint; }
	public Vector3 GetJSToilet()				{ return _JSToilet.position; }
	public Transform GetJSToiletTurnPoint()		{ return _JSToiletTurnPoint; }
	public GameObject GetBenkiPoint()			{ return _BenkiPoint; }
	public GameObject GetNetrualTarget()		{ return _NetrualTarget; }
	#endregion

	#region HUD.
	public js5HUDPanel GetHUD()
	{
		return _HUD;
	}

	public void PrintInfo(string msg, UnityAction callback = null)
	{
		_HUD.PrintInfoPanel(msg, callback);
	}
	#endregion

	#region Sound.
	// sw : true 登録 / false 解除
	public void RegisterVoice(js5Sound snd, bool sw = true)	{ Register(_VoiceSounds, snd, sw); }
	public void RegisterSE(js5Sound snd, bool sw = true)		{ Register(_SESounds, snd, sw); }
	public void RegisterEnv(js5Sound snd, bool sw = true)		{ Register(_EnvSounds, snd, sw); }

	void Register(List<js5Sound> list, js5Sound snd, bool sw)
	{
		// Removing first keeps each sound at most once per list, so re-registering adds no
		// duplicate and sw false only removes.
		list.Remove(snd);
		if(sw) list.Add(snd);
	}

	public float MasterVolume	{ get { return _MasterVolume; }	set { _MasterVolume = value; ApplyVolume(); } }
	public float VoiceVolume	{ get { return _VoiceVolume; }	set { _VoiceVolume = value; ApplyVolume(); } }
	public float SEVolume		{ get { return _SEVolume; }		set { _SEVolume = value; ApplyVolume(); } }
	public float EnVolume		{ get { return _EnVolume; }		set { _EnVolume = value; ApplyVolume(); } }

	// 音量を各js5Soundに配る（別の部屋の音はjs5Sound側で0になる）
	void ApplyVolume()
	{
		_VoiceSounds.RemoveAll(s => s == null);
		_SESounds.RemoveAll(s => s == null);
		_EnvSounds.RemoveAll(s => s == null);
		// Each category gets master times its own volume: master 0.5 and voice 0.8 give 0.4. BGM
		// gets the master volume alone.
		for(int i = 0; i < _VoiceSounds.Count; i++) _VoiceSounds[i].VoiceVolume = _MasterVolume * _VoiceVolume;
		for(int i = 0; i < _SESounds.Count; i++) _SESounds[i].EffectVolume = _MasterVolume * _SEVolume;
		for(int i = 0; i < _EnvSounds.Count; i++) _EnvSounds[i].EnvVolume = _MasterVolume * _EnVolume;
		_BGMSource.volume = _MasterVolume;
	}

	public void InitVolume()
	{
		_MasterVolume = _VoiceVolume = _SEVolume = _EnVolume = DefaultVolume;
		ApplyVolume();
	}

	public void PlayBGM(BGM bgm)
	{
		// The enum value indexes _BGMClips, so BOTURE plays clip 0.
		_BGMSource.clip = _BGMClips[(int)bgm];
		_BGMSource.loop = true;
		_BGMSource.Play();
	}

	public void StopPlayTimer()
	{
		_PlayTimer = false;
	}
	#endregion

	#region Perform.
	public void ResetPerform()
	{
		// The defaults are 2 anti-alias samples, texture limit 0 (full resolution), medium shadows
		// and a food cap of Mid (40).
		GR_AntiAliasLevel	= 2;
		GR_TextureLevel		= 0;
		GR_ShadowLevel		= ShadowResolution.Medium;
		GR_ViewObjectLevel	= JSFieldObjectMaxCnt.Mid;
		GR_PrintFPS			= false;
	}

	public void InitPerform()
	{
		QualitySettings.antiAliasing		= GR_AntiAliasLevel;
		QualitySettings.masterTextureLimit	= GR_TextureLevel;
		QualitySettings.shadowResolution	= GR_ShadowLevel;
		// AddFoodObject caps on ObjectMaxCnt, so the view level only takes effect once this is
		// called.
		ObjectMaxCnt		= GR_ViewObjectLevel;
		_HUD.PrintFPS		= GR_PrintFPS;
	}
	#endregion

	#region Game over.
	// 死んだJSの記録をステータスサーバーに送る
	public IEnumerator cxRequestUploadStatus(ulong bodyID, float unkoTank, int wearID, int happy)
	{
		// The upload is yielded on, so a caller running this coroutine waits for it; the values go
		// out under the keys BID, UnkoTank, WearID and Happy.
		yield return js5StatusServer.Upload(new KeyValuePair<string, object>[] {
			new KeyValuePair<string, object>("BID", bodyID),
			new KeyValuePair<string, object>("UnkoTank", unkoTank),
			new KeyValuePair<string, object>("WearID", wearID),
			new KeyValuePair<string, object>("Happy", happy)
		});
	}
	#endregion

	void Start()
	{
		// ResetPerform runs first, so GR_* values set in the inspector are overwritten at Start.
		ResetPerform();
		InitPerform();
	}

	// 音量は毎フレーム配る：JSやプレイヤーが部屋を移ると聞こえ方が変わる
	void Update()
	{
		// Play time accumulates scaled frame time, so it stops while Time.timeScale is 0.
		if(_PlayTimer) _PlayTime += Time.deltaTime;
		ApplyVolume();
	}
}
