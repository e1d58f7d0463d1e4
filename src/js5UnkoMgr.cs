/*
 * Drives a character's defecation sequence. Entry points load a fire value, and a firing coroutine
 * spends it in steps of 20; each step spawns an unko prefab under the F_UNKO object, raises the
 * pancon level, or in DDNP mode launches the character through the Ghost attack. Fire runs
 * cUnkoPosing through the root's StartCo, which may walk to a toilet, plays pose animations and
 * then waits on cxFireUnko. OmoraFire, FireAtOnce and DDNP skip posing and start cxFireUnko
 * directly. _FireUnko is the shared busy flag: every entry point returns early while it is set,
 * and only cxFireUnko clears it. Posing stalls after the UnkoPose animation until UnkoPoseStandby
 * is called from outside.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class js5UnkoMgr : MonoBehaviour
{
    /// <summary>
    /// Sibling js5Root component, cached in Start. Every other member reaches state and subsystems
    /// through it, so nothing here works before Start has run.
    /// </summary>
    private js5Root _root;

    /// <summary>
    /// Object of the "Anal" bone. It gives the spawn position for each unko, and each unko is
    /// rotated to face opposite its forward.
    /// </summary>
    private GameObject _Anal;
    /// <summary>
    /// Found by name in Start; every spawned unko is reparented under it.
    /// </summary>
    private GameObject _UNKOFolder;
    [SerializeField] private GameObject _UnkoPrefab;
    [SerializeField] private ParticleSystem _Particle;

    /// <summary>
    /// Set by DDNP() and cleared inside cxFireUnko after its one-time launch. While set, the firing
    /// loop takes the launch branches instead of normal spawning.
    /// </summary>
    [SerializeField] private bool _DDNP;
    /// <summary>
    /// Remaining amount to fire. The entry points load it, then each step lowers it by 20 (clamped
    /// to 0..120) until it reaches 0. cUnkoPosing also reads it to decide whether to trigger the
    /// attack while walking.
    /// </summary>
    [SerializeField] private float _FireValue;
    /// <summary>
    /// Scale for the launch vector passed to AttackJS: multiplied by 0.5 with pants on and by 1.3
    /// with pants off.
    /// </summary>
    [SerializeField] private float _DDNPower = 6.0f;

    [SerializeField] private GameObject _Cube;
    /// <summary>
    /// Overwritten in Start by the object named HangTargetMover. When BreakJoint on it returns
    /// true, the death type becomes ddnp.
    /// </summary>
    [SerializeField] private js5HangTargetMover _HangTargetMover;

    /// <summary>
    /// Gate for cUnkoPosing: reset when it starts and set by UnkoPoseStandby. The coroutine idles
    /// after the UnkoPose transition until this is true.
    /// </summary>
    private bool _PosingDone;
    /// <summary>
    /// Records whether cxFireUnko was started during the current posing run, so the rollback does
    /// not start a second one.
    /// </summary>
    private bool _IsExecFireUnkoCoroutine;

    /// <summary>
    /// Busy flag shared by all four entry points. It is set when firing begins and cleared only
    /// when cxFireUnko's loop finishes.
    /// </summary>
    private bool _FireUnko;
    /// <summary>
    /// Seconds between firing steps. The entry points set it, and cxFireUnko recomputes it from the
    /// sound length when that length is positive.
    /// </summary>
    private float _UnkoInterval;

    /// <summary>
    /// Releases the wait after the UnkoPose transition in cUnkoPosing. A call made before posing
    /// starts is lost, because the coroutine resets the flag on entry.
    /// </summary>
    public void UnkoPoseStandby()
    {
        this._PosingDone = true;
    }

    /// <summary>
    /// Handed to the root's StartCo together with cUnkoPosing by Fire. It restores skirt, back-hair
    /// IK and pants. If firing had not yet begun, it plays a random fart sound and starts
    /// cxFireUnko, so the value Fire took from the tank is still spent and _FireUnko is cleared
    /// when that loop ends.
    /// </summary>
    private void UnkoPosingRollback()
    {
        this._root._ItemAnim.SkirtReset();
        this._root._Hair.SetBackHairIKTarget(null, null, false, true);
        this._root._Live.Pants = 1;

        if (!this._IsExecFireUnkoCoroutine)
        {
            js5SndMap.EffectMap[] effectMaps = new js5SndMap.EffectMap[]
            {
                js5SndMap.EffectMap.SE06_onara_046,
                js5SndMap.EffectMap.SE07_onara_005L,
                js5SndMap.EffectMap.SE08_onara_023L,
                js5SndMap.EffectMap.SE09_onara_034L,
            };
            // cxFireUnko uses the returned value as the duration to spread its firing steps over.
            float onaraLen = this._root._Sound.PlayEffectRandom(1, effectMaps, new float[]
            {
                0.05f,
                0.05f,
                0.05f,
                0.05f,
            }, 0.0f);

            this.StartCoroutine(this.cxFireUnko(onaraLen));

            // Set after the start, so a later call to the rollback finds it true and does nothing
            // here.
            this._IsExecFireUnkoCoroutine = true;

        }

    }

    private IEnumerator cUnkoPosing()
    {
        // なんかで起動された時の処理
        this._IsExecFireUnkoCoroutine = false;
        // Cleared here so an UnkoPoseStandby call from an earlier run cannot skip the pose wait
        // below.
        this._PosingDone = false;

        // The character walks to the toilet first only when standing on a field whose name begins
        // with FLOOR_ and not in the 糞蟲 behaviour.
        if (this._root._World.GetField(this._root._transform.position).name.StartsWith("FLOOR_")
            && this._root._Live.JSBEhav != js5LiveMgr.JSBehavType.糞蟲)
        {
            this._root._Face.SetFaceType(js5Face.JsFacePreset.オドロキ);

            // Start time for the 3-second grace before the walking attack below can trigger.
            float timer = Time.time;

            while (!this._root._Think.SetMoveTarget(this._root._World.GetJSToilet(), 2.0f, false, true, 0.1f)) yield return null;
            {
                // The while above has yield return null as its whole body, so it retries
                // SetMoveTarget once per frame. This block is not part of that loop and runs once
                // after a target is accepted.
                yield return new WaitForSeconds(0.1f);
                // Polls arrival every 0.6 s and plays a random voice on each poll.
                while (!this._root._AIC.IsArrived())
                {
                    js5SndMap.VoiceMap[] StrBubblesVoice = new js5SndMap.VoiceMap[]
                    {
                        js5SndMap.VoiceMap.TES09_手酢q_短,
                        js5SndMap.VoiceMap.TCH08_手っ地_短,
                        js5SndMap.VoiceMap.TES09_手酢q_短,
                    };
                    this._root._Sound.PlayVoiceRandom(StrBubblesVoice, null);
                    // Example: with _FireValue 140 in the し behaviour, every poll from 3 s after
                    // the walk began calls AttackJS on the chest and then AbotOfCo.
                    if (this._FireValue > 120
                        && timer + 3.0f < Time.time
                        && this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.し)
                    {
                        this._root._Ghost.AttackJS("chest", (this._root._Bone.GetBone("chest").tr.forward * 1.5f + Vector3.up), 0,
                            js5SndMap.VoiceMap.HY17_テスッe_弱);
                        this._root.AbotOfCo(string.Empty);
                    }
                    yield return new WaitForSeconds(0.6f);
                }
            }
            yield return new WaitForSeconds(0.1f);
            // Turns toward the toilet's turn point before posing.
            this._root._SoptTurn.SetTurnLookAt(this._root._World.GetJSToiletTurnPoint());
            yield return new WaitForSeconds(0.5f);
        }

        // ポーズ実行
        if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            // When clothed (Fuku ≥ 1), plays Mekuriage and waits until it is the current state
            // with time 1.0, raising the skirt once when that state passes 0.45. When unclothed,
            // only the wait below runs.
            if (this._root._Live.Fuku >= 1)
            {
                {
                    // めくり上げアニメ
                    bool _IsExecFukuMekuriageFS = false;

                    this._root._Anim.MakeTransition("rig|Mekuriage", 0);
                    // Yields one frame after the transition before the state name is polled.
                    yield return null;

                    // めくり上げ待機
                    while (this._root._Anim.GetCurrentStateName() != "rig|Mekuriage"
                           || this._root._Anim.GetCurrentStateTime() < 1.0f)
                    {
                        if (this._root._Anim.GetCurrentStateName() == "rig|Mekuriage"
                            && this._root._Anim.GetCurrentStateTime() >= 0.45f
                            && !_IsExecFukuMekuriageFS)
                        {
                            this._root._ItemAnim.SkirtUp();
                            _IsExecFukuMekuriageFS = true;
                        }

                        yield return null;
                    }
                }
            }

            yield return new WaitForSeconds(1.0f + this._root._Live.PersonalityValue);
        }
        else
        {
            if (this._root._Live.JSBEhav != js5LiveMgr.JSBehavType.糞蟲)
            {
                this._root._Face.SetFaceType(js5Face.JsFacePreset.普通暗い);
            }

            // しゃがみアニメ
            this._root._Anim.MakeTransition("rig|KyoroKyoro", 0);
            yield return null;

            // しゃがみアニメ待機
            while (!(this._root._Anim.IsStateDone("rig|KyoroKyoro", 1.0f)))
            {
                yield return null;
            }
        }


        // うんこポーズアニメ実行
        {
            // Pre-spawns one unko when pants are on and pancon is active with a positive level.
            // Its energy scales with PanconLevel: level 50 gives Lerp(0.5, 1.5, 0.5) = 1.0, and
            // Mathf.Lerp clamps, so levels over 100 give 1.5.
            if (this._root._Live.Pants > 0
                && this._root._Live.Pancon
                && this._root._Live.PanconLevel > 0)
            {
                Vector3 position = this._Anal.transform.position;
                GameObject unko =
                    UnityEngine.Object.Instantiate(this._UnkoPrefab, position,
                        Quaternion.LookRotation(-this._Anal.transform.forward));
                unko.transform.parent = this._UNKOFolder.transform;
                unko.GetComponent<UnkoController>()._Enagy =
                    Mathf.Lerp(0.5f, 1.5f, this._root._Live.PanconLevel / 100.0f);
            }
            // Pants are removed for the pose, which sends cxFireUnko into its no-pants branch, and
            // an active pancon level is lowered by 100.
            this._root._Live.Pants = 0;
            if (this._root._Live.Pancon)
            {
                this._root._Live.AddPanconLevel(-100.0f);
            }
            
            yield return new WaitForSeconds(0.5f + this._root._Live.PersonalityValue);

            // しゃがみポーズ
            this._root._Anim.MakeTransition("rig|UnkoPose", 0);
            yield return null;

            // Holds the pose until UnkoPoseStandby is called.
            while (!this._PosingDone)
            {
                yield return null;
            }

            // Attaches the back hair IK to both hands. It is undone after returning to idle below,
            // and also in the rollback.
            this._root._Hair.SetBackHairIKTarget(this._root._Bone.GetBone("hand.L").go,
                this._root._Bone.GetBone("hand.R").go, true, true); ;

            // 放屁実行ポーズ待機
            yield return new WaitForSeconds(1.0f);

            // 放屁ポーズアニメ
            this._root._Face.SetFaceType(js5Face.JsFacePreset.恍惚);
            this._root._Anim.MakeTransition("rig|UnkoPP", 0);

            js5SndMap.EffectMap[] effectMaps = new js5SndMap.EffectMap[]
            {
                js5SndMap.EffectMap.SE06_onara_046,
                js5SndMap.EffectMap.SE07_onara_005L,
                js5SndMap.EffectMap.SE08_onara_023L,
                js5SndMap.EffectMap.SE09_onara_034L,
            };
            float onaraLen = this._root._Sound.PlayEffectRandom(1, effectMaps, new float[]
            {
                0.05f,
                0.05f,
                0.05f,
                0.05f,
            }, 0.0f);

            // Set before starting, so an abort during firing will not make the rollback fire
            // again. The yield return makes the pose wait until cxFireUnko finishes.
            this._IsExecFireUnkoCoroutine = true;
            yield return this.StartCoroutine(this.cxFireUnko(onaraLen));

            // ポーズ中の粘度待機
            yield return new WaitForSeconds(1.0f + this._root._Live.PersonalityValue);

            // 終了の体にしてからもう一度粘度待機
            this._root._Anim.MakeTransition("rig|idle001", 0);
            yield return new WaitForSeconds(0.1f);

            this._root._Hair.SetBackHairIKTarget(null, null, false, true);
            
            // ポーズ中の粘度待機
            yield return new WaitForSeconds(0.5f + this._root._Live.PersonalityValue);

            // パンツ復活
            this._root._Live.Pants = 1;

            // ポーズ中の粘度待機
            yield return new WaitForSeconds(0.5f + this._root._Live.PersonalityValue);
        }
        
        // おまけ
        if (this._root._Live.Fuku >= 1)
        {
            // Lowers the skirt again for clothed characters.
            this._root._ItemAnim.SkirtReset();
        }

        // あげぽよ待機中
        yield return new WaitForSeconds(1.0f + this._root._Live.PersonalityValue);

        // Replays idle001 only if it is not already the current state with time at least 1.0.
        if (this._root._Anim.GetCurrentStateName() != "rig|idle001"
            || this._root._Anim.GetCurrentStateTime() < 1.0f)
        {
            // あげぽよアニメ
            this._root._Anim.MakeTransition("rig|idle001", 0);
            yield return null;

            // あげぽよアニメ終了待機
            while (this._root._Anim.GetCurrentStateName() != "rig|idle001"
                   || this._root._Anim.GetCurrentStateTime() < 1.0f)
            {
                yield return null;
            }
        }


        {
            // ウンコ排出表情
            if (this._root._Live.JSBEhav != js5LiveMgr.JSBehavType.し)
            {
                // Face depends on behaviour: 優良 gets 笑顔中, every other type except し gets テチチ, and
                // し keeps its current face.
                if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
                {
                    this._root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
                }
                else
                {
                    this._root._Face.SetFaceType(js5Face.JsFacePreset.テチチ);
                }
            }

            // 手放しアニメ
            this._root._Anim.MakeTransition("rig|Techu002b", 0);
            yield return null;

            // 手話しポーズ待機中
            while (this._root._Anim.GetCurrentStateName() != "rig|Techu002b"
                   || this._root._Anim.GetCurrentStateTime() < 1.0f)
            {
                yield return null;
            }

            // Blush duration grows with PersonalityValue. The voice then depends on whether the
            // behaviour is 優良.
            this._root._Live.SetHohoAka(true, 1.5f + this._root._Live.PersonalityValue);
            if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
            {
                this._root._Sound.PlayVoice(js5SndMap.VoiceMap.TH03_テ火ーq);
            }
            else
            {
                this._root._Sound.PlayVoice(js5SndMap.VoiceMap.TES03_てすっd);
            }
        }

        // 放屁中
        yield return new WaitForSeconds(1.0f + this._root._Live.PersonalityValue);

        // 歩くアニメ！らんらんる～
        this._root._Anim.MakeTransition("rig|Moving", 0);
        // Hands control back to the root after the walking animation is set.
        this._root.EndOfCo();
    }

    /// <summary>
    /// Firing loop used by every entry point. Each pass, spaced by _UnkoInterval, does one step
    /// chosen by pants state, pancon level and _DDNP, until _FireValue is 0; it then clears
    /// _FireUnko. An onaraLen of 0 keeps the caller's interval.
    /// </summary>
    private IEnumerator cxFireUnko(float onaraLen)
    {
        // Captured at entry because the loop clears _DDNP after the launch, so later unko in the
        // same run still get energy 1.
        bool _IsExecFL = _DDNP;

        if (onaraLen > 0)
        {
            // Spreads roughly _FireValue / 20 steps over the sound. For example, onaraLen 2.0 and
            // _FireValue 100 give 2.0 / 5 = 0.4 s.
            _UnkoInterval = onaraLen / (this._FireValue / 20.0f);
            if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
            {
                // 糞蟲 doubles the interval and multiplies the value by 10. For example, 100 becomes
                // 1000, which the first clamped step cuts to 120, so the run lasts 7 subtracting
                // steps instead of 5.
                _UnkoInterval *= 2.0f;
                this._FireValue *= 10.0f;
            }
            else if (this._root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
            {
                // 優良 halves the interval, so the same number of steps fits into half the sound
                // length.
                _UnkoInterval /= 2.0f;
            }
        }

        while (this._FireValue > 0)
        {
            if (this._root._Live.Pants >= 1)
            {
                // With pants on and the pancon full (level ≥ 100), a pass does either the one-time
                // launch or a spawn. Below 100, the pancon is filled instead.
                if (this._root._Live.PanconLevel >= 100)
                {
                    if (this._DDNP == true)
                    {
                        // Launch branch: resets _FireValue to 100 and clears _DDNP, so later
                        // passes take the normal branches.
                        if (this._HangTargetMover.BreakJoint())
                        {
                            this._root.SetDeathType = js5Root.DeathType.ddnp;
                        }

                        this._root._Sound.PlayEffect(1, js5SndMap.EffectMap.SE18_ban);
                        this._root._Ghost.AttackJS("chest", (this._root._Bone.GetBone("chest").tr.up + this._root._Bone.GetBone("chest").tr.forward * 0.5f)
                            * this._DDNPower * 0.5f, 5, js5SndMap.VoiceMap.HY08_チャーーーq);
                        this._FireValue = 100;
                        this._DDNP = false;
                    }
                    else
                    {
                        // The clamp caps the value at 120: from 400 this step leaves 120, then
                        // 100, 80 and so on.
                        this._FireValue = Mathf.Clamp(this._FireValue - 20.0f, 0.0f, 120.0f);
                        // Scatters spawns over a disc of radius 0.05 in the horizontal plane
                        // around the bone.
                        var randomPos = Random.insideUnitCircle * 0.05f;
                        Vector3 position = this._Anal.transform.position;
                        position.x += randomPos.x;
                        position.z += randomPos.y;
                        GameObject unko = UnityEngine.Object
                            .Instantiate(this._UnkoPrefab, position,
                                Quaternion.LookRotation(-this._Anal.transform.forward));
                        unko.transform.parent = this._UNKOFolder.transform;

                        if (_IsExecFL)
                        {
                            unko.GetComponent<UnkoController>()._Enagy = 1;
                        }
                        else
                        {
                            // Outside DDNP runs, these unko get a small random energy.
                            unko.GetComponent<UnkoController>()._Enagy = Random.Range(0.1f, 0.25f);
                        }
                    }
                }
                else
                {
                    if (this._DDNP == true)
                    {
                        // In DDNP mode the pancon fills by frame time (a 0.02 s frame adds 20) and
                        // _FireValue is not reduced. With pants on, the loop keeps filling until
                        // the level reaches 100 and the launch runs.
                        this._root._Live.AddPanconLevel(Time.deltaTime * 1000);
                    }
                    else
                    {
                        // Otherwise each step moves 20 from the fire value into the pancon level.
                        this._root._Live.AddPanconLevel(20);
                        this._FireValue = Mathf.Clamp(this._FireValue - 20.0f, 0.0f, 120.0f);
                    }
                }
            }
            else
            {
                // With pants off in DDNP mode, a one-time launch runs with the particle effect and
                // factor 1.3, and the voice depends on size. The same pass then spawns an unko as
                // well.
                if (this._DDNP == true)
                {
                    if (this._HangTargetMover.BreakJoint())
                    {
                        this._root.SetDeathType = js5Root.DeathType.ddnp;
                    }

                    this._root._Sound.PlayEffect(1, js5SndMap.EffectMap.SE19_BaBan);
                    this._Particle.Play();
                    if (this._root._Live.Size == js5LiveMgr.TargetSize.L || this._root._Live.Size == js5LiveMgr.TargetSize.XL)
                    {
                        this._root._Ghost.AttackJS("chest", (this._root._Bone.GetBone("chest").tr.up + this._root._Bone.GetBone("chest").tr.forward * 0.5f)
                            * this._DDNPower * 1.3f, 5, js5SndMap.VoiceMap.HY21_てちゃああああああああ);
                    }
                    else
                    {
                        this._root._Ghost.AttackJS("chest", (this._root._Bone.GetBone("chest").tr.up + this._root._Bone.GetBone("chest").tr.forward * 0.5f)
                            * this._DDNPower * 1.3f, 5, js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
                    }
                    this._DDNP = false;
                }

                // Example: if pants stay off, DDNP's 400 becomes 120 here, then 100 down to 0, so
                // the run spawns 7 unko.
                this._FireValue = Mathf.Clamp(this._FireValue - 20.0f, 0.0f, 120.0f);
                var position = this._Anal.transform.position;
                GameObject unko = UnityEngine.Object.Instantiate(this._UnkoPrefab, position,
                    Quaternion.LookRotation(-this._Anal.transform.forward));
                unko.transform.parent = this._UNKOFolder.transform;
                if (_IsExecFL)
                {
                    unko.GetComponent<UnkoController>()._Enagy = 1;
                }

                // Pushes each unko forward from the bone, within ±35° around the vertical axis,
                // with a speed change of 0.5 to 1.5 that ignores mass (VelocityChange).
                var vec = Quaternion.AngleAxis(Random.Range(-35f, 35f), Vector3.up) * this._Anal.transform.forward;
                unko.GetComponent<Rigidbody>().AddForce(
                    vec * UnityEngine.Random.Range(0.5f, 1.5f),
                    ForceMode.VelocityChange);
            }

            yield return new WaitForSeconds(this._UnkoInterval);
        }

        // Releases the busy flag so another entry point can start.
        this._FireUnko = false;
        yield break;
    }

    /// <summary>
    /// Full sequence with posing. It moves the whole tank into _FireValue and empties the tank, and
    /// it is ignored while firing is in progress.
    /// </summary>
    public void Fire()
    {
        if (this._FireUnko)
        {
            return;
        }
        this._FireUnko = true;
        this._FireValue = this._root._Live.UnkoTankValue;
        this._root._Live.UnkoTankValue = 0;
        // Placeholder interval; cxFireUnko recomputes it when the sound length is positive.
        this._UnkoInterval = 0.2f;

        // UnkoPosingRollback goes to StartCo alongside the coroutine; it starts firing if
        // cUnkoPosing had not.
        this._root.StartCo(this.cUnkoPosing(), UnkoPosingRollback);
    }

    /// <summary>
    /// Fires the tank in place, without walking or posing, spacing the steps over the chosen fart
    /// sound.
    /// </summary>
    public void OmoraFire()
    {
        if (this._FireUnko)
        {
            return;
        }
        this._FireUnko = true;
        this._FireValue = this._root._Live.UnkoTankValue;
        this._root._Live.UnkoTankValue = 0;
        this._UnkoInterval = 0.2f;

        js5SndMap.EffectMap[] effectMaps = new js5SndMap.EffectMap[]
        {
            js5SndMap.EffectMap.SE06_onara_046,
            js5SndMap.EffectMap.SE07_onara_005L,
            js5SndMap.EffectMap.SE08_onara_023L,
            js5SndMap.EffectMap.SE09_onara_034L,
        };
        float onaraLen = this._root._Sound.PlayEffectRandom(1, effectMaps, new float[]
        {
            0.05f,
            0.05f,
            0.05f,
            0.05f,
        }, 0.0f);

        this.StartCoroutine(this.cxFireUnko(onaraLen));

    }

    /// <summary>
    /// Does one quick step: _FireValue 1 drops to 0 after a single pass (1 - 20 clamped), and a
    /// length of 0 keeps the interval at 0. The tank is left untouched.
    /// </summary>
    public void FireAtOnce()
    {
        if (this._FireUnko)
        {
            return;
        }
        this._FireUnko = true;
        this._FireValue = 1;
        this._UnkoInterval = 0.0f;

        js5SndMap.EffectMap[] effectMaps = new js5SndMap.EffectMap[]
        {
            js5SndMap.EffectMap.SE25_Short_onara_001,
            js5SndMap.EffectMap.SE26_Short_onara_002,
            js5SndMap.EffectMap.SE27_Short_onara_006,
        };

        this._root._Sound.PlayEffectRandom(1, effectMaps, new float[]
        {
            0.05f,
            0.05f,
            0.05f,
        }, 0.0f);

        this.StartCoroutine(this.cxFireUnko(0));
    }

    /// <summary>
    /// Starts a DDNP run with a fixed value of 400 and discards the tank. Returns false if firing
    /// is already in progress.
    /// </summary>
    public bool DDNP()
    {
        if (this._FireUnko)
        {
            return false;
        }

        this._FireUnko = true;
        this._FireValue = 400;
        this._root._Live.UnkoTankValue = 0;
        this._UnkoInterval = 0.05f;
        this._DDNP = true;

        this.StartCoroutine(this.cxFireUnko(0));
        return true;
    }

    // Use this for initialization
    private void Start()
    {
        // Caches the root and takes the anal object from its bones. F_UNKO and HangTargetMover are
        // looked up by name, and the latter replaces any value set in the inspector.
        this._root = this.GetComponent<js5Root>();
        this._Anal = this._root._Bone.GetBone("Anal").go;
        this._UNKOFolder = GameObject.Find("F_UNKO");
        this._HangTargetMover = GameObject.Find("HangTargetMover").GetComponent<js5HangTargetMover>();
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
