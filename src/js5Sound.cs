/*
 * Plays one object's voice lines, sound effects and looping ambient clips from inspector-filled or
 * added clip lists. Start picks or adds the AudioSources: one for voice, two effect layers, and
 * one more per ambient clip. It registers this component with the world, which sets the volume
 * properties. Those setters mute everything when the player is in another field. Voice and effect
 * requests run as coroutines so they can be delayed, and voice sequences chain those coroutines
 * one after another. The shared _VoiceStop and _EffectStop flags skip the next pending clip.
 */
using UnityEngine;
using System.Collections;                           //IEnumerator
using System.Collections.Generic;           //List

public class js5Sound : MonoBehaviour {

    private js5World _world;
    private AudioSource _VoiceSource;
    private AudioSource _EffectSource_0;
    private AudioSource _EffectSource_1;
    [SerializeField]
    private bool _VoiceUseRes = false;
    private AudioClip _CurrentVoiceClip = null;

    [SerializeField]
    private bool _EffectUseRes = false;
    private js5LiveMgr _Live;
    private js5ObjectPositioner _ObjPos;
    private js5World.GameField _GameField;
    private bool _PauseEffect = false;


    [SerializeField]
    private float _EnvVolume;
    private float _DefaultVoiceVol = 0.2f;

    /// <summary>
    /// One clip entry; audio is filled in only for ambient clips once czPlayEnv gives them their
    /// own AudioSource.
    /// </summary>
    [System.Serializable]
    public struct ClipListInfo                  //リストに入っている各クリップの情報
    {
        public string name;                     //名前
        public AudioClip clip;                  //クリップ本体。
        public float defalutVolume;             //デフォルトのボリューム
        public float maxVolume;
        public AudioSource audio;
    }

    [SerializeField]
    private List<ClipListInfo> _VoiceClips              = new List<ClipListInfo>();
    [SerializeField]
    private List<ClipListInfo> _EffectClips             = new List<ClipListInfo>();
    private List<AudioClip> _ActiveEffectClips          = new List<AudioClip>();
    [SerializeField]
    private List<ClipListInfo> _EnvClips                = new List<ClipListInfo>();
    [SerializeField]
    private List<ClipListInfo> _SeClips                 = new List<ClipListInfo>();        //SeMapの音
    /// <summary>
    /// Copies of _EnvClips entries that are playing, each with its own AudioSource, in start order;
    /// GetMaxVolume and SetMaxVolume index this list, not _EnvClips.
    /// </summary>
    private List<ClipListInfo> _ActiveEnvClips          = new List<ClipListInfo>();

    public void AddVoiceClip( string name , AudioClip clip , float defVolume = 0f , float maxVolume = 0f )
    {
        ClipListInfo e  = new ClipListInfo();
        e.name          = name;
        e.clip          = clip;
        e.defalutVolume = defVolume;
        e.maxVolume     = maxVolume;
        _VoiceClips.Add(e);
    }
    public void AddEffectClip( string name , AudioClip clip , float defVolume = 0f , float maxVolume = 0f )
    {
        ClipListInfo e  = new ClipListInfo();
        e.name          = name;
        e.clip          = clip;
        e.defalutVolume = defVolume;
        e.maxVolume     = maxVolume;
        _EffectClips.Add(e);
    }
    public void AddEnvClip( string name , AudioClip clip , float defVolume = 0f , float maxVolume = 0f )
    {
        ClipListInfo e  = new ClipListInfo();
        e.name          = name;
        e.clip          = clip;
        e.defalutVolume = defVolume;
        e.maxVolume     = maxVolume;
        e.audio         = null;
        _EnvClips.Add(e);
    }

	public js5World.GameField GameField
	{
		get { return _GameField; }
		set { _GameField = value; }
	}

