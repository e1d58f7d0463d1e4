/*
 * Coroutines that animate a character's limbs, voice and face while it is lifted, hung or settled.
 * czLiftUpAnimation swings head, chest, arms and legs on staggered timers and plays timed voices
 * with matching faces. It switches between a calm branch and a distressed branch, driven by the
 * shared _LiftDangerMode and _SetLiftDangerMode fields. On each step it checks the
 * _PluckHairFront, _PluckHairBack, _NaderiHead and _SpinHead flags and runs the pluck, stroke and
 * spin coroutines inline before continuing. czHangPartAnimation runs the distressed motion with
 * one part held still according to _partNo, and czTriming resets bones and reacts according to
 * height and joint speed.
 */
using UnityEngine;
using System.Collections;

public partial class js5HangTargetMover : MonoBehaviour {

	/// <summary>
	/// Runs until the character dies or the coroutine is stopped; the outer loop exists so a mode
	/// switch restarts the other branch with fresh angles and timers.
	/// </summary>
	IEnumerator czLiftUpAnimation( js5Root root ){

		// A dead character gets no text, voice or motion at all.
		if( root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead ){
			yield break;
		}

		// The HUD flags are true when HairFront or HairBack equals 1 and when MyName is non-empty.
		_World.GetHUD().PrintLiftText( true,
		                               root._Live.HairFront == 1,
		                               root._Live.HairBack == 1,
		                               root._Live.MyName != string.Empty);
		_LiftDangerMode = false;

		// Any danger level other than low or none starts the distressed branch.
		if(root._Think.DLevel != js5Think.JSDangerLegel.low && root._Think.DLevel != js5Think.JSDangerLegel.none){
			_LiftDangerMode = true;
		}

		if(_LiftDangerMode){
			root._Sound.PlayVoice( js5SndMap.VoiceMap.HY19_テチャァq_驚 );
		}else{
			root._Sound.PlayVoice( js5SndMap.VoiceMap.TCH06_手ちq );
		}
		yield return new WaitForSeconds( 0.1f );


		// ラクガキがもう一度呼ばれた時用の保険
		string watchName = root._Live.MyName;
		// Every pass re-creates the angles, timers and voice clock, so entering either branch
		// starts from the base values below.
		while( true ) {

			int roopCount = 0;

			// Each bone's angle flips sign every time it fires, so for example the left thigh
			// swings between +150 and -150 degrees on X.
			float rotateAngleXHead  = 30f;
			float rotateAngleLLeg  = 150f;
			float rotateAngleRLeg  = -150f;
			float rotateAngleLArm  = 30f;
			float rotateAngleRArm  = 30f;
			float rotateAngleXChest = 5f;

			float pastTimeHead, pastTimeLLeg, pastTimeRLeg, pastTimeLArm, pastTimeRArm, pastTimeChest;
			pastTimeHead = pastTimeLLeg = pastTimeRLeg = pastTimeLArm = pastTimeRArm = pastTimeChest = 0f;
			float voiceTime = 0f;
			float faceTime = 0f;

			// Calm branch: it can only leave by breaking after a pluck when _SetLiftDangerMode is
			// set, which switches to the distressed branch.
			if( !_LiftDangerMode ) {
				float liftSpeed = 0.2f;
				float timeLLeg = liftSpeed + 0.04f;
				float timeRLeg = liftSpeed + 0.08f;
				float timeLArm = liftSpeed + 0.02f;
				float timeRArm = liftSpeed + 0.06f;
				float timeChest = liftSpeed;
				rotateAngleLArm = rotateAngleRArm = 5f;

				while( true ) {

					// The head re-aims at the player's eye on every step instead of using a timer.
					root._BC.RotateBoneWorld("head", _World.GetPlayerEye(), 0.2f, "neck",
					                         autoUpdate : true);

					// The chest timer grows at half rate: with a frame time near 0.016 s it gains
					// about 0.098 per step, so it passes 0.2 on the third step and fires every
					// third step.
					if(pastTimeChest > timeChest){
						root._BC.RotateBoneLocal( "chest",
						                         new Vector3(
							Random.Range(-15f,0f), 0, rotateAngleXChest),
						                         timeChest * 2f ,
						                         "hips");
						pastTimeChest = 0;
						rotateAngleXChest *= -1;
					}
					// In this branch the arms use a fixed Z of 40 and -40 with a random X, rather
					// than the flipping angle variables.
					if( pastTimeLArm > timeLArm ) {
						root._BC.RotateBoneLocal( "upper_arm.L",
						                         new Vector3(
							Random.Range(-20f, 20f), 0,
							40f),
						                         timeLArm,
						                         "chest");
						pastTimeLArm = 0;
						rotateAngleLArm *= -1;
					}
					if( pastTimeRArm > timeRArm ) {
						root._BC.RotateBoneLocal( "upper_arm.R",
						                         new Vector3(
							Random.Range(-20f, 20f), 0,
							-40f),
						                         timeRArm,
						                         "chest");
						pastTimeRArm = 0;
						rotateAngleRArm *= -1;
					}
					// Legs get a small random Z of plus or minus 5 on top of the alternating X
					// swing.
					if( pastTimeLLeg > timeLLeg ) {
						root._BC.RotateBoneLocal( "thigh.L",
						                         new Vector3(rotateAngleLLeg, 0,
							Random.Range(-5f, 5f)),
						                         timeLLeg,
						                         "hips" );
						pastTimeLLeg = 0;
						rotateAngleLLeg *= -1;
					}
					if( pastTimeRLeg > timeRLeg ) {
						root._BC.RotateBoneLocal( "thigh.R",
						                         new Vector3(rotateAngleRLeg, 0,
							Random.Range(-5f, 5f)),
						                         timeRLeg,
						                         "hips" );
						pastTimeRLeg = 0;
						rotateAngleRLeg *= -1;
					}

					// Each step adds the frame time plus the 0.18 s step wait; about 0.196 against
					// timeLArm 0.22 means the left arm fires on every second step.
					pastTimeHead += Time.deltaTime + liftSpeed - 0.02f;
					pastTimeChest += (Time.deltaTime + liftSpeed - 0.02f)/2f;
					pastTimeLLeg += Time.deltaTime + liftSpeed - 0.02f;
					pastTimeRLeg += Time.deltaTime + liftSpeed - 0.02f;
					pastTimeLArm += Time.deltaTime + liftSpeed - 0.02f;
					pastTimeRArm += Time.deltaTime + liftSpeed - 0.02f;

					// voiceTime starts at 0, so the first step always plays a voice.
					if( voiceTime < Time.time ) {
						root._Face.SetFaceType( js5Face.JsFacePreset.笑顔中 );
						// The weights pair with tVoices by index; the three none entries carry
						// weight 0.
						js5SndMap.VoiceMap[] tVoices = { js5SndMap.VoiceMap.TCH01_テちぃ,
							js5SndMap.VoiceMap.TCU03_テチュqu_短,
							js5SndMap.VoiceMap.C05_ちゃーd,
							js5SndMap.VoiceMap.none,
							js5SndMap.VoiceMap.none,
							js5SndMap.VoiceMap.none,
						};
						float playTime = root._Sound.PlayVoiceRandom( tVoices,
						                                             new float[]{0.5f, 0.5f, 0.5f, 0, 0, 0} );

						voiceTime = Time.time + Random.Range( 2.5f, 3.5f );
						// The face reverts 0.1 s after the chosen voice's returned play time; the
						// next voice comes 2.5 to 3.5 s after this one.
						faceTime = Time.time + playTime + 0.1f;
					}

					if( faceTime < Time.time ) {
						root._Face.SetFaceType( js5Face.JsFacePreset.普通明るい );
						// Setting infinity makes the revert happen once per voice until the next
						// voice sets faceTime again.
						faceTime = float.PositiveInfinity;
					}

					// The hair spring is turned off while a pluck animation runs and back on after
					// it, and front is handled before back when both are set.
					if( _PluckHairFront || _PluckHairBack ) {
						if( _PluckHairFront ) {
							root._Hair.EnableFrontHairSpring( false );
							_PluckAnimation = czPluckHair( HairType.Front, root );
							yield return StartCoroutine( _PluckAnimation ) ;
							_PluckAnimation = null ;
							root._Hair.EnableFrontHairSpring( true );
						}
						if( _PluckHairBack ) {
							root._Hair.EnableBackHairSpring( false );
							_PluckAnimation = czPluckHair( HairType.Back, root );
							yield return StartCoroutine( _PluckAnimation ) ;
							_PluckAnimation = null ;
							root._Hair.EnableBackHairSpring( true );
						}

						// The calm branch checks _SetLiftDangerMode only after a pluck; the break
						// falls to the outer loop, which re-enters in the distressed branch.
						if( _SetLiftDangerMode ) {
							_LiftDangerMode = true ;
							break ;
						}

					}

					// Stroke and spin run to completion here, so the bone timers and the step wait
					// pause until they finish.
					if( _NaderiHead ) {
						yield return StartCoroutine( czNaderiHead( root ) );
					}

					if( _SpinHead ) {
						yield return StartCoroutine( czSpinHead( root ));
					}

					// Re-prints the lift text when the name changes and records the new name so it
					// prints once per change.
					if( watchName != root._Live.MyName ) {
						_World.GetHUD().PrintLiftText( true,
						                               root._Live.HairFront == 1,
						                               root._Live.HairBack == 1,
						                               root._Live.MyName != string.Empty);

						watchName = root._Live.MyName;
					}

					// The calm step lasts 0.18 s plus frame timing.
					yield return new WaitForSeconds(liftSpeed - 0.02f);
					roopCount++;

					// Death is checked after every wait and ends the coroutine.
					if( root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead ) {
						yield break;
					}
				}
			} else {
				// Distressed branch: faster 0.08 s steps, head shaking instead of eye tracking,
				// and wider random leg Z.
				float liftSpeed = 0.1f;
				float timeHead = 0.3f;
				float timeLLeg = liftSpeed + 0.04f;
				float timeRLeg = liftSpeed + 0.08f;
				float timeLArm = liftSpeed + 0.02f;
				float timeRArm = liftSpeed + 0.06f;
				float timeChest = liftSpeed + 0.05f;

				while( true ) {

					// With about 0.096 gained per step, the head passes 0.3 on the fourth step,
					// swinging Y between +30 and -30 with a random X.
					if( pastTimeHead > timeHead ) {
						root._BC.RotateBoneLocal( "head",
						                         new Vector3(
							Random.Range(-20f,20f), rotateAngleXHead, 0),
						                         timeHead,
						                         "neck" );
						pastTimeHead = 0;
						rotateAngleXHead *= -1;
					}
					// The chest gains about 0.048 per step and passes 0.15 on the fourth step.
					if( pastTimeChest > timeChest ) {
						root._BC.RotateBoneLocal( "chest",
						                         new Vector3(
							Random.Range(-15f,0f), 0, rotateAngleXChest),
						                         timeChest * 2f ,
						                         "hips");
						pastTimeChest = 0;
						rotateAngleXChest *= -1;
					}
					if( pastTimeLLeg > timeLLeg ) {
						root._BC.RotateBoneLocal( "thigh.L",
						                         new Vector3(rotateAngleLLeg, 0,
							Random.Range(-10f, 10f)),
						                         timeLLeg,
						                         "hips" );
						pastTimeLLeg = 0;
						rotateAngleLLeg *= -1;
					}
					if( pastTimeRLeg > timeRLeg ) {
						root._BC.RotateBoneLocal( "thigh.R",
						                         new Vector3(rotateAngleRLeg, 0,
							Random.Range(-10f, 10f)),
						                         timeRLeg,
						                         "hips" );
						pastTimeRLeg = 0;
						rotateAngleRLeg *= -1;
					}
					if( pastTimeLArm > timeLArm ) {
						root._BC.RotateBoneLocal( "upper_arm.L",
						                         new Vector3(
							Random.Range(-20f, 20f), 0, rotateAngleLArm),
						                         timeLArm,
						                         "chest");
						pastTimeLArm = 0;
						rotateAngleLArm *= -1;
					}
					if( pastTimeRArm > timeRArm ) {
						root._BC.RotateBoneLocal( "upper_arm.R",
						                         new Vector3(
							Random.Range(-20f, 20f), 0, rotateAngleRArm),
						                         timeRArm,
						                         "chest");
						pastTimeRArm = 0;
						rotateAngleRArm *= -1;
					}

					pastTimeHead += Time.deltaTime + liftSpeed - 0.02f;
					pastTimeChest += (Time.deltaTime + liftSpeed - 0.02f)/2f;
					pastTimeLLeg += Time.deltaTime + liftSpeed - 0.02f;
					pastTimeRLeg += Time.deltaTime + liftSpeed - 0.02f;
					pastTimeLArm += Time.deltaTime + liftSpeed - 0.02f;
					pastTimeRArm += Time.deltaTime + liftSpeed - 0.02f;

					if( voiceTime < Time.time ) {
						root._Face.SetFaceType( js5Face.JsFacePreset.苦痛大 );
						js5SndMap.VoiceMap[] tVoices = { js5SndMap.VoiceMap.HY14_テーーんq_泣,
							js5SndMap.VoiceMap.HY26_チュワーq,
							js5SndMap.VoiceMap.HY27_テチャーーーq
						};
						float playTime = root._Sound.PlayVoiceRandom( tVoices,
						                                             new float[]{0.5f, 0.5f, 0.5f} );

						voiceTime = Time.time + Random.Range( 2.5f, 3.5f );
						faceTime = Time.time + playTime + 0.1f;
					}

					if( faceTime < Time.time ) {
						root._Face.SetFaceType( js5Face.JsFacePreset.普通暗い );
						faceTime = float.PositiveInfinity;
					}

					// Unlike the calm branch, a pluck here does not test _SetLiftDangerMode.
					if( _PluckHairFront || _PluckHairBack ) {
						if( _PluckHairFront ) {
							root._Hair.EnableFrontHairSpring( false );
							_PluckAnimation = czPluckHair( HairType.Front, root );
							yield return StartCoroutine( _PluckAnimation ) ;
							_PluckAnimation = null ;
							root._Hair.EnableFrontHairSpring( true );
						}
						if( _PluckHairBack ) {
							root._Hair.EnableBackHairSpring( false );
							_PluckAnimation = czPluckHair( HairType.Back, root );
							yield return StartCoroutine( _PluckAnimation ) ;
							_PluckAnimation = null ;
							root._Hair.EnableBackHairSpring( true );
						}
					}

					if( _NaderiHead ) {
						yield return StartCoroutine( czNaderiHead( root ) );
					}

					if( _SpinHead ) {
						yield return StartCoroutine( czSpinHead( root ));
					}

					if( watchName != root._Live.MyName ) {
						_World.GetHUD().PrintLiftText( true,
						                               root._Live.HairFront == 1,
						                               root._Live.HairBack == 1,
						                               root._Live.MyName != string.Empty);

						watchName = root._Live.MyName;
					}

					yield return new WaitForSeconds(liftSpeed - 0.02f);
					roopCount++;

					if( root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead ) {
						yield break;
					}

					// This branch leaves only when both flags read false, and nothing in this
					// method clears them. Before breaking it returns arms, chest and head to their
					// rest rotations, while the legs keep their last motion.
					if( !_LiftDangerMode && !_SetLiftDangerMode ) {
						root._BC.ReturnToRotation( "upper_arm.L", 0, "chest" );
						root._BC.ReturnToRotation( "upper_arm.R", 0, "chest" );
						root._BC.ReturnToRotation( "chest",       0, "hips" );
						root._BC.ReturnToRotation( "head",        0, "neck" );
						break;
					}
				}
			}
		}
	}



