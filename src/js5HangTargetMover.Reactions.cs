/*
 * Coroutines that animate a held character's reactions, driven through the bone controller, hand
 * script, face, sound and life-state objects reached from a js5Root. SpinPart flails every limb
 * except the one picked by _partNo and cycles voices with timed face resets. Ragdoll clears limb
 * rotations and reacts either to being near the ground or to how fast the joints were moving.
 * MoveHead runs a staged head-twisting sequence while _SpinHead stays true, and when hit points
 * run out it loosens the ghost head joint and marks the character dead. Once that dead state is
 * set, SpinPart and Ragdoll return at once on any later call.
 */
using UnityEngine;
using System.Collections;

public partial class js5HangTargetMover : MonoBehaviour
{
    public IEnumerator SpinPart(js5Root root) { //파츠 돌리기
        // A dead character gets no reaction, so the coroutine ends before any sound or face
        // change.
        if (root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead) yield break;
        root._Sound.PlayVoice(js5SndMap.VoiceMap.HY19_テチャァq_驚, 0.5f);
        root._Live.Namida = true;

        // The opening voice and tears play for 1.3 seconds before any limb starts moving.
        yield return new WaitForSeconds(1.3f);
        int i = 0;
        float SpinInterval = 0.1f;                  //회전 간격
        float HeadInterval = 0.3f;                  //머리 회전 간격
        float LeftLegIntervalCap = SpinInterval + 0.04f;             //왼다리 간격 그냥 살짝 타임을 언벌런스 시켜준다
        float RightLegIntervalCap = SpinInterval + 0.08f;            //오른다리
        float LeftArmInterval = SpinInterval + 0.02f;                //왼팔
        float RightArmInterval = SpinInterval + 0.06f;               //오른팔

        float headangle = 30f;                        //머리 각도의 힘  0~360
        float leftangle   = 150f;                       //왼발 각도의 힘
        float rightangle  = -150f;                      //오른발
        float Arm1Angle = 30f;                        //왼팔 각도의 힘
        float Arm2Angle = 30f;                        //오른팔

        // Each timer counts up toward its own interval, so head, legs and arms fire on separate
        // beats instead of all together.
        float HeadTimer = 0, LLTimer = 0, RLTimer = 0, LATimer = 0, RATimer = 0;
        float faceResetTime = 0f;
        float voiceCurTime = 0.0f;

        while (true) {
            // _partNo picks the one limb left still (0 left leg, 1 right leg, 2 left arm, 3 right
            // arm); any value of 4 or more also stops the head.
            if (_partNo < 4 && HeadTimer > HeadInterval) {  //0번 왼발 1번 오른발 2번 왼팔 3번 오른팔
                root._BC.RotateBoneLocal("head", new Vector3(Random.Range(-20f, 20f), headangle, 0), HeadInterval, "neck");
                // Flipping the sign after each rotation makes the next call swing the bone back
                // the other way.
                HeadTimer = 0; headangle *= -1; //회전방향교대
            }
            if (_partNo != 0 && LLTimer > LeftLegIntervalCap) {
                root._BC.RotateBoneLocal("thigh.L", new Vector3(leftangle, 0, Random.Range(-10f, 10f)), LeftLegIntervalCap, "hips");
                LLTimer = 0; leftangle *= -1;
            }
            if (_partNo != 1 && RLTimer > RightLegIntervalCap) {
                root._BC.RotateBoneLocal("thigh.R", new Vector3(rightangle, 0, Random.Range(-10f, 10f)), RightLegIntervalCap, "hips");
                RLTimer = 0; rightangle *= -1;
            }
            if (_partNo != 2 && LATimer > LeftArmInterval) {
                root._BC.RotateBoneLocal("upper_arm.L", new Vector3(Random.Range(-20f, 20f), 0, Arm1Angle), LeftArmInterval, "chest");
                LATimer = 0; Arm1Angle *= -1;
            }
            if (_partNo !=3 && RATimer > RightArmInterval) {
                root._BC.RotateBoneLocal("upper_arm.R", new Vector3(Random.Range(-20f, 20f), 0, Arm2Angle), RightArmInterval, "chest");
                RATimer = 0; Arm2Angle *= -1;
            }

            // Each pass adds deltaTime plus 0.08. At about 0.016 s per frame that is 0.096 per
            // pass, so the left leg (cap 0.14) fires every 2 passes and the head (0.3) every 4.
            HeadTimer += Time.deltaTime + SpinInterval - 0.02f;
            LLTimer += Time.deltaTime + SpinInterval - 0.02f;
            RLTimer += Time.deltaTime + SpinInterval - 0.02f;
            LATimer += Time.deltaTime + SpinInterval - 0.02f;
            RATimer += Time.deltaTime + SpinInterval - 0.02f;

            // voiceCurTime starts at 0, so the first pass plays a voice at once. The next voice
            // comes 2.5 to 3.5 seconds later.
            if (voiceCurTime < Time.time){
                root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
                float VoiceLen = root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.HY14_テーーんq_泣, js5SndMap.VoiceMap.HY26_チュワーq, js5SndMap.VoiceMap.HY27_テチャーーーq }, new float[] { 0.5f, 0.5f, 0.5f }, 0);
                voiceCurTime = Time.time + Random.Range(2.5f, 3.5f);
                // The face is held for the returned voice length plus 0.1 seconds.
                faceResetTime = Time.time + VoiceLen + 0.1f;
            }
            // This check runs after the voice block, so the starting faceResetTime of 0 is
            // replaced before it can fire. Setting it to infinity makes the reset happen once per
            // voice.
            if (faceResetTime < Time.time) {
                root._Face.SetFaceType(js5Face.JsFacePreset.普通暗い);
                faceResetTime = float.PositiveInfinity;
            }
            // The loop has no break, so this coroutine keeps running until whatever started it
            // stops it.
            yield return new WaitForSeconds(SpinInterval - 0.02f);
            i++;
        }
    }

    /// <summary>
    /// hight is compared against the field height under this mover, and jointSpeed picks the scream
    /// when the character is higher than that.
    /// </summary>
    public IEnumerator Ragdoll(js5Root root, float hight, float jointSpeed) { //땅에 닿으면
        if (root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead) yield break;
        root._BC.ReturnToRotation("front_hair02", 0f, "head");
        root._BC.ReturnToRotation("back_hair01.L", 0f, "head");
        root._BC.ReturnToRotation("back_hair01.R", 0f, "head");
        root._BC.ReturnToRotation("chest", 0f, "hips");
        root._BC.ReturnToRotation("forearm.L", 0f, "upper_arm.L");
        root._BC.ReturnToRotation("forearm.R", 0f, "upper_arm.R");
        // Rotations on the head, thighs and upper arms are dequeued rather than returned, while
        // hair, chest and forearms are snapped back with a zero duration.
        root._BC.DequeRotate("head");
        root._BC.DequeRotate("thigh.R");
        root._BC.DequeRotate("thigh.L");
        root._BC.DequeRotate("upper_arm.L");
        root._BC.DequeRotate("upper_arm.R");

        // With a field height of 2, a hight of 2.3 is below 2.5 and takes this branch; a hight of
        // 2.6 takes the scream branch.
        if(hight < _World.GetField(_transform.position).height + 0.5f) {//트윈 타겟이랑 내 정보가 쌓인 높이비교
            root._Ghost.Ragdoll(false);
            root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
            root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.C01_ちゃっr }, new float[] { 0.5f }, 0);
        }else{
            // The scream waits one frame after the rotations are cleared.
            yield return null;
            // A jointSpeed of 12 fails the first test and passes the second, so the middle voice
            // plays; a value of exactly 10 falls to the last one.
            if (jointSpeed > 15) { root._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 0.8f); }//꺄아ㅏ
            else if (jointSpeed > 10) { root._Sound.PlayVoice(js5SndMap.VoiceMap.HY19_テチャァq_驚, 0.8f); }         //꺅
            else { root._Sound.PlayVoice(js5SndMap.VoiceMap.HY13_テーq_驚, 0.8f); }                               //짜아
        }
    }

    /// <summary>
    /// angleno walks through four stages, and nexttime gates each stage step. firsttime marks
    /// whether the current stage's entry actions have already run.
    /// </summary>
    public IEnumerator MoveHead(js5Root root) { //대가리잡고 꺽기
        float LeftArmAngle = 40, RightArmAngle = 40, LeftLegAngle = 150, RightLegAngle = -150;//손따로놀고 발이나 팔이나 같이휘두름
        float headSwing = 2.5f; int angleno = 0;
        float nexttime = 0; float dtime = 0.1f;
        float stagetime = 0; //단계 시작 시각

        bool firsttime = false, finished=false, released = false;
        // The loop yields one frame before any work, so clearing _SpinHead ends it at the next
        // check, whatever the stage.
        while (_SpinHead){
            yield return null;
            if(nexttime < Time.time){
                switch (angleno){
                    // Stage 0 sets the right hand to follow the head bone and starts the twist at
                    // 40 degrees. It then waits one second before stage 1.
                    case 0:{
                        _Hands.SetRightHandMoveTarget(root._Bone.GetBone("head").go);//손의 타겟을 얘로 해
                        _Hands.SetRightHandState(HandScript.HandState.movetarget);
                        _Hands.SetRightHandPose(HandScript.RHandPose.spin); //자세 잡고
                        _Hands.ResetSpin();
                        root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
                        root._BC.RotateBoneLocal("head", new Vector3(0, 40, 0), 0.5f, "neck");
                        root._Sound.PlayVoice(js5SndMap.VoiceMap.TCH06_手ちq, 1); //실장 목잡기 보이스
                        _Hands.SetAddSpin(0f, 40, 0.5f);

                        root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60, 0, 0), 0.5f, "chest");
                        root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60, 0, 0), 0.45f, "chest");
                        root._BC.RotateBoneLocal("thigh.L", new Vector3(90, 0, 0), 0.55f, "hips");
                        root._BC.RotateBoneLocal("thigh.R", new Vector3(90, 0, 0), 0.6f, "hips");
                        nexttime = Time.time + 1; angleno++;
                        firsttime = false;
                        break;
                    }
                    case 1:{
                        if(!firsttime){
                            root._Face.SetFaceType(js5Face.JsFacePreset.オドロキ);
                            root._BC.RotateBoneLocal("head", new Vector3(0, 80f, 0), 1f, "neck");
                            root._Sound.PlayVoice(js5SndMap.VoiceMap.HY19_テチャァq_驚, 1); //꺅
                            _Hands.SetAddSpin(40, 80, 1f);
                            stagetime = Time.time; 
                            firsttime = true;
                            dtime = 0.2f;
                        }

                        // Stage 1 swings the limbs every 0.2 seconds for its first second and
                        // every 0.1 seconds after that.
                        if(stagetime + 1 < Time.time) dtime = 0.1f;
                        // This break leaves only the switch; nexttime is unchanged, so stage 2
                        // begins on the next frame.
                        if (stagetime + 2 < Time.time) { angleno++; firsttime = false; break; } //2초뒤에 리맛

                        root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60, 0, LeftArmAngle), dtime, "chest");
                        root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60, 0, RightArmAngle), dtime, "chest");
                        root._BC.RotateBoneLocal("thigh.L", new Vector3(LeftLegAngle, 0, 0), dtime, "hips");
                        root._BC.RotateBoneLocal("thigh.R", new Vector3(RightLegAngle, 0, 0), dtime, "hips");

                        headSwing *= -1f;
                        LeftLegAngle *= -1; RightLegAngle *= -1; LeftArmAngle *= -1; RightArmAngle *= -1;
                        nexttime = Time.time + dtime;//주기

                        break;
                    }
                    case 2:{
                        if (!firsttime){
                            root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
                            root._BC.RotateBoneLocal("head", new Vector3(0, 90f, 0), 1.0f, "neck");
                            root._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1); //아아~
                            _Hands.SetAddSpin(80, 90, 1f);
                            stagetime = Time.time;
                            firsttime = true;
                            dtime = 0.05f;
                        }

                        // Stage 2 swings every 0.05 seconds for one second before the final stage.
                        if (stagetime + 1 < Time.time) { angleno++; firsttime = false; break; } //1초뒤에 리맛

                        root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60, 0, LeftArmAngle), dtime, "chest");
                        root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60, 0, RightArmAngle), dtime, "chest");
                        root._BC.RotateBoneLocal("thigh.L", new Vector3(LeftLegAngle, 0, 0), dtime, "hips");
                        root._BC.RotateBoneLocal("thigh.R", new Vector3(RightLegAngle, 0, 0), dtime, "hips");

                        headSwing *= -1f;
                        LeftLegAngle *= -1; RightLegAngle *= -1; LeftArmAngle *= -1; RightArmAngle *= -1;
                        nexttime = Time.time + dtime;//주기

                        break;
                    }
                    case 3:{
                        if (!firsttime){
                        root._Face.SetFaceType(js5Face.JsFacePreset.デス);
                        root._BC.RotateBoneLocal("head", new Vector3(0, 140, 0), 0.1f, "neck");
                        _Hands.SetAddSpin(90f, 110, 0.1f);
                        root._Sound.StopVoice(); //보이스 끊고
                        root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE37_首コキャ, 1, 0);
                        stagetime = Time.time;
                        firsttime = true;
                        root._Emotion.MajiNamida(true);
                        root._Anim.SetLayerWeight(1, 0); //팔 강성 뺴주고
                        // The 35 damage is applied once, on stage 3 entry. For example, 30 hit
                        // points drop to -5, which makes finished true after this frame.
                        root._Live.HitPoints -= 35; root._Live.Tired -= 100;  //실장의 hp와 피로감 감소
                        root._Live.UnkoTankValue = 200; //똥배
                    }
                    // Stage 3 never updates nexttime, so this check runs on every frame until 0.5
                    // seconds have passed.
                    if (stagetime + 0.5f < Time.time){ //0.5초뒤에 손 때기
                        root._BC.RotateBoneLocal("upper_arm.L", new Vector3(90, 0, 0), 0.05f, "chest");
                        root._BC.RotateBoneLocal("upper_arm.R", new Vector3(90, 0, 0), 0.05f, "chest");
                        root._BC.RotateBoneLocal("thigh.L", new Vector3(150, 0, 0), 0.05f, "hips");
                        root._BC.RotateBoneLocal("thigh.R", new Vector3(150, 0, 0), 0.05f, "hips");   
                        released = true;
                    }
                    break; }
                }
            }
            // When released is set, the loop breaks before finished is recomputed, so finished
            // keeps the value from the stage 3 entry frame.
            if (released) break;
            finished = root._Live.HitPoints <= 0;  //실장 체력이 다  닳으면
        }
        if (finished)
        {
            // The twist and swing limits are structs, so each one is copied, changed and assigned
            // back for the joint to see the new value.
            CharacterJoint headJoint = root._Ghostbone.GetBone("head").go.GetComponent<CharacterJoint>();
            var llimit = headJoint.lowTwistLimit;
            llimit.limit = -40;
            headJoint.lowTwistLimit = llimit;

            var hlimit = headJoint.highTwistLimit;                                            
            hlimit.limit = 65;
            headJoint.highTwistLimit = hlimit;

            var slimit = headJoint.swing1Limit;
            slimit.limit = 45;
            headJoint.swing1Limit = slimit;
        }
        // Return durations grow from 0.1 to 0.25 seconds going outward from the head to the
        // thighs.
        root._BC.ReturnToRotation("head", 0.1f, "neck");  //헤드 축을 원래 축으로 복귀
        root._BC.ReturnToRotation("chest", 0.1f, "hips");
        root._BC.ReturnToRotation("upper_arm.L", 0.15f, "chest");
        root._BC.ReturnToRotation("upper_arm.R", 0.15f, "chest");
        root._BC.ReturnToRotation("forearm.L", 0.2f, "upper_arm.L");
        root._BC.ReturnToRotation("forearm.R", 0.2f, "upper_arm.R");
        root._BC.ReturnToRotation("thigh.R", 0.25f, "hips");
        root._BC.ReturnToRotation("thigh.L", 0.25f, "hips");

        _Hands.SetRightHandState(HandScript.HandState.home);
        if (finished){
            _World.GetHUD().PrintLiftText(false, false, false, false);
            root._Ghost.AutoRecover = false; //자동회복 중지
            root._Emotion.MajiNamida(true);
            root._Anim.SetLayerWeight(1, 0);
            // The dead state is set before the two-second wait, so any SpinPart or Ragdoll started
            // after this point returns at once.
            root._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
            yield return new WaitForSeconds(2.0f);
            root._Live.UnkoTankValue = 200; //똥배
            root._UM.OmoraFire();
            // GR_MinLivingJSTime keeps the shortest LifeTime recorded so far.
            if (root._World.GR_MinLivingJSTime > root._Live.LifeTime) root._World.GR_MinLivingJSTime = root._Live.LifeTime;//사육기간
            string s = root._Live.MyName;
            // An empty name is replaced, and names longer than 7 characters are cut to their first
            // 7.
            if (s == string.Empty) s = "이름없는 실장"; //이름이없다면
            else if (s.Length > 7) s = s.Substring(0, 7); //이름이 김 짜름
            s += " 쨩을 [목꺾기] 했습니다.\n사육기간：" + root._Live.LifeTimePrint(); //발생로그 알림
            _Hands.StopNaderi();
            root._World.PrintInfo(s); //마지막 발생로그 알림
        }
    }

    /// <summary>
    /// Sends the right hand home after a 0.5-second wait.
    /// </summary>
    public IEnumerator RightHandRestoreDelay() { //Ragdoll(땅에 닿거나 저질실장 조작가능했을때) 오른손을 원래자리로...
        yield return new WaitForSeconds(0.5f);
        _Hands.SetRightHandState(HandScript.HandState.home);
        yield break;
    }

    /// <summary>
    /// Three cycles of 0 then 90 degrees with 0.1-second waits take 0.6 seconds and leave the ear
    /// at 90.
    /// </summary>
    public IEnumerator ChangeEar(){
        for (int i = 0; i < 3; i++)
        {
            _TargetRoot._Emotion.EarAngle(0);
            yield return new WaitForSeconds(0.1f);
            _TargetRoot._Emotion.EarAngle(90);
            yield return new WaitForSeconds(0.1f);
        }
        yield break;
    }
}