    void Start()
    {
        _world = GameObject.Find("GameWorld").GetComponent<js5World>();
        _Live = GetComponent<js5LiveMgr>();
        _ObjPos = GetComponent<js5ObjectPositioner>();

        // At most one AudioSource already on the object is reused: voice takes it first, and tmp
        // is then cleared so the effect layer 0 cannot share it.
        AudioSource tmp = GetComponent<AudioSource>();

        if(_VoiceClips.Count > 0 || _VoiceUseRes)
        {
            if(tmp != null)
                _VoiceSource = tmp;
            else
                _VoiceSource = gameObject.AddComponent<AudioSource>();
            tmp = null;

            _world.RegisterVoice(this, true);
        
            // A new AudioSource has pitch 1, so the personality value shifts it within 0.98 to
            // 1.08.
            if(_Live != null)
                AddPitch(_Live.PersonalityValue);
        }

        if(_EffectClips.Count > 0 || _EffectUseRes)
        {
            if(tmp != null)
              _EffectSource_0 = tmp;
            else
              _EffectSource_0 = gameObject.AddComponent<AudioSource>();
            tmp = null;
            // Layer 1 always gets a fresh source so effects on the two layers can play and stop
            // independently.
            _EffectSource_1 = gameObject.AddComponent<AudioSource>();

            _world.RegisterSE(this, true);
        }

        _world.RegisterEnv(this, true);
    }

    /// <summary>
    /// Pause, resume and cancel act on layer 0 only, which is where SeMap clips play.
    /// </summary>
    public void PauseEffect()
    {
        _EffectSource_0.Pause();
        _PauseEffect = true;
    }

    public void ResumeEffect()
    {
        _EffectSource_0.UnPause();
        _PauseEffect = false;
    }

    public void CanvelEffect()
    {
        // Only a paused clip is stopped; a playing one is left alone and just the flag is cleared.
        if(_PauseEffect)
            _EffectSource_0.Stop();
        _PauseEffect = false;
    }

    public void AddPitch(float pitch)
    {
        // Lerp clamps pitch to 0..1, so the offset lies in -0.02..0.08; for example 0.5 gives
        // +0.03. It accumulates on each call, unlike SetPitch.
        _VoiceSource.pitch += Mathf.Lerp(-0.02f, 0.08f, pitch);
    }

    public void SetPitch(float pitch)
    {
        _VoiceSource.pitch = 1f + Mathf.Lerp(-0.02f, 0.08f, pitch);
    }

	// ボリュームのセット。タイミングエラーを防ぐためにプロパティにした。
	public float VoiceVolume
	{
		get{return _VoiceSource.volume;}
		set
		{
			if( IsPlayerSameField())
				_VoiceSource.volume = value;
			else
				_VoiceSource.volume = 0f;
		}
	}

	public float EffectVolume
	{
		get{return _EffectSource_0.volume;}
		set
		{
			if(IsPlayerSameField())
			{
	        	_EffectSource_0.volume = value;
	        	_EffectSource_1.volume = value;
	        }
	        else
	        {
	        	_EffectSource_0.volume = 0f;
	        	_EffectSource_1.volume = 0f;
			}
		}
	}

    public float EnvVolume
	{
		get{return _EnvVolume;}
		set
		{
			_EnvVolume = value;
	        // Each active ambient clip gets maxVolume scaled by the master value, clamped to 0..1;
	        // maxVolume 0.5 with master 0.6 gives 0.3.
	        for(int i = 0 ; i < _ActiveEnvClips.Count ; i++)
	        {
	            _ActiveEnvClips[i].audio.volume = Mathf.Lerp(0f , _ActiveEnvClips[i].maxVolume , _EnvVolume);
	        }
		}
	}

    public float GetMaxVolume(int idx)
    {
        if(idx >= _ActiveEnvClips.Count)
            return 0f;
        return _ActiveEnvClips[idx].maxVolume;
    }

    public void SetMaxVolume(int idx, float volume)
    {
        if(idx >= _ActiveEnvClips.Count)
            return;
        // List indexers return a copy of the struct, so it is edited and written back to keep the
        // change.
        ClipListInfo tmp = _ActiveEnvClips[idx];
        tmp.maxVolume = volume;
        _ActiveEnvClips[idx] = tmp;
    }

    private bool IsPlayerSameField()
    {
        // The live manager's field is used first, then the positioner's area, then the GameField
        // property.
        if(_Live)
            return _world.IsPlayerSameRoom(_Live.GetMyField(true));

        if(_ObjPos)
            return _world.IsPlayerSameRoom(_ObjPos.MyArea);

        return _world.IsPlayerSameRoom(GameField);
    }