	/// <summary>
	/// Distressed motion while hanging, with the part chosen by _partNo left out of the animation.
	/// </summary>
	IEnumerator czHangPartAnimation( js5Root root ){

		if( root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead ){
			yield break;
		}

		root._Sound.PlayVoice( js5SndMap.VoiceMap.HY19_テチャァq_驚 );
		// Turns on Namida and waits 1.3 s after the startle voice before the motion begins.
		root._Live.Namida = true;
		yield return new WaitForSeconds( 1.3f );

		int roopCount = 0;
		float baseSpan = 0.1f;
		float timeHead = 0.3f;
		float timeLLeg = baseSpan + 0.04f;
		float timeRLeg = baseSpan + 0.08f;
		float timeLArm = baseSpan + 0.02f;
		float timeRArm = baseSpan + 0.06f;
		float rotateAngleXHead = 30f;
		float rotateAngleLLeg  = 150f;
		float rotateAngleRLeg  = -150f;
		float rotateAngleLArm  = 30f;
		float rotateAngleRArm  = 30f;
		float pastTimeHead, pastTimeLLeg, pastTimeRLeg, pastTimeLArm, pastTimeRArm;
		pastTimeHead = pastTimeLLeg = pastTimeRLeg = pastTimeLArm = pastTimeRArm = 0f;
		float voiceTime = 0f;
		float faceTime = 0f;

		while( true ) {

			// _partNo 0 freezes the left thigh, 1 the right thigh, 2 the left arm and 3 the right
			// arm; the head moves only for values below 4, so 4 or more freezes the head and moves
			// every limb.
			if( _partNo < 4 && pastTimeHead > timeHead ) {
				root._BC.RotateBoneLocal( "head",
				                         new Vector3(
					Random.Range(-20f,20f), rotateAngleXHead, 0),
				                         timeHead,
				                         "neck" );
				pastTimeHead = 0;
				rotateAngleXHead *= -1;
			}
			if( _partNo != 0 && pastTimeLLeg > timeLLeg ) {
				root._BC.RotateBoneLocal( "thigh.L",
				                         new Vector3(rotateAngleLLeg, 0,
					Random.Range(-10f, 10f)),
				                         timeLLeg,
				                         "hips" );
				pastTimeLLeg = 0;
				rotateAngleLLeg *= -1;
			}
			if( _partNo != 1 && pastTimeRLeg > timeRLeg ) {
				root._BC.RotateBoneLocal( "thigh.R",
				                         new Vector3(rotateAngleRLeg, 0,
					Random.Range(-10f, 10f)),
				                         timeRLeg,
				                         "hips" );
				pastTimeRLeg = 0;
				rotateAngleRLeg *= -1;
			}
			if( _partNo != 2 && pastTimeLArm > timeLArm ) {
				root._BC.RotateBoneLocal( "upper_arm.L",
				                         new Vector3(
					Random.Range(-20f, 20f), 0, rotateAngleLArm),
				                         timeLArm,
				                         "chest");
				pastTimeLArm = 0;
				rotateAngleLArm *= -1;
			}
			if( _partNo != 3 && pastTimeRArm > timeRArm ) {
				root._BC.RotateBoneLocal( "upper_arm.R",
				                         new Vector3(
					Random.Range(-20f, 20f), 0, rotateAngleRArm),
				                         timeRArm,
				                         "chest");
				pastTimeRArm = 0;
				rotateAngleRArm *= -1;
			}

			// There is no chest timer here, so the chest keeps whatever rotation it last had.
			pastTimeHead += Time.deltaTime + baseSpan - 0.02f;
			pastTimeLLeg += Time.deltaTime + baseSpan - 0.02f;
			pastTimeRLeg += Time.deltaTime + baseSpan - 0.02f;
			pastTimeLArm += Time.deltaTime + baseSpan - 0.02f;
			pastTimeRArm += Time.deltaTime + baseSpan - 0.02f;

			if( voiceTime < Time.time ) {
				root._Face.SetFaceType( js5Face.JsFacePreset.苦痛大 );
				js5SndMap.VoiceMap[] tVoices = { js5SndMap.VoiceMap.HY14_テーーんq_泣,
					js5SndMap.VoiceMap.HY26_チュワーq,
					js5SndMap.VoiceMap.HY27_テチャーーーq
				};
				float playTime = root._Sound.PlayVoiceRandom( tVoices,
				                                             new float[]{0.5f, 0.5f, 0.5f} );

				voiceTime = Time.time + Random.Range( 2.5f, 3.5f );
				faceTime = Time.time + playTime + 0.1f;
			}

			if( faceTime < Time.time ) {
				root._Face.SetFaceType( js5Face.JsFacePreset.普通暗い );
				faceTime = float.PositiveInfinity;
			}

			// The loop has no exit and no death check of its own, so it runs until the coroutine
			// is stopped or the object is destroyed.
			yield return new WaitForSeconds( baseSpan - 0.02f );
			roopCount++;
		}
	}



