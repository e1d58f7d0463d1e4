/*
 * Unity coroutines of js5Think cover toy play, the Pakin death sequence and resting on a bed, and
 * each one acts through the shared _root hub for animation, sound, navigation and emotion. The toy
 * routine picks a random play mode and then either ends with _root.EndOfCo or hands control to
 * ToyCatching through _root.ContinueOfCo and _root.StartCo. The three Pakin routines run the same
 * steps and differ only in the text they print to the world info line. Fields such as
 * _WaitForAnimationEvent, _ReleaseType and _ReleasePower are shared with the release code, and
 * cReleaseEnd clears the flag that the solo catch mode waits on.
 */
using UnityEngine;
using System.Collections;

public partial class js5Think : MonoBehaviour {

    /// <summary>
    /// Toy-play coroutine. When the sensor reports a wall, it first turns toward the world origin
    /// and gives up after 1.5 seconds. Each pass of the outer loop then picks one play mode, and
    /// only the solo-run mode can loop back to pick again.
    /// </summary>
    private IEnumerator cDemoToy() {
        float cc = Time.time + 1.5f;
        if (_root._Sensor.Wall) {
            moveMarker.transform.position = new Vector3(0, 0, 0);
            _root._SoptTurn.SetTurnLookAt(moveMarker.transform, null);
            while (!_root._SoptTurn.IsTurnEnd() && cc > Time.time) {
                yield return null;
            }
        }
        while (true) {
            yield return null;
            int mode = 0;
            // Integer Random.Range excludes its upper bound, so ROOM yields 0, 1 or 2 and any
            // other area yields 0 or 1. The player-catch mode therefore happens only in ROOM.
            if (_root._World.PlayerArea == "ROOM") mode = UnityEngine.Random.Range(0, 3);
            else mode = UnityEngine.Random.Range(0, 2);
            if (mode == 0) {
                _PlayToyMode = PlayToyMode.soloCatch;
                _KeepTarget = _LockTargetObject; 
                // The loop below spins on this flag until something else clears it, such as
                // cReleaseEnd one second after a release.
                _WaitForAnimationEvent = true;
                _KeepToy = false;
                _ReleaseType = ToyReleaseType.solo;
                // Solo throws use a power from 0.5 to 1.0, against the fixed 3.0 of a pair shot.
                _ReleasePower = UnityEngine.Random.Range(0.5f, 1.0f); ;
                _root._Anim.MakeTransition("rig|PlayHoldToShot");
                while (_WaitForAnimationEvent) yield return null;
                _root.EndOfCo();
                yield break;
            } else if (mode == 1) {
                _PlayToyMode = PlayToyMode.soloRun;
                // Two to five hops, because the upper bound 6 is excluded.
                int jumpCount = UnityEngine.Random.Range(2, 6);
                while (jumpCount > 0) {
                    while (!SetMoveTargetRandom()) yield return null;
                    _root._HLC.SetTarget(null, 0.0f, 0.1f);
                    _root._BC.RotateBoneLocal("head", new Vector3(-45, 0, 0), 0.25f, "neck");
                    // Each hop gets three seconds to arrive; on timeout the agent is stopped where
                    // it is.
                    cc = Time.time + 3.0f;
                    while (true) {
                        yield return null;
                        if (_root._AIC.IsArrived()) break;
                        if (cc < Time.time) {
                            _root._AIC.AgentStop();
                            break;
                        }
                    }
                    // Looks around for 0.8 to 2.4 seconds. Time is checked only at the top of the
                    // loop, and one round of left and right glances takes 1.0 to 1.4 seconds, so
                    // even a 0.8-second window runs one full round.
                    cc = Time.time + UnityEngine.Random.Range(0.8f, 2.4f);
                    while (cc > Time.time) {
                        yield return null;
                        _root._BC.RotateBoneLocal("head", new Vector3(-35, 20, 0), 0.5f, "hips");
                        yield return new WaitForSeconds(0.5f + UnityEngine.Random.Range(0f, 0.2f));
                        _root._BC.RotateBoneLocal("head", new Vector3(-35, -20, 0), 0.5f, "hips");
                        yield return new WaitForSeconds(0.5f + UnityEngine.Random.Range(0f, 0.2f));
                    }
                    _root._BC.ReturnToRotation("head", 0.5f, "neck");
                    yield return new WaitForSeconds(0.5f);

                    --jumpCount;
                }
                // Values 0 to 4 out of 0 to 9 give a 50 percent chance to keep the toy and go back
                // to choosing a new mode instead of releasing it.
                if (UnityEngine.Random.Range(0, 10) < 5) continue;

                _ReleaseType = ToyReleaseType.solo;
                ReleaseToy();
                _root.EndOfCo();
                yield break;
            } else if (mode >= 2) {
                _PlayToyMode = PlayToyMode.playerCatch;
                // The throw runs as a nested coroutine held in _ThrowToy while it runs, and the
                // field is cleared once it completes.
                _ThrowToy = cThrowToy();
                yield return StartCoroutine(_ThrowToy);
                _ThrowToy = null;
                _root._HLC.SetTarget(_root._World.GetPlayerEye(), 0f, 0.1f);
                // The player has eight seconds to pick up the toy; if the positioner disappears or
                // time runs out, the head target is dropped and the routine ends.
                cc = Time.time + 8f;
                while (true) {
                    yield return null;
                    if (_LockTargetPositioner == null) {
                        _root.EndOfCo();
                        yield break;
                    }
                    if (_LockTargetPositioner.PlayerKeeping) break;
                    if (cc < Time.time) {
                        _root._HLC.SetTarget(null, 0.0f, 0.1f);
                        _root.EndOfCo();
                        yield break;
                    }
                }
                // Once the player holds the toy, they get five seconds. Holding longer ends the
                // routine, while letting go in time hands control to ToyCatching with
                // TakeToyRollback as its rollback.
                cc = Time.time + 5f;
                while (_LockTargetPositioner.PlayerKeeping) {
                    yield return null;
                    if (_LockTargetPositioner == null) {
                        _root.EndOfCo();
                        yield break;
                    }
                    if (cc < Time.time) {
                        _root._HLC.SetTarget(null, 0.0f, 0.1f);
                        _root.EndOfCo();
                        yield break;
                    }
                }
                _root.ContinueOfCo();
                _root.StartCo(ToyCatching(), TakeToyRollback);
                yield break;
            }
        }
    }