    //サウンドのコルーチン
    IEnumerator czPlayVoice(int idx , float vol , float delay)
    {
        // Indexes past the list end return at once, before the delay; negative ones are only
        // rejected after it.
        if(idx >= _VoiceClips.Count)
            yield break;

        if(_VoiceOn)
            yield break;

        yield return new WaitForSeconds(delay);
        if( idx < 0 )             //idxが-1だったらなにもしない
            yield break;
        if(_VoiceStop)
            _VoiceStop = false;
        else
        {
            _VoiceOn = true;        //コルーチンのフラグをオン！

            // _CurrentVoiceClip is cleared in Update once the source goes quiet, so Stop only cuts
            // a clip that is still sounding.
            if(_CurrentVoiceClip != null)
                _VoiceSource.Stop();

            if(vol == 0f)                                                      //ボリューム指定がなかったら
                vol = (_VoiceClips[idx].defalutVolume != 0f )? _VoiceClips[idx].defalutVolume : 1f ;         //デフォルトボリュームを指定

            // The clip is never louder than the current voice volume, which is 0 when the player
            // is in another field.
            vol = Mathf.Clamp( vol , 0f , VoiceVolume );


            _VoiceSource.PlayOneShot(_VoiceClips[idx].clip , vol);
            _CurrentVoiceClip = _VoiceClips[idx].clip;

            _VoiceOn = false;

            yield break;

        }
    }

    bool _VoiceOn = false;
    bool _VoiceStop = false;
    IEnumerator _PlayVoice = null;
    bool _PlayingVoiceLoop = false;
    IEnumerator _czPVL = null;
    //IDから再生
    public float PlayVoice(js5SndMap.VoiceMap idx , float vol = 0f , float delay = 0f , bool must = false)
    {
        // A live object that is not standing ignores the request unless must is set, and callers
        // still get a short wait time back.
        if( _Live!=null && !must && (_Live.LiveStatValue!=js5LiveMgr.LiveStat.stand) )
        {
            return 0.1f;
        }

        _VoiceStop = false;
        if( vol == 0f )
            vol = _DefaultVoiceVol;
        // The handle is kept so StopVoice can stop this delayed play; a later call replaces it.
        _PlayVoice = czPlayVoice((int)idx , vol , delay);
        StartCoroutine(_PlayVoice);            //コルーチンスタート！

        if(idx < 0 || (int)idx >= _VoiceClips.Count)    //IDがマイナスだったら何も鳴らさないので
            return 0.1f;                                //かわりにちょっと待って返す

        // Returns the clip length so callers can wait until the line ends, not counting the delay.
        return _VoiceClips[(int)idx].clip.length;        //クリップの長さを返す。
    }

    public float PlayVoiceMust( js5SndMap.VoiceMap idx , float vol = 0f , float delay = 0f )
    {
        if( vol == 0f )
            vol = _DefaultVoiceVol;

        return PlayVoice( idx , vol , delay , true );
    }

    public float PlayVoiceRandom( js5SndMap.VoiceMap[] idxs , float[] vols = null , float delay = 0f , bool must = false )
    {
        // The int overload of Random.Range excludes the upper bound, so any element may be picked;
        // vols, when given, must line up with idxs.
        int id = Random.Range( 0 , idxs.Length );
        if( vols == null )
            return PlayVoice( idxs[id] , _DefaultVoiceVol , delay , must );
        return PlayVoice( idxs[id] , vols[id] , delay , must );
    }

    public float PlayVoiceRandomMust( js5SndMap.VoiceMap[] idxs , float[] vols , float delay = 0f )
    {
        int id = Random.Range( 0 , idxs.Length );
        if( vols == null )
            return PlayVoice( idxs[id] , _DefaultVoiceVol , delay , true );
        return PlayVoice( idxs[id] , vols[id] , delay , true );
    }

