/*
 * Two coroutines on the hang-target mover script a held character's reactions, each stepping a
 * local state machine whenever Time.time passes its nextTime. HairPluckRoutine copies the
 * character's torso, head and chosen hair bones onto a dummy model every frame while the right
 * hand grips the hair and the character struggles. It then reparents the dummy to the hand, which
 * leaves it separated from the character, and updates counters, Live values and the HUD. A second
 * loop plays the aftermath before restoring bones and the hand. HeadStrokeRoutine strokes the
 * front hair, raising Happy and lowering Danger as dialogue advances, and undoes the pose when
 * _NaderiHead is cleared; for the 普通 behaviour it ends in the dead state. Both routines poll flags
 * set outside them (_PluckHairFront, _PluckHairBack, _NaderiHead) to decide when to stop.
 */
using UnityEngine;
using System.Collections;

public partial class js5HangTargetMover : MonoBehaviour
{
	/// <summary>
	/// The first loop leaves only by yield break, when both pluck flags are false, or by break at
	/// step 3. The second loop covers steps 4 to 10 and then falls through to the shared cleanup.
	/// </summary>
	private IEnumerator HairPluckRoutine( js5Root root, HairType type )
	{
		// These signed angles are negated on every struggle tick, so limbs alternate between
		// mirrored poses; for example thigh.L goes 150, -150, 150 and so on.
		float thighAngleL = 150; float thighAngleR = -150;
		float armAngleL = 40; float armAngleR = 40; float headSwing = 2.5f;
		// cryStep escalates the struggle. At 0 the first cry plays, at 1 the second cry plays
		// after 1.2 s, and at 2 the step advances after 3 s. In the aftermath it gates a single
		// voice in step 6.
		int step = 0; int cryStep = 0;

		// Starting at 0 makes the first tick run on the first frame.
		float nextTime = 0;
		float swingTime = 0.2f;
		float struggleStart = 0;
		float waitStart = 0;

		// The dummy and its bones are resolved lazily on the first pass of the loop, because which
		// dummy is used depends on type.
		GameObject dummy = null;
		Transform dummyHips = null; Transform dummySpine = null; Transform dummyChest = null;
		Transform dummyNeck = null; Transform dummyHead = null; Transform dummyFrontHair = null;
		Transform dummyFrontHair1 = null;
		Transform dummyBackHair = null; Transform dummyBackHair1 = null; Transform dummyBackHair2 = null;
		Transform dummyBackHair3 = null; Transform dummyBackHairR = null; Transform dummyBackHairR1 = null;
		Transform dummyBackHairR2 = null; Transform dummyBackHairR3 = null;

		// 必要なオブジェクトをキャッシュ．
		Transform jsHips = root._Bone.GetBone("hips").tr;
		Transform jsSpine = root._Bone.GetBone("spine").tr;
		Transform jsChest = root._Bone.GetBone("chest").tr;
		Transform jsNeck = root._Bone.GetBone("neck").tr;
		Transform jsHead = root._Bone.GetBone("head").tr;
		Transform jsFrontHair = root._Bone.GetBone("front_hair01").tr;
		Transform jsFrontHair1 = root._Bone.GetBone("front_hair02").tr;
		Transform jsBackHair = root._Bone.GetBone("back_hair01.L").tr;
		Transform jsBackHair1 = root._Bone.GetBone("back_hair02.L").tr;
		Transform jsBackHair2 = root._Bone.GetBone("back_hair03.L").tr;
		Transform jsBackHair3 = root._Bone.GetBone("back_hair04.L").tr;
		Transform jsBackHairR = root._Bone.GetBone("back_hair01.R").tr;
		Transform jsBackHairR1 = root._Bone.GetBone("back_hair02.R").tr;
		Transform jsBackHairR2 = root._Bone.GetBone("back_hair03.R").tr;
		Transform jsBackHairR3 = root._Bone.GetBone("back_hair04.R").tr;

		while(true)
		{
			// Clearing both flags ends the routine here, without the hair and hand cleanup at the
			// end of the method.
			if( !_PluckHairFront && !_PluckHairBack ) yield break;

			if( dummy == null )
			{
				// Any type other than Front uses the back-hair dummy.
				if( type == HairType.Front ) dummy = _HairFrontDummy;
				else dummy = _HairBackDummy;

				js5Bone bn = dummy.GetComponent<js5Bone>();
				dummyHips = bn.GetBone("hips").tr;	dummySpine = bn.GetBone("spine").tr; dummyChest = bn.GetBone("chest").tr;
				dummyNeck = bn.GetBone("neck").tr; dummyHead = bn.GetBone("head").tr;	 dummyFrontHair = bn.GetBone("front_hair01").tr;
				dummyFrontHair1 = bn.GetBone("front_hair02").tr;
				dummyBackHair = bn.GetBone("back_hair01.L").tr; dummyBackHair1 = bn.GetBone("back_hair02.L").tr;
				dummyBackHair2 = bn.GetBone("back_hair03.L").tr; dummyBackHair3 = bn.GetBone("back_hair04.L").tr;
				dummyBackHairR = bn.GetBone("back_hair01.R").tr; dummyBackHairR1 = bn.GetBone("back_hair02.R").tr;
				dummyBackHairR2 = bn.GetBone("back_hair03.R").tr; dummyBackHairR3 = bn.GetBone("back_hair04.R").tr;
			}

			// The pose is copied after the yield, so each frame the dummy matches the character's
			// bones as they stand in that frame. Only the hair chain matching type is copied.
			yield return null;
			dummy.transform.position = root._transform.position;
			dummyHips.position = jsHips.position;		dummySpine.position = jsSpine.position;		dummyChest.position = jsChest.position;
			dummyHips.rotation = jsHips.rotation;		dummySpine.rotation = jsSpine.rotation;		dummyChest.rotation = jsChest.rotation;
			dummyNeck.position = jsNeck.position;		dummyHead.position = jsHead.position;
			dummyNeck.rotation = jsNeck.rotation;		dummyHead.rotation = jsHead.rotation;
			if( type == HairType.Front )
			{
				dummyFrontHair.position = jsFrontHair.position; dummyFrontHair1.position = jsFrontHair1.position;
				dummyFrontHair.rotation = jsFrontHair.rotation;	dummyFrontHair1.rotation = jsFrontHair1.rotation;
			}
			else
			{
				dummyBackHair.position = jsBackHair.position; dummyBackHair1.position = jsBackHair1.position; dummyBackHair2.position = jsBackHair2.position; dummyBackHair3.position = jsBackHair3.position;
				dummyBackHair.rotation = jsBackHair.rotation; dummyBackHair1.rotation = jsBackHair1.rotation; dummyBackHair2.rotation = jsBackHair2.rotation; dummyBackHair3.rotation = jsBackHair3.rotation;

				dummyBackHairR.position = jsBackHairR.position; dummyBackHairR1.position = jsBackHairR1.position; dummyBackHairR2.position = jsBackHairR2.position; dummyBackHairR3.position = jsBackHairR3.position;
				dummyBackHairR.rotation = jsBackHairR.rotation; dummyBackHairR1.rotation = jsBackHairR1.rotation; dummyBackHairR2.rotation = jsBackHairR2.rotation; dummyBackHairR3.rotation = jsBackHairR3.rotation;
			}

			// Every state below acts once per tick and sets nextTime to space out the next one.
			if( nextTime < Time.time )
			{
				// Step 0 lifts the hair bones, sends the right hand to a hair-tip bone with a grip
				// pose, and moves on at once because nextTime is not changed.
				if( step == 0 )
				{
					if( type == HairType.Front )
					{
						root._BC.RotateBoneLocal( "front_hair02", new Vector3( -60, 0, 0 ), 0.15f, "head" );
						_Hands.SetRightHandMoveTarget( root._Bone.GetBone( "front_hair03" ).go );
						_Hands.SetRightHandState( HandScript.HandState.movetarget );
						_Hands.SetRightHandPose( HandScript.RHandPose.pick );
					}
					else
					{
						root._BC.RotateBoneLocal( "back_hair01.L", new Vector3( -20, 0, 0 ), 0.15f, "head" );
						root._BC.RotateBoneLocal( "back_hair01.R", new Vector3( -20, 0, 0 ), 0.15f, "head" );
						_Hands.SetRightHandMoveTarget( root._Bone.GetBone( "back_hair04.R" ).go );
						_Hands.SetRightHandState( HandScript.HandState.movetarget );
						_Hands.SetRightHandPose( HandScript.RHandPose.nigiri );
					}
					root._Face.SetFaceType( js5Face.JsFacePreset.笑顔中 );
					step++;
				}
				else if( step == 1 )
				{
					// The returned voice length sets the delay before struggling and stretches the
					// head turn. For example, a 1.0 s voice makes the front head turn over 1.25 s
					// and starts the struggle 1 s later.
					float voiceLength = root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{ js5SndMap.VoiceMap.TE06_てーq,
																					  js5SndMap.VoiceMap.TCA09_手u茶q }, new float[]{ 0.5f, 0.5f } );
					if( type == HairType.Front ) root._BC.RotateBoneLocal( "head", new Vector3( -40, 0, 0 ), 0.25f+voiceLength, "neck" );
					else root._BC.RotateBoneLocal( "head", new Vector3( 10, 0, 0 ), 0.5f+voiceLength, "neck" );

					root._Face.SetFaceType( js5Face.JsFacePreset.オドロキ );
					nextTime = Time.time + voiceLength;
					step++;
					// The 1.2 s and 3.0 s thresholds in step 2 are measured from the end of the
					// voice.
					struggleStart = nextTime;
				}
				else if( step == 2 )
				{
					// Dialogue starts only from the second struggle tick, because cryStep becomes
					// 1 at the end of the first.
					if( cryStep > 0 )
					{
						if( type == HairType.Front )
						{
							root._BC.RotateBoneLocal( "head", new Vector3( -40, headSwing, 0 ), swingTime, "neck" );
							if( _TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) _TargetRoot._Live.MyName = "[똥닌겐! 그 손 치우는 테챠!]";
							if( _TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.優良 ) _TargetRoot._Live.MyName = "[앞머리를 뽑으면 안되는 테챠!]";
							if( _TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.普通 ) _TargetRoot._Live.MyName = "[앞머리씨에서 손 치우는 테치!]";
						}
						else
						{
							root._BC.RotateBoneLocal( "head", new Vector3( 10, headSwing, 0 ), swingTime, "neck" );
							if( _TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) _TargetRoot._Live.MyName = "[세레브한 뒷머리는 안되는 테챠!]";
							if( _TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.優良 ) _TargetRoot._Live.MyName = "[뒷머리를 가져가지 마는 테챠!]";
							if( _TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.普通 ) _TargetRoot._Live.MyName = "[소중한 뒷머리씨는 다메 테챠!]";
						}
					}
					// Each tick swings the arms, legs and head toward the current signed angles
					// over swingTime.
					root._BC.RotateBoneLocal( "upper_arm.L", new Vector3( 60, 0, armAngleL ), swingTime, "chest" );
					root._BC.RotateBoneLocal( "upper_arm.R", new Vector3( 60, 0, armAngleR ), swingTime, "chest" );
					root._BC.RotateBoneLocal( "thigh.L", new Vector3( thighAngleL, 0, 0 ), swingTime, "hips" );
					root._BC.RotateBoneLocal( "thigh.R", new Vector3( thighAngleR, 0, 0 ), swingTime, "hips" );

					headSwing *= -1;	thighAngleL *= -1; thighAngleR *= -1;	armAngleL *= -1; armAngleR *= -1;
					// The next tick comes 0.02 s before the swing finishes, so ticks arrive every
					// 0.18 s, or every 0.08 s after the second cry shortens swingTime.
					nextTime = Time.time + swingTime - 0.02f;

					// Example: if struggleStart is 5.0, the first cry plays on the first tick, the
					// second after 6.2, and step 3 is reached on the first tick after 8.0.
					if( cryStep == 2 && struggleStart + 3.0f < Time.time )
					{
						step++;
					}
					else if( cryStep == 1 && struggleStart + 1.2f < Time.time )
					{
						root._Face.SetFaceType( js5Face.JsFacePreset.苦痛中 );
						root._Sound.PlayVoice( 	js5SndMap.VoiceMap.HY15_テギャーーーq, 0.8f );
						root._Emotion.Namida( true );
						swingTime = 0.1f;
						cryStep++;
					}
					else if( cryStep == 0 )
					{
						root._Face.SetFaceType( js5Face.JsFacePreset.苦痛小 );
						root._Sound.PlayVoice( 	js5SndMap.VoiceMap.HY07_チャーe_驚, 0.8f );
						cryStep++;
					}
				}
				else if( step == 3 )
				{
					// Parenting the dummy to the hand object makes it follow the hand. The offsets
					// below push its head and hair apart, and the per-frame copy stops because the
					// first loop ends in this step.
					dummy.transform.parent = _RightHandObject.transform;
					
					if( type == HairType.Front )
					{
						dummyHead.position -= new Vector3( 0, 0.05f, 0 );
						dummyFrontHair.position += new Vector3( 0, 0.03f, 0 );
						dummyFrontHair1.position += new Vector3( 0, 0.03f, 0 );
					}
					else
					{
						dummyHead.position += new Vector3( 0, 0.1f, 0 );
					}

					// A pluck adds 50 to Danger and removes 150 from Happy.
					root._Live.Danger += 50;
					root._Live.Happy -= 150f;
					root._Face.SetFaceType( js5Face.JsFacePreset.苦痛大 );
					root._Sound.PlayVoice( 			js5SndMap.VoiceMap.HY17_テスッe_弱, 0.8f );
					root._Sound.PlayEffect( 0,		js5SndMap.EffectMap.SE36_SNAPPING, 1f, 0f );

					if( type == HairType.Front )
					{
						// Setting HairFrontSet to 0 and incrementing the world pluck counter are
						// the per-type results. The name is restored from OrigName before the HUD
						// reads it.
						root._Live.HairFrontSet = 0;
						root._BC.RotateBoneLocal( "head", new Vector3( -80, 0, 0 ), 0.05f, "neck" );
						_World.GR_HairFrontPluckCnt++;
						_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
					}
					else
					{
						root._Live.HairBackSet = 0;
						root._BC.RotateBoneLocal( "head", new Vector3( 80, 0, 0 ), 0.05f, "neck" );
						_World.GR_HairBackPluckCnt++;
						_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
					}
					// The HUD flags come from HairFront and HairBack being exactly 1 and from
					// MyName being non-empty.
					_World.GetHUD().PrintLiftText( true, (root._Live.HairFront==1), (root._Live.HairBack==1), (root._Live.MyName!=string.Empty));

					_Hands.SetRightHandMoveTarget( _HangUpperTarget );
					root._BC.RotateBoneLocal( "upper_arm.L", new Vector3( 90, 0, 0 ), 0.05f, "chest" );
					root._BC.RotateBoneLocal( "upper_arm.R", new Vector3( 90, 0, 0 ), 0.05f, "chest" );
					root._BC.RotateBoneLocal( "thigh.L", new Vector3( 150, 0, 0 ), 0.05f, "hips" );
					root._BC.RotateBoneLocal( "thigh.R", new Vector3( 150, 0, 0 ), 0.05f, "hips" );
					root._Face.SetFaceType( js5Face.JsFacePreset.怒り小 );
					nextTime = Time.time + 0.05f;

					// HairPluckCnt is checked before it is incremented. The first pluck takes the
					// full aftermath from step 4, and the second jumps straight to the writhing at
					// step 8.
					if( root._Live.HairPluckCnt == 0 )	step++;
					if( root._Live.HairPluckCnt == 1 )	step=8;
					_SetLiftDangerMode = true;
					root._Live.HairPluckCnt++;
					// Leaving the loop here keeps step, nextTime and cryStep for the second loop.
					break;
				}
			}
		}

