/*
 * Drives a hanging target's struggle as a Unity coroutine. After an opening voice and a 1.3-second
 * pause, an endless loop swings the head and each limb back and forth, each on its own period,
 * skipping the part that _partNo selects. The same loop cycles voice lines with a matching face.
 * The loop has no exit of its own, so it runs until the coroutine is stopped.
 */
using UnityEngine;
using System.Collections;

public partial class js5HangTargetMover : MonoBehaviour {

	IEnumerator PartHangStruggle( js5Root root )
	{
		// A dead target gets no struggle; the coroutine ends before any sound or face change.
		if( root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead ) { yield break; }

		root._Sound.PlayVoice( js5SndMap.VoiceMap.HY19_テチャァq_驚, 0.5f, 0f );
		root._Live.Namida = true;
		yield return new WaitForSeconds( 1.3f );

		// JSアクション制御変数
		int seq = 0;

		float baseTime = 0.1f;
		float headTime = 0.3f;

		// The staggered periods keep the four limbs from swinging in step.
		float leftLegTime = baseTime + 0.04f;
		float rightLegTime = baseTime + 0.08f;
		float leftArmTime = baseTime + 0.02f;
		float rightArmTime = baseTime + 0.06f;

		// 振り幅
		float headAngle = 30;
		float leftThighRot = 150;
		float rightThighRot = -150;
		float leftUpperArmRot = 30;
		float rightUpperArmRot = 30;

		float rightArmCnt, leftArmCnt, rightLegCnt, leftLegCnt;
		// Every counter starts at zero, so nothing moves on the first pass.
		float headCnt = leftLegCnt = rightLegCnt = leftArmCnt = rightArmCnt = 0f;
		float nextVoiceTime = 0f;
		float crySetFaceTime = 0f;
		
		// JSアクション開始
		while( true ) {

			// 頭の処理
			if( _partNo < 4 ) {
				// 動かす
				if( headCnt > headTime ) {
					root._BC.RotateBoneLocal( "head", new Vector3( Random.Range( -20f, 20f ), headAngle, 0 ), headTime, "neck", null );
					headCnt = 0;
					// Negating the angle after each call makes the next rotation swing the other
					// way.
					headAngle *= -1;
				}
			}

			// 左足の処理
			if( _partNo != 0 ) {
				// 動かす
				if( leftLegCnt > leftLegTime ) {
					root._BC.RotateBoneLocal( "thigh.L", new Vector3( leftThighRot, 0f, Random.Range( -10f, 10f ) ), leftLegTime, "hips", null );
					leftLegCnt = 0f;
					leftThighRot *= -1f;
				}
			}
			// 右足の処理
			if( _partNo != 1 ) {
				// 動かす
				if( rightLegCnt > rightLegTime ) {
					root._BC.RotateBoneLocal( "thigh.R", new Vector3( rightThighRot, 0f, Random.Range( -10f, 10f ) ), rightLegTime, "hips", null );
					rightLegCnt = 0f;
					rightThighRot *= -1f;
				}
			}

			// 左腕の処理
			if( _partNo != 2 ) {
				// 動かす
				if( leftArmCnt > leftArmTime ) {
					root._BC.RotateBoneLocal( "upper_arm.L", new Vector3( Random.Range( -20f, 20f ), 0f, leftUpperArmRot ), leftArmTime, "chest", null );
					leftArmCnt = 0f;
					leftUpperArmRot *= -1f;
				}
			}
			// 右腕の処理
			if( _partNo != 3 ) {
				// 動かす
				if( rightArmCnt > rightArmTime ) {
					root._BC.RotateBoneLocal( "upper_arm.R", new Vector3( Random.Range( -20f, 20f ), 0f, rightUpperArmRot ), rightArmTime, "chest", null );
					rightArmCnt = 0f;
					rightUpperArmRot *= -1f;
				}
			}

			// Each pass adds the frame delta plus the 0.08-second wait. At about 60 fps a counter
			// grows by roughly 0.096 per pass, so the 0.14 left-leg period fires every second pass
			// and the 0.3 head period every fourth (0.384).
			headCnt += Time.deltaTime + baseTime - 0.02f;
			leftLegCnt += Time.deltaTime + baseTime - 0.02f;
			rightLegCnt += Time.deltaTime + baseTime - 0.02f;
			leftArmCnt += Time.deltaTime + baseTime - 0.02f;
			rightArmCnt += Time.deltaTime + baseTime - 0.02f;

			// 表情
			if( nextVoiceTime < Time.time ) {
				root._Face.SetFaceType( js5Face.JsFacePreset.苦痛大 );

				if( root._Live.Size == js5LiveMgr.TargetSize.L || root._Live.Size == js5LiveMgr.TargetSize.XL ) {
					
					// 台詞と表情
					float t = root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{ js5SndMap.VoiceMap.HY28_手エエエン, js5SndMap.VoiceMap.HY22_手ーーん_泣, js5SndMap.VoiceMap.HY22_手ーーん_泣 }, new float[] { 0.7f, 0.6f, 0.8f } );
					nextVoiceTime = Time.time + Random.Range( 2.5f, 3.5f );
					// The face is reset 0.1 seconds after the returned clip length has passed.
					crySetFaceTime = Time.time + t + 0.1f;

				} else {
					
					// SE
					float t = root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{ js5SndMap.VoiceMap.HY14_テーーんq_泣, js5SndMap.VoiceMap.HY26_チュワーq, js5SndMap.VoiceMap.HY27_テチャーーーq }, new float[] { 0.5f, 0.5f, 0.5f } );
					nextVoiceTime = Time.time + Random.Range( 2.5f, 3.5f );
					crySetFaceTime = Time.time + t + 0.1f;

				}
			}
			if( crySetFaceTime < Time.time ) {
				root._Face.SetFaceType( js5Face.JsFacePreset.普通暗い );
				// Infinity stops the reset from repeating until the next voice sets a new time.
				crySetFaceTime = Mathf.Infinity;
			}
			yield return new WaitForSeconds( baseTime - 0.02f );

			seq++;
		}
	}
}