    public void PlayVoiceLoop(int loop , js5SndMap.VoiceMap[] idxs , float[] vols , float[] delay )
    {
        if( _Live!=null && _Live.LiveStatValue!=js5LiveMgr.LiveStat.stand)
        {
            return;
        }

        if( _PlayingVoiceLoop )
        {
            StopVoiceLoop();
        }
        // Cleared after stopping any running loop so the new coroutine's guard lets it start.
        _PlayingVoiceLoop = false;
        _czPVL = czPlayVoiceLoop( loop , idxs , vols , delay );
        StartCoroutine(_czPVL);
    }

    public void PlayVoiceLoopMust(int loop , js5SndMap.VoiceMap[] idxs , float[] vols , float[] delay )
    {
        if( _PlayingVoiceLoop )
        {
            StopVoiceLoop();
        }
        _PlayingVoiceLoop = false;
        _czPVL = czPlayVoiceLoop( loop , idxs , vols , delay );
        StartCoroutine(_czPVL);
    }

    IEnumerator czPlayVoiceLoop(int loop , js5SndMap.VoiceMap[] idxs , float[] vols , float[] delay )
    {
        if( !_PlayingVoiceLoop )
        {
            _PlayingVoiceLoop = true;
            // A loop count of 0 means repeat practically forever, until StopVoiceLoop or
            // StopVoice.
            if( loop == 0 )
                loop = int.MaxValue;
            while( loop > 0 )
            {
                for(int i = 0 ; i < idxs.Length ; i++)
                {
                    _VoiceStop = false;
                    if( vols== null )
                        yield return StartCoroutine(czPlayVoice((int)idxs[i] , _DefaultVoiceVol , delay[i] ));
                    else
                        yield return StartCoroutine(czPlayVoice((int)idxs[i] , vols[i] , delay[i] ));
                    if( (int)idxs[i] >= 0 && (int)idxs[i] < _VoiceClips.Count )
                        yield return new WaitForSeconds(_VoiceClips[(int)idxs[i]].clip.length);
                }
                // Yields a frame per pass, so even a list of only invalid ids cannot spin without
                // yielding.
                yield return null;
                loop--;
            }
            _PlayingVoiceLoop = false;
        }
    }

    void StopVoiceLoop()
    {
        if( _PlayingVoiceLoop && _czPVL != null )
        {
            StopCoroutine(_czPVL);
            _czPVL = null;
            _PlayingVoiceLoop = false;
        }
    }


	IEnumerator czPlayEffect(int layer , int idx , float vol , float delay )
	{
		yield return new WaitForSeconds(delay);
		if(idx < 0)                 //idxが-1だったらなにもしない
			yield break;

		// A pending stop request cancels just this one effect and resets the flag.
		if(_EffectStop)
  			_EffectStop = false;
		else
		{
			if(vol == 0f)                                                      //ボリューム指定がなかったら
        		vol = ( _EffectClips[idx].defalutVolume != 0f )? _EffectClips[idx].defalutVolume : 1f ;         //デフォルトボリュームを指定

        	vol = Mathf.Clamp( vol , 0f , EffectVolume );

			// Layer 0 selects the first effect source; any other value selects the second.
			if(layer == 0)
        		_EffectSource_0.PlayOneShot(_EffectClips[idx].clip , vol);
			else
        		_EffectSource_1.PlayOneShot(_EffectClips[idx].clip , vol);
        	yield break;
        }
    }

    bool _EffectOn = false;
    bool _EffectStop = false;
    //IDから再生
    public float PlayEffect(int layer , js5SndMap.EffectMap idx , float vol = 0f , float delay = 0f)
    {
        _EffectStop = false;
        // The id is checked here, because the coroutine checks only for negative values.
        if((int)idx >= _EffectClips.Count)
            return 0f;
        StartCoroutine(czPlayEffect(layer , (int)idx , vol , delay));
        return _EffectClips[(int)idx].clip.length;        //クリップの長さを返す。
    }

    //SeMapの音をレイヤー0で鳴らす。loopならStopEffect(0)まで鳴り続ける
    public float PlayEffect(js5SndMap.SeMap idx , float vol , float delay , bool loop)
    {
        if((int)idx >= _SeClips.Count)
            return 0f;
        StartCoroutine(czPlaySe((int)idx , vol , delay , loop));
        return _SeClips[(int)idx].clip.length;
    }