		while(true)
		{
			yield return null;

			// Switching to the other hair type's flag resets the hair parts and ends the routine,
			// skipping the cleanup at the end.
			if( ( _PluckHairFront && type == HairType.Back ) || ( _PluckHairBack && type == HairType.Front ) )
			{
				ResetHairParts();
				yield break;
			}

			if( nextTime < Time.time )
			{
				// The head recoils opposite to the pluck jerk: front was -80 then +30, and back
				// was +80 then -30.
				if( step == 4 )
				{
					if( type == HairType.Front ) root._BC.RotateBoneLocal( "head", new Vector3( 30, 0, 0 ), 0.05f, "neck" );
					else root._BC.RotateBoneLocal( "head", new Vector3( -30, 0, 0 ), 0.05f, "neck" );

					nextTime = Time.time + 0.05f;
					step++;
				}
				else if( step == 5 ) // 少し停止
				{
					root._BC.RotateBoneLocal( "head", new Vector3( 0, 0, 0 ), 0.05f, "neck" );
					// The 2 s pause and waitStart together bound step 6. headSwing is reset to 30
					// for the side-to-side looking.
					nextTime = Time.time + 2;
					step++;
					waitStart = Time.time;
					headSwing = 30;
				}
				else if( step == 6 )
				{
					// Every 1 s the head turns to ±30 yaw. The step ends on the first tick more
					// than 4 s after waitStart, which covers the 2 s pause plus about two to three
					// turns.
					root._BC.RotateBoneLocal( "head", new Vector3( 0, headSwing, 0 ), 1, "neck" );
					root._Face.SetFaceType( js5Face.JsFacePreset.none );
					// cryStep is 2 whenever this loop is reached, so this voice plays once and
					// then cryStep becomes 3.
					if( cryStep == 2 )
					{
						root._Sound.PlayVoice( js5SndMap.VoiceMap.TE03_テq, 0.5f );
						cryStep++;
					}
					headSwing *= -1;
					nextTime = Time.time + 1f;
					if( waitStart + 4 < Time.time )
					{
						step++;
					}
				}
				else if( step == 7 )
				{
					// The head is turned in world space toward the player's eye position.
					root._BC.RotateBoneWorld( "head", _World.GetPlayerEye(), 0.2f, "neck", true );

					root._Sound.PlayVoice( 			js5SndMap.VoiceMap.TE06_てーq, 0.5f );
					nextTime = Time.time + 2;
					step++;
				}
				else if( step == 8 ) // 髪の毛抜かれ
				{
					// No nextTime is set, so step 9 runs on the next frame. headSwing 5 gives
					// small writhing yaw.
					root._Face.SetFaceType( js5Face.JsFacePreset.苦痛大 );
					root._Sound.PlayVoice( 		js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 0.8f );

					root._BC.RotateBoneLocal( "forearm.L", new Vector3( 0, -30,-80 ), 0.05f, "upper_arm.L" );
					root._BC.RotateBoneLocal( "forearm.R", new Vector3( 0,  30, 80 ), 0.05f, "upper_arm.R" );
					root._BC.RotateBoneLocal( "thigh.L", new Vector3( 90, 0, 0 ), 0.05f, "hips" );
					root._BC.RotateBoneLocal( "thigh.R", new Vector3( 90, 0, 0 ), 0.05f, "hips" );

					step++;
					waitStart = Time.time;
					headSwing = 5;
				}
				else if( step == 9 ) // もだえる
				{
					// The head shakes ±5 every 0.05 s until 2 s after step 8 began.
					root._BC.RotateBoneLocal( "head", new Vector3( -30, headSwing, 0 ), 0.05f, "neck" );
					headSwing *= -1;

					nextTime = Time.time + 0.05f;

					if( waitStart + 2 < Time.time )
					{
						step++;
					}
				}
				else if( step == 10 )
				{
					// Step 10 exits to the cleanup below.
					break;
				}
			}
		}