    /// <summary>
    /// 살짝 시선
    /// </summary>
    private IEnumerator cPairToyShot() {
        // Waits one frame, turns toward the player, plays one of three voices at random, then sets
        // up a pair release with power 3.0 and starts the throw animation. Unlike cDemoToy it does
        // not call EndOfCo.
        yield return null;
        _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, null);
        yield return new WaitForSeconds(0.3f);
        js5SndMap.VoiceMap[] vmap = new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.TCU05_テチュゥq, js5SndMap.VoiceMap.TCH03_テっちぃqu, js5SndMap.VoiceMap.TCU07_テッチュン };
        _root._Sound.PlayVoiceRandom(vmap, new float[] { 0.0f, 0.0f, 0.0f }, 0f, false);
        yield return new WaitForSeconds(0.3f);

        _BallShot = false;
        _ReleaseType = ToyReleaseType.pair;
        _ReleasePower = 3.0f;
        _root._Anim.MakeTransition("rig|PlayHoldToShot");
    }

    /// <summary>
    /// One second after a release, this returns to the moving animation, clears the wait flag that
    /// solo catch polls, and resets the release type to none.
    /// </summary>
    private IEnumerator cReleaseEnd() {
        yield return new WaitForSeconds(1f);
        _root._Anim.MakeTransition("rig|Moving");
        _WaitForAnimationEvent = false;
        _ReleaseType = ToyReleaseType.none;
    }

    #region パキン関係

    IEnumerator cPakin() {
        // Only lastWalk, hizadachi or pakin play the sound and advance the step to theEnd. A step
        // already at theEnd skips the sound but still ragdolls below, and any other step does
        // neither.
        if (_SayonaraStep == SayonaraStep.lastWalk || _SayonaraStep == SayonaraStep.hizadachi || _SayonaraStep == SayonaraStep.pakin) {
            _root._Ghost.AutoRecover = false;
            _root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE29_Pakin, 0f, 0f);
            _SayonaraStep = SayonaraStep.theEnd;
        }

        if (_SayonaraStep == SayonaraStep.theEnd) {
            _root._Ghost.Ragdoll(true, false);
            _root._Face.SetFaceType(js5Face.JsFacePreset.デス);
        }

        // These steps and the two-second wait run whatever the step was.
        _root._Emotion.Namida(true);
        _root._Anim.SetLayerWeight(1, 0f);
        _root._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
        yield return new WaitForSeconds(2f);

        _root._Live.UnkoTankValue = 200f;
        _root._UM.OmoraFire();
        // Keeps the shortest lifetime seen across deaths in the world's GR_MinLivingJSTime.
        if (_root._World.GR_MinLivingJSTime > _root._Live.LifeTime) _root._World.GR_MinLivingJSTime = _root._Live.LifeTime;
        string name = _root._Live.MyName;
        // An empty name gets a fixed placeholder and a longer name is cut to its first seven
        // characters. For example, "ABCDEFGHIJ" prints as "ABCDEFG" before the suffix and the
        // LifeTimePrint text.
        if (name == string.Empty) name = "이름 없음";
        else if (name.Length > 7) name = name.Substring(0, 7);
        name = name + " ちゃんが【パキン】しました。\n飼育期間：" + _root._Live.LifeTimePrint();
        _root._World.PrintInfo(name, null);
    }

    /// <summary>
    /// Same sequence as cPakin; only the message text and the empty-name placeholder differ.
    /// </summary>
    IEnumerator cPakinKo() {
        if (_SayonaraStep == SayonaraStep.lastWalk || _SayonaraStep == SayonaraStep.hizadachi || _SayonaraStep == SayonaraStep.pakin) {
            _root._Ghost.AutoRecover = false;
            _root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE29_Pakin, 0f, 0f);
            _SayonaraStep = SayonaraStep.theEnd;
        }

        if (_SayonaraStep == SayonaraStep.theEnd) {
            _root._Ghost.Ragdoll(true, false);
            _root._Face.SetFaceType(js5Face.JsFacePreset.デス);
        }

        _root._Emotion.Namida(true);
        _root._Anim.SetLayerWeight(1, 0f);
        _root._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
        yield return new WaitForSeconds(2f);

        _root._Live.UnkoTankValue = 200f;
        _root._UM.OmoraFire();
        if (_root._World.GR_MinLivingJSTime > _root._Live.LifeTime) _root._World.GR_MinLivingJSTime = _root._Live.LifeTime;
        string name = _root._Live.MyName;
        if (name == string.Empty) name = "이름 없음";
        else if (name.Length > 7) name = name.Substring(0, 7);
        name = name + " 쨩이【파킨】했습니다.\n사육기간：" + _root._Live.LifeTimePrint();
        _root._World.PrintInfo(name, null);
    }

    /// <summary>
    /// Same as cPakinKo apart from the empty-name placeholder and the bracket style in the message.
    /// </summary>
    IEnumerator cPakinKo2() {
        if (_SayonaraStep == SayonaraStep.lastWalk || _SayonaraStep == SayonaraStep.hizadachi || _SayonaraStep == SayonaraStep.pakin) {
            _root._Ghost.AutoRecover = false;
            _root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE29_Pakin, 0f, 0f);
            _SayonaraStep = SayonaraStep.theEnd;
        }

        if (_SayonaraStep == SayonaraStep.theEnd) {
            _root._Ghost.Ragdoll(true, false);
            _root._Face.SetFaceType(js5Face.JsFacePreset.デス);
        }

        _root._Emotion.Namida(true);
        _root._Anim.SetLayerWeight(1, 0f);
        _root._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
        yield return new WaitForSeconds(2f);

        _root._Live.UnkoTankValue = 200f;
        _root._UM.OmoraFire();
        if (_root._World.GR_MinLivingJSTime > _root._Live.LifeTime) _root._World.GR_MinLivingJSTime = _root._Live.LifeTime;
        string name = _root._Live.MyName;
        if (name == string.Empty) name = "이름없는 실장";
        else if (name.Length > 7) name = name.Substring(0, 7);
        name = name + " 쨩이 [파킨]했습니다.\n사육기간：" + _root._Live.LifeTimePrint();
        _root._World.PrintInfo(name, null);
    }

    #endregion

    #region 앉기 관계

    private IEnumerator cBedStart() {
        // Walks to the bed only when the current field's name does not start with TANK_ and the
        // behaviour type is 優良; otherwise it sits down where it stands.
        if (!_root._World.GetField(_root._transform.position).name.StartsWith("TANK_") && _root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良) {
            _root._Face.SetFaceType(js5Face.JsFacePreset.半目寝ぼけ);
            // Retries the bed as a move target every 0.1 seconds until it is accepted.
            while (!_root._Think.SetMoveTarget(_root._World.GetJSBed(), 1.0f, false, true, 0.1f)) {
                yield return new WaitForSeconds(0.1f);
            }
            yield return null;
            yield return null;

            js5SndMap.VoiceMap[] vmap = new js5SndMap.VoiceMap[]
            {js5SndMap.VoiceMap.C05_ちゃーd, js5SndMap.VoiceMap.TE08_手ーd, js5SndMap.VoiceMap.C02_茶q
            , js5SndMap.VoiceMap.none, js5SndMap.VoiceMap.none};

            //코게 상태 체크
            float ntime = Time.time;
            // While walking, a random voice from vmap is tried every 0.6 seconds; two of its five
            // entries are none.
            while (!_root._AIC.IsArrived()) {
                yield return new WaitForSeconds(0.6f);
                _root._Sound.PlayVoiceRandom(vmap, new float[]{ 
                0.1f, 0.1f, 0.1f, 0.1f, 0.1f}, 0f, false);
                // If still walking after four seconds, AttackJS hits the chest along its forward
                // direction times 1.5 plus up. The routine then aborts through AbotOfCo, with the
                // start and current times in the message, instead of ending normally.
                if (ntime + 4.0f < Time.time && _root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良) {
                    _root._Ghost.AttackJS("chest", _root._Bone.GetBone("chest").tr.forward * 1.5f + Vector3.up, 0f, js5SndMap.VoiceMap.HY17_テスッe_弱);
                    _root.AbotOfCo("[Think]SleepAction KOKE " + ntime + ":" + Time.time);
                    yield break;
                }
            }
            yield return new WaitForSeconds(0.1f);
            _root._SoptTurn.SetTurnLookAt(_root._World.GetJSBedTurnPoint(), null);
            yield return new WaitForSeconds(0.5f);
        }

        // Wider collider while sitting; 0.13 is set back before the routine ends.
        _CapColl.radius = 0.2f;
        _root._HLC.SetTarget(null, 0f, 0.1f);
        yield return null;
        _root._Anim.MakeTransition("rig|Osuwari");
        while (!_root._Anim.IsStateDone("rig|Osuwari")) yield return new WaitForSeconds(0.1f);

        // Looks at the player's eye only if the sensor check finds the player in some zone.
        if (CheckNingen() != NingensensorZone.none) _root._HLC.SetTarget(_root._World.GetPlayerEye());
        _root._Sound.PlayVoice(js5SndMap.VoiceMap.TCA08_手茶r, 0f, 0f, false);

        yield return new WaitForSeconds(0.5f);
        _root._HLC.SetTarget(null, 0f, 0.1f);
        _root._Emotion.SetEyeType(js5Emotion.EyeType.閉じ, 1.0f);
        yield return new WaitForSeconds(0.5f);

        //몇초간 앉아 있을까...
        float cc = Time.time + UnityEngine.Random.Range(30f, 60f);
        // Sleep lasts 30 to 60 seconds from the deadline set above.
        float cw = 1f;

        //한숨자기
        _root._Emotion.EarAngle(90f);
        _root._Emotion.SetMouse(0f, 1f, 0f, 1f);
        string[] anim = new string[] { "AomukeNeteru", "AomukeNeteru2", "AomukeNeteru2b", "AomukeNeteru2", "AomukeNeteru2b", "YokomukiNeteru"
        , "YokomukiNeteru"};
        // Each entry pairs with the animation at the same index in anim, so both arrays and len
        // must stay at seven entries.
        int[] sides = new int[] { 0, 1, 1, -1, -1, 1, -1};
        const int len = 7;
        _root._Anim.MakeTransition(anim[0]);
        _root._Events._NeikiTes = true;
        // Layer 1 is zeroed for the sleep and set back to 1 after waking.
        _root._Anim.SetLayerWeight(1, 0f);
        _root._Live.LiveStatValue = js5LiveMgr.LiveStat.sleep;
        while (cc > Time.time) {
            // Each wait lies between one second and one plus half the remaining time. With 40
            // seconds left that is 1 to 21 seconds, so waits shrink as the end nears and the last
            // one can overrun the deadline.
            cw = UnityEngine.Random.Range(1f, 1f + (cc - Time.time) / 2f);
            yield return new WaitForSeconds(cw);
            // Of ten equally likely values, 3, 5 or 6 (30 percent) switch to a random pose, 0 (10
            // percent) plays a voice, and 9 (10 percent) calls FireAtOnce unless the behaviour
            // type is 優良.
            int sel = UnityEngine.Random.Range(0, 10);
            switch (sel) {
                case 3:
                case 5:
                case 6:
                    int pose = UnityEngine.Random.Range(0, len);
                    _root._Anim.MakeTransition(anim[pose], sides[pose]);
                    break;
            }

            if (sel == 0) {
                _root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {
                    js5SndMap.VoiceMap.TES12_て酢ぅr_低, js5SndMap.VoiceMap.C02_茶q
                }, new float[]{ 0f, 0f}, 0f, false);
            }
            if (sel == 9 && _root._Live.JSBEhav != js5LiveMgr.JSBehavType.優良) {
                _root._UM.FireAtOnce();
            }
            
            // Tiredness drops by 15 per second waited, for example by 30 after a two-second wait.
            _root._Live.Tired -= 15f * cw;
        }
        yield return new WaitForSeconds(1f);
        _root._Anim.SetLayerWeight(1, 1f);
        _root._Events._NeikiTes = false;
        _root._Live.LiveStatValue = js5LiveMgr.LiveStat.awake;
        _root._Anim.MakeTransition(anim[0]); //日常に復帰
        _root._Emotion.SetEyeType(js5Emotion.EyeType.半閉じ, 1.0f);
        _root._Sound.PlayVoice(js5SndMap.VoiceMap.C02_茶q, 0f, 0f, false);

        yield return new WaitForSeconds(1.0f);
        _root._Anim.MakeTransition("rig|Osuwari"); //椅子から降りる挙動に変更
        while (!_root._Anim.IsStateDone("rig|Osuwari")) yield return new WaitForSeconds(0.1f);
        if (CheckNingen() != NingensensorZone.none) _root._HLC.SetTarget(_root._World.GetPlayerEye());
        // Three ear flicks over 0.6 seconds before the smile.
        for (int twitch = 0; twitch < 3; ++twitch) {
            _root._Emotion.EarAngle(0f);
            yield return new WaitForSeconds(0.1f);
            _root._Emotion.EarAngle(90f);
            yield return new WaitForSeconds(0.1f);
        }
        _root._Emotion.EarAngle(0f);
        yield return new WaitForSeconds(0.5f);
        _root._Sound.PlayVoice(js5SndMap.VoiceMap.TCA06_手っ茶ー, 0f, 0f, false);
        _root._Face.SetFaceType(js5Face.JsFacePreset.笑顔小);
        yield return new WaitForSeconds(1.0f);

        // Restores the narrower collider, mouth and moving animation before EndOfCo hands control
        // back.
        _CapColl.radius = 0.13f;
        _root._Emotion.SetMouse(0f, 0.5f, 0f, 1f);
        _root._Anim.MakeTransition("rig|Moving");
        _root._HLC.SetTarget(null, 0.5f);
        _root.EndOfCo();
    }

    #endregion
}
