/*
 * Plays a hung target's reactions to having its hair plucked, to being stroked, and to ear
 * flapping, each as a Unity coroutine. PluckTask is a timed step machine split over two loops.
 * While a pluck flag is set, it copies the target's torso, head and chosen hair bones onto a dummy
 * object each frame and animates the grab and the struggle. Once the pluck happens, it parents the
 * dummy to the right hand, plays the aftermath, then restores the bones and the hand.
 * NadeNadeRoutine swings the head and limbs on staggered timers while playing crying voices at
 * random intervals. EarPaPaPa sets a temporary displayed name and restores it from OrigName, the
 * same field PluckTask restores names from.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public partial class js5HangTargetMover : MonoBehaviour {

    /// <summary>
    /// Runs one pluck of the front or back hair, chosen by type. Bones, sound, stats and face come
    /// from root, while the howl choice and the name text read and write _TargetRoot. Steps 0 to 3
    /// run in the first loop and steps 4 to 10 in the second. Time.time compared against nextTime
    /// paces every step.
    /// </summary>
    private IEnumerator PluckTask(js5Root root, HairType type) {
        // These swing amplitudes have their signs flipped on each step-2 pass, so each limb
        // alternates between opposite extremes.
        float thighLRotate = 150f;
        float thighRRotate = -150f;
        float armLRotate = 40f;
        float armRRotate = 40f;
        float headSwing = 2.5f;
        // step selects the current stage of the state machine. cryStep tracks the escalation
        // inside step 2 and the one-off voice in step 6.
        int step = 0;
        int cryStep = 0;
        float swingTime = 0.2f;
        float struggleStart = 0f;
        float nextTime = 0f;
        bool plucked = false;
        // The l_ bones belong to the dummy hair object. They stay null until the first pass of the
        // pluck loop looks them up.
        GameObject liftDummyHair = null;
        Transform l_hips = null;
        Transform l_spine = null;
        Transform l_chest = null;
        Transform l_neck = null;
        Transform l_head = null;
        Transform l_frontHair1 = null;
        Transform l_frontHair2 = null;
        Transform l_backHair1 = null;
        Transform l_backHair2 = null;
        Transform l_backHair3 = null;
        Transform l_backHair4 = null;
        Transform l_backHair5 = null;
        Transform l_backHair6 = null;
        Transform l_backHair7 = null;
        Transform l_backHair8 = null;
        //胴体のボーン
        Transform p_hips = root._Bone.GetBone("hips").tr;
        Transform p_spine = root._Bone.GetBone("spine").tr;
        Transform p_chest = root._Bone.GetBone("chest").tr;
        //首のボーン
        Transform p_neck = root._Bone.GetBone("neck").tr;
        Transform p_head = root._Bone.GetBone("head").tr;

        //前後の髪のボーン
        //Front
        Transform p_frontHair1 = root._Bone.GetBone("front_hair01").tr;//前髪2
        Transform p_frontHair2 = root._Bone.GetBone("front_hair02").tr;//前髪3

        //Back
        Transform p_backHair1 = root._Bone.GetBone("back_hair01.L").tr; //襟足01
        Transform p_backHair2 = root._Bone.GetBone("back_hair02.L").tr;//襟足02
        Transform p_backHair3 = root._Bone.GetBone("back_hair03.L").tr;//襟足03
        Transform p_backHair4 = root._Bone.GetBone("back_hair04.L").tr;//襟足04

        Transform p_backHair5 = root._Bone.GetBone("back_hair01.R").tr; //襟足01
        Transform p_backHair6 = root._Bone.GetBone("back_hair02.R").tr;//襟足02
        Transform p_backHair7 = root._Bone.GetBone("back_hair03.R").tr;//襟足03
        Transform p_backHair8 = root._Bone.GetBone("back_hair04.R").tr;//襟足04

        // One of these sets is picked by size, and the chosen entry is appended to the name text
        // during step 2.
        string[] howlsSize0 = new string[]{
            "레치]", "레치..]", "레칫!!]", "레챠!!]", "레챠아아]", "레챠아악]",
        };
        string[] howlsSize1 = new string[]{
            "테치]", "테치..]", "테칫!!]", "테챠!!]", "테챠아아]", "테챠아악]",
        };
        string[] howlsSize2 = new string[]{
            "테스]", "테스..]", "테슷!!]", "테샤!!]", "테샤아아]",
        };
        string[] howlsSize3 = new string[]{
            "데스]", "데스..]", "데스우]", "데슷!!]", "데샤!!]", "데샤아아]",
        };
        string howl = "";
        // Random.Range with int bounds excludes the upper bound. For example, size L picks index 0
        // to 4 of the five-entry howlsSize2, and any size not matched here falls back to
        // howlsSize0.
        if (_TargetRoot._Live.Size == 1) {
            howl = howlsSize1[Random.Range(0, howlsSize1.Length)];
        }
        else if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L) {
            howl = howlsSize2[Random.Range(0, howlsSize2.Length)];
        }
        else if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL) {
            howl = howlsSize3[Random.Range(0, howlsSize3.Length)];
        }
        else {
            howl = howlsSize0[Random.Range(0, howlsSize0.Length)];
        }
        // This loop ends in one of two ways: step 3 breaks out with plucked set, or both pluck
        // flags clear first, in which case plucked stays false and execution goes straight to the
        // restore code.
        while (_PluckHairFront || _PluckHairBack) {
            // On the first pass this picks the front or back dummy and caches its bones, so later
            // frames skip the name lookups.
            if (liftDummyHair == null) {
                if (type == HairType.Front)
                    liftDummyHair = _HairFrontDummy;
                else
                    liftDummyHair = _HairBackDummy;
                js5Bone bone = liftDummyHair.GetComponent<js5Bone>();
                //胴体のボーン
                l_hips = bone.GetBone("hips").tr;
                l_spine = bone.GetBone("spine").tr;
                l_chest = bone.GetBone("chest").tr;

                //首のボーン
                l_neck = bone.GetBone("neck").tr;
                l_head = bone.GetBone("head").tr;

                //前後の髪のボーン
                //Front
                l_frontHair1 = bone.GetBone("front_hair01").tr;//前髪2
                l_frontHair2 = bone.GetBone("front_hair02").tr;//前

                //Back
                l_backHair1 = bone.GetBone("back_hair01.L").tr; //襟足01
                l_backHair2 = bone.GetBone("back_hair02.L").tr;//襟足02
                l_backHair3 = bone.GetBone("back_hair03.L").tr;//襟足03
                l_backHair4 = bone.GetBone("back_hair04.L").tr;//襟足04

                l_backHair5 = bone.GetBone("back_hair01.R").tr; //襟足01
                l_backHair6 = bone.GetBone("back_hair02.R").tr;//襟足02
                l_backHair7 = bone.GetBone("back_hair03.R").tr;//襟足03
                l_backHair8 = bone.GetBone("back_hair04.R").tr;//襟足04
            }
            // Waits one frame per pass, so the pose copy and the step check below run once per
            // frame.
            yield return null;
            // The dummy's root is placed at the target first, and then each bone's world position
            // and rotation are overwritten from the live skeleton.
            liftDummyHair.transform.position = root._transform.position;

            l_hips.position = p_hips.position;
            l_spine.position = p_spine.position;
            l_chest.position = p_chest.position;

            l_hips.rotation = p_hips.rotation;
            l_spine.rotation = p_spine.rotation;
            l_chest.rotation = p_chest.rotation;

            l_neck.position = p_neck.position;
            l_head.position = p_head.position;

            l_neck.rotation = p_neck.rotation;
            l_head.rotation = p_head.rotation;
            // Only the hair group being plucked is copied, so the other group on the dummy keeps
            // its own pose.
            if (type == HairType.Front) {
                l_frontHair1.position = p_frontHair1.position;
                l_frontHair2.position = p_frontHair2.position;

                l_frontHair1.rotation = p_frontHair1.rotation;
                l_frontHair2.rotation = p_frontHair2.rotation;
            }
            else {
                l_backHair1.position = p_backHair1.position;
                l_backHair2.position = p_backHair2.position;
                l_backHair3.position = p_backHair3.position;
                l_backHair4.position = p_backHair4.position;

                l_backHair1.rotation = p_backHair1.rotation;
                l_backHair2.rotation = p_backHair2.rotation;
                l_backHair3.rotation = p_backHair3.rotation;
                l_backHair4.rotation = p_backHair4.rotation;

                l_backHair5.position = p_backHair5.position;
                l_backHair6.position = p_backHair6.position;
                l_backHair7.position = p_backHair7.position;
                l_backHair8.position = p_backHair8.position;

                l_backHair5.rotation = p_backHair5.rotation;
                l_backHair6.rotation = p_backHair6.rotation;
                l_backHair7.rotation = p_backHair7.rotation;
                l_backHair8.rotation = p_backHair8.rotation;
            }
            // nextTime starts at 0, so step 0 runs on the first pass. A step that leaves nextTime
            // unchanged, such as step 0, lets the next step run on the following frame.
            if (nextTime < Time.time) {
                // Step 3 is the pluck itself. It is tested first but can only be reached after
                // step 2 finishes.
                if (step == 3) {
                    // After the break below, the per-frame copy stops, so the dummy keeps this
                    // pose, with the offsets applied next, and follows the right hand from then
                    // on.
                    liftDummyHair.transform.parent = _RightHandObject.transform;
                    if (type == HairType.Front) {
                        //前髪は下手すると目に刺さるので多少下に下げる
                        l_head.position -= new Vector3(0f, 0.05f, 0f);
                        l_frontHair1.position += new Vector3(0f, 0.03f, 0f);
                        l_frontHair2.position += new Vector3(0f, 0.03f, 0f);

                    }
                    else {
                        l_head.position += new Vector3(0f, 0.1f, 0);
                    }

                    //巻き取った瞬間に訓練生の機嫌値が下がる
                    root._Live.Danger += 50f;
                    root._Live.Happy -= 150f;

                    root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
                    root._Sound.PlayVoice(js5SndMap.VoiceMap.HY17_テスッe_弱, 0.8f, 0f);
                    //音の再生とか
                    root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1f, 0f);
                    if (type == HairType.Front) {
                        // Clearing the hair setting, counting the pluck and restoring MyName from
                        // OrigName replace the struggle text that step 2 wrote into MyName.
                        root._Live.HairFrontSet = 0;
                        //顔を下に沈める
                        root._BC.RotateBoneLocal("head", new Vector3(-80f, 0f, 0f), 0.05f, "neck");
                        _World.GR_HairFrontPluckCnt++;
                        _TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
                    }
                    else {
                        root._Live.HairBackSet = 0;
                        //顔を上に上げる
                        root._BC.RotateBoneLocal("head", new Vector3(80f, 0f, 0f), 0.05f, "neck");
                        _World.GR_HairBackPluckCnt++;
                        _TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
                    }
                    //巻き取りテキストの追加
                    _World.GetHUD().PrintLiftText(true, root._Live.HairFront == 1, root._Live.HairBack == 1, root._Live.MyName != "");

                    _Hands.SetRightHandMoveTarget(_HangUpperTarget);
                    //体が前に傾く
                    root._BC.RotateBoneLocal("upper_arm.L", new Vector3(90f, 0f, 0f), 0.05f, "chest");
                    root._BC.RotateBoneLocal("upper_arm.R", new Vector3(90f, 0f, 0f), 0.05f, "chest");
                    root._BC.RotateBoneLocal("thigh.L", new Vector3(150f, 0f, 0f), 0.05f, "hips");
                    root._BC.RotateBoneLocal("thigh.R", new Vector3(150f, 0f, 0f), 0.05f, "hips");

                    root._Face.SetFaceType(js5Face.JsFacePreset.怒り小);
                    nextTime = Time.time + 0.05f;

                    //1回目の巻き取りだったら実行
                    if (root._Live.HairPluckCnt == 0) {
                        step++;
                    }
                    //2回目の巻き取りだったら実行
                    if (root._Live.HairPluckCnt >= 1) {
                        step = 8;
                    }

                    plucked = true;
                    _SetLiftDangerMode = true;
                    root._Live.HairPluckCnt++;
                    // Leaves the first loop with plucked true, so the aftermath loop runs.
                    break;
                }
                else if (step == 0) {//見つめる
                    // Step 0 points the right hand at a hair bone of the target and bends that
                    // hair toward it. Because nextTime is not changed here, step 1 runs on the
                    // next frame.
                    if (type == HairType.Front) {
                        root._BC.RotateBoneLocal("front_hair02", new Vector3(-60f, 0f, 0f), 0.15f, "head");
                        _Hands.SetRightHandMoveTarget(root._Bone.GetBone("front_hair03").go);
                        _Hands.SetRightHandState(HandScript.HandState.movetarget, 0f);
                        _Hands.SetRightHandPose(HandScript.RHandPose.pick);

                    }
                    else {//あたまをさげる
                        root._BC.RotateBoneLocal("back_hair01.L", new Vector3(-20f, 0f, 0f), 0.15f, "head");
                        root._BC.RotateBoneLocal("back_hair01.R", new Vector3(-20f, 0f, 0f), 0.15f, "head");
                        _Hands.SetRightHandMoveTarget(root._Bone.GetBone("back_hair04.R").go);
                        _Hands.SetRightHandState(HandScript.HandState.movetarget, 0f);
                        _Hands.SetRightHandPose(HandScript.RHandPose.nigiri);
                    }
                    root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
                    step++;

                }
                else if (step == 1) {//抑えられる
                    // voicelen holds the length of the voice that was played. For L and XL a
                    // second voice is also played, and its length replaces voicelen.
                    float voicelen = root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {
                            js5SndMap.VoiceMap.TE06_てーq,
                            js5SndMap.VoiceMap.TCA09_手u茶q,
                        }, new float[] { 0.5f, 0.5f });

                    if (root._Live.Size == js5LiveMgr.TargetSize.L || root._Live.Size == js5LiveMgr.TargetSize.XL) {
                         voicelen = root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {
                            js5SndMap.VoiceMap.TES04_て酢q,
                            js5SndMap.VoiceMap.TSN02_テスンq,
                        }, new float[] { 1f, 1f });
                    }
                    if (type == HairType.Front) {

                        //顔を下に沈める
                        root._BC.RotateBoneLocal("head", new Vector3(-40f, 0f, 0f), 0.25f + voicelen, "neck");
                    }
                    else {
                        //顔を後ろに上げる
                        root._BC.RotateBoneLocal("head", new Vector3(10f, 0, 0f), 0.5f + voicelen, "neck");
                    }

                    root._Face.SetFaceType(js5Face.JsFacePreset.オドロキ);
                    // Both the wait and struggleStart point to the moment the voice ends, so the
                    // struggle timers in step 2 count from there.
                    nextTime = Time.time + voicelen;
                    step++;
                    struggleStart = nextTime;
                }
                else if (step == 2) {//振り回し
                    // The name text is rewritten only from the second swing pass on, because
                    // cryStep is still 0 on the first pass.
                    if (cryStep > 0) {
                        if (type == HairType.Front) {
                            root._BC.RotateBoneLocal("head", new Vector3(-40f, headSwing, 0f), swingTime, "neck");
                            if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) {
                                _TargetRoot._Live.MyName = "[똥닌겐! 그 손 치우는 " + howl;
                            }
                            if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.優良) {
                                _TargetRoot._Live.MyName = "[앞머리를 뽑으면 안되는 " + howl;
                            }
                            if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.寮長) {
                                _TargetRoot._Live.MyName = "[앞머리씨에서 손 치우는 " + howl;
                            }
                        }
                        else {
                            root._BC.RotateBoneLocal("head", new Vector3(10f, headSwing, 0f), swingTime, "neck");
                            if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) {
                                _TargetRoot._Live.MyName = "[세레브한 뒷머리는 안되는 " + howl;
                            }
                            if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.優良) {
                                _TargetRoot._Live.MyName = "[뒷머리를 가져가지 마는 " + howl;
                            }
                            if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.寮長) {
                                _TargetRoot._Live.MyName = "[소중한 뒷머리씨는 다메 " + howl;
                            }
                        }
                    }


                    // Arms and thighs swing over swingTime toward the current signed amplitudes.
                    // The signs flip just below, so the next pass swings the other way.
                    root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, armLRotate), swingTime, "chest");
                    root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, armRRotate), swingTime, "chest");

                    root._BC.RotateBoneLocal("thigh.L", new Vector3(thighLRotate, 0, 0f), swingTime, "hips");
                    root._BC.RotateBoneLocal("thigh.R", new Vector3(thighRRotate, 0, 0f), swingTime, "hips");

                    headSwing *= -1f;
                    thighLRotate *= -1f;
                    thighRRotate *= -1f;
                    armLRotate *= -1f;
                    armRRotate *= -1f;
                    // The 0.02 s shortfall lets the next swing start before the current one ends.
                    // Passes come every 0.18 s while swingTime is 0.2, and every 0.08 s once it
                    // drops to 0.1.
                    nextTime = Time.time + swingTime - 0.02f;

                    // The cryStep tests run from 2 down to 0, so each increment takes effect only
                    // on a later pass. Trace: the first pass moves 0 to 1. About 1.2 s after
                    // struggleStart, 1 moves to 2 and the swings speed up. Once 3 s have passed,
                    // step moves to 3.
                    if (cryStep == 2 && struggleStart + 3f < Time.time) {
                        step++;
                    }
                    if (cryStep == 1 && struggleStart + 1.2f < Time.time) {
                        root._Face.SetFaceType(js5Face.JsFacePreset.苦痛中);
                        if (root._Live.Size == js5LiveMgr.TargetSize.L || root._Live.Size == js5LiveMgr.TargetSize.XL) {
                            root._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 1f, 0f);
                        }
                        else {
                            root._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 0.8f, 0f);
                        }
                        root._Emotion.Namida(true);
                        swingTime = 0.1f;

                        cryStep++;
                    }
                    if (cryStep == 0) {
                        root._Face.SetFaceType(js5Face.JsFacePreset.苦痛小);
                        root._Sound.PlayVoice(js5SndMap.VoiceMap.HY07_チャーe_驚, 0.8f, 0f);
                        cryStep++;
                    }
                }
            }
        }
        // Runs the aftermath one frame at a time until step 10 breaks out.
        while (plucked == true) {
            yield return null;
            // If a pluck of the other hair type is flagged, this clears the hair parts and ends
            // the coroutine at once, skipping the restore code at the bottom.
            if ((_PluckHairFront && type == HairType.Back) || (_PluckHairBack && type == HairType.Front)) {
                ResetHairParts();
                yield break;
            }
            if (nextTime < Time.time) {
                // Step 4 counters the head tilt that step 3 applied, then waits 0.05 s.
                if (step == 4) {
                    if (type == HairType.Front) {
                        root._BC.RotateBoneLocal("head", new Vector3(30f, 0f, 0f), 0.05f, "neck");
                    }
                    else {
                        //顔を上に上げる
                        root._BC.RotateBoneLocal("head", new Vector3(-30f, 0f, 0f), 0.05f, "neck");
                    }
                    nextTime = Time.time + 0.05f;
                    step++;
                }
                else if (step == 5) {
                    //顔を真正面に
                    root._BC.RotateBoneLocal("head", new Vector3(0f, 0f, 0f), 0.05f, "neck");
                    // The 2 s wait and the struggleStart taken here start step 6's 4 s window.
                    // Step 6 therefore first runs about 2 s later and gets roughly three 1 s head
                    // turns.
                    nextTime = Time.time + 2f;
                    step++;
                    struggleStart = Time.time;
                    // Sets a 30 degree yaw for step 6, which flips its sign on every pass.
                    headSwing = 30f;
                }
                else if (step == 6) {
                    root._BC.RotateBoneLocal("head", new Vector3(0f, headSwing, 0f), 1f, "neck");
                    root._Face.SetFaceType(js5Face.JsFacePreset.none);
                    // cryStep is 2 after step 2 completes, so this voice plays only on the first
                    // step-6 pass; raising cryStep to 3 stops it repeating.
                    if (cryStep == 2) {
                        root._Sound.PlayVoice(js5SndMap.VoiceMap.TE03_テq, 0.5f, 0f);
                        cryStep++;
                    }
                    headSwing *= -1f;
                    nextTime = Time.time + 1f;


                    if (struggleStart + 4f < Time.time) {
                        step++;
                    }
                }
                else if (step == 7) {
                    //主人公と方向
                    root._BC.RotateBoneWorld("head", _World.GetPlayerEye(), 0.2f, "neck");

                    // Step 7 turns the head toward the player's eye, plays a voice chosen by size,
                    // and waits 2 s before step 8.
                    if (root._Live.Size == js5LiveMgr.TargetSize.L || root._Live.Size == js5LiveMgr.TargetSize.XL) {
                        root._Sound.PlayVoice(js5SndMap.VoiceMap.TES04_て酢q, 0.8f, 0f);
                    }
                    else {
                        root._Sound.PlayVoice(js5SndMap.VoiceMap.TE06_てーq, 0.5f, 0f);
                    }

                    nextTime = Time.time + 2f;
                    step++;
                }
                else if (step == 8) {
                    // A repeat pluck enters here directly from step 3. nextTime is left unchanged,
                    // so step 9 begins on the next frame.
                    root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);

                    if (root._Live.Size == js5LiveMgr.TargetSize.L || root._Live.Size == js5LiveMgr.TargetSize.XL) {
                        root._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ, 1f, 0f);
                    }
                    else {
                        root._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 0.8f, 0f);
                    }

                    //手を真上まで振り上げる
                    root._BC.RotateBoneLocal("forearm.L", new Vector3(0, -30, -80f), 0.05f, "upper_arm.L");
                    root._BC.RotateBoneLocal("forearm.R", new Vector3(0, 30, 80f), 0.05f, "upper_arm.R");
                    //足をピーンとのばす
                    root._BC.RotateBoneLocal("thigh.L", new Vector3(90f, 0f, 0f), 0.05f, "hips");
                    root._BC.RotateBoneLocal("thigh.R", new Vector3(90f, 0f, 0f), 0.05f, "hips");
                    step++;

                    struggleStart = Time.time;
                    headSwing = 5f;
                }
                else if (step == 9) {
                    // Shakes the head with a yaw of plus or minus 5 degrees every 0.05 s. This
                    // comes to about 40 shakes before 2 s pass and step 10 is reached.
                    root._BC.RotateBoneLocal("head", new Vector3(-30f, headSwing, 0f), 0.05f, "neck");

                    headSwing *= -1f;
                    nextTime = Time.time + 0.05f;
                    if (struggleStart + 2f < Time.time) {
                        step++;
                    }
                }
                else if (step == 10) {
                    // Leaves the aftermath loop so the restore code below runs.
                    break;
                }
            }

        }

        //処理が終了して髪の毛の状態を初期に戻す
        ResetHairParts();

        // The restore code is reached after step 10 or when the first loop ends without a pluck,
        // but not after the early yield break above.
        root._BC.ReturnToRotation("front_hair02", 0f, "head");
        root._BC.ReturnToRotation("back_hair01.L", 0f, "head");
        root._BC.ReturnToRotation("back_hair01.R", 0f, "head");
        root._BC.DequeRotate("chest");
        root._BC.DequeRotate("forearm.L");
        root._BC.DequeRotate("forearm.R");


        // Turns the tears off that step 2 turned on, then sends the right hand back to its home
        // state over 0.5 s.
        root._Emotion.Namida(false);
        _Hands.SetRightHandMoveTarget(_HangUpperTarget);
        _Hands.SetRightHandState(HandScript.HandState.home, .5f);
    }

    /* 髪の毛を撫でる（偏差付き） */
    private IEnumerator NadeNadeRoutine(js5Root root) {
        // A dead target gets no reaction at all.
        if (root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead)
            yield break;
        root._Sound.PlayVoice(js5SndMap.VoiceMap.HY19_テチャァq_驚, 0.5f, 0f);
        root._Live.Namida = true;
        // After the startled voice, the routine waits 1.3 s before the shaking begins.
        yield return new WaitForSeconds(1.3f);
        //揺らす箇所の選択用
        int i = 0;

        // Each part gets its own period, staggered from baseDeviation so that the parts fall out
        // of sync. The resulting periods are 0.30 s for the head, 0.14 s and 0.18 s for the
        // thighs, and 0.12 s and 0.16 s for the arms.
        float baseDeviation = 0.1f;
        float headXTime = 0.30f; // Yは動かさないので省く
        float legLTime = baseDeviation + 0.04f;
        float legRTime = baseDeviation + 0.08f;
        float armLTime = baseDeviation + 0.02f;
        float armRTime = baseDeviation + 0.06f;

        // Each amplitude has its sign flipped whenever its part swings, so every part alternates
        // direction.
        float orientationHeadX = 30f;
        float orientationLegL = 150f;
        float orientationLegR = -150f;
        float orientationArmL = 30f;
        float orientationArmR = 30f;

        float headXCurTime = 0;
        float legLCurTime = 0;
        float legRCurTime = 0;
        float armLCurTime = 0;
        float armRCurTime = 0;
        float voiceTime = 0f;
        float voiceTime2 = 0f;
        // The loop has no break or return, so it keeps going for as long as Unity keeps running
        // this coroutine.
        while (true) {
            //襟足も含まれているため撫で判定から除く
            if (_partNo < 4 && headXCurTime > headXTime) {
                root._BC.RotateBoneLocal("head", new Vector3(Random.Range(-20f, 20f), orientationHeadX, 0f), headXTime, "neck");
                headXCurTime = 0f;
                orientationHeadX *= -1f;
            }
            if (_partNo != 0 && legLCurTime > legLTime) {
                root._BC.RotateBoneLocal("thigh.L", new Vector3(orientationLegL, 0f, Random.Range(-10f, 10f)), legLTime, "hips");
                legLCurTime = 0f;
                orientationLegL *= -1f;
            }
            if (_partNo != 1 && legRCurTime > legRTime) {
                root._BC.RotateBoneLocal("thigh.R", new Vector3(orientationLegR, 0f, Random.Range(-10f, 10f)), legRTime, "hips");
                legRCurTime = 0f;
                orientationLegR *= -1f;
            }
            if (_partNo != 2 && armLCurTime > armLTime) {
                root._BC.RotateBoneLocal("upper_arm.L", new Vector3(Random.Range(-20f, 20f), 0f, orientationArmL), armLTime, "chest");
                armLCurTime = 0f;
                orientationArmL *= -1f;
            }
            if (_partNo != 3 && armRCurTime > armRTime) {
                root._BC.RotateBoneLocal("upper_arm.R", new Vector3(Random.Range(-20f, 20f), 0f, orientationArmR), armRTime, "chest");
                armRCurTime = 0f;
                orientationArmR *= -1f;
            }

            // Each iteration adds the frame time plus 0.08 to every timer. With frames of about
            // 0.016 s, the 0.12 s arm timer passes its period every second iteration, while the
            // 0.30 s head timer needs four.
            headXCurTime += Time.deltaTime + baseDeviation - 0.02f;
            legLCurTime += Time.deltaTime + baseDeviation - 0.02f;
            legRCurTime += Time.deltaTime + baseDeviation - 0.02f;
            armLCurTime += Time.deltaTime + baseDeviation - 0.02f;
            armRCurTime += Time.deltaTime + baseDeviation - 0.02f;

            // voiceTime2 schedules the next crying voice 2.5 to 3.5 s ahead. voiceTime marks 0.1 s
            // after the current voice ends.
            if (voiceTime2 < Time.time) {
                root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
                if (root._Live.Size == js5LiveMgr.TargetSize.L || root._Live.Size == js5LiveMgr.TargetSize.XL) {
                    float voiceLength = root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {
                            js5SndMap.VoiceMap.HY28_手エエエン,
                            js5SndMap.VoiceMap.HY22_手ーーん_泣,
                            js5SndMap.VoiceMap.HY22_手ーーん_泣,
                        }, new float[] { 1f, 0.9f, 1f });
                    voiceTime2 = Time.time + Random.Range(2.5f, 3.5f);
                    voiceTime = Time.time + voiceLength + 0.1f;

                }
                else {
                    float voiceLength = root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] {
                            js5SndMap.VoiceMap.HY14_テーーんq_泣,
                            js5SndMap.VoiceMap.HY26_チュワーq,
                            js5SndMap.VoiceMap.HY27_テチャーーーq,
                        }, new float[] { 0.5f, 0.5f, 0.5f });

                    voiceTime2 = Time.time + Random.Range(2.5f, 3.5f);
                    voiceTime = Time.time + voiceLength + 0.1f;
                }


            }
            // The face switches back once the voice ends. Setting voiceTime to infinity keeps this
            // from repeating until the next voice resets it.
            if (voiceTime < Time.time) {
                root._Face.SetFaceType(js5Face.JsFacePreset.普通暗い);
                voiceTime = float.PositiveInfinity;
            }


            // Iterations are spaced 0.08 s apart, the same amount that is added to each timer.
            yield return new WaitForSeconds(baseDeviation - 0.02f);
            i++;
        }
    }
    private IEnumerator EarPaPaPa()
    {
        // The current name is saved only when OrigName is still empty, so a repeated call does not
        // overwrite the saved name with the temporary text set below.
        if (!_TargetRoot._Live.MyName.Equals("") && _TargetRoot._Live.OrigName.Equals(""))
            _TargetRoot._Live.OrigName = _TargetRoot._Live.MyName;
        _TargetRoot._Live.MyName = "[데에에...]";
        // Each flap holds 0 degrees for 0.1 s and then 90 degrees for 0.1 s, so the three flaps
        // take 0.6 s before the ear is returned to 0.
        for (int i = 0; i < 3; i++)
        {
            _TargetRoot._Emotion.EarAngle(0f);
            yield return new WaitForSeconds(0.1f);
            _TargetRoot._Emotion.EarAngle(90f);
            yield return new WaitForSeconds(0.1f);
        }
        _TargetRoot._Emotion.EarAngle(0f);
        // Puts back the saved name. If nothing was ever saved, this restores whatever OrigName
        // already holds.
        _TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
    }



    /// <summary>
    /// Performs the same three 0.6 s ear flaps as EarPaPaPa without touching the name fields.
    /// </summary>
    private IEnumerator EarPaPaPa2()
    {
        for (int i = 0; i < 3; i++)
        {
            _TargetRoot._Emotion.EarAngle(0f);
            yield return new WaitForSeconds(0.1f);
            _TargetRoot._Emotion.EarAngle(90f);
            yield return new WaitForSeconds(0.1f);
        }
        _TargetRoot._Emotion.EarAngle(0f);
    }
}
