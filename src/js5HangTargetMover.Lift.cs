/*
 * Procedural animation coroutines for a character held up by the player's hand. czLift first
 * checks for death, refreshes the HUD and plays an opening voice. It then loops until the
 * character dies, alternating between a calm loop and a danger loop. Each tick of either loop
 * swings bones on staggered timers, plays timed voices with face changes, and hands control to
 * pluck, stroke or neck-hang sub-coroutines while shared flags are set. czPluckHair is a timed
 * state machine: it mirrors the live pose onto a hair dummy, plays a grab and struggle, detaches
 * the dummy into the hand, then plays a reaction and restores bones and hand. Setting
 * _SetLiftDangerMode after a pluck is how czPluckHair moves czLift from its calm loop into danger
 * mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class js5HangTargetMover : MonoBehaviour {

    /// <summary>
    /// Runs until the character dies and only ends through a yield break on the dead state; the
    /// outer loop re-enters the calm or danger branch according to _LiftDangerMode.
    /// </summary>
    IEnumerator czLift(js5Root root)
    {
        // A character already dead when lifted gets no HUD text, voice or animation.
        if (root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead)
        { yield break; }

        // The HUD flags are: front hair value equals 1, back hair value equals 1, and the name is
        // non-empty; the same call is repeated whenever the name or hair state changes.
        _World.GetHUD().PrintLiftText(true, root._Live.HairFront == 1, root._Live.HairBack == 1,
            root._Live.MyName != string.Empty);

        // Danger mode is chosen once at lift start; any DLevel other than low or none starts in
        // the danger branch.
        _LiftDangerMode = false;
        if (root._Think.DLevel != js5Think.JSDangerLegel.low && root._Think.DLevel != js5Think.JSDangerLegel.none)
        { _LiftDangerMode = true; }

        if (_LiftDangerMode)
        { root._Sound.PlayVoice(js5SndMap.VoiceMap.HY19_テチャァq_驚, 0.5f); }
        else
        { root._Sound.PlayVoice(js5SndMap.VoiceMap.TCH06_手ちq, 0.5f); }

        // The short pause lets the opening voice begin before the first bone rotations are queued.
        yield return new WaitForSeconds(0.1f);

        // The name is cached so the HUD is refreshed only when MyName actually changes during the
        // lift.
        string lastName = root._Live.MyName;

        // Each pass resets every angle and timer, so switching branches restarts the motion from
        // fixed amplitudes instead of carrying over mid-swing values.
        while (true)
        {
            int loopCount = 0;
            // These are signed amplitudes; each is negated after it is used, so the limb
            // alternates between +angle and -angle on successive swings.
            float headAngle = 30f;
            float thighLAngle = 150f;
            float thighRAngle = -150f;
            float armLAngle = 30f;
            float armRAngle = 30f;
            float chestAngle = 5f;
            float chestTime = 0f;
            float armRTime = 0f;
            float armLTime = 0f;
            float thighRTime = 0f;
            float thighLTime = 0f;
            float headTime = 0f;
            // Zero makes the first tick of either loop play a voice at once; faceResetTime is then
            // pushed past the speech, so the face reset does not fire on that same tick.
            float nextVoiceTime = 0f;
            float faceResetTime = 0f;

            if (!_LiftDangerMode)
            {
                // Calm spans are offset per limb (arm L 0.22, arm R 0.26, thigh L 0.24, thigh R
                // 0.28, chest 0.2 seconds), so the limbs fire out of phase rather than all
                // together.
                float baseSpan = 0.2f;
                float thighLSpan = baseSpan + 0.04f;
                float thighRSpan = baseSpan + 0.08f;
                float armLSpan = baseSpan + 0.02f;
                float armRSpan = baseSpan + 0.06f;
                float chestSpan = baseSpan;
                armLAngle = armRAngle = 5f;

                // Calm loop: the head tracks the player's eye on every tick, while the chest, arms
                // and thighs swing on their own timers.
                while (true)
                {
                    // 顔の回転
                    root._BC.RotateBoneWorld("head", _World.GetPlayerEye(), 0.2f, "neck", true);

                    // The chest rotation lasts twice its span, and chestTime grows at half rate
                    // (see below), so the chest sways more slowly than the limbs.
                    if (chestTime > chestSpan)
                    {
                        // Pitch is random in -15..0 and roll alternates with chestAngle, starting
                        // at +5.
                        root._BC.RotateBoneLocal("chest", new Vector3(UnityEngine.Random.Range(-15f, 0f), 0f, chestAngle), chestSpan * 2, "hips");
                        chestTime = 0f;
                        chestAngle *= -1;
                    }
                    if (armLTime > armLSpan)
                    {
                        // Arm pitch is random in -20..20 with a fixed roll of 40 on the left and
                        // -40 on the right, so the arms flap around a raised pose.
                        root._BC.RotateBoneLocal("upper_arm.L", new Vector3(UnityEngine.Random.Range(-20f, 20f), 0f, 40f), armLSpan, "chest");
                        armLTime = 0f;
                        armLAngle *= -1;
                    }
                    if (armRTime > armRSpan)
                    {
                        root._BC.RotateBoneLocal("upper_arm.R", new Vector3(UnityEngine.Random.Range(-20f, 20f), 0f, -40f), armRSpan, "chest");
                        armRTime = 0f;
                        armRAngle *= -1;
                    }
                    if (thighLTime > thighLSpan)
                    {
                        // The thighs kick between +150 and -150 pitch with a small random roll of
                        // -5..5.
                        root._BC.RotateBoneLocal("thigh.L", new Vector3(thighLAngle, 0f, UnityEngine.Random.Range(-5f, 5f)), thighLSpan, "hips");
                        thighLTime = 0f;
                        thighLAngle *= -1;
                    }
                    if (thighRTime > thighRSpan)
                    {
                        root._BC.RotateBoneLocal("thigh.R", new Vector3(thighRAngle, 0f, UnityEngine.Random.Range(-5f, 5f)), thighRSpan, "hips");
                        thighRTime = 0f;
                        thighRAngle *= -1;
                    }

                    // Each tick adds the frame time plus the 0.18 s wait below. Example: with
                    // deltaTime 0.016, one tick adds 0.196, so a 0.24 span is passed after two
                    // ticks and fires on the third. Chest adds 0.098 per tick and needs three
                    // ticks to pass 0.2.
                    headTime += Time.deltaTime + baseSpan - 0.02f;
                    chestTime += (Time.deltaTime + baseSpan - 0.02f) / 2f;
                    thighLTime += Time.deltaTime + baseSpan - 0.02f;
                    thighRTime += Time.deltaTime + baseSpan - 0.02f;
                    armLTime += Time.deltaTime + baseSpan - 0.02f;
                    armRTime += Time.deltaTime + baseSpan - 0.02f;

                    // A voice fires every 2.5 to 3.5 seconds; the smiling face is set just before
                    // it plays.
                    if (nextVoiceTime < Time.time)
                    {
                        // 顔の変化
                        root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);

                        // Three real clips are listed with three none entries, each paired with a
                        // float in the parallel array; the return value is treated as the speech
                        // length.
                        float speakLength = root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[6] {
                                                                            js5SndMap.VoiceMap.TCH01_テちぃ,
                                                                            js5SndMap.VoiceMap.TCU03_テチュqu_短,
                                                                            js5SndMap.VoiceMap.C05_ちゃーd,
                                                                            js5SndMap.VoiceMap.none,
                                                                            js5SndMap.VoiceMap.none,
                                                                            js5SndMap.VoiceMap.none },
                                                                        new float[6] { 0.5f, 0.5f, 0.5f, 0f, 0f, 0f });

                        nextVoiceTime = Time.time + UnityEngine.Random.Range(2.5f, 3.5f);
                        // The face is scheduled to return to normal 0.1 s after the speech ends.
                        faceResetTime = Time.time + speakLength + 0.1f;
                    }
                    if (faceResetTime < Time.time)
                    {
                        // 顔の変化
                        root._Face.SetFaceType(js5Face.JsFacePreset.普通明るい);
                        // Infinity disarms the reset until the next voice schedules a new one.
                        faceResetTime = Mathf.Infinity;
                    }

                    // The hair spring for the part being plucked is turned off for the pluck and
                    // turned back on after it. Both parts can be plucked one after the other in a
                    // single tick.
                    if (_PluckHairFront || _PluckHairBack)
                    {
                        if (_PluckHairFront)
                        {
                            root._Hair.EnableFrontHairSpring(false);
                            // The running pluck is held in _PluckAnimation while it runs; yielding
                            // on StartCoroutine blocks this loop until the pluck finishes.
                            _PluckAnimation = PluckTask(root, HairType.Front);
                            yield return StartCoroutine(_PluckAnimation);
                            _PluckAnimation = null;
                            root._Hair.EnableFrontHairSpring(true);
                        }
                        if (_PluckHairBack)
                        {
                            root._Hair.EnableBackHairSpring(false);
                            _PluckAnimation = PluckTask(root, HairType.Back);
                            yield return StartCoroutine(_PluckAnimation);
                            _PluckAnimation = null;
                            root._Hair.EnableBackHairSpring(true);
                        }
                        // czPluckHair sets this flag after a completed pluck, so a successful
                        // pluck leaves the calm loop and switches to danger mode below.
                        if (_SetLiftDangerMode)
                        { break; }
                    }

                    if (_NaderiHead)
                    {
                        // The stroking routine blocks the lift loop until it finishes; it receives
                        // the calm base span.
                        yield return StartCoroutine(NaderiDameMode(root, baseSpan));
                    }

                    if (_SpinHead)
                    {
                        // The neck-hang routine also blocks the loop, so no swing or voice runs
                        // while it plays.
                        yield return StartCoroutine(NeckHang(root));
                    }

                    if (lastName != root._Live.MyName)
                    {
                        // UI更新
                        _World.GetHUD().PrintLiftText(true, root._Live.HairFront == 1, root._Live.HairBack == 1,
                            root._Live.MyName != string.Empty);
                        lastName = root._Live.MyName;
                    }

                    // The wait is 0.02 s shorter than the base span, matching the 0.18 term added
                    // to every timer above.
                    yield return new WaitForSeconds(baseSpan - 0.02f);

                    loopCount++;
                    // Death is checked after each wait, so a death during a sub-coroutine ends the
                    // lift on that same tick.
                    if (root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead)
                    { yield break; }
                }

                // Reached only through the break after a pluck; the outer loop then restarts in
                // the danger branch with fresh timers.
                _LiftDangerMode = true;
            }
            else
            {
                // Danger spans are shorter (limbs 0.12 to 0.18, chest 0.15 s), and the head now
                // swings on its own 0.3 s timer instead of tracking the player.
                float baseSpan = 0.1f;
                float headSpan = 0.3f;
                float thighLSpan = baseSpan + 0.04f;
                float thighRSpan = baseSpan + 0.08f;
                float armLSpan = baseSpan + 0.02f;
                float armRSpan = baseSpan + 0.06f;
                float chestSpan = baseSpan + 0.05f;

                // Danger loop: faster, wider thrashing with pained voices. Each tick adds about
                // deltaTime + 0.08, so with deltaTime 0.016 the head (0.3 span) fires every fourth
                // tick and the limbs every third.
                while (true)
                {
                    // 顔の回転
                    if (headTime > headSpan)
                    {
                        // The head shakes side to side with yaw alternating ±30 and a random pitch
                        // of -20..20.
                        root._BC.RotateBoneLocal("head", new Vector3(UnityEngine.Random.Range(-20f, 20f), headAngle, 0f), headSpan, "neck");
                        headTime = 0f;
                        headAngle *= -1;
                    }
                    if (chestTime > chestSpan)
                    {
                        root._BC.RotateBoneLocal("chest", new Vector3(UnityEngine.Random.Range(-15f, 0f), 0f, chestAngle), chestSpan * 2, "hips");
                        chestTime = 0f;
                        chestAngle *= -1;
                    }
                    if (thighLTime > thighLSpan)
                    {
                        // Thigh roll is wider here (-10..10) than in the calm loop.
                        root._BC.RotateBoneLocal("thigh.L", new Vector3(thighLAngle, 0f, UnityEngine.Random.Range(-10f, 10f)), thighLSpan, "hips");
                        thighLTime = 0f;
                        thighLAngle *= -1;
                    }
                    if (thighRTime > thighRSpan)
                    {
                        root._BC.RotateBoneLocal("thigh.R", new Vector3(thighRAngle, 0f, UnityEngine.Random.Range(-10f, 10f)), thighRSpan, "hips");
                        thighRTime = 0f;
                        thighRAngle *= -1;
                    }
                    if (armLTime > armLSpan)
                    {
                        // Unlike the calm loop, arm roll here follows the alternating armLAngle
                        // (±30) instead of a fixed value.
                        root._BC.RotateBoneLocal("upper_arm.L", new Vector3(UnityEngine.Random.Range(-20f, 20f), 0f, armLAngle), armLSpan, "chest");
                        armLTime = 0f;
                        armLAngle *= -1;
                    }
                    if (armRTime > armRSpan)
                    {
                        root._BC.RotateBoneLocal("upper_arm.R", new Vector3(UnityEngine.Random.Range(-20f, 20f), 0f, armRAngle), armRSpan, "chest");
                        armRTime = 0f;
                        armRAngle *= -1;
                    }

                    headTime += Time.deltaTime + baseSpan - 0.02f;
                    chestTime += (Time.deltaTime + baseSpan - 0.02f) / 2f;
                    thighLTime += Time.deltaTime + baseSpan - 0.02f;
                    thighRTime += Time.deltaTime + baseSpan - 0.02f;
                    armLTime += Time.deltaTime + baseSpan - 0.02f;
                    armRTime += Time.deltaTime + baseSpan - 0.02f;

                    // Voice timing matches the calm loop, but with pained clips and a pained face,
                    // resetting to the dark normal face afterwards.
                    if (nextVoiceTime < Time.time)
                    {
                        // 顔の変化
                        root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);

                        float speakLength = root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[3] {
                                                                            js5SndMap.VoiceMap.HY14_テーーんq_泣,
                                                                            js5SndMap.VoiceMap.HY26_チュワーq,
                                                                            js5SndMap.VoiceMap.HY27_テチャーーーq },
                                                                        new float[3] { 0.5f, 0.5f, 0.5f });

                        nextVoiceTime = Time.time + UnityEngine.Random.Range(2.5f, 3.5f);
                        faceResetTime = Time.time + speakLength + 0.1f;
                    }
                    if (faceResetTime < Time.time)
                    {
                        // 顔の変化
                        root._Face.SetFaceType(js5Face.JsFacePreset.普通暗い);
                        faceResetTime = Mathf.Infinity;
                    }

                    // Same pluck handling as the calm loop, but there is no break afterwards
                    // because the character is already in danger mode.
                    if (_PluckHairFront || _PluckHairBack)
                    {
                        if (_PluckHairFront)
                        {
                            root._Hair.EnableFrontHairSpring(false);
                            _PluckAnimation = PluckTask(root, HairType.Front);
                            yield return StartCoroutine(_PluckAnimation);
                            _PluckAnimation = null;
                            root._Hair.EnableFrontHairSpring(true);
                        }
                        if (_PluckHairBack)
                        {
                            root._Hair.EnableBackHairSpring(false);
                            _PluckAnimation = PluckTask(root, HairType.Back);
                            yield return StartCoroutine(_PluckAnimation);
                            _PluckAnimation = null;
                            root._Hair.EnableBackHairSpring(true);
                        }
                    }

                    if (_NaderiHead)
                    {
                        yield return StartCoroutine(NaderiDameMode(root, baseSpan));
                    }

                    if (_SpinHead)
                    {
                        yield return StartCoroutine(NeckHang(root));
                    }

                    if (lastName != root._Live.MyName)
                    {
                        // UI更新
                        _World.GetHUD().PrintLiftText(true, root._Live.HairFront == 1, root._Live.HairBack == 1,
                            root._Live.MyName != string.Empty);
                        lastName = root._Live.MyName;
                    }

                    yield return new WaitForSeconds(baseSpan - 0.02f);

                    loopCount++;
                    if (root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead)
                    { yield break; }

                    // The loop exits only when both flags are false. After this loop starts, the
                    // file itself never sets either flag to false.
                    if (!_LiftDangerMode && !_SetLiftDangerMode)
                    { break; }
                }

                // Before the outer loop restarts, the arms, chest and head are returned to their
                // rest rotation with zero duration, so the calm branch starts from a neutral pose.
                root._BC.ReturnToRotation("upper_arm.L", 0f, "chest");
                root._BC.ReturnToRotation("upper_arm.R", 0f, "chest");
                root._BC.ReturnToRotation("chest", 0f, "hips");
                root._BC.ReturnToRotation("head", 0f, "neck");
            }
        }
    }

    /// <summary>
    /// Pulls one hair part. While either pluck flag stays set, the first loop copies the live pose
    /// onto the dummy each frame and steps through states 0 to 3. After the part comes off, the
    /// second loop steps through states 4 to 10.
    /// </summary>
    IEnumerator czPluckHair(HairType type, js5Root root)
    {
        Transform chesttr, hipstr;
        Transform neckTr, headTr, hair01Tr, hair02Tr;
        Transform backHair01LTr, backHair02LTr, backHair03LTr, backHair04LTr;
        Transform backHair01RTr, backHair02RTr, backHair03RTr, backHair04RTr;
        Transform spineTr;

        GameObject hairDummy = null;

        Transform dummyHipsTr = null;
        Transform dummyChestTr = null;
        Transform dummyNeckTr = null;
        Transform dummyHeadTr = null;
        Transform dummyHair01Tr = null;
        Transform dummyHair02Tr = null;
        Transform dummyBackHair01LTr = null;
        Transform dummyBackHair02LTr = null;
        Transform dummyBackHair03LTr = null;
        Transform dummyBackHair04LTr = null;
        Transform dummyBackHair01RTr = null;
        Transform dummyBackHair02RTr = null;
        Transform dummyBackHair03RTr = null;
        Transform dummyBackHair04RTr = null;
        Transform dummySpineTr = null;

        // Bone table of the dummy model; it is looked up once, the first time the dummy is chosen.
        js5Bone dummyBones;

        float thighLAngle = 150f;
        float thighRAngle = -150f;
        float armLAngle = 40f;
        float armRAngle = 40f;

        float headSwing = 2.5f;

        // state selects the current step. cryStep counts the struggle cries: 0 means none yet, 1
        // after the first cry, 2 after tears start, and 3 after the later voice.
        int state = 0;
        int cryStep = 0;

        // Starts at 0 so the state machine takes its first step on the first frame.
        float nextTime = 0.0f;
        float swingTime = 0.2f;
        float waitStart = 0.0f;
        float struggleStart = 0.0F;
        bool plucked = false;

        // The live bones are cached once; the dummy's matching bones are copied from them every
        // frame until the part comes off.
        hipstr = root._Bone.GetBone("hips").tr;
        chesttr = root._Bone.GetBone("chest").tr;
        spineTr = root._Bone.GetBone("spine").tr;
        neckTr = root._Bone.GetBone("neck").tr;
        headTr = root._Bone.GetBone("head").tr;
        hair01Tr = root._Bone.GetBone("front_hair01").tr;
        hair02Tr = root._Bone.GetBone("front_hair02").tr;
        backHair01LTr = root._Bone.GetBone("back_hair01.L").tr;
        backHair02LTr = root._Bone.GetBone("back_hair02.L").tr;
        backHair03LTr = root._Bone.GetBone("back_hair03.L").tr;
        backHair04LTr = root._Bone.GetBone("back_hair04.L").tr;
        backHair01RTr = root._Bone.GetBone("back_hair01.R").tr;
        backHair02RTr = root._Bone.GetBone("back_hair02.R").tr;
        backHair03RTr = root._Bone.GetBone("back_hair03.R").tr;
        backHair04RTr = root._Bone.GetBone("back_hair04.R").tr;

        // If both pluck flags are cleared before state 3, the loop ends with plucked still false
        // and the coroutine exits with no cleanup.
        while (_PluckHairFront || _PluckHairBack)
        {
            // The dummy is picked from the type on the first pass only: Front uses
            // _HairFrontDummy, any other type uses _HairBackDummy.
            if (hairDummy == null)
            {
                if (type == HairType.Front)
                { hairDummy = _HairFrontDummy; }
                else
                { hairDummy = _HairBackDummy; }

                dummyBones = hairDummy.GetComponent<js5Bone>();
                dummyHipsTr = dummyBones.GetBone("hips").tr;
                dummySpineTr = dummyBones.GetBone("spine").tr;
                dummyChestTr = dummyBones.GetBone("chest").tr;
                dummyNeckTr = dummyBones.GetBone("neck").tr;
                dummyHeadTr = dummyBones.GetBone("head").tr;
                dummyHair01Tr = dummyBones.GetBone("front_hair01").tr;
                dummyHair02Tr = dummyBones.GetBone("front_hair02").tr;
                dummyBackHair01LTr = dummyBones.GetBone("back_hair01.L").tr;
                dummyBackHair02LTr = dummyBones.GetBone("back_hair02.L").tr;
                dummyBackHair03LTr = dummyBones.GetBone("back_hair03.L").tr;
                dummyBackHair04LTr = dummyBones.GetBone("back_hair04.L").tr;
                dummyBackHair01RTr = dummyBones.GetBone("back_hair01.R").tr;
                dummyBackHair02RTr = dummyBones.GetBone("back_hair02.R").tr;
                dummyBackHair03RTr = dummyBones.GetBone("back_hair03.R").tr;
                dummyBackHair04RTr = dummyBones.GetBone("back_hair04.R").tr;
            }

            // Copying after the frame yield makes the dummy follow the pose the live bones reached
            // that frame.
            yield return null;

            if (hairDummy != null)
            {
                // The dummy matches the body and head chain, plus only the hair chain of the part
                // being pulled.
                hairDummy.transform.position = root._transform.position;

                dummyHipsTr.position = hipstr.position;
                dummySpineTr.position = spineTr.position;
                dummyChestTr.position = chesttr.position;
                dummyHipsTr.rotation = hipstr.rotation;
                dummySpineTr.rotation = spineTr.rotation;
                dummyChestTr.rotation = chesttr.rotation;

                dummyNeckTr.position = neckTr.position;
                dummyHeadTr.position = headTr.position;
                dummyNeckTr.rotation = neckTr.rotation;
                dummyHeadTr.rotation = headTr.rotation;

                if (type == HairType.Front)
                {
                    dummyHair01Tr.position = hair01Tr.position;
                    dummyHair02Tr.position = hair02Tr.position;
                    dummyHair01Tr.rotation = hair01Tr.rotation;
                    dummyHair02Tr.rotation = hair02Tr.rotation;
                }
                else
                {
                    dummyBackHair01LTr.position = backHair01LTr.position;
                    dummyBackHair02LTr.position = backHair02LTr.position;
                    dummyBackHair03LTr.position = backHair03LTr.position;
                    dummyBackHair04LTr.position = backHair04LTr.position;
                    dummyBackHair01LTr.rotation = backHair01LTr.rotation;
                    dummyBackHair02LTr.rotation = backHair02LTr.rotation;
                    dummyBackHair03LTr.rotation = backHair03LTr.rotation;
                    dummyBackHair04LTr.rotation = backHair04LTr.rotation;

                    dummyBackHair01RTr.position = backHair01RTr.position;
                    dummyBackHair02RTr.position = backHair02RTr.position;
                    dummyBackHair03RTr.position = backHair03RTr.position;
                    dummyBackHair04RTr.position = backHair04RTr.position;
                    dummyBackHair01RTr.rotation = backHair01RTr.rotation;
                    dummyBackHair02RTr.rotation = backHair02RTr.rotation;
                    dummyBackHair03RTr.rotation = backHair03RTr.rotation;
                    dummyBackHair04RTr.rotation = backHair04RTr.rotation;
                }
            }

            // Each branch sets nextTime or relies on it, so each state waits its own delay before
            // the next step.
            if (nextTime < Time.time)
            {
                if (state == 0)
                {
                    // Front: the front hair is lifted, and the right hand moves to the
                    // front_hair03 bone in the pick pose. Back: both back hair roots are raised,
                    // and the hand grabs back_hair04.R in the nigiri pose.
                    if (type == HairType.Front)
                    {
                        root._BC.RotateBoneLocal("front_hair02", new Vector3(-60f, 0f, 0f), 0.15f, "head");
                        _Hands.SetRightHandMoveTarget(root._Bone.GetBone("front_hair03").go);
                        _Hands.SetRightHandState(HandScript.HandState.movetarget);
         
                      _Hands.SetRightHandPose(HandScript.RHandPose.pick);
                    }
                    else
                    {
                        root._BC.RotateBoneLocal("back_hair01.L", new Vector3(-20f, 0f, 0f), 0.15f, "head");
                        root._BC.RotateBoneLocal("back_hair01.R", new Vector3(-20f, 0f, 0f), 0.15f, "head");
                        _Hands.SetRightHandMoveTarget(root._Bone.GetBone("back_hair04.R").go);
                        _Hands.SetRightHandState(HandScript.HandState.movetarget);
                        _Hands.SetRightHandPose(HandScript.RHandPose.nigiri);
                    }
                    root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
                    state++;
                }
                else if (state == 1)
                {
                    // The voice length becomes the delay: the head tilt is stretched by it, and
                    // the struggle starts only when it ends.
                    float appearDelay = root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[2]{ js5SndMap.VoiceMap.TE06_てーq, js5SndMap.VoiceMap.TCA09_手u茶q },
                                                                     new float[2] { 0.5f, 0.5f} );

                    if (type == HairType.Front)
                    {
                        root._BC.RotateBoneLocal("head", new Vector3(-40f, 0f, 0f), 0.25f + appearDelay, "neck");
                    }
                    else
                    {
                        root._BC.RotateBoneLocal("head", new Vector3(10f, 0f, 0f), 0.5f + appearDelay, "neck");
                    }

                    root._Face.SetFaceType(js5Face.JsFacePreset.オドロキ);

                     nextTime = (Time.time + appearDelay);
                    state++;
                    // struggleStart is the end of that voice, so the 1.2 s and 3 s struggle
                    // thresholds below are measured from it.
                    struggleStart = nextTime;
                }
                else if (state == 2)
                {
                    // The head swing is skipped on the first struggle tick and starts from the
                    // second one.
                    if (cryStep > 0)
                    {
                        if (type == HairType.Front)
                        {
                            root._BC.RotateBoneLocal("head", new Vector3(-40f, headSwing, 0f), swingTime, "neck");
                        }
                        else
                        {
                            root._BC.RotateBoneLocal("head", new Vector3(10f, headSwing, 0f), swingTime, "neck");
                        }
                    }

                    root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, armLAngle), swingTime, "chest");
                    root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, armRAngle), swingTime, "chest");

                    root._BC.RotateBoneLocal("thigh.L", new Vector3(thighLAngle, 0f, 0f), swingTime, "hips");
                    root._BC.RotateBoneLocal("thigh.R", new Vector3(thighRAngle, 0f, 0f), swingTime, "hips");

                    headSwing = -headSwing;
                    thighLAngle = -thighLAngle;
                    thighRAngle = -thighRAngle;
                    armLAngle = -armLAngle;
                    armRAngle = -armRAngle;

                    // Swings repeat every swingTime minus 0.02: about 0.18 s at first, then 0.08 s
                    // after tears start.
                    nextTime = Time.time + swingTime - 0.02f;

                    // Order of cries: a small pain voice on the first tick, tears and faster
                    // swings once 1.2 s have passed, then a move to the pluck step once 3 s have
                    // passed. With no clock stall, the struggle lasts a little over 3 seconds.
                    if (cryStep == 2 && struggleStart + 3.0f < Time.time)
                    {
                        state++;
                    }
                    else if (cryStep == 1 && struggleStart + 1.2f < Time.time)
                    {
                        root._Face.SetFaceType(js5Face.JsFacePreset.苦痛中);
                        root._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 0.8f);
                        root._Emotion.Namida(true);
                        swingTime = 0.1f;

                        cryStep++;
                    }
                    else if (cryStep == 0)
                    {
                        root._Face.SetFaceType(js5Face.JsFacePreset.苦痛小);
                        root._Sound.PlayVoice(js5SndMap.VoiceMap.HY07_チャーe_驚, 0.8f);

                        cryStep++;
                    }
                }
                else if (state == 3)
                {
                    // Parenting the dummy to the hand makes the pulled part travel with the hand.
                    // The copy loop ends this pass, so the dummy is no longer matched to the body.
                    hairDummy.transform.parent = _RightHandObject.transform;

                    if (type == HairType.Front)
                    {
                        // The dummy's head and hair are offset in opposite directions so the
                        // detached part visibly separates.
                        dummyHeadTr.position -= new Vector3(0f, 0.05f, 0f);
                        dummyHair01Tr.position += new Vector3(0f, 0.03f, 0f);
                        dummyHair02Tr.position += new Vector3(0f, 0.03f, 0f);
                    }
                    else
                    {
                        dummyHeadTr.position += new Vector3(0f, 0.1f, 0f);
                    }

                    root._Live.Danger += 50f;
                    root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
                    root._Sound.PlayVoice(js5SndMap.VoiceMap.HY17_テスッe_弱, 0.8f);
                    root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING);

                    // The hair value for the part is cleared, the head snaps in the direction of
                    // the pull, and the matching world pluck counter goes up.
                    if (type == HairType.Front)
                    {
                        root._Live.HairFrontSet = 0;
                        root._BC.RotateBoneLocal("head", new Vector3(-80f, 0f, 0.0f), 0.05f, "neck");
                        _World.GR_HairFrontPluckCnt++;
                    }
                    else
                    {
                        root._Live.HairBackSet = 0;
                        root._BC.RotateBoneLocal("head", new Vector3(80f, 0f, 0.0f), 0.05f, "neck");
                        _World.GR_HairBackPluckCnt++;
                    }

                    _World.GetHUD().PrintLiftText(true, root._Live.HairFront == 1, root._Live.HairBack == 1,
                        root._Live.MyName != string.Empty);

                    _Hands.SetRightHandMoveTarget(_HangUpperTarget);


                    root._BC.RotateBoneLocal("upper_arm.L", new Vector3(90f, 0f, 0f), 0.05f, "chest");
                    root._BC.RotateBoneLocal("upper_arm.R", new Vector3(90f, 0f, 0f), 0.05f, "chest");

                    root._BC.RotateBoneLocal("thigh.L", new Vector3(150f, 0f, 0f), 0.05f, "hips");
                    root._BC.RotateBoneLocal("thigh.R", new Vector3(150f, 0f, 0f), 0.05f, "hips");

                    root._Face.SetFaceType(js5Face.JsFacePreset.怒り小);

                    // The name is restored on _TargetRoot, not on root.
                    _TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;

                    nextTime = Time.time + 0.05f;
                    
                    // HairPluckCnt is read before it is increased below: on the first pluck it is
                    // 0, so the sequence runs from state 4. On the second pluck it is 1, so it
                    // jumps to the strong reaction at state 8.
                    if (root._Live.HairPluckCnt == 0)
                    { state++; }

                    if (root._Live.HairPluckCnt == 1)
                    { state = 8; }

                    plucked = true;

                    // This flag tells czLift's calm loop to switch to danger mode once this pluck
                    // returns.
                    _SetLiftDangerMode = true;

                    root._Live.HairPluckCnt++;
                }
            }
            if (plucked) { break; }
        }

        if (!plucked) { yield break; }

        // The reaction sequence advances one state per elapsed nextTime until state 10 breaks out.
        while (plucked)
        {
            yield return null;

            // && binds tighter than ||. If the flag for the other part is set, the dummy is reset
            // and the coroutine exits without the bone and hand cleanup at the end.
            if (_PluckHairFront && type == HairType.Back || _PluckHairBack && type == HairType.Front)
            {
                ResetHairParts();
                yield break;
            }

            if (nextTime < Time.time)
            {
                // States 4 and 5 give a quick head recoil opposite to the pull, recenter the head,
                // then hold for 2 seconds.
                if (state == 4)
                {
                    if (type == HairType.Front)
                    {
                        root._BC.RotateBoneLocal("head", new Vector3(30f, 0f, 0f), 0.05f, "neck");
                    }
                    else
                    {
                        root._BC.RotateBoneLocal("head", new Vector3(-30f, 0f, 0f), 0.05f, "neck");
                    }

                    nextTime = (Time.time + 0.05f);
                    state++;
                }
                else if (state == 5)
                {
                    root._BC.RotateBoneLocal("head", new Vector3(0f, 0f, 0f), 0.05f, "neck");
                    nextTime = (Time.time + 2.0f);
                    state++;
                    waitStart = Time.time;
                    headSwing = 30f;
                }
                else if (state == 6)
                {
                    // Slow side-to-side looking (yaw ±30, 1 s per swing). It continues until 4 s
                    // after state 5.
                    root._BC.RotateBoneLocal("head", new Vector3(0f, headSwing, 0f), 1.0f, "neck");
                    root._Face.SetFaceType(js5Face.JsFacePreset.none);
                    // cryStep is 2 whenever state 3 was reached, so this voice plays once, on the
                    // first look.
                    if (cryStep == 2)
                    {
                        root._Sound.PlayVoice(js5SndMap.VoiceMap.TE03_テq, 0.5f);
                        cryStep++;
                    }
                    headSwing = -headSwing;
                    nextTime = Time.time + 1.0f;
                    if (waitStart + 4f < Time.time)
                    {
                        state++;
                    }
                }
                else if (state == 7)
                {
                    // After the head turns to face the player, state++ moves on to state 8, so a
                    // first pluck also ends with the strong reaction.
                    root._BC.RotateBoneWorld("head", _World.GetPlayerEye(), 0.2f, "neck", true);
                    root._Sound.PlayVoice(js5SndMap.VoiceMap.TE06_てーq, 0.5f);
                    nextTime = Time.time + 2.0f;
                    state++;
                }
                else if (state == 8)
                {
                    root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
                    root._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 0.8f);
                    // The strong reaction bends both forearms and pulls the thighs to 90 degrees.
                    root._BC.RotateBoneLocal("forearm.L", new Vector3(0f, -30f, -80f), 0.05f, "upper_arm.L");
                    root._BC.RotateBoneLocal("forearm.R", new Vector3(0f, 30f, 80f), 0.05f, "upper_arm.R");
                    root._BC.RotateBoneLocal("thigh.L", new Vector3(90f, 0f, 0f), 0.05f, "hips");
                    root._BC.RotateBoneLocal("thigh.R", new Vector3(90f, 0f, 0f), 0.05f, "hips");
                    state++;
                    waitStart = Time.time;
                    headSwing = 5f;
                }
                else if (state == 9)
                {
                    // Rapid head shake (yaw ±5 every 0.05 s) for 2 seconds, then state 10 ends the
                    // loop.
                    root._BC.RotateBoneLocal("head", new Vector3(-30f, headSwing, 0f), 0.05f, "neck");
                    headSwing = -headSwing;
                    nextTime = Time.time + 0.05f;
                    if (waitStart + 2f < Time.time)
                    {
                        state++;
                    }
                }
                else if (state == 10)
                {
                    break;
                }
            }
        }

        // Cleanup returns the hair roots to rest, clears any queued chest and forearm rotations,
        // and stops tears. The hand then heads back to the hang target before going home over 0.5
        // seconds.
        ResetHairParts();

        root._BC.ReturnToRotation("front_hair02", 0.0f, "head");
        root._BC.ReturnToRotation("back_hair01.L", 0.0f, "head");
        root._BC.ReturnToRotation("back_hair01.R", 0.0f, "head");
        root._BC.DequeRotate("chest");
        root._BC.DequeRotate("forearm.L");
        root._BC.DequeRotate("forearm.R");
        root._Emotion.Namida(false);

        _Hands.SetRightHandMoveTarget(_HangUpperTarget);
        _Hands.SetRightHandState(HandScript.HandState.home,0.5f);

    }
}
