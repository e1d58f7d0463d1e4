/*
 * Four coroutine variants drive a js5Think character through a Benki sequence, and all four share
 * one shape. Each has a _DoBenkiAction guard, an optional one-second glide onto the Benki point, a
 * forced return to the "rig|idle001" state and a turn toward the player's eye. A face, animation
 * and looping voice are then picked by _root._Live.JSBEhav, and an endless polling loop follows.
 * That loop compares the _BenkiStep field with _MyBenkiStep and reacts once per new step, sliding
 * the body along -z after Flush. It finishes on Terminate by clearing the guard, restoring
 * _root._Ghost.AutoRecover and calling _root.EndOfCo. The variants differ in which voices depend
 * on _root._Live.Size, in where the loop's pause sits, and in the MakeTransition overload used at
 * Funbari and Flush.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using UnityEngine;

public partial class js5Think : MonoBehaviour
{
    /// <summary>
    /// Runs the sequence with voices that do not depend on Size except at Flush, where L and XL get
    /// HY16 and other sizes get HY09. The coroutine only reads _BenkiStep, so progress past the
    /// setup depends on that field changing, and until it reaches Terminate the coroutine never
    /// ends.
    /// </summary>
    private IEnumerator BenkiActionCoFixedVoices()
    {
        // A second start while a run is active exits at once without touching any state, so the
        // flag set below keeps the variants from overlapping. It is cleared only on the Terminate
        // path.
        if (_DoBenkiAction)
        {
            yield break;
        }

        _DoBenkiAction = true;

        // The glide runs only when the body is both below the Benki point on y and in front of it
        // on z (greater z). In any other position the character stays where it is and the sequence
        // continues from the idle step.
        if (_root._transform.position.y < _root._World.GetBenkiPoint().transform.position.y && _root._transform.position.z > _root._World.GetBenkiPoint().transform.position.z)
        {
            Vector3 _pos = _root._transform.position;
            float _progress = 0f;
            // _progress grows by Time.deltaTime after each frame, so the glide lasts about one
            // second; at 60 frames per second that is roughly 60 frames, the first with t = 0. The
            // target is re-read every frame, so a moving Benki point is followed.
            while (_progress < 1f)
            {
                _root._transform.position = Vector3.Lerp(_pos, _root._World.GetBenkiPoint().transform.position, _progress);
                yield return null;
                _progress += Time.deltaTime;
            }

            // The loop stops as soon as _progress reaches 1 without a frame drawn at t = 1, so
            // this snap puts the body exactly on the point. Without it, a leftover gap of up to
            // one frame's share of the path would remain.
            _root._transform.position = _root._World.GetBenkiPoint().transform.position;
            _pos = default(Vector3);
        }

        // The transition is requested, a frame passes, and the request is repeated every frame
        // until the animator reports "rig|idle001" as its current state, so the later steps start
        // from that state. If the state never becomes current, this loop never ends.
        _root._Anim.MakeTransition("rig|idle001", 0);
        yield return null;
        while (_root._Anim.GetCurrentStateName() != "rig|idle001")
        {
            _root._Anim.MakeTransition("rig|idle001", 0);
            yield return null;
        }

        // The coroutine blocks until _SoptTurn reports that the turn toward the player's eye is
        // finished; only then are face, animation and voice chosen.
        _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayerEye().transform);

        while (_root._SoptTurn.IsTurnEnd() != true)
        {
            yield return null;
        }

        // Each of the three ifs tests a different JSBEhav value. When JSBEhav matches none of
        // them, no face, animation or voice is set here and the character stays in the idle state
        // reached above.
        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {
            _root._Face.SetFaceType(js5Face.JsFacePreset.普通暗い);
            _root._Anim.MakeTransition("rig|Kaechitee", 0);
            // The voice loop gets one-element arrays: TCH04_て_地, with 0.5 in the second array and
            // 1 + PersonalityValue in the third, so a PersonalityValue of 0.3 yields 1.3.
            _root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[1]
            {
                js5SndMap.VoiceMap.TCH04_て_地
            }, new float[1]
            {
                0.5f
            }, new float[1]
            {
                1f + _root._Live.PersonalityValue
            });
            // After the first turn to the eye, the two-argument SetTurnLookAt targets the player's
            // transform together with the eye, and _HLC is aimed at the eye as well.
            _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, _root._World.GetPlayerEye());
            _root._HLC.SetTarget(_root._World.GetPlayerEye());
            _root._Live.Namida = true;
        }

        // This branch plays no voice and clears the _HLC target with null instead of aiming it at
        // the player.
        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.普通)
        {
            _root._Face.SetFaceType(js5Face.JsFacePreset.泣き);
            _root._Anim.MakeTransition("rig|NakiStand", 0);
            _root._HLC.SetTarget(null);
            _root._Live.Namida = true;
        }

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            _root._Face.SetFaceType(js5Face.JsFacePreset.おあいそ);
            _root._Anim.MakeTransition("rig|Techu001b", 0);
            // new float[1] is a one-element array holding 0, so this loop runs with 0 where the 優良
            // branch passes 0.5. It also passes 1 instead of 0 as its first argument.
            _root._Sound.PlayVoiceLoop(1, new js5SndMap.VoiceMap[1] {
                js5SndMap.VoiceMap.TCU08_テ注q
            }, new float[1], new float[1]
            {
                1f + _root._Live.PersonalityValue
            });
            _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, _root._World.GetPlayerEye());
            _root._HLC.SetTarget(_root._World.GetPlayerEye());
            _root._Live.Namida = false;
        }

        // A fixed half-second pause separates the reaction from the first check of _BenkiStep.
        yield return new WaitForSeconds(0.5f);
        bool _sliding = false;
        // _sliding and _fallMoveSpeed live only in this coroutine; they stay false and 0 until the
        // Flush step sets them, so nothing slides before that.
        float _fallMoveSpeed = 0f;
        while (true)
        {
            // Mathf.Lerp clamps its factor to 0..1, so each pass waits between 0 and 0.1 seconds:
            // a PersonalityValue of 0.5 gives 0.05 s, and 0 or below gives a zero-length wait.
            yield return new WaitForSeconds(Mathf.Lerp(0f, 0.1f, _root._Live.PersonalityValue));

            if (_sliding)
            {
                Vector3 _pos = _root._transform.position;
                // Each pass moves the body along -z by one frame's Time.deltaTime times half of
                // _fallMoveSpeed, however long the pause above lasted. With _fallMoveSpeed 3 and a
                // 0.016 s frame, that is 0.024 units per pass. Only z changes, and the slide
                // continues until Terminate stops the loop.
                _pos.z -= Time.deltaTime * (_fallMoveSpeed / 2f);
                _root._transform.position = _pos;
            }

            // A step is handled once: every case except Terminate copies _BenkiStep into
            // _MyBenkiStep, so this block stays idle until _BenkiStep changes again. A step value
            // not named in the switch is never copied, so StopVoice runs again on every pass while
            // that value lasts.
            if (_BenkiStep != _MyBenkiStep)
            {
                if (_BenkiStep != Benki.BenkiStep.Terminate)
                {
                    // Any step change other than Terminate silences the current voice first,
                    // including the looping voice from the JSBEhav reaction, so steps without
                    // their own voice leave the character quiet.
                    _root._Sound.StopVoice();
                    switch (_BenkiStep)
                    {
                        case Benki.BenkiStep.Begin:
                            _root._Anim.MakeTransition("rig|Kaechitee", 0);
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.OroOro:
                            _root._Anim.MakeTransition("rig|idle001", 0);
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.Funbari:
                            // new int[1] passes a single 0 alongside the one state name, matching
                            // the 0 given to the string overload elsewhere.
                            _root._Anim.MakeTransition(new string[] { "KamePP" }, new int[1]);
                            _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 0.8f, 0f);
                            _root._Live.Namida = true;
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.Flush:
                            _root._Anim.MakeTransition(new string[] { "KameJitabata" }, new int[1]);
                            // Only L and XL get HY16; every other Size value falls to HY09.
                            if (_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL)
                            {
                                _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 0.8f, 0f);
                            }
                            else
                            {
                                _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY09_チャァァァァァァq, 0.8f, 0f);
                            }
                            // AutoRecover stays false from here until the Terminate branch sets it
                            // back, so a run that never reaches Terminate leaves it off.
                            _root._Ghost.AutoRecover = false;
                            _root._HLC.SetTarget(_root._World.GetPlayerEye());
                            // Copying the current y into _BenkiFallPos makes the distance below
                            // horizontal only. From (0, 1, 2) to a fall position of (0, any, -1),
                            // the difference is (0, 0, -3) and _fallMoveSpeed becomes 3. This also
                            // overwrites the y of the shared field.
                            _BenkiFallPos.y = _root._transform.position.y;
                            _fallMoveSpeed = (_BenkiFallPos - _root._transform.position).magnitude;
                            // The death type is recorded on _root at the moment Flush is handled,
                            // before any sliding has happened.
                            _root.SetDeathType = js5Root.DeathType.benki;
                            _sliding = true;
                            _MyBenkiStep = _BenkiStep;
                            break;
                        // Sayonara only records the step: the voice has already been stopped
                        // above, and any slide begun at Flush keeps running.
                        case Benki.BenkiStep.Sayonara:
                            _MyBenkiStep = _BenkiStep;
                            break;
                    }
                }
                else
                {
                    // On Terminate the loop waits five seconds, during which the slide does not
                    // advance, and then ends the run. _MyBenkiStep is never set to Terminate.
                    yield return new WaitForSeconds(5f);
                    // Clearing the guard before EndOfCo lets a new run start afterwards.
                    // AutoRecover is turned back on whether or not Flush had turned it off.
                    _DoBenkiAction = false;
                    _root._Ghost.AutoRecover = true;
                    _root.EndOfCo();
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// Same sequence as BenkiActionCoFixedVoices, except that the 優良 reaction voice depends on
    /// Size.
    /// </summary>
    private IEnumerator BenkiActionCoGoodVoiceBySize()
    {
        if (_DoBenkiAction)
        {
            yield break;
        }

        _DoBenkiAction = true;

        if (_root._transform.position.y < _root._World.GetBenkiPoint().transform.position.y && _root._transform.position.z > _root._World.GetBenkiPoint().transform.position.z)
        {
            Vector3 _pos = _root._transform.position;
            float _progress = 0f;
            while (_progress < 1f)
            {
                _root._transform.position = Vector3.Lerp(_pos, _root._World.GetBenkiPoint().transform.position, _progress);
                yield return null;
                _progress += Time.deltaTime;
            }

            _root._transform.position = _root._World.GetBenkiPoint().transform.position;
            _pos = default(Vector3);
            _pos = default(Vector3);
        }

        _root._Anim.MakeTransition("rig|idle001", 0);
        yield return null;
        while (_root._Anim.GetCurrentStateName() != "rig|idle001")
        {
            _root._Anim.MakeTransition("rig|idle001", 0);
            yield return null;
        }

        _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayerEye().transform);

        while (_root._SoptTurn.IsTurnEnd() != true)
        {
            yield return null;
        }

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {
            _root._Face.SetFaceType(js5Face.JsFacePreset.普通暗い);
            _root._Anim.MakeTransition("rig|Kaechitee", 0);
            // L and XL play TES10_手u巣r with 0.8 in the second array; other sizes play TCH04_て_地
            // with 0.5, as in BenkiActionCoFixedVoices. The third array is 1 + PersonalityValue in
            // both cases.
            if (_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL)
            {
                _root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[1]
                {
                    js5SndMap.VoiceMap.TES10_手u巣r
                }, new float[1]
                {
                    0.8f
                }, new float[1]
                {
                    1f + _root._Live.PersonalityValue
                });
            }
            else
            {
                _root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[1]
                {
                    js5SndMap.VoiceMap.TCH04_て_地
                }, new float[1]
                {
                    0.5f
                }, new float[1]
                {
                    1f + _root._Live.PersonalityValue
                });
            }
            _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, _root._World.GetPlayerEye());
            _root._HLC.SetTarget(_root._World.GetPlayerEye());
            _root._Live.Namida = true;
        }

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.普通)
        {
            _root._Face.SetFaceType(js5Face.JsFacePreset.泣き);
            _root._Anim.MakeTransition("rig|NakiStand", 0);
            _root._HLC.SetTarget(null);
            _root._Live.Namida = true;
        }

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            _root._Face.SetFaceType(js5Face.JsFacePreset.おあいそ);
            _root._Anim.MakeTransition("rig|Techu001b", 0);
            // The 糞蟲 voice is TCU08_テ注q for every size in this variant.
            _root._Sound.PlayVoiceLoop(1, new js5SndMap.VoiceMap[1] {
                js5SndMap.VoiceMap.TCU08_テ注q
            }, new float[1], new float[1]
            {
                1f + _root._Live.PersonalityValue
            });
            _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, _root._World.GetPlayerEye());
            _root._HLC.SetTarget(_root._World.GetPlayerEye());
            _root._Live.Namida = false;
        }

        yield return new WaitForSeconds(0.5f);
        bool _sliding = false;
        float _fallMoveSpeed = 0f;
        while (true)
        {
            // The pause comes first in each pass, as in BenkiActionCoFixedVoices, so a step change
            // is noticed only after up to 0.1 seconds.
            yield return new WaitForSeconds(Mathf.Lerp(0f, 0.1f, _root._Live.PersonalityValue));

            if (_sliding)
            {
                Vector3 _pos = _root._transform.position;
                _pos.z -= Time.deltaTime * (_fallMoveSpeed / 2f);
                _root._transform.position = _pos;
            }

            if (_BenkiStep != _MyBenkiStep)
            {
                if (_BenkiStep != Benki.BenkiStep.Terminate)
                {
                    _root._Sound.StopVoice();
                    switch (_BenkiStep)
                    {
                        case Benki.BenkiStep.Begin:
                            _root._Anim.MakeTransition("rig|Kaechitee", 0);
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.OroOro:
                            _root._Anim.MakeTransition("rig|idle001", 0);
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.Funbari:
                            _root._Anim.MakeTransition(new string[] { "KamePP" }, new int[1]);
                            _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 0.8f, 0f);
                            _root._Live.Namida = true;
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.Flush:
                            _root._Anim.MakeTransition(new string[] { "KameJitabata" }, new int[1]);
                            if (_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL)
                            {
                                _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 0.8f, 0f);
                            }
                            else
                            {
                                _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY09_チャァァァァァァq, 0.8f, 0f);
                            }
                            _root._Ghost.AutoRecover = false;
                            _root._HLC.SetTarget(_root._World.GetPlayerEye());
                            _BenkiFallPos.y = _root._transform.position.y;
                            // As in BenkiActionCoFixedVoices, y was matched just above, so this is
                            // the horizontal distance to the fall position.
                            _fallMoveSpeed = (_BenkiFallPos - _root._transform.position).magnitude;
                            _root.SetDeathType = js5Root.DeathType.benki;
                            _sliding = true;
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.Sayonara:
                            _MyBenkiStep = _BenkiStep;
                            break;
                    }
                }
                else
                {
                    yield return new WaitForSeconds(5f);
                    _DoBenkiAction = false;
                    _root._Ghost.AutoRecover = true;
                    _root.EndOfCo();
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// Extends BenkiActionCoGoodVoiceBySize: Size also chooses the 糞蟲 reaction voice and the
    /// Funbari scream.
    /// </summary>
    private IEnumerator BenkiActionCoVoicesBySize()
    {
        if (_DoBenkiAction)
        {
            yield break;
        }

        _DoBenkiAction = true;

        if (_root._transform.position.y < _root._World.GetBenkiPoint().transform.position.y && _root._transform.position.z > _root._World.GetBenkiPoint().transform.position.z)
        {
            Vector3 _pos = _root._transform.position;
            float _progress = 0f;
            while (_progress < 1f)
            {
                _root._transform.position = Vector3.Lerp(_pos, _root._World.GetBenkiPoint().transform.position, _progress);
                yield return null;
                _progress += Time.deltaTime;
            }

            _root._transform.position = _root._World.GetBenkiPoint().transform.position;
            _pos = default(Vector3);
            _pos = default(Vector3);
        }

        _root._Anim.MakeTransition("rig|idle001", 0);
        yield return null;
        while (_root._Anim.GetCurrentStateName() != "rig|idle001")
        {
            _root._Anim.MakeTransition("rig|idle001", 0);
            yield return null;
        }

        _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayerEye().transform);

        while (_root._SoptTurn.IsTurnEnd() != true)
        {
            yield return null;
        }

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {
            _root._Face.SetFaceType(js5Face.JsFacePreset.普通暗い);
            _root._Anim.MakeTransition("rig|Kaechitee", 0);
            if (_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL)
            {
                _root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[1]
                {
                    js5SndMap.VoiceMap.TES10_手u巣r
                }, new float[1]
                {
                    0.8f
                }, new float[1]
                {
                    1f + _root._Live.PersonalityValue
                });
            }
            else
            {
                _root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[1]
                {
                    js5SndMap.VoiceMap.TCH04_て_地
                }, new float[1]
                {
                    0.5f
                }, new float[1]
                {
                    1f + _root._Live.PersonalityValue
                });
            }
            _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, _root._World.GetPlayerEye());
            _root._HLC.SetTarget(_root._World.GetPlayerEye());
            _root._Live.Namida = true;
        }

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.普通)
        {
            _root._Face.SetFaceType(js5Face.JsFacePreset.泣き);
            _root._Anim.MakeTransition("rig|NakiStand", 0);
            _root._HLC.SetTarget(null);
            _root._Live.Namida = true;
        }

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            _root._Face.SetFaceType(js5Face.JsFacePreset.おあいそ);
            _root._Anim.MakeTransition("rig|Techu001b", 0);
            // L and XL keep TCU08_テ注q; other sizes play TSN06_てd寸q. Both use 0 in the second array
            // and 1 + PersonalityValue in the third.
            if (_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL)
            {
                _root._Sound.PlayVoiceLoop(1, new js5SndMap.VoiceMap[1] {
                    js5SndMap.VoiceMap.TCU08_テ注q
                }, new float[1], new float[1]
                {
                    1f + _root._Live.PersonalityValue
                });
            }
            else
            {
                _root._Sound.PlayVoiceLoop(1, new js5SndMap.VoiceMap[1] {
                    js5SndMap.VoiceMap.TSN06_てd寸q
                }, new float[1], new float[1]
                {
                    1f + _root._Live.PersonalityValue
                });
            }
            _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, _root._World.GetPlayerEye());
            _root._HLC.SetTarget(_root._World.GetPlayerEye());
            _root._Live.Namida = false;
        }

        yield return new WaitForSeconds(0.5f);
        bool _sliding = false;
        float _fallMoveSpeed = 0f;
        while (true)
        {
            yield return new WaitForSeconds(Mathf.Lerp(0f, 0.1f, _root._Live.PersonalityValue));

            if (_sliding)
            {
                Vector3 _pos = _root._transform.position;
                _pos.z -= Time.deltaTime * (_fallMoveSpeed / 2f);
                _root._transform.position = _pos;
            }

            if (_BenkiStep != _MyBenkiStep)
            {
                if (_BenkiStep != Benki.BenkiStep.Terminate)
                {
                    _root._Sound.StopVoice();
                    switch (_BenkiStep)
                    {
                        case Benki.BenkiStep.Begin:
                            _root._Anim.MakeTransition("rig|Kaechitee", 0);
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.OroOro:
                            _root._Anim.MakeTransition("rig|idle001", 0);
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.Funbari:
                            _root._Anim.MakeTransition(new string[] { "KamePP" }, new int[1]);
                            // Here L and XL already get HY16 at Funbari, the same clip they get
                            // again at Flush; other sizes play HY15, as in the other variants.
                            if (_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL)
                            {
                                _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 0.8f, 0f);
                            }
                            else
                            {
                                _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 0.8f, 0f);
                            }
                            _root._Live.Namida = true;
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.Flush:
                            _root._Anim.MakeTransition(new string[] { "KameJitabata" }, new int[1]);
                            if (_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL)
                            {
                                _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 0.8f, 0f);
                            }
                            else
                            {
                                _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY09_チャァァァァァァq, 0.8f, 0f);
                            }
                            _root._Ghost.AutoRecover = false;
                            _root._HLC.SetTarget(_root._World.GetPlayerEye());
                            _BenkiFallPos.y = _root._transform.position.y;
                            _fallMoveSpeed = (_BenkiFallPos - _root._transform.position).magnitude;
                            _root.SetDeathType = js5Root.DeathType.benki;
                            _sliding = true;
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.Sayonara:
                            _MyBenkiStep = _BenkiStep;
                            break;
                    }
                }
                else
                {
                    yield return new WaitForSeconds(5f);
                    _DoBenkiAction = false;
                    _root._Ghost.AutoRecover = true;
                    _root.EndOfCo();
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// Same sequence as BenkiActionCoGoodVoiceBySize, except that the loop pauses at the end of
    /// each pass and the Funbari and Flush animations use the single-string MakeTransition
    /// overload.
    /// </summary>
    private IEnumerator BenkiActionCoWaitAfterStep()
    {
        if (_DoBenkiAction)
        {
            yield break;
        }

        _DoBenkiAction = true;

        if (_root._transform.position.y < _root._World.GetBenkiPoint().transform.position.y && _root._transform.position.z > _root._World.GetBenkiPoint().transform.position.z)
        {
            Vector3 _pos = _root._transform.position;
            float _progress = 0f;
            while (_progress < 1f)
            {
                _root._transform.position = Vector3.Lerp(_pos, _root._World.GetBenkiPoint().transform.position, _progress);
                yield return null;
                _progress += Time.deltaTime;
            }

            _root._transform.position = _root._World.GetBenkiPoint().transform.position;
            _pos = default(Vector3);
            _pos = default(Vector3);
        }

        _root._Anim.MakeTransition("rig|idle001", 0);
        yield return null;
        while (_root._Anim.GetCurrentStateName() != "rig|idle001")
        {
            _root._Anim.MakeTransition("rig|idle001", 0);
            yield return null;
        }

        _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayerEye().transform);

        while (_root._SoptTurn.IsTurnEnd() != true)
        {
            yield return null;
        }

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
        {
            _root._Face.SetFaceType(js5Face.JsFacePreset.普通暗い);
            _root._Anim.MakeTransition("rig|Kaechitee", 0);
            if (_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL)
            {
                _root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[1]
                {
                    js5SndMap.VoiceMap.TES10_手u巣r
                }, new float[1]
                {
                    0.8f
                }, new float[1]
                {
                    1f + _root._Live.PersonalityValue
                });
            }
            else
            {
                _root._Sound.PlayVoiceLoop(0, new js5SndMap.VoiceMap[1]
                {
                    js5SndMap.VoiceMap.TCH04_て_地
                }, new float[1]
                {
                    0.5f
                }, new float[1]
                {
                    1f + _root._Live.PersonalityValue
                });
            }
            _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, _root._World.GetPlayerEye());
            _root._HLC.SetTarget(_root._World.GetPlayerEye());
            _root._Live.Namida = true;
        }

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.普通)
        {
            _root._Face.SetFaceType(js5Face.JsFacePreset.泣き);
            _root._Anim.MakeTransition("rig|NakiStand", 0);
            _root._HLC.SetTarget(null);
            _root._Live.Namida = true;
        }

        if (_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        {
            _root._Face.SetFaceType(js5Face.JsFacePreset.おあいそ);
            _root._Anim.MakeTransition("rig|Techu001b", 0);
            _root._Sound.PlayVoiceLoop(1, new js5SndMap.VoiceMap[1] {
                js5SndMap.VoiceMap.TCU08_テ注q
            }, new float[1], new float[1]
            {
                1f + _root._Live.PersonalityValue
            });
            _root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform, _root._World.GetPlayerEye());
            _root._HLC.SetTarget(_root._World.GetPlayerEye());
            _root._Live.Namida = false;
        }

        yield return new WaitForSeconds(0.5f);
        bool _sliding = false;
        float _fallMoveSpeed = 0f;
        // With no pause at the top, the first pass runs straight after the 0.5 s wait, so a step
        // already set by then is handled immediately.
        while (true)
        {
            if (_sliding)
            {
                Vector3 _pos = _root._transform.position;
                _pos.z -= Time.deltaTime * (_fallMoveSpeed / 2f);
                _root._transform.position = _pos;
            }

            if (_BenkiStep != _MyBenkiStep)
            {
                if (_BenkiStep != Benki.BenkiStep.Terminate)
                {
                    _root._Sound.StopVoice();
                    switch (_BenkiStep)
                    {
                        case Benki.BenkiStep.Begin:
                            _root._Anim.MakeTransition("rig|Kaechitee", 0);
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.OroOro:
                            _root._Anim.MakeTransition("rig|idle001", 0);
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.Funbari:
                            // Only the state name is passed here, where the other variants use the
                            // array overload with a 0.
                            _root._Anim.MakeTransition("KamePP");
                            _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 0.8f, 0f);
                            _root._Live.Namida = true;
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.Flush:
                            _root._Anim.MakeTransition("KameJitabata");
                            if (_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL)
                            {
                                _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 0.8f, 0f);
                            }
                            else
                            {
                                _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY09_チャァァァァァァq, 0.8f, 0f);
                            }
                            _root._Ghost.AutoRecover = false;
                            _root._HLC.SetTarget(_root._World.GetPlayerEye());
                            _BenkiFallPos.y = _root._transform.position.y;
                            _fallMoveSpeed = (_BenkiFallPos - _root._transform.position).magnitude;
                            _root.SetDeathType = js5Root.DeathType.benki;
                            _sliding = true;
                            _MyBenkiStep = _BenkiStep;
                            break;
                        case Benki.BenkiStep.Sayonara:
                            _MyBenkiStep = _BenkiStep;
                            break;
                    }
                }
                else
                {
                    // Terminate ends the run from inside the loop, so the end-of-pass pause below
                    // is never reached on this path.
                    yield return new WaitForSeconds(5f);
                    _DoBenkiAction = false;
                    _root._Ghost.AutoRecover = true;
                    _root.EndOfCo();
                    yield break;
                }
            }

            // Moving the pause to the end keeps the same 0 to 0.1 s range (a PersonalityValue of 1
            // gives 0.1 s). The slide above still advances by one frame's deltaTime per pass.
            yield return new WaitForSeconds(Mathf.Lerp(0f, 0.1f, _root._Live.PersonalityValue));
        }
    }
}