		// The hair bones snap back with a duration of 0, the queued chest and forearm rotations
		// are dropped, tears are turned off, and the hand returns home over 0.5 s.
		ResetHairParts();
		root._BC.ReturnToRotation( "front_hair02", 0, "head" );
		root._BC.ReturnToRotation( "back_hair01.L", 0, "head" );
		root._BC.ReturnToRotation( "back_hair01.R", 0, "head" );
		root._BC.DequeRotate( "chest" );
		root._BC.DequeRotate( "forearm.L" );
		root._BC.DequeRotate( "forearm.R" );
		root._Emotion.Namida( false );
		_Hands.SetRightHandMoveTarget( _HangUpperTarget );
		_Hands.SetRightHandState( HandScript.HandState.home, 0.5f );
	}

	/// <summary>
	/// The loop leaves by yield break when _NaderiHead is cleared, which undoes the pose. It
	/// reaches the death sequence after the loop only by break at step 99.
	/// </summary>
	private IEnumerator HeadStrokeRoutine( js5Root root )
	{
		float nextTime=0; // timer
		float shakeTime=0;
		float chestSwing=1.5f;
		float voiceTime=0;
		int step=0;
		int voiceStep=0;

		while(true)
		{
			// 色々止める．
			if( !_NaderiHead )
			{
				// The stop check runs before the yield on every pass, so clearing _NaderiHead
				// takes effect within one frame.
				_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
				root._Emotion.Namida( false );
				_Hands.StopNaderi();

				_Hands.SetRightHandState( HandScript.HandState.home, 0.1f );
				root._Emotion.HohoAka( false );
				// 手も下げる．
				root._BC.ReturnToRotation( "upper_arm.L", 0.1f, "chest" );
				root._BC.ReturnToRotation( "upper_arm.R", 0.1f, "chest" );
				root._BC.ReturnToRotation( "forearm.L", 0.1f, "upper_arm.L" );
				root._BC.ReturnToRotation( "forearm.R", 0.1f, "upper_arm.R" );
				yield break;
			}

			yield return null;

			if( nextTime < Time.time ) // 撫でられモーション
			{
				if( step == 0 )
				{
					_Hands.SetRightHandMoveTarget( root._Bone.GetBone( "front_hair01" ).go );
					_Hands.SetRightHandState( HandScript.HandState.movetarget );
					_Hands.SetRightHandPose( HandScript.RHandPose.naderi );
					step++;
					nextTime = Time.time + 0.25f;
				}
				else if( step == 1 )
				{
					// Stroking starts 0.25 s after the hand is sent, giving it time to reach the
					// front hair.
					_Hands.StartNaderi();
					step++;
					nextTime = Time.time + 0.1f;
				}
				else if( step == 2 ) // 戸惑いモーション
				{
					root._Sound.PlayVoice( 	js5SndMap.VoiceMap.C06_ちゃーあq );
					root._Face.SetFaceType( js5Face.JsFacePreset.半目寝ぼけ );
					root._BC.RotateBoneLocal( "upper_arm.L", new Vector3( 90,  0, 0 ), 0.1f, "chest" );
					root._BC.RotateBoneLocal( "upper_arm.R", new Vector3( 90,  0, 0 ), 0.1f, "chest" );
					root._BC.RotateBoneLocal( "forearm.L", new Vector3( 0,  -30, -50 ), 0.2f, "upper_arm.L" );
					root._BC.RotateBoneLocal( "forearm.R", new Vector3( 0,  30, 50 ), 0.2f, "upper_arm.R" );
					root._BC.RotateBoneLocal( "thigh.L", new Vector3( 150,  0, 20 ), 0.1f, "hips" );
					root._BC.RotateBoneLocal( "thigh.R", new Vector3( 150,  0, -20 ), 0.1f, "hips" );
					step++;
					// voiceTime equals nextTime, so the first voice in step 3 comes 2 s after this
					// random 0.5–2 s delay ends.
					nextTime = Time.time + Random.Range( 0.5f, 2f );
					voiceTime = nextTime;
					voiceStep = 0;
					_LiftDangerMode = false;
					_SetLiftDangerMode = false;
					_TargetRoot._Live.MyName = "[테에?]";
				}
				else if( step == 3 )
				{
					// Each time 2 s pass since the last voice, voiceStep advances. Voices 0 to 2
					// set a line in MyName chosen by JSBEhav, with 糞蟲, 普通, and any other value as
					// the three cases.
					if( voiceTime + 2.0f < Time.time )
					{
						if( voiceStep == 0 )
						{
							root._Sound.PlayVoice( 			js5SndMap.VoiceMap.C04_茶亜qu );
							if( root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 )
								_TargetRoot._Live.MyName = "[테프프~]";
							else if( root._Live.JSBEhav == js5LiveMgr.JSBehavType.普通 )
								_TargetRoot._Live.MyName = "[아야아야는 싫은 테치]";
							else
								_TargetRoot._Live.MyName = "[주인사마의 손길인 테치]";
						}
						if( voiceStep == 1 )
						{
							root._Sound.PlayVoice( 			js5SndMap.VoiceMap.TCH09_手っ地ーq );
							if( root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 )
								_TargetRoot._Live.MyName = "[똥닌겐이 제법인 테치!]";
							else if( root._Live.JSBEhav == js5LiveMgr.JSBehavType.普通 )
								_TargetRoot._Live.MyName = "[좀 힘든 테치..]";
							else
								_TargetRoot._Live.MyName = "[기분 좋은 테츄!]";
						}
						if( voiceStep == 2 )
						{
							root._Sound.PlayVoice( 			js5SndMap.VoiceMap.TCU05_テチュゥq );
							if( root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 )
								_TargetRoot._Live.MyName = "[와타시에게 메로메로된 테치?]";
							else if( root._Live.JSBEhav == js5LiveMgr.JSBehavType.普通 )
								_TargetRoot._Live.MyName = "[가..가버리는 테치]";
							else
								_TargetRoot._Live.MyName = "[좀 더 해주시는 테치!!]";
						}

						// From voiceStep 3 every voice event plays TH02. From 4 it also plays a
						// random pick among TE07 and two none entries, and restores the name.
						if( voiceStep >= 3 )
						{
							root._Sound.PlayVoice( 					js5SndMap.VoiceMap.TH02_テ火q );
						}

						if( voiceStep >= 4 )
						{
							root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[3]{	js5SndMap.VoiceMap.TE07_てっr,
																					js5SndMap.VoiceMap.none,	
																					js5SndMap.VoiceMap.none } );
							_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
						}
						
						voiceStep++;
						voiceTime = Time.time;
						// Each voice event adds 10 to Happy and removes 10 from Danger. For
						// behaviours other than 普通 this repeats for as long as stroking continues.
						root._Live.Happy += 10;
						root._Live.Danger -= 10;
					}

					// The head shakes every 0.3 s, with yaw following the stroke direction times
					// 10. For 普通 the shaking stops once voiceStep reaches 2.
					if( shakeTime < Time.time ) // 少しぷるぷる震える
					{
						if( root._Live.JSBEhav != js5LiveMgr.JSBehavType.普通 || voiceStep < 2 )
							root._BC.RotateBoneLocal( "head", new Vector3( Random.Range(-15f,0f), 10*_Hands.GetNaderiDir(), Random.Range(-5f,5f) ), 0.25f, "neck" );
						shakeTime = Time.time + 0.3f;
					}

					if( voiceStep == 0 )
					{
						root._Face.SetFaceType( js5Face.JsFacePreset.笑顔中 ); // 顔 + 笑顔中
					}
					
					if( voiceStep == 1 )
					{
						root._Face.SetFaceType( js5Face.JsFacePreset.笑顔大 ); // 顔 + 笑顔大
						root._BC.RotateBoneLocal( "chest", new Vector3( 0, chestSwing, 0 ), 0.1f, "hips" );
						chestSwing*=-1;
					}
					
					if( voiceStep >= 2 )
					{
						root._Face.SetFaceType( js5Face.JsFacePreset.恍惚 ); // 顔 + 恍惚
						root._BC.RotateBoneLocal( "chest", new Vector3( 0, chestSwing, 0 ), 0.05f, "hips" );
						chestSwing*=-1;
						// For 糞蟲, UnkoTankValue is set to 200 on every 0.05 s tick from voiceStep
						// 2 onward.
						if( root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) root._Live.UnkoTankValue = 200f;
					}

					if( voiceStep == 3 && root._Live.JSBEhav == js5LiveMgr.JSBehavType.普通 )
					{
						root._Emotion.Namida( true );
					}
					
					// 糞蟲は最後にうんちしてしまう．
					if( voiceStep == 4 && root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) { root._Live.UnkoTankValue = 200f; }

					// 普通の場合は終了．
					if( voiceStep == 4 && root._Live.JSBEhav == js5LiveMgr.JSBehavType.普通 )
					{
						_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
						step = 99;
					}
					
					nextTime = Time.time + 0.05f;
				}
				else if( step == 99 ) // ヤられた目
				{
					// Step 99 disables ghost auto-recovery, sets animation layer 1 weight to 0 and
					// marks the character dead before leaving the loop.
					root._Sound.PlayEffect(	0,	js5SndMap.EffectMap.SE29_Pakin, 0f, 0f );
					root._Ghost.AutoRecover = false;
					root._Emotion.Namida( true );
					root._Anim.SetLayerWeight( 1, 0 );
					root._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
					_Hands.SetRightHandState( HandScript.HandState.home, 0f );
					break;
				}
			}
		}

		// After 2 s the pose is returned and the HUD lift text is cleared. OmoraFire then runs
		// twice, 2 s apart, with UnkoTankValue set to 200 each time.
		yield return new WaitForSeconds( 2f );

		root._BC.ReturnToRotation( "head", 0.1f, "neck" );
		root._BC.ReturnToRotation( "chest", 0.1f, "hips" );
		root._BC.ReturnToRotation( "upper_arm.L", 0.15f, "chest" );
		root._BC.ReturnToRotation( "upper_arm.R", 0.15f, "chest" );
		root._BC.ReturnToRotation( "forearm.L", 0.2f, "upper_arm.L" );
		root._BC.ReturnToRotation( "forearm.R", 0.2f, "upper_arm.R" );
		root._BC.ReturnToRotation( "thigh.R", 0.25f, "hips" );
		root._BC.ReturnToRotation( "thigh.L", 0.25f, "hips" );
		_World.GetHUD().PrintLiftText( false, false, false, false );

		yield return new WaitForSeconds( 2f );

		root._Live.UnkoTankValue = 200f;
		root._UM.OmoraFire();

		yield return new WaitForSeconds( 2f );

		root._Live.UnkoTankValue = 200f;
		root._UM.OmoraFire();
		// GR_MinLivingJSTime keeps the shortest LifeTime seen.
		if( root._World.GR_MinLivingJSTime > root._Live.LifeTime )
		{
			root._World.GR_MinLivingJSTime = root._Live.LifeTime;
		}

		string message = root._Live.MyName;
		// An empty name falls back to a default label, and a name longer than 7 characters keeps
		// only its first 7; for example, a 10-character name is cut to 7.
		if( message == string.Empty ) message = "이름없는 실장";
		else if( message.Length > 7 ) message = message.Substring( 0, 7 );
		message = message + " 쨩이 [승천]했습니다.\n사육기간：" + root._Live.LifeTimePrint();
		_Hands.StopNaderi();
		root._World.PrintInfo( message, null );
	}
}