    IEnumerator czPlaySe(int idx , float vol , float delay , bool loop)
    {
        yield return new WaitForSeconds(delay);
        if(vol == 0f)                                                      //ボリューム指定がなかったら
            vol = ( _SeClips[idx].defalutVolume != 0f )? _SeClips[idx].defalutVolume : 1f ;
        // Assigning the clip replaces whatever layer 0 was playing, and a looping clip keeps going
        // until StopEffect(0).
        _EffectSource_0.clip = _SeClips[idx].clip;
        _EffectSource_0.loop = loop;
        _EffectSource_0.volume = Mathf.Clamp( vol , 0f , EffectVolume );
        _EffectSource_0.Play();
    }

    public float PlayEffectRandom( int layer , js5SndMap.EffectMap[] idxs , float[] vols , float delay = 0f )
    {
        int id = Random.Range(0 , idxs.Length);
        // vols must have an entry for each id; a 0 there means the clip's default volume.
        return PlayEffect( layer , idxs[id] , vols[id] , delay );
    }

    public float GetEffectClipLength( int idx )
    {
        if( idx >= _EffectClips.Count )
            return 0f;
        return _EffectClips[idx].clip.length;
    }

    public void PlayEnv(int idx , float vol = 1f, bool loop = true )
    {
        if(idx >= _EnvClips.Count)
            return;

        //鳴らすつもりのクリップが既に鳴っているか確認
        for(int i = 0 ; i < _ActiveEnvClips.Count ; i++)
        {
            // Clips are matched by reference, so asking again for a clip that is already sounding
            // does nothing.
            if(_ActiveEnvClips[i].clip == _EnvClips[idx].clip)
            {
                //そのまま何もせずに戻る 
                return;
            }
        }
        StartCoroutine(czPlayEnv(idx , vol , loop));
    }

    IEnumerator czPlayEnv(int idx , float vol , bool loop = true)
    {
        // Waits one frame before adding the AudioSource.
        yield return null;

        ClipListInfo tmp = _EnvClips[idx];
        tmp.audio = gameObject.AddComponent<AudioSource>();
        tmp.audio.clip = _EnvClips[idx].clip;
        tmp.audio.volume = _EnvClips[idx].defalutVolume;
        tmp.audio.loop = loop;
        tmp.audio.Play();
        _ActiveEnvClips.Add(tmp);

        //鳴らす時はマスターボリュームで調整する
        EnvVolume = vol;
    }

    //再生を止める。
    public void StopVoice()
    {
        _VoiceSource.Stop();

        if(_PlayVoice != null)
            StopCoroutine( _PlayVoice );
        _PlayVoice = null;

        StopVoiceLoop();
    }

    public void StopEffect(int layer)
    {
        if(layer == 0)
            _EffectSource_0.Stop();
        else
            _EffectSource_1.Stop();
    }

    public void StopEnv()
    {
        // Walks backwards so RemoveAt does not shift entries that are still to be visited.
        for(int i = _ActiveEnvClips.Count-1 ; i >= 0 ; i--)
		{
			_ActiveEnvClips[i].audio.Stop();
			Destroy(_ActiveEnvClips[i].audio);
			_ActiveEnvClips.RemoveAt(i);
		}
    }

    //------------Update-------------
    void Update()
    {
        // Key 9 plays one of three effects at random, and key 0 plays a single effect, both on
        // layer 0.
        if(Input.GetKeyDown(KeyCode.Alpha9))
        {
            PlayEffectRandom(0 , 
            new js5SndMap.EffectMap[] { js5SndMap.EffectMap.SE00_step, js5SndMap.EffectMap.SE05_gepu, js5SndMap.EffectMap.SE17_ベリッ } , new float[3]{ 0f , 0f , 0f} , 0f );
        }

        if(Input.GetKeyDown(KeyCode.Alpha0))
        {
                    PlayEffect(0, js5SndMap.EffectMap.SE21_スリッ , 0f , 0f);
        }

        // 現在のclipのサウンドが再生中でなかったらnullをセットする。
        if( _VoiceSource != null && !_VoiceSource.isPlaying )
        {
            _CurrentVoiceClip = null;
        }
    }
}
