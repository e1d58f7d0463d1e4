/*
 * Holds the per-frame state of one js5 individual, including vitals, clothing and hair slots, face
 * damage, blinking, blush and tears, and a countdown queue for DDNP. It pushes changes to sibling
 * components reached through js5Root. Start caches components, seeds the personality value and
 * starts a coroutine that registers the individual with _root after a short delay. Each Update
 * reapplies costume and hair whenever a cached "Save" copy differs from the live value. Frozen or
 * dead individuals then stop early. Otherwise it runs blinking, damage healing, expressions and
 * the time-based drift of the vitals. Setters clamp values into range, and each "Set" property
 * caps its matching visible slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class js5LiveMgr : MonoBehaviour {

	/// <summary>
	/// Only the first three names are distinct values (弱弱=0, 優良=1, 糞蟲=2); every later name is an
	/// alias equal to 弱弱, so Random.Range(0, 3) in CreateRandomJS covers exactly the three.
	/// </summary>
	public enum JSBehavType { 弱弱, 優良, 糞蟲,
		// 弱弱の別名
		普通 = 弱弱, 無垢 = 弱弱, 無し = 弱弱, 野生 = 弱弱, 暴力 = 弱弱, 幼生 = 弱弱, 嫌い = 弱弱, never = 弱弱,
		し = 弱弱, 寮長 = 弱弱, 平常 = 弱弱, 怠慢 = 弱弱, 愚逆 = 弱弱, 泣いてる = 弱弱, 甘えたがり = 弱弱,
		知能 = 弱弱, 通常 = 弱弱, Normal = 弱弱, Okay = 弱弱, One = 弱弱 };
	/// <summary>
	/// alive and stand are aliases of awake, so comparisons against awake also match them.
	/// </summary>
	public enum LiveStat { awake, sleep, down, dead, freeze, alive = awake, stand = awake };
	public static class TargetSize { public const int L = 2; public const int XL = 3; }

	js5Root	_root;
	TextMesh	_TextMesh;

	[SerializeField]	Vector3		_CurrentPosition;
	[SerializeField]	Quaternion	_CurrentRotation;
	/// <summary>
	/// Set by RestoreSettings when a loaded state is dead, so the next unfrozen Update can switch
	/// on the ragdoll and the death face once.
	/// </summary>
	bool	_DelayDeadStat=false;

	#region パラメータ類
	[SerializeField]	int			_JSID = -1;
	[SerializeField]	float		_LifeTime;
	[SerializeField]	string		_MyName = string.Empty;
	[SerializeField]	LiveStat	_LiveStat;
	[SerializeField]	float		_HitPoints = 100f;
	[SerializeField]	float		_Tired;
	[SerializeField]	float		_UnkoTank;
	[SerializeField]	bool		_Pancon;
	[SerializeField]	float		_PanconLevel;
	[SerializeField]	bool		_HohoAka;
	[SerializeField]	bool		_Namida;
	[SerializeField]	int			_HairFront = 1;
	/// <summary>
	/// Each "Set" field is the upper limit for its matching live field: the live setter ignores
	/// larger values, and assigning the Set property also resets the live value to it.
	/// </summary>
	[SerializeField]	int			_HairFrontSet = 1;
	[SerializeField]	int			_HairBack = 1;
	[SerializeField]	int			_HairBackSet = 1;
	[SerializeField]	int			_HairPluckCnt;
	[SerializeField]	float		_EyeDamageL;
	/// <summary>
	/// Base values are the healing floor: SetDamage and the repair step in DamageMorph never clamp
	/// a damage value below its base.
	/// </summary>
	[SerializeField]	float		_EyeDamageLBase;
	[SerializeField]	float		_EyeDamageR;
	[SerializeField]	float		_EyeDamageRBase;
	[SerializeField]	float		_CheekDamageL;
	[SerializeField]	float		_CheekDamageLBase;
	[SerializeField]	float		_CheekDamageR;
	[SerializeField]	float		_CheekDamageRBase;
	[SerializeField]	float		_DDNPTimer;
	/// <summary>
	/// Pending DDNP countdowns in seconds; CheckDDNP decrements each one every frame and fires
	/// them.
	/// </summary>
	[SerializeField]	List<float>	_DDNPTimerList=new List<float>();

	/// <summary>
	/// Last values pushed to the model; Start seeds them with values that cannot match, so the
	/// first Update applies everything.
	/// </summary>
	bool		_PanconSave;
	bool		_HohoAkaSave;
	bool		_NamidaSave;
	int			_HairFrontSave;
	int			_HairBackSave;
	float		_EyeDamageLSave;
	float		_EyeDamageRSave;
	float		_CheekDamageLSave;
	float		_CheekDamageRSave;

	[SerializeField]	float		_Danger;
	[SerializeField]	float		_Happy;
	[SerializeField]	JSBehavType	_BehavType = JSBehavType.優良;
	[SerializeField]	bool		_Adhoc;
	[SerializeField]	int			_Balancer;

	[SerializeField]	float		_WithLiveTime;

	[SerializeField]	int			_Kick;
	[SerializeField]	int			_Punch;
	[SerializeField]	int			_Dekopin;
	[SerializeField]	int			_Hang;
	[SerializeField]	int			_BallAttack;
	[SerializeField]	int			_HotShower;
	[SerializeField]	int			_Foods;
	[SerializeField]	int			_Konpeito;
	[SerializeField]	int			_DDNP;
	[SerializeField]	int			_Flying;
	[SerializeField]	int			_Landing;
	[SerializeField]	int			_Naderi;
	[SerializeField]	int			_GoodShower;

	[SerializeField]	int			_Zukin = 3;
	[SerializeField]	int			_ZukinSet = 3;
	[SerializeField]    int         _Fuku = 3;
	[SerializeField]    int         _FukuSet = 3;
	[SerializeField]    int         _Kutsu = 3;
	[SerializeField]    int         _KutsuSet = 3;
	[SerializeField]	int			_Pants = 1;
	[SerializeField]	int			_PantsSet = 1;
	[SerializeField]	int			_Bag;
	[SerializeField]	int			_BagSet = 1;
	[SerializeField]	int			_Ribbon;
	[SerializeField]	int			_RibbonSet = 1;

	int			_ZukinSave;
	int			_FukuSave;
	int			_KutsuSave;
	int			_PantsSave;
	int			_BagSave;
	int			_RibbonSave;
	[SerializeField]	string		_ZukinName = "zukin";
	[SerializeField]	string		_FukuName = "fuku.002";
	[SerializeField]	string		_KutsuName = "kutu";
	[SerializeField]	string		_PantsName = "pants";
	[SerializeField]	string		_BagName = "bag";
	[SerializeField]	string		_RibbonName = "ribbonHead";

	[SerializeField]	bool		_InBenki;
	/// <summary>
	/// Counts the overlapping BENKI areas currently entered, so leaving one of two nested areas
	/// keeps _InBenki true.
	/// </summary>
	[SerializeField]	int			_BenkiAreaINOUT;
	[SerializeField]	float		_PersonalityValue;//性格
	/// <summary>
	/// Set while frozen; cxCheckAndRegist skips registration when it is true.
	/// </summary>
	bool		_InBox;

	/// <summary>
	/// Time at which the blush is cleared; AddExpression sets it to infinity once it has cleared
	/// the blush.
	/// </summary>
	float		_HohoAkaEndTime;
	/// <summary>
	/// Next Time.time at which DamageMorph runs its healing step, which repeats every 2 seconds.
	/// </summary>
	float		_NextDamageRapairTime;


	#endregion

	#region まばたき
	/// <summary>
	/// Time.time after which the next half of a blink may start.
	/// </summary>
	float		_NextMabataki;
	/// <summary>
	/// True while a blink morph is running; cb_MabatakiEnd clears it.
	/// </summary>
	bool		_Working;
	/// <summary>
	/// Alternates between 100 (close) and 0 (open) after each blink half starts.
	/// </summary>
	float		_TargetValue=100.0f;
	/// <summary>
	/// Bit flags: MabLeft and MabRight combine to MabBorth (3).
	/// </summary>
	int			_MabSide = MabBorth;
	[SerializeField]	float		_MabatakiMax=100.0f;

	public const int	MabNone = 0;
	public const int	MabLeft = 1;
	public const int	MabRight = 2;
	public const int	MabBorth = 3;
	#endregion

	/// <summary>
	/// Scratch pair reused by UpdateParams for each rate's lerp range, picked by JSBEhav.
	/// </summary>
	float	_StartParam;
	float	_EndParam;

	public void SetCurrentPosAndRot()
	{
		_CurrentPosition = _root._transform.position;
		_CurrentRotation = _root._transform.rotation;
	}
	/// <summary>
	/// Moves the individual back to the pose stored by SetCurrentPosAndRot. When the agent
	/// component is active and enabled it is moved with Warp, otherwise the transform position is
	/// set directly.
	/// </summary>
	public void GetCurrentPosAndRot()
	{
		if (_root._Agent.isActiveAndEnabled)
		{
			_root._Agent.Warp(_CurrentPosition);
		}
		else
		{
			_root._transform.position = _CurrentPosition;
		}
		_root._transform.rotation = _CurrentRotation;

	}

	public void RestoreSettings()
	{
		// Self-assignment re-runs the setter so a name restored into _MyName reaches the TextMesh.
		MyName = MyName;
		_root._Sound.SetPitch(PersonalityValue);
		if (LiveStatValue == LiveStat.dead)
		{
			_DelayDeadStat = true;
		}
	}

	/// <summary>
	/// Rolls a new random individual. It picks a behaviour type, an outfit type of 1 or 2 and a
	/// clothing layout select of 0 to 2, then randomises hair, pants, ribbon, bag, vitals and,
	/// unless select is 0, the base face damage.
	/// </summary>
	public void CreateRandomJS()
	{
		//性格をランダムに
		JSBEhav = (JSBehavType)Random.Range(0, 3);

		//服ランダムタイプを選択
		int type = Random.Range(1, 3);

		//帽子下着靴下の取捨選択
		int select = Random.Range(0, 3);
		// select 0 gives the full outfit, select 1 strips hood, clothes and shoes, and select 2
		// gives the full outfit and then removes each piece with a 3-in-10 chance (rolls 7, 8 or
		// 9).
		if (select == 0 || select == 2)
		{
			ZukinSet = Zukin = type;
			FukuSet = Fuku = type;
			KutsuSet = Kutsu = type;
		}
		if (select == 1)	//全裸かすっぽんぽん
		{
			Zukin = 0;
			Fuku = 0;
			Kutsu = 0;
		}
		if (select == 2)
		{
			if (Random.Range(0, 10) > 6) Zukin = 0;
			if (Random.Range(0, 10) > 6) Fuku = 0;
			if (Random.Range(0, 10) > 6) Kutsu = 0;
		}

		//髪の毛をないない
		if (Random.Range(0, 10) < 3)
		{
			HairBack = 0;
		}
		if (Random.Range(0, 10) < 3)
		{
			HairFront = 0;
		}

		//パンツ
		if (Random.Range(0, 10) > 7 || select==1)
		{
			// Happens with a 2-in-10 chance, or always when select is 1. Setting PantsSet also
			// sets Pants to 0.
			PantsSet = 0;
		}
		else if (JSBEhav != JSBehavType.優良 && Random.Range(0, 10) > 6)
		{
			PanconLevel = Random.Range(1.0f, 80f);
		}

		//リボン
		Ribbon = 0;
		// Outfit type 2 gets a ribbon with a 1-in-6 chance, other types with 1-in-12; the ribbon
		// value is 1 or 2. The bag below uses the same odds.
		if (type == 2)
		{
			if (Random.Range(0, 6) == 5)
			{
				Ribbon = RibbonSet = Random.Range(1, 3);
			}
		}
		else
		{
			if (Random.Range(0, 12) == 5)
			{
				Ribbon = RibbonSet = Random.Range(1, 3);
			}
		}

		//鞄
		Bag = 0;
		if (type == 2)
		{
			if (Random.Range(0, 6) == 2)
			{
				Bag = BagSet = Random.Range(1, 3);
			}
		}
		else
		{
			if (Random.Range(0, 12) == 2)
			{
				Bag = BagSet = Random.Range(1, 3);
			}
		}

		//各種値を乱数でセット
		HitPoints = Random.Range(70.0f, 120.0f);
		Tired = Random.Range(0.00f, 50.0f);
		UnkoTankValue = Random.Range(0.00f, 70.0f);

		// The damage ceiling grows when hair is gone. With both hair parts removed, bas = 50 + 30
		// + 20 = 100, so each value rolls from 0 to 100.
		if (select!=0 )
		{
			//傷の基本値計算
			float bas = 50f;
			bas += HairBack != 0 ? 0f : 30f;
			bas += HairFront != 0 ? 0f : 20f;

			_EyeDamageLBase = _EyeDamageL = Random.Range(0.00f, bas);
			_EyeDamageRBase = _EyeDamageR = Random.Range(0.00f, bas);
			_CheekDamageLBase = _CheekDamageL = Random.Range(0.00f, bas);
			_CheekDamageRBase = _CheekDamageR = Random.Range(0.00f, bas);
		}
		Happy = Random.Range(-30f, 30f);

		Size = 1;
	}

	#region 変数アクセス(取得/設定どちらか）

	public int JSID
	{
		get{return _JSID;}
		set{_JSID = value;}
	}

	/// <summary>
	/// js5個体の生存時間を取得/設定
	/// </summary>
	public float LifeTime
	{
		get{return _LifeTime;}
		set{_LifeTime = value;}
	}
	public string MyName
	{
		get{ return _MyName;}
		set
		{
			_MyName = value;
			_TextMesh.text = _MyName;
		}
	}

	/// <summary>
	/// js5個体の状態を取得/設定
	/// </summary>
	public LiveStat LiveStatValue
	{
		get{ return _LiveStat; }
		set{ _LiveStat = value; }
	}
	public float HitPoints
	{
		get{return _HitPoints;}
		set{_HitPoints = Mathf.Clamp(value,0f,200f);} //HPはマックス200
	}
	public float Tired
	{
		get{return _Tired;}
		set{_Tired = Mathf.Clamp(value,0f,100f);}
	}

	/// <summary>
	/// 現在の便意の値
	/// </summary>
	public float UnkoTankValue
	{
		get{return _UnkoTank;}
		set{_UnkoTank = Mathf.Clamp(value,0f,300f);}
	}
	
	/// <summary>
	/// ブリーフ装着中はtrue/非装着はfalse
	/// </summary>
	public bool Pancon
	{
		get{return _Pancon;}
		set{_Pancon = value;}
	}
	/// <summary>
	/// ブリーフの茶流（あくまでただの見かけ上）
	/// </summary>
	public float PanconLevel
	{
		get{return _PanconLevel;}
		set{_PanconLevel = Mathf.Clamp(value,0f,100f);}
	}
	/// <summary>
	/// 頬赤　trueで表示/falseで非表示
	/// </summary>
	public bool HohoAka
	{
		get{return _HohoAka;}
		set{_HohoAka = value;}
	}
	/// <summary>
	/// 涙目　表示はtrue・非表示はfalse
	/// </summary>
	public bool Namida
	{
		get{return _Namida;}
		set{_Namida = value;}
	}
	/// <summary>
	/// Values above _HairFrontSet are silently ignored; 0 (hair removed) is always accepted.
	/// </summary>
	public int HairFront
	{
		get{return _HairFront;}
		set{if (value <= _HairFrontSet) _HairFront=value;}
	}
	public int HairFrontSet
	{
		get{return _HairFrontSet;}
		set{_HairFront = _HairFrontSet = value;}
	}

	public int HairBack
	{
		get{return _HairBack;}
		set{if(value <= _HairBackSet) _HairBack=value;}
	}
	public int HairBackSet
	{
		get{return _HairBackSet;}
		set{_HairBack = _HairBackSet = value;}
	}
	public int HairPluckCnt
	{
		get{return _HairPluckCnt;}
		set{_HairPluckCnt=value;}
	}

	/// <summary>
	/// Adds damage to one random face region. If that region is already at 100, it moves on through
	/// eye L, eye R, cheek L, cheek R and wraps to eye L. For example, a roll of 1 with eye R full
	/// lands on cheek L. The result is clamped between the region's base and 100.
	/// </summary>
	public void SetDamage(float damage)
	{
		int select = Random.Range(0,4);
		if (select == 0 && _EyeDamageL >= 100f) select = 1;
		if (select == 1 && _EyeDamageR >= 100f) select = 2;
		if (select == 2 && _CheekDamageL >= 100f) select = 3;
		// The wrap back to 0 is not rechecked, so with every region full the damage goes to eye L
		// and the clamp keeps it at 100.
		if (select == 3 && _CheekDamageR >= 100f) select = 0;

		if (select == 0)
		{
			_EyeDamageL = Mathf.Clamp(_EyeDamageL+damage,_EyeDamageLBase,100f);
		}
		if (select == 1)
		{
			_EyeDamageR = Mathf.Clamp(_EyeDamageR+damage,_EyeDamageRBase,100f);
		}
		if (select == 2)
		{
			_CheekDamageL = Mathf.Clamp(_CheekDamageL+damage,_CheekDamageLBase,100f);
		}
		if (select == 3)
		{
			_CheekDamageR = Mathf.Clamp(_CheekDamageR+damage,_CheekDamageRBase,100f);
		}
	}

	/// <summary>
	/// DDNPタイマー
	/// </summary>
	public float DDNPTimer
	{
		get{return _DDNPTimer;}
		set{_DDNPTimer = value;}
	}
	public float Danger
	{
		get{ return _Danger; }
		set{ _Danger = Mathf.Clamp(value,0f,100f); }
	}
	public float Happy
	{
		get{ return _Happy; }
		set{ _Happy = Mathf.Clamp(value,-100f,100f); }
	}
	public JSBehavType JSBEhav
	{
		get{ return _BehavType;}
		set{ _BehavType = value; }
	}

	public float SetLiveTime
	{
		get{ return _WithLiveTime; }
		set{ _WithLiveTime = value; }
	}
	/// <summary>
	/// Each Add* setter ignores the assigned value and only increments its counter by one.
	/// </summary>
	public int AddKick
	{
		get{return _Kick;}
		set{_Kick++;}
	}
	public int AddPunch
	{
		get{return _Punch;}
		set{_Punch++;}
	}
	public int AddDekopin
	{
		get{return _Dekopin;}
		set{_Dekopin++;}
	}
	public int AddHang
	{
		get{return _Hang;}
		set{_Hang++;}
	}
	public int AddBallAttack
	{
		get{return _BallAttack;}
		set{_BallAttack++;}
	}
	public int AddFoods
	{
		get{return _Foods;}
		set{_Foods++;}
	}
	public int AddKonpeito
	{
		get{return _Konpeito;}
		set{_Konpeito++;}
	}
	public int AddDDNP
	{
		get{return _DDNP;}
		set{_DDNP++;}
	}
	public int AddFlying
	{
		get{return _Flying;}
		set{_Flying++;}
	}
	public int AddLanding
	{
		get{return _Landing;}
		set{_Landing++;}
	}

	/// <summary>
	/// Each clothing setter ignores values above its Set limit; 0 hides the piece and n selects
	/// material n-1 in SelectCostume.
	/// </summary>
	public int Zukin
	{
		get{ return _Zukin;}
		set{
			if (value <= _ZukinSet) _Zukin = value;
		}
	}
	public int ZukinSet
	{
		get{ return _ZukinSet;}
		set{ _Zukin = _ZukinSet=value;	}
	}
	public int Fuku
	{
		get{ return _Fuku;}
		set{
			if(value <= _FukuSet) _Fuku = value;
		}
	}
	public int FukuSet
	{
		get{ return _FukuSet;}
		set{ _Fuku = _FukuSet=value;	}
	}
	public int Kutsu
	{
		get{ return _Kutsu;}
		set{
			if (value <= _KutsuSet) _Kutsu = value;
		}
	}
	public int KutsuSet
	{
		get{ return _KutsuSet;}
		set{ _Kutsu = _KutsuSet=value;	}
	}
	public int Pants
	{
		get{ return _Pants;}
		set{
			if (value <= _PantsSet) _Pants = value;
		}
	}
	public int PantsSet
	{
		get{ return _PantsSet;}
		set{ _Pants = _PantsSet=value;	}
	}
	public int Bag
	{
		get{ return _Bag;}
		set{
			if (value <= _BagSet) _Bag = value;
		}
	}
	public int BagSet
	{
		get{ return _BagSet;}
		set{ _Bag = _BagSet=value;	}
	}
	public int Ribbon
	{
		get{ return _Ribbon;}
		set{
			if (value <= _RibbonSet) _Ribbon = value;
		}
	}
	public int RibbonSet
	{
		get{ return _RibbonSet;}
		set{ _Ribbon = _RibbonSet=value;	}
	}

	public bool InBenki
	{
		get{return _InBenki;}
		set{ _InBenki = value; }
	}

	/// <summary>
	/// 生存時間を文字列化
	/// </summary>
	/// <returns>The perid print.</returns>
	public string LifeTimePrint()
	{
		// Splits the lifetime into hours, minutes and seconds. Hours and minutes are omitted when
		// zero, and seconds always appear. For example, 3725 s gives hour 1, min 2 and sec 5.
		string work = string.Empty;

		int hour = (int)(_LifeTime/3600);
		int min  = (int)((_LifeTime%3600) / 60);
		int sec  = (int)(_LifeTime%60);

		if (hour > 0)
		{
			work = work + hour.ToString()+"시간 ";
		}
		if (min > 0)
		{
			work = work + min.ToString() + "분 ";
		}
		work = work + sec.ToString() + "초";
		
		return work;
	}

	/// <summary>
	/// Other area names do not change the counter, but the flag is still re-evaluated from it.
	/// </summary>
	public void AreaIn(string area)
	{
		if (area=="BENKI")
		{
			_BenkiAreaINOUT++;
		}
		if (_BenkiAreaINOUT>0)_InBenki = true;
	}
	public void AreaOut(string area)
	{
		if (area=="BENKI")
		{
			// Clamped at 0 so an extra exit cannot drive the count negative and block the next
			// entry.
			_BenkiAreaINOUT = Mathf.Clamp(_BenkiAreaINOUT-1,0,int.MaxValue);
		}
		if (_BenkiAreaINOUT==0)_InBenki = false;
	}

	public float PersonalityValue
	{
		get{return _PersonalityValue;}
	}
	#endregion

	//------------------------------------------------------------
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		_root = GetComponent<js5Root>();
		_TextMesh = GetComponentInChildren<TextMesh>();
		// The standing head height above the root is recorded here and later used as the
		// denominator of HeightRatio.
		_StandHeadHeight = _root._Bone.GetBone("head").tr.position.y - _root._transform.position.y;
		
		//セーブデータ保存用
		_NamidaSave = !_Namida;
		_PanconSave = !_Pancon;
		_HairFrontSave = _HairBackSave= -1;
		_ZukinSave = _FukuSave =_KutsuSave = _PantsSave = _BagSave = _RibbonSave = -1;
		_EyeDamageLSave = _EyeDamageRSave =_CheekDamageLSave = _CheekDamageRSave = -1f;

		//個体の性格を決める激重要値
		int work = Random.Range(0,11);
		// Gives one of the 11 values 0.0, 0.1 up to 1.0, which UpdateParams uses as the lerp
		// factor between each rate's start and end.
		_PersonalityValue = ((float)work)/10;

		//登録テスト実施
		StartCoroutine(cxCheckAndRegist());
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		// While paused, nothing is updated, not even the costume.
		if (_root.RootPause) return;

		// Costume and hair are applied before the freeze and death exits, so a frozen or dead
		// individual still shows clothing changes.
		SelectCostume();
		SelectHair();
		SelectMaterial();

		//freeze状態は以下省略
		if (LiveStatValue == LiveStat.freeze)
		{
			_root._Face.SetFaceType(js5Face.JsFacePreset.かわいい眠り);
			return;
		}

		//自信ないからここもメソッド化は止めておきます
		CheckDDNP();

		// Runs only after the freeze check, so a dead individual loaded while frozen goes ragdoll
		// only once it is unfrozen.
		if (_DelayDeadStat)
		{
			_root._Ghost.AutoRecover = false;
			_root._Ghost.Ragdoll(true,false);
			_root._Face.SetFaceType(js5Face.JsFacePreset.デス);
			_DelayDeadStat = false;
		}

		if (LiveStatValue == LiveStat.dead)
		{
			_root._Emotion.SetDeathEye();
			return;
		}

		// Blinking, healing, expressions and vitals drift only for living individuals that are not
		// frozen.
		Mabataki();
		DamageMorph();
		AddExpression();

		UpdateParams();
	}
	
	/// <summary>
	/// Waits one frame plus 0.1 s before registering. A SetLiveStatFreeze(true) call made in that
	/// window sets _InBox and skips registration here.
	/// </summary>
	IEnumerator	cxCheckAndRegist()
	{
		//レジストに必要な初期化を目立たせるためここに回を設ける
		yield return null;
		yield return new WaitForSeconds(0.1f);
		if (!_InBox)
		{
			if (LiveStatValue != LiveStat.dead)
			{
				LiveStatValue = LiveStat.awake;
			}
			// The ID returned by the root registration is kept as this individual's JSID.
			_JSID = _root.RegisterJS();
		}
	}

	public js5World.GameField GetMyField(bool immediate=false)
	{
		// With immediate, the field is looked up from the current position; otherwise the sensor's
		// stored area is returned.
		if (immediate) return _root._World.GetField(_root._transform.position);
		return _root._Sensor.MyArea;
	}

	/// <summary>
	/// freeze状態をon/offする
	/// </summary>
	/// <param name="sw">If set to <c>true</c> sw.</param>
	public void SetLiveStatFreeze(bool sw)
	{
		// Freezing marks the individual as boxed, turns off root physics and clears the tags.
		// Unfreezing only acts when it is currently frozen: it restores tags and physics, sets
		// awake and registers again for a new JSID.
		if (sw)
		{
			_InBox = true;
			if (LiveStatValue != LiveStat.freeze)
			{
				LiveStatValue = LiveStat.freeze;
			}
			_root._Ghost.SetRootPhysics(false);
			SetJSTag(false);
		}
		else if(sw == false && LiveStatValue == LiveStat.freeze)
		{
			SetJSTag(true);
			_root._Ghost.SetRootPhysics(true);
			LiveStatValue = LiveStat.awake;
			_JSID = _root.RegisterJS();
			_InBox = false;
		}
	}


	/// <summary>
	/// The root object and its hips bone always get the same tag.
	/// </summary>
	void SetJSTag(bool sw)
	{
		if (sw)
		{
			_root.gameObject.tag = "JISSOU";
			_root._Bone.GetBone("hips").go.tag = "JISSOU";
		}
		else
		{
			_root.gameObject.tag = "Untagged";
			_root._Bone.GetBone("hips").go.tag = "Untagged";
		}
	}

	/// <summary>
	/// DDNPの制御は個体側でやったほうが見栄えがいいかなあと
	/// 複数箇所でリクエストが出されても意図的にほかの変数にノイズを混入しているため十分な時間差が生まれるはずです
	/// 正直自信がない
	/// </summary>
	public void CountdownDDNPTimer()
	{
		// Queues the current timer value as a new countdown and restarts the timer from 0. A timer
		// of 0 fires on the next unfrozen frame because the first decrement makes it negative.
		_DDNPTimerList.Add(_DDNPTimer);
		_DDNPTimer = 0;
	}

	void CheckDDNP()
	{
	// Called only from Update after the freeze check, so countdowns pause while frozen.
	float wTime = Time.deltaTime;

		for (int i= 0;i<_DDNPTimerList.Count;i++)
		{
		float work = _DDNPTimerList[i];
			work -= wTime;
			_DDNPTimerList[i]=work;
		}

		for (int i = 0;i<_DDNPTimerList.Count;i++)
		{
			if (_DDNPTimerList[i]<0)
			{
				StartCoroutine(cxDDNPFire());
				// Only the first expired entry is fired and removed per frame; the break avoids
				// skipping an element after RemoveAt, and any other expired entries fire on later
				// frames.
				_DDNPTimerList.RemoveAt(i);
				break;
			}
		}
	}
	
	IEnumerator	cxDDNPFire()
	{
		// Retries each frame until the call reports success.
		while(_root._UM.DDNP()==false){
			//待ちが必要な状況が訪れるかも
			yield return null;
		}
	}

	#region 表情関連

	/// <summary>
	/// Waits startDelay, then sets the flag. A nonzero endTime schedules AddExpression to clear the
	/// blush endTime seconds later; with 0 the previous end time stays in place.
	/// </summary>
	IEnumerator	cxSetHohoAka(bool sw,float endTime=0,float startDelay=0)
	{
		yield return new WaitForSeconds(startDelay);
		_HohoAka = sw;
		if (endTime==0)yield break;
		_HohoAkaEndTime = Time.time + endTime;
	}

	/// <summary>
	/// 引数時間後に頬あかを消します
	/// </summary>
	/// <param name="sw">If set to <c>true</c> sw.</param>
	/// <param name="endTime">End time.</param>
	/// <param name="startDelay">Start delay.</param>
	public void SetHohoAka(bool sw,float endTime=0,float startDelay=0)
	{
		// Compares against the current flag only, so a change still waiting inside the coroutine's
		// delay does not block another request.
		if (_HohoAka == sw) return;
		StartCoroutine(cxSetHohoAka(sw,endTime,startDelay));
	}

	void	AddExpression()
	{
		// Changes reach the emotion component only when the flag differs from its saved copy. The
		// expiry check is an else branch, so it waits for a frame without a pending change.
		if (_HohoAkaSave != _HohoAka)
		{
			_root._Emotion.HohoAka(_HohoAka);
			_HohoAkaSave = _HohoAka;
		}
		else if (_HohoAkaEndTime < Time.time)
		{
			// Also fires on the first frame, because the end time starts at 0; it then parks at
			// infinity until SetHohoAka sets a new one.
			_HohoAkaSave=_HohoAka = false;
			_root._Emotion.HohoAka(false);
			_HohoAkaEndTime = float.PositiveInfinity;
		}

		if (_NamidaSave != _Namida)
		{
			_root._Emotion.Namida(_Namida);
			_NamidaSave = _Namida;
		}
	}

	/// <summary>
	/// Pushes changed damage values to the body morphs and the face, then heals every 2 seconds.
	/// </summary>
	void DamageMorph()
	{
		bool	SetRequest = false;

		// Each region is sent only when it changed since the last push, and the face overlay is
		// refreshed once if any changed.
		if (_EyeDamageLSave != _EyeDamageL)
		{
			_root._Morph.SetMorphTarget("body","blow_Dam.L",_EyeDamageL,1.0f);
			_EyeDamageLSave = _EyeDamageL;
			SetRequest = true;
		}
		if (_EyeDamageRSave != _EyeDamageR)
		{
			_root._Morph.SetMorphTarget("body","blow_Dam.R",_EyeDamageR,1.0f);
			_EyeDamageRSave=_EyeDamageR;
			SetRequest = true;
		}
		if (_CheekDamageLSave != _CheekDamageL)
		{
			_root._Morph.SetMorphTarget("body","cheek_Dam.L",_CheekDamageL,1.0f);
			_CheekDamageLSave = _CheekDamageL;
			SetRequest = true;
		}
		if (_CheekDamageRSave != _CheekDamageR)
		{
			_root._Morph.SetMorphTarget("body","cheek_Dam.R",_CheekDamageR,1.0f);
			_CheekDamageRSave = _CheekDamageR;
			SetRequest = true;
		}
		
		if (SetRequest)
		{
			_root._Emotion.FaceAza(_EyeDamageL/100f,_EyeDamageR/100f,_CheekDamageL/100,_CheekDamageR/100);
		}

		if (_NextDamageRapairTime < Time.time)
		{
		float	workpower=0f;
			// Heal per step by type: 優良 1, 弱弱 0.05, 糞蟲 0.5, plus Happy/200, clamped to 0..3. For
			// example, 糞蟲 with Happy 30 heals 0.65 per step, and 弱弱 with Happy -100 gets 0.05 -
			// 0.5, which clamps to 0.
			if (JSBEhav ==JSBehavType.優良 ) workpower=1f;
			if (JSBEhav ==JSBehavType.弱弱 ) workpower=0.05f;
			if (JSBEhav ==JSBehavType.糞蟲 ) workpower=0.5f;
			workpower = Mathf.Clamp(workpower + (Happy/200),0f,3f);

		bool	RepairON = false;

			if (_EyeDamageL>0f)
			{
				_EyeDamageL = Mathf.Clamp(_EyeDamageL - workpower,_EyeDamageLBase,100f);
				_root._Morph.SetMorphTarget("body","blow_Dam.L",_EyeDamageL,0.1f);
				_EyeDamageLSave = _EyeDamageL;
				RepairON = true;
			}
			
			if (_EyeDamageR>0f)
			{
				_EyeDamageR = Mathf.Clamp(_EyeDamageR - workpower,_EyeDamageRBase,100f);
				_root._Morph.SetMorphTarget("body","blow_Dam.R",_EyeDamageR,0.1f);
				_EyeDamageRSave=_EyeDamageR;
				RepairON = true;
			}
			
			if (_CheekDamageL>0f)
			{
				_CheekDamageL = Mathf.Clamp(_CheekDamageL - workpower,_CheekDamageLBase,100f);
				_root._Morph.SetMorphTarget("body","cheek_Dam.L",_CheekDamageL,1.0f);
				_CheekDamageLSave = _CheekDamageL;
				RepairON = true;
			}
			
			if (_CheekDamageR>0f)
			{
				_CheekDamageR = Mathf.Clamp(_CheekDamageR - workpower,_CheekDamageRBase,100f);
				_root._Morph.SetMorphTarget("body","cheek_Dam.R",_CheekDamageR,1.0f);
				_CheekDamageRSave = _CheekDamageR;
				RepairON = true;
			}

			if (RepairON)
			{
				_root._Emotion.FaceAza(_EyeDamageL/100f,_EyeDamageR/100f,_CheekDamageL/100,_CheekDamageR/100);
			}
			
			_NextDamageRapairTime = Time.time+2f;
		}
	}

	#endregion

	public void ResetPancon()
	{
		AddPanconLevel(-100f);
	}
	
	/// <summary>
	/// パンツに茶流しを追加させます
	/// </summary>
	public void AddPanconLevel(float value)
	{
		// The morph duration grows with the size of the change: time = 0.005 × |change|. For
		// example, going from 20 to 50 takes 0.15 s, and no change gives 0.5/infinity = 0.
		float work = Mathf.Clamp (_PanconLevel+value,0f,100f);
		float time = 0.5f / (100f / (Mathf.Abs(work - _PanconLevel)));
		_root._Morph.SetMorphTarget("pants.Pancon", "Pancon", work, time);
		_PanconLevel = work;
		// Any call, including ResetPancon, marks the pants as stained, which SelectCostume shows
		// with the Pancon mesh.
		if (_Pancon == false)
		{
			_Pancon = true;
		}
	}

	void	SelectMaterial()
	{
	}
	void	SelectHair()
	{
		// Hair parts are toggled only when the value changed; any nonzero value shows the part.
		if (_HairFrontSave != _HairFront)
		{
			if (_HairFront == 0)
			{
				_root._Parts.SetActive("hair",false);
			}
			else
			{
				_root._Parts.SetActive("hair",true);
			}
			_HairFrontSave = _HairFront;
		}
		if (_HairBackSave != _HairBack)
		{
			if (_HairBack == 0)
			{
				_root._Parts.SetActive("back_hair",false);
			}
			else
			{
				_root._Parts.SetActive("back_hair",true);
			}
			_HairBackSave = _HairBack;
		}
	}
	
	void SelectCostume()
	{
		if (_ZukinSave != _Zukin)
		{
			if (_Zukin == 0)
			{
				_root._Parts.SetActive(_ZukinName,false);
			}
			else
			{
				// Slot value n maps to material index n-1 before the part is shown.
				_root._Mat.ChangeMaterial(_ZukinName,_Zukin-1);
				_root._Parts.SetActive(_ZukinName,true);
			}
			_ZukinSave = _Zukin;
		}
		if (_FukuSave != _Fuku)
		{
			if (_Fuku == 0)
			{
				_root._Parts.SetActive(_FukuName,false);
			}
			else
			{
				_root._Mat.ChangeMaterial(_FukuName,_Fuku-1);
				_root._Parts.SetActive(_FukuName,true);
			}
			_FukuSave = _Fuku;
		}
		if (_KutsuSave != _Kutsu)
		{
			if (_Kutsu == 0)
			{
				_root._Parts.SetActive(_KutsuName,false);
			}
			else
			{
				_root._Mat.ChangeMaterial(_KutsuName,_Kutsu-1);
				_root._Parts.SetActive(_KutsuName,true);
			}
			_KutsuSave = _Kutsu;
		}
		// Also re-runs when _Pancon changes, so the pants swap between the Normal and Pancon
		// meshes, and exactly one of them is active when pants are on.
		if (_PantsSave != _Pants || _PanconSave != _Pancon)
		{
			if (_Pants == 0)
			{
				_root._Parts.SetActive(_PantsName+".Normal",false);
				_root._Parts.SetActive(_PantsName+".Pancon",false);
			}
			else
			{
				if (_Pancon)
				{
					_root._Mat.ChangeMaterial(_PantsName+".Pancon",_Pants-1);
					_root._Parts.SetActive(_PantsName+".Normal",false);
					_root._Parts.SetActive(_PantsName+".Pancon",true);
				}
				else
				{
					_root._Mat.ChangeMaterial(_PantsName+".Normal",_Pants-1);
					_root._Parts.SetActive(_PantsName+".Normal",true);
					_root._Parts.SetActive(_PantsName+".Pancon",false);
				}
			}
			_PanconSave = _Pancon;
			_PantsSave = _Pants;
		}
		if (_BagSave != _Bag)
		{
			if (_Bag == 0)
			{
				_root._Parts.SetActive(_BagName, false);
				_root._Parts.SetActive(_BagName+"_rope", false);
			}
			else
			{
				// The bag and its rope share the same material index and visibility.
				_root._Mat.ChangeMaterial(_BagName,_Bag-1);
				_root._Parts.SetActive(_BagName, true);
				//bag紐仕様に
				_root._Mat.ChangeMaterial(_BagName+"_rope", _Bag-1);
				_root._Parts.SetActive(_BagName+"_rope", true);
			}
			_BagSave = _Bag;
		}
		
		if (_RibbonSave != _Ribbon)
		{
			if (_Ribbon == 0)
			{
				_root._Parts.SetActive(_RibbonName,false);
			}
			else
			{
				_root._Mat.ChangeMaterial(_RibbonName,_Ribbon-1);
				_root._Parts.SetActive(_RibbonName,true);
			}
			_RibbonSave = _Ribbon;
		}
	}

	#region まばたきについて
	public void	MabatakiMax(float value)
	{
		_MabatakiMax = Mathf.Clamp(value,0f,100f);
	}
	void Mabataki()
	{
		// A maximum of 0 turns blinking off entirely.
		if (_MabatakiMax == 0f)return;
		//まばたきの処理
		if (_NextMabataki < Time.time && _Working == false)
		{
			if (_MabSide == js5LiveMgr.MabNone) return;
			// Each side selected in _MabSide gets the same target, capped by _MabatakiMax, over
			// 0.2 s; the morph callback clears _Working.
			if ((_MabSide & MabLeft) == MabLeft)
			{
				_root._Morph.SetMorphTarget("body", "eye_Close.L", Mathf.Clamp(_TargetValue,0,_MabatakiMax), 0.2f,cb_MabatakiEnd);
			}
			if ((_MabSide & MabRight) == MabRight)
			{
				_root._Morph.SetMorphTarget("body", "eye_Close.R", Mathf.Clamp(_TargetValue,0,_MabatakiMax), 0.2f,cb_MabatakiEnd);
			}
			// After a close, the target becomes 0 and the next time is now, so the eyes reopen as
			// soon as the close finishes. After an open, the next blink comes in 0.15 s with a
			// 1-in-5 chance (a double blink), otherwise in 3 to 5 s.
			_TargetValue = 100f - _TargetValue;
			_Working = true;
			//強制的に目を開ける場合
			if (_TargetValue == 0f)
			{
				_NextMabataki = Time.time;
			}
			else
			{
				if (Random.Range(0,5)==2)
					_NextMabataki = Time.time+0.15f;
				else
					_NextMabataki = Time.time+Random.Range (3f,5f);
			}
		}
	}

	public void	cb_MabatakiEnd(string morphName)
	{
		_Working = false;
	}

	#endregion

	void UpdateParams()
	{
		// Keeps the world's longest-lived record up to date.
		LifeTime += Time.deltaTime;
		if (_root._World.GR_MaxLivingJSTime < LifeTime)
		{
			_root._World.GR_MaxLivingJSTime = LifeTime;
		}
		SetLiveTime = LifeTime;

		// Each rate below is a lerp between a per-type start and end, using _PersonalityValue as
		// the factor. For example, a 優良 individual at personality 0.5 loses Danger at 0.30 per
		// second.
		if (JSBEhav ==JSBehavType.優良 ) { _StartParam = 0.20f; _EndParam = 0.40f; }
		if (JSBEhav ==JSBehavType.弱弱 ) { _StartParam = 0.01f; _EndParam = 0.02f; }
		if (JSBEhav ==JSBehavType.糞蟲 ) { _StartParam = 0.05f; _EndParam = 0.10f; }
		Danger = Danger - (Time.deltaTime * Mathf.Lerp(_StartParam, _EndParam, _PersonalityValue));

		if (JSBEhav ==JSBehavType.優良 ) { _StartParam = 0.10f; _EndParam = 0.25f; }
		if (JSBEhav ==JSBehavType.弱弱 ) { _StartParam = 0.60f; _EndParam = 2.0f; }
		if (JSBEhav ==JSBehavType.糞蟲 ) { _StartParam = 0.26f; _EndParam = 0.50f; }
		// The Happy decay is halved. A 弱弱 individual at personality 1.0 loses 2.0 × 0.5 = 1 Happy
		// per second.
		Happy = Happy - (Time.deltaTime * Mathf.Lerp(_StartParam, _EndParam, _PersonalityValue) * 0.5f);

		if (JSBEhav ==JSBehavType.優良 ) { _StartParam = 0.05f; _EndParam = 0.15f; }
		if (JSBEhav ==JSBehavType.弱弱 ) { _StartParam = 0.15f; _EndParam = 0.25f; }
		if (JSBEhav ==JSBehavType.糞蟲 ) { _StartParam = 0.05f; _EndParam = 0.15f; }
		// HP drains at a tenth of the rate while sleeping.
		HitPoints = HitPoints - ((Time.deltaTime * Mathf.Lerp(_StartParam, _EndParam, _PersonalityValue)) * ((LiveStatValue != LiveStat.sleep) ? 1.0f : 0.1f));

		if (LiveStatValue != LiveStat.sleep)
		{
			if (JSBEhav ==JSBehavType.優良 ) { _StartParam = 0.50f; _EndParam = 1.50f; }
			if (JSBEhav ==JSBehavType.弱弱 ) { _StartParam = 2.50f; _EndParam = 3.50f; }
			if (JSBEhav ==JSBehavType.糞蟲 ) { _StartParam = 0.10f; _EndParam = 0.50f; }
			// Fatigue builds only while awake and is scaled by |Happy-100|/200, which runs from 0
			// at Happy 100 to 1 at Happy -100. For example, a 優良 individual at personality 0 with
			// Happy 0 gains 0.5 × 0.5 = 0.25 per second.
			Tired +=  Time.deltaTime * Mathf.Lerp(_StartParam, _EndParam, _PersonalityValue)*(Mathf.Abs(Happy-100)/200);
		}
		
		if (JSBEhav ==JSBehavType.優良 ) { _StartParam = 0.80f; _EndParam = 1.00f; }
		if (JSBEhav ==JSBehavType.弱弱 ) { _StartParam = 0.50f; _EndParam = 0.80f; }
		if (JSBEhav ==JSBehavType.糞蟲 ) { _StartParam = 1.50f; _EndParam = 2.00f; }
		// UnkoTankValue rises every frame, even while sleeping, and is capped at 300 by its
		// setter.
		UnkoTankValue += Time.deltaTime * Mathf.Lerp(_StartParam, _EndParam, _PersonalityValue);
	}

	string	_OrigName = string.Empty;
	int		_Discipline;	//大切に飼われているかを記録
	/// <summary>
	/// Assigning any value copies the current MyName into OrigName.
	/// </summary>
	public	string	OrigName
	{
		get{ return _OrigName; }
		set{ _OrigName = _MyName; }
	}
	public int Discipline
	{
		get{ return _Discipline;}
		set{ _Discipline = value;}
	}
	int		_Size;
	public int Size
	{
		get{return _Size;}
		set{_Size = value;}
	}
	bool	_IsDaruma;
	public bool Daruma
	{
		get{return _IsDaruma;}
		set{_IsDaruma = value;}
	}

	[SerializeField]	int		_GrabCount;
	/// <summary>
	/// 手でつかまれている数
	/// </summary>
	public int GrabCount
	{
		get{return _GrabCount;}
		set{_GrabCount = value;}
	}

	float	_StandHeadHeight;
	/// <summary>
	/// 頭の高さ　立っている時を1とした割合
	/// </summary>
	public float HeightRatio
	{
		// The current head height above the root divided by the standing height from Start. For
		// example, a head at 0.25 with a standing height of 0.5 gives 0.5.
		get{return (_root._Bone.GetBone("head").tr.position.y - _root._transform.position.y) / _StandHeadHeight;}
	}

	/// <summary>
	/// trueで倒れて終わる(ラグドールになり、AutoRecoverなら起き上がる)
	/// </summary>
	public bool TaoreEnd
	{
		// Only true does anything; false leaves the current state untouched.
		set{if (value) _root._Ghost.Ragdoll(true);}
	}

	bool	_EarEffect;
	/// <summary>
	/// trueで耳をぱたぱたさせる(目覚め)
	/// </summary>
	public bool EarEffect
	{
		set
		{
			// The flap starts only on a false-to-true change; setting false does not stop a
			// running flap.
			if (value && !_EarEffect) StartCoroutine(cxEarEffect());
			_EarEffect = value;
		}
	}
	IEnumerator	cxEarEffect()
	{
		// Three flaps between 0 and 90 degrees, 0.2 s each, then the ear is reset and the flag
		// cleared so the effect can be triggered again.
		for (int s = 0; s < 3; s++)
		{
			_root._Emotion.EarAngle(0f);
			yield return new WaitForSeconds(0.1f);
			_root._Emotion.EarAngle(90f);
			yield return new WaitForSeconds(0.1f);
		}
		_root._Emotion.EarAngle(0f);
		_EarEffect = false;
	}

}