	/// <summary>
	/// Does nothing when the character is already dead.
	/// </summary>
	IEnumerator czTriming( js5Root root, float hight, float jointSpeed ){

		if( root._Live.LiveStatValue != js5LiveMgr.LiveStat.dead ){

			// Hair, chest and forearms go back to rest, and queued rotations on head, thighs and
			// upper arms are dropped, so no leftover swing plays on afterwards.
			root._BC.ReturnToRotation( "front_hair02",     0, "head" );
			root._BC.ReturnToRotation( "back_hair01.L",    0, "head" );
			root._BC.ReturnToRotation( "back_hair01.R",    0, "head" );
			root._BC.ReturnToRotation( "chest",            0, "hips" );
			root._BC.ReturnToRotation( "forearm.L",        0, "upper_arm.L" );
			root._BC.ReturnToRotation( "forearm.R",        0, "upper_arm.R" );
			root._BC.DequeRotate( "head" );
			root._BC.DequeRotate( "thigh.R" );
			root._BC.DequeRotate( "thigh.L" );
			root._BC.DequeRotate( "upper_arm.L" );
			root._BC.DequeRotate( "upper_arm.R" );

			// If hight is within 0.5 above the field height under this object, for example hight
			// 1.4 over a field height of 1.0, the character goes to ragdoll and smiles. Otherwise
			// it reacts to the speed.
			if( hight < _World.GetField(_transform.position).height + 0.5f) {

				root._Ghost.Ragdoll(false, true);

				root._Face.SetFaceType( js5Face.JsFacePreset.笑顔中 );
				root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{ js5SndMap.VoiceMap.C01_ちゃっr }, new float[]{0.5f} );

			}else{
				// Waits one frame before choosing the speed reaction.
				yield return null;

				// jointSpeed above 15 plays the loud voice and costs 5 hit points, above 10 plays
				// the startled voice (12 lands here), and 10 or less plays the mild one.
				if( jointSpeed > 15 ) {
					root._Sound.PlayVoice( js5SndMap.VoiceMap.HY20_テチャァァァァァァq,
					                      0.8f );
					root._Live.HitPoints -= 5;
				} else if( jointSpeed > 10 ) {
					root._Sound.PlayVoice( js5SndMap.VoiceMap.HY19_テチャァq_驚,
					                      0.8f );
					root._Live.HitPoints -= 0;
				} else {
					root._Sound.PlayVoice( js5SndMap.VoiceMap.HY13_テーq_驚,
					                      0.8f );
				}
			}
		}
	}
}
