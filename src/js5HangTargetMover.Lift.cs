using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class js5HangTargetMover : MonoBehaviour {

    IEnumerator czLift(js5Root root)
    {
        if (root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead)
        { yield break; }

        _World.GetHUD().PrintLiftText(true, root._Live.HairFront == 1, root._Live.HairBack == 1,
            root._Live.MyName != string.Empty);

        _LiftDangerMode = false;
        if (root._Think.DLevel != js5Think.JSDangerLegel.low && root._Think.DLevel != js5Think.JSDangerLegel.none)
        { _LiftDangerMode = true; }

        if (_LiftDangerMode)
        { root._Sound.PlayVoice(js5SndMap.VoiceMap.HY19_テチャァq_驚, 0.5f); }
        else
        { root._Sound.PlayVoice(js5SndMap.VoiceMap.TCH06_手ちq, 0.5f); }

        yield return new WaitForSeconds(0.1f);

        string lastName = root._Live.MyName;

        while (true)
        {
            int loopCount = 0;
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
            float nextVoiceTime = 0f;
            float faceResetTime = 0f;

            if (!_LiftDangerMode)
            {
                float baseSpan = 0.2f;
                float thighLSpan = baseSpan + 0.04f;
                float thighRSpan = baseSpan + 0.08f;
                float armLSpan = baseSpan + 0.02f;
                float armRSpan = baseSpan + 0.06f;
                float chestSpan = baseSpan;
                armLAngle = armRAngle = 5f;

                while (true)
                {
                    // 顔の回転
                    root._BC.RotateBoneWorld("head", _World.GetPlayerEye(), 0.2f, "neck", true);

                    if (chestTime > chestSpan)
                    {
                        root._BC.RotateBoneLocal("chest", new Vector3(UnityEngine.Random.Range(-15f, 0f), 0f, chestAngle), chestSpan * 2, "hips");
                        chestTime = 0f;
                        chestAngle *= -1;
                    }
                    if (armLTime > armLSpan)
                    {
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

                    headTime += Time.deltaTime + baseSpan - 0.02f;
                    chestTime += (Time.deltaTime + baseSpan - 0.02f) / 2f;
                    thighLTime += Time.deltaTime + baseSpan - 0.02f;
                    thighRTime += Time.deltaTime + baseSpan - 0.02f;
                    armLTime += Time.deltaTime + baseSpan - 0.02f;
                    armRTime += Time.deltaTime + baseSpan - 0.02f;

                    if (nextVoiceTime < Time.time)
                    {
                        // 顔の変化
                        root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);

                        float speakLength = root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[6] {
                                                                            js5SndMap.VoiceMap.TCH01_テちぃ,
                                                                            js5SndMap.VoiceMap.TCU03_テチュqu_短,
                                                                            js5SndMap.VoiceMap.C05_ちゃーd,
                                                                            js5SndMap.VoiceMap.none,
                                                                            js5SndMap.VoiceMap.none,
                                                                            js5SndMap.VoiceMap.none },
                                                                        new float[6] { 0.5f, 0.5f, 0.5f, 0f, 0f, 0f });

                        nextVoiceTime = Time.time + UnityEngine.Random.Range(2.5f, 3.5f);
                        faceResetTime = Time.time + speakLength + 0.1f;
                    }
                    if (faceResetTime < Time.time)
                    {
                        // 顔の変化
                        root._Face.SetFaceType(js5Face.JsFacePreset.普通明るい);
                        faceResetTime = Mathf.Infinity;
                    }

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
                        if (_SetLiftDangerMode)
                        { break; }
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
                }

                _LiftDangerMode = true;
            }
            else
            {
                float baseSpan = 0.1f;
                float headSpan = 0.3f;
                float thighLSpan = baseSpan + 0.04f;
                float thighRSpan = baseSpan + 0.08f;
                float armLSpan = baseSpan + 0.02f;
                float armRSpan = baseSpan + 0.06f;
                float chestSpan = baseSpan + 0.05f;

                while (true)
                {
                    // 顔の回転
                    if (headTime > headSpan)
                    {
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

                    if (!_LiftDangerMode && !_SetLiftDangerMode)
                    { break; }
                }

                root._BC.ReturnToRotation("upper_arm.L", 0f, "chest");
                root._BC.ReturnToRotation("upper_arm.R", 0f, "chest");
                root._BC.ReturnToRotation("chest", 0f, "hips");
                root._BC.ReturnToRotation("head", 0f, "neck");
            }
        }
    }

    IEnumerator czPluckHair(HairType type, js5Root root)
    {
        Transform chesttr, hipstr;
        Transform neckTr, headTr, hair01Tr, hair02Tr;
        Transform backHair01LTr, backHair02LTr, backHair03LTr, backHair04LTr;
        Transform backHair01RTr, backHair02RTr, backHair03RTr, backHair04RTr;
        Transform spineTr;

        GameObject cameraObj = null;

        Transform dumpHipsTr = null;
        Transform dumpChestTr = null;
        Transform dumpNeckTr = null;
        Transform dumpHeadTr = null;
        Transform dumpHair01Tr = null;
        Transform dumpHair02Tr = null;
        Transform dumpBackHair01LTr = null;
        Transform dumpBackHair02LTr = null;
        Transform dumpBackHair03LTr = null;
        Transform dumpBackHair04LTr = null;
        Transform dumpBackHair01RTr = null;
        Transform dumpBackHair02RTr = null;
        Transform dumpBackHair03RTr = null;
        Transform dumpBackHair04RTr = null;
        Transform dumpSpineTr = null;

        js5Bone boneparam;

        float cxA = 150f;
        float cxB = -150f;
        float arx = 40f;
        float alx = 40f;

        float ry = 2.5f;

        int state = 0;
        int subseq = 0;

        float queue = 0.0f;
        float ypsq = 0.2f;
        float wait = 0.0f;
        float freezone = 0.0F;
        bool lagFrameOn = false;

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

        while (_PluckHairFront || _PluckHairBack)
        {
            if (cameraObj == null)
            {
                if (type == HairType.Front)
                { cameraObj = _HairFrontDummy; }
                else
                { cameraObj = _HairBackDummy; }

                boneparam = cameraObj.GetComponent<js5Bone>();
                dumpHipsTr = boneparam.GetBone("hips").tr;
                dumpSpineTr = boneparam.GetBone("spine").tr;
                dumpChestTr = boneparam.GetBone("chest").tr;
                dumpNeckTr = boneparam.GetBone("neck").tr;
                dumpHeadTr = boneparam.GetBone("head").tr;
                dumpHair01Tr = boneparam.GetBone("front_hair01").tr;
                dumpHair02Tr = boneparam.GetBone("front_hair02").tr;
                dumpBackHair01LTr = boneparam.GetBone("back_hair01.L").tr;
                dumpBackHair02LTr = boneparam.GetBone("back_hair02.L").tr;
                dumpBackHair03LTr = boneparam.GetBone("back_hair03.L").tr;
                dumpBackHair04LTr = boneparam.GetBone("back_hair04.L").tr;
                dumpBackHair01RTr = boneparam.GetBone("back_hair01.R").tr;
                dumpBackHair02RTr = boneparam.GetBone("back_hair02.R").tr;
                dumpBackHair03RTr = boneparam.GetBone("back_hair03.R").tr;
                dumpBackHair04RTr = boneparam.GetBone("back_hair04.R").tr;
            }

            yield return null;

            if (cameraObj != null)
            {
                cameraObj.transform.position = root._transform.position;

                dumpHipsTr.position = hipstr.position;
                dumpSpineTr.position = spineTr.position;
                dumpChestTr.position = chesttr.position;
                dumpHipsTr.rotation = hipstr.rotation;
                dumpSpineTr.rotation = spineTr.rotation;
                dumpChestTr.rotation = chesttr.rotation;

                dumpNeckTr.position = neckTr.position;
                dumpHeadTr.position = headTr.position;
                dumpNeckTr.rotation = neckTr.rotation;
                dumpHeadTr.rotation = headTr.rotation;

                if (type == HairType.Front)
                {
                    dumpHair01Tr.position = hair01Tr.position;
                    dumpHair02Tr.position = hair02Tr.position;
                    dumpHair01Tr.rotation = hair01Tr.rotation;
                    dumpHair02Tr.rotation = hair02Tr.rotation;
                }
                else
                {
                    dumpBackHair01LTr.position = backHair01LTr.position;
                    dumpBackHair02LTr.position = backHair02LTr.position;
                    dumpBackHair03LTr.position = backHair03LTr.position;
                    dumpBackHair04LTr.position = backHair04LTr.position;
                    dumpBackHair01LTr.rotation = backHair01LTr.rotation;
                    dumpBackHair02LTr.rotation = backHair02LTr.rotation;
                    dumpBackHair03LTr.rotation = backHair03LTr.rotation;
                    dumpBackHair04LTr.rotation = backHair04LTr.rotation;

                    dumpBackHair01RTr.position = backHair01RTr.position;
                    dumpBackHair02RTr.position = backHair02RTr.position;
                    dumpBackHair03RTr.position = backHair03RTr.position;
                    dumpBackHair04RTr.position = backHair04RTr.position;
                    dumpBackHair01RTr.rotation = backHair01RTr.rotation;
                    dumpBackHair02RTr.rotation = backHair02RTr.rotation;
                    dumpBackHair03RTr.rotation = backHair03RTr.rotation;
                    dumpBackHair04RTr.rotation = backHair04RTr.rotation;
                }
            }

            if (queue < Time.time)
            {
                if (state == 0)
                {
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

                     queue = (Time.time + appearDelay);
                    state++;
                    freezone = queue;
                }
                else if (state == 2)
                {
                    if (subseq > 0)
                    {
                        if (type == HairType.Front)
                        {
                            root._BC.RotateBoneLocal("head", new Vector3(-40f, ry, 0f), ypsq, "neck");
                        }
                        else
                        {
                            root._BC.RotateBoneLocal("head", new Vector3(10f, ry, 0f), ypsq, "neck");
                        }
                    }

                    root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, arx), ypsq, "chest");
                    root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, alx), ypsq, "chest");

                    root._BC.RotateBoneLocal("thigh.L", new Vector3(cxA, 0f, 0f), ypsq, "hips");
                    root._BC.RotateBoneLocal("thigh.R", new Vector3(cxB, 0f, 0f), ypsq, "hips");

                    ry = -ry;
                    cxA = -cxA;
                    cxB = -cxB;
                    arx = -arx;
                    alx = -alx;

                    queue = Time.time + ypsq - 0.02f;

                    if (subseq == 2 && freezone + 3.0f < Time.time)
                    {
                        state++;
                    }
                    else if (subseq == 1 && freezone + 1.2f < Time.time)
                    {
                        root._Face.SetFaceType(js5Face.JsFacePreset.苦痛中);
                        root._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 0.8f);
                        root._Emotion.Namida(true);
                        ypsq = 0.1f;

                        subseq++;
                    }
                    else if (subseq == 0)
                    {
                        root._Face.SetFaceType(js5Face.JsFacePreset.苦痛小);
                        root._Sound.PlayVoice(js5SndMap.VoiceMap.HY07_チャーe_驚, 0.8f);

                        subseq++;
                    }
                }
                else if (state == 3)
                {
                    cameraObj.transform.parent = _RightHandObject.transform;

                    if (type == HairType.Front)
                    {
                        dumpHeadTr.position -= new Vector3(0f, 0.05f, 0f);
                        dumpHair01Tr.position += new Vector3(0f, 0.03f, 0f);
                        dumpHair02Tr.position += new Vector3(0f, 0.03f, 0f);
                    }
                    else
                    {
                        dumpHeadTr.position += new Vector3(0f, 0.1f, 0f);
                    }

                    root._Live.Danger += 50f;
                    root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
                    root._Sound.PlayVoice(js5SndMap.VoiceMap.HY17_テスッe_弱, 0.8f);
                    root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING);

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

                    _TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;

                    queue = Time.time + 0.05f;
                    
                    if (root._Live.HairPluckCnt == 0)
                    { state++; }

                    if (root._Live.HairPluckCnt == 1)
                    { state = 8; }

                    lagFrameOn = true;

                    _SetLiftDangerMode = true;

                    root._Live.HairPluckCnt++;
                }
            }
            if (lagFrameOn) { break; }
        }

        if (!lagFrameOn) { yield break; }

        while (lagFrameOn)
        {
            yield return null;

            if (_PluckHairFront && type == HairType.Back || _PluckHairBack && type == HairType.Front)
            {
                ResetHairParts();
                yield break;
            }

            if (queue < Time.time)
            {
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

                    queue = (Time.time + 0.05f);
                    state++;
                }
                else if (state == 5)
                {
                    root._BC.RotateBoneLocal("head", new Vector3(0f, 0f, 0f), 0.05f, "neck");
                    queue = (Time.time + 2.0f);
                    state++;
                    wait = Time.time;
                    ry = 30f;
                }
                else if (state == 6)
                {
                    root._BC.RotateBoneLocal("head", new Vector3(0f, ry, 0f), 1.0f, "neck");
                    root._Face.SetFaceType(js5Face.JsFacePreset.none);
                    if (subseq == 2)
                    {
                        root._Sound.PlayVoice(js5SndMap.VoiceMap.TE03_テq, 0.5f);
                        subseq++;
                    }
                    ry = -ry;
                    queue = Time.time + 1.0f;
                    if (wait + 4f < Time.time)
                    {
                        state++;
                    }
                }
                else if (state == 7)
                {
                    root._BC.RotateBoneWorld("head", _World.GetPlayerEye(), 0.2f, "neck", true);
                    root._Sound.PlayVoice(js5SndMap.VoiceMap.TE06_てーq, 0.5f);
                    queue = Time.time + 2.0f;
                    state++;
                }
                else if (state == 8)
                {
                    root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
                    root._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 0.8f);
                    root._BC.RotateBoneLocal("forearm.L", new Vector3(0f, -30f, -80f), 0.05f, "upper_arm.L");
                    root._BC.RotateBoneLocal("forearm.R", new Vector3(0f, 30f, 80f), 0.05f, "upper_arm.R");
                    root._BC.RotateBoneLocal("thigh.L", new Vector3(90f, 0f, 0f), 0.05f, "hips");
                    root._BC.RotateBoneLocal("thigh.R", new Vector3(90f, 0f, 0f), 0.05f, "hips");
                    state++;
                    wait = Time.time;
                    ry = 5f;
                }
                else if (state == 9)
                {
                    root._BC.RotateBoneLocal("head", new Vector3(-30f, ry, 0f), 0.05f, "neck");
                    ry = -ry;
                    queue = Time.time + 0.05f;
                    if (wait + 2f < Time.time)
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
