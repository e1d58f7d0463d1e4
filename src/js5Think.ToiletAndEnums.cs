/*
 * Drives a character through a scripted sequence at the world's benki point and holds a set of
 * enums used by this partial class. BenkiActionCo refuses to start again while a run is in
 * progress. It can first glide the character onto the point, then waits for the idle animation and
 * for the turn toward the player's eye to finish. It then sets face, animation and voice by
 * behaviour type. After that it polls the _BenkiStep field, which it reads but never writes, and
 * reacts once to each new value. When that field reaches Terminate, it waits, restores the flags
 * it changed and calls _root.EndOfCo.
 */
using BehaviorDesigner.Runtime.Tasks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class js5Think : MonoBehaviour{
    private IEnumerator BenkiActionCo()
    {
        // _DoBenkiAction acts as a re-entry guard: a second start while it is true skips straight
        // to the yield break at the end, and it is cleared only after the closing wait.
        if (!this._DoBenkiAction)
        {
            this._DoBenkiAction = true;
            // The glide happens only when the character is both lower in y and further along z
            // than the point; if either test fails, it stays where it is.
            bool belowBenki = this._root._transform.position.y < this._root._World.GetBenkiPoint().transform.position.y && this._root._transform.position.z > this._root._World.GetBenkiPoint().transform.position.z;
            if (belowBenki)
            {
                Vector3 startPos = this._root._transform.position;
                // num grows by one frame's deltaTime per frame, so the glide lasts about one
                // second, for example roughly 60 frames at 60 fps, and the target is re-read every
                // frame.
                for (float num = 0f; num < 1f; num += Time.deltaTime)
                {
                    this._root._transform.position = Vector3.Lerp(startPos, this._root._World.GetBenkiPoint().transform.position, num);
                    yield return null;
                }                
                // The loop stops with num still below 1, so this snaps exactly onto the point.
                this._root._transform.position = this._root._World.GetBenkiPoint().transform.position;
            }
            // The transition is requested every frame, at least once, until the reported state
            // name matches.
            do
            {
                this._root._Anim.MakeTransition("rig|idle001", 0, null);
                yield return null;
            }
            while (this._root._Anim.GetCurrentStateName() != "rig|idle001");
            this._root._SoptTurn.SetTurnLookAt(this._root._World.GetPlayerEye().transform, null);
            do
            {
                yield return null;
            }
            while (!this._root._SoptTurn.IsTurnEnd());
            // These three checks are separate ifs; a behaviour type matching none of them leaves
            // face, animation and voice unchanged.
            if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
            {
                this._root._Face.SetFaceType(js5Face.JsFacePreset.普通暗い);
                this._root._Anim.MakeTransition("rig|Kaechitee", 0, null);
                // L and XL sizes get a different voice clip and a 0.8 instead of 0.5 value; the
                // last array's value is 1 plus PersonalityValue in every branch.
                if (this._root._Live.Size == js5LiveMgr.TargetSize.L || this._root._Live.Size == js5LiveMgr.TargetSize.XL)
                {
                    this._root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[]
                    {
                    js5SndMap.VoiceMap.TES10_手u巣r
                    }, new float[]
                    {
                    0.8f
                    }, new float[]
                    {
                    1f + this._root._Live.PersonalityValue
                    });
                }
                else
                {
                    this._root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[]
                    {
                    js5SndMap.VoiceMap.TCH04_て_地
                    }, new float[]
                    {
                    0.5f
                    }, new float[]
                    {
                    1f + this._root._Live.PersonalityValue
                    });
                }
                this._root._SoptTurn.SetTurnLookAt(this._root._World.GetPlayer(null).transform, this._root._World.GetPlayerEye());
                this._root._HLC.SetTarget(this._root._World.GetPlayerEye(), 0f, 0.1f);
                this._root._Live.Namida = true;
            }
            if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.平常)
            {
                this._root._Face.SetFaceType(js5Face.JsFacePreset.泣き);
                this._root._Anim.MakeTransition("rig|NakiStand", 0, null);
                this._root._HLC.SetTarget(null, 0f, 0.1f);
                this._root._Live.Namida = true;
            }
            if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
            {
                this._root._Face.SetFaceType(js5Face.JsFacePreset.おあいそ);
                this._root._Anim.MakeTransition("rig|Techu001b", 0, null);
                if (this._root._Live.Size == js5LiveMgr.TargetSize.L || this._root._Live.Size == js5LiveMgr.TargetSize.XL)
                {
                    this._root._Sound.PlayVoiceLoop(1, new js5SndMap.VoiceMap[]
                    {
                    js5SndMap.VoiceMap.TCU08_テ注q
                    }, new float[]
                    {
                    0f
                    }, new float[]
                    {
                    1f + this._root._Live.PersonalityValue
                    });
                }
                else
                {
                    this._root._Sound.PlayVoiceLoop(1, new js5SndMap.VoiceMap[]
                    {
                    js5SndMap.VoiceMap.TSN06_てd寸q
                    }, new float[]
                    {
                    0f
                    }, new float[]
                    {
                    1f + this._root._Live.PersonalityValue
                    });
                }
                this._root._SoptTurn.SetTurnLookAt(this._root._World.GetPlayer(null).transform, this._root._World.GetPlayerEye());
                this._root._HLC.SetTarget(this._root._World.GetPlayerEye(), 0f, 0.1f);
                // Unlike the other two branches, this one turns Namida off.
                this._root._Live.Namida = false;
            }
            yield return new WaitForSeconds(0.5f);
            // sliding and moveval stay zero until the Flush step sets them.
            bool sliding = false;
            float moveval = 0f;
            while (true)
            {
                // Mathf.Lerp clamps its factor, so the poll interval ranges from 0 to 0.1 s;
                // PersonalityValue 0.5 gives 0.05 s.
                yield return new WaitForSeconds(Mathf.Lerp(0f, 0.1f, this._root._Live.PersonalityValue));
                if (sliding)
                {
                    Vector3 position = this._root._transform.position;
                    // Each poll moves z back by the last frame's deltaTime times half of moveval;
                    // with moveval 2 and deltaTime 0.02 that is 0.02 per poll, and the slide keeps
                    // going until Terminate.
                    position.z -= Time.deltaTime * (moveval / 2f);
                    this._root._transform.position = position;
                }
                // _MyBenkiStep records the last step already handled, so each case runs once per
                // change of _BenkiStep.
                if (this._BenkiStep == this._MyBenkiStep)
                {
                    continue;
                }
                Benki.BenkiStep benkiStep = this._BenkiStep;
                if (benkiStep == Benki.BenkiStep.Terminate)
                {
                    // Terminate leaves the loop before StopVoice, so any playing voice is not
                    // stopped here.
                    break;
                }
                // Runs for every new step, so Sayonara silences the voice without playing anything
                // else.
                this._root._Sound.StopVoice();
                switch (benkiStep)
                {
                case Benki.BenkiStep.Begin:
                    this._root._Anim.MakeTransition("rig|Kaechitee", 0, null);
                    this._MyBenkiStep = this._BenkiStep;
                    break;
                case Benki.BenkiStep.OroOro:
                    this._root._Anim.MakeTransition("rig|idle001", 0, null);
                    this._MyBenkiStep = this._BenkiStep;
                    break;
                case Benki.BenkiStep.Funbari:
                    // new int[1] is a single 0, one entry for the single state name.
                    this._root._Anim.MakeTransition(new string[]
                    {
                    "KamePP"
                    }, new int[1], null);
                    if (this._root._Live.Size == js5LiveMgr.TargetSize.L || this._root._Live.Size == js5LiveMgr.TargetSize.XL)
                    {
                        this._root._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 1f, 0f, false);
                    }
                    else
                    {
                        this._root._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 0.8f, 0f, false);
                    }
                    this._root._Live.Namida = true;
                    this._MyBenkiStep = this._BenkiStep;
                    break;
                case Benki.BenkiStep.Flush:
                    this._root._Anim.MakeTransition(new string[]
                    {
                    "KameJitabata"
                    }, new int[1], null);
                    if (this._root._Live.Size == js5LiveMgr.TargetSize.L || this._root._Live.Size == js5LiveMgr.TargetSize.XL)
                    {
                        this._root._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 1f, 0f, false);
                    }
                    else
                    {
                        this._root._Sound.PlayVoice(js5SndMap.VoiceMap.HY09_チャァァァァァァq, 0.8f, 0f, false);
                    }
                    // Turned back on at the end after the five-second wait.
                    this._root._Ghost.AutoRecover = false;
                    this._root._HLC.SetTarget(this._root._World.GetPlayerEye(), 0f, 0.1f);
                    // Copying the current y into _BenkiFallPos makes moveval a distance in x and z
                    // only: a fall position 3 units away in z gives moveval 3.
                    this._BenkiFallPos.y = this._root._transform.position.y;
                    moveval = (this._BenkiFallPos - this._root._transform.position).magnitude;
                    this._root.SetDeathType = js5Root.DeathType.benki;
                    sliding = true;
                    this._MyBenkiStep = this._BenkiStep;
                    break;
                case Benki.BenkiStep.Sayonara:
                    this._MyBenkiStep = this._BenkiStep;
                    break;
                }
            }
            // The five-second wait comes after Terminate and before any flag is reset.
            yield return new WaitForSeconds(5f);
            this._DoBenkiAction = false;
            this._root._Ghost.AutoRecover = true;
            this._root.EndOfCo();
        }

        // Reached directly when the re-entry guard blocks a second run.
        yield break;
    }

    private enum AppealType
    {
        ちょっと見,
        ごあいさつ,
        媚び,
        ゴハンください
    }
    
    public enum JSDangerLegel
    {
        none,
        low,
        middle,
        high,
        veryHigh,
        /// <summary>
        /// no shares value 0 with none, so the two compare equal.
        /// </summary>
        no = none
    }
    
    public enum MyTargetType
    {
        none,
        random,
        ningen,
        food,
        konpeito,
        toy,
        unko,
        otomodachi
    }
    
    public enum NingensensorZone
    {
        none,
        near,
        wide,
        /// <summary>
        /// front shares value 1 with near.
        /// </summary>
        front = near
    }
    
    private enum PlayToyMode
    {
        none,
        soloRun,
        soloCatch,
        playerCatch,
        friendCatch,
        /// <summary>
        /// soloThrow shares value 1 with soloRun.
        /// </summary>
        soloThrow = soloRun
    }
    
    /// <summary>
    /// Values follow declaration order, so start (6), fade (7) and last_wait (8) are numerically
    /// above terminate (5).
    /// </summary>
    private enum SayonaraStep
    {
        none,
        lastWalk,
        hizadachi,
        pakin,
        theEnd,
        terminate,
        start,
        fade,
        last_wait
    }
    
    private enum ToyReleaseType
    {
        none,
        solo,
        pair
    }
}
