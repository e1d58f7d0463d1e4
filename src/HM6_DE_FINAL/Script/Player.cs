using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class js5HangTargetMover : MonoBehaviour {

    public js5Root _TargetRoot = null;
    public js5World _World = null;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator AttackA()
    {
        yield return new WaitForSeconds(0.2f);    
    
        if (_TargetRoot._Live.Size == 2 || _TargetRoot._Live.Size == 3)
        {
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ, 1.5f);
        }
        else
        {
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1.5f);
        }
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward * 10f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);



        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);


        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 2f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);



        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 1f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);


        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
    }

    IEnumerator AttackB()
    {
        yield return new WaitForSeconds(0.2f);

        if (_TargetRoot._Live.Size == 2 || _TargetRoot._Live.Size == 3)
        {
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ, 1.5f);
        }
        else
        {
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1.5f);
        }
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.forward * 10f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);



        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);


        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 4f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);



        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.up * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.up * -3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.right * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * -3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("hips", _World.GetPlayer().transform.right * -3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);
        _TargetRoot._Ghost.AttackJS("chest", _World.GetPlayer().transform.right * 3f, 3f, js5SndMap.VoiceMap.HY24_デホッ);
        yield return new WaitForSeconds(0.1f);



        if (_TargetRoot._Live.Size == 2 || _TargetRoot._Live.Size == 3)
        {
            _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 5f, 3f, js5SndMap.VoiceMap.HY21_てちゃああああああああ);
        }
        else
        {
            _TargetRoot._Ghost.AttackJS("head", _World.GetPlayer().transform.up * 5f, 3f, js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
        }
        yield return new WaitForSeconds(0.1f);
        _Hands.SetRightHandState(HandScript.HandState.home, 0.2f);
    }

    IEnumerator VRPare(js5Root root)
    {
        float dist = (Vector3.Distance(root.transform.position, _World.GetPlayer().transform.position) / 0.02f) * 0.001f;
        float blindTime = 1f + dist;
        float reactionTime = 2f + dist;
        float returnTime = 0.2f + dist;
        int pareSpeed = (int)(50f / (Vector3.Distance(root.transform.position, _World.GetPlayer().transform.position) / 0.02f) * 50f);
        int nunbCount = 0;

        if (_World.MyVRMode == js5World.VRMode.VR)
        {
        _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY45_ちょっっとやそそ, 1.5f);
        }
        else
        {
            yield break;
        }


        iTween.Stab(_TargetRoot._Head._HitRoot, new Hashtable() {
            {"amount", new Vector3(0.5f,0f, 0.7f)},
            {"time",1f},
            {"looptype", iTween.LoopType.loop},
            {"delay",0}
        }, false);

        yield return new WaitForSeconds(0.5f);

        _TargetRoot._Ghost.SetThrustScaleRigid();

        iTween.MoveTo(_TargetRoot._Ghost._Pelvis._Obj, _World.GetPlayer().transform.position + new Vector3(0f, 1.6f, 0.2f), reactionTime);
        iTween.RotateTo(_TargetRoot._Ghost._Pelvis._Obj, _World.GetPlayer().transform.eulerAngles + new Vector3(0f, 180f, 0f), reactionTime);

        _TargetRoot._Head._HitRoot.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        _TargetRoot._Sound.StopVoice();
        _TargetRoot._Ghost.ChestOpen();
        if (_TargetRoot._Live.Size == 2 || _TargetRoot._Live.Size == 3)
        {
            _TargetRoot._Sound.VoiceRepeat(js5SndMap.VoiceMap.HY66_てちらあああああああああああああ, 3, 1.2f, 1.2f);
        }
        else
        {
            _TargetRoot._Sound.VoiceRepeat(js5SndMap.VoiceMap.HY65_てちゃあああああああああああああ, 3, 1.2f, 1.2f);

        }


        yield return new WaitForSeconds(1f);


        _TargetRoot._Ghost.CockThrust(0.15f, Random.Range(1, 9));

        iTween.Stab(_TargetRoot._Head._HitRoot, new Hashtable() {
            {"amount", new Vector3(0.5f,0f, 0.7f)},
            {"time",pareSpeed + nunbCount *  0.003f},
            {"looptype", iTween.LoopType.loop},
            {"delay",0}
        }, false);
        iTween.Stab(_TargetRoot._Ghost.gameObject, new Hashtable() {
            {"amount", new Vector3(0f,0.05f, 0.05f)},
            {"time",pareSpeed + nunbCount +  0.003f},
            {"looptype", iTween.LoopType.none},
            {"delay",0}
        }, false);

        yield return new WaitForSeconds(0.8f);

        _TargetRoot._Ghost.CockThrust(0.15f, Random.Range(1, 9));

        _TargetRoot._Ghost.SetThrustScaleRigid();
        iTween.MoveTo(_TargetRoot._Ghost._Pelvis._Obj, root.transform.position + new Vector3(0f, 1.6f, 0.2f), blindTime);
        iTween.RotateTo(_TargetRoot._Ghost._Pelvis._Obj, root.transform.eulerAngles + new Vector3(0f, 140f, 0f), blindTime);

        iTween.Stab(_TargetRoot._Ghost.gameObject, new Hashtable() {
            {"amount", new Vector3(0.3f,0.05f, 0.3f)},
            {"time",blindTime},
            {"delay",0},
            {"oncomplete","PareStart"},
            {"oncompletetarget", gameObject}
        }, false);

        _TargetRoot._Ghost.ChestClose();
        iTween.RotateTo(_TargetRoot._Ghost.gameObject, new Hashtable() { 
            {"rotation", Vector3.zero },
            {"time",returnTime},
            {"easetype",iTween.EaseType.easeInQuad},
        });
    }
}
