using UnityEngine;
using System.Collections;

public partial class js5HangTargetMover : MonoBehaviour {

	IEnumerator HairPluck( js5Root root, HairType type )
	{
		float leftThighRot = 150f;
		float rightThighRot = -150f;
		float leftUpperArmRot = 40f;
		float rightUpperArmRot = 40f;
		float headRot = 2.5f;

		int seq = 0;		// シーケンスカウンタ
		int headCount = 0;	// 顔向け回数カウンタ
		float changeTime = 0;	// 切り替え時間
		float waitTime = 0.2f;	// 待ち時間
		float playerScareStartTime = 0f;
		float leftArmTime = 0;	// 左腕変更時間
		bool bCancel = false;

		// プレイヤー頭骨格
		GameObject playerDummy = null;
		Transform playerHips = null;
		Transform playerSpine = null;
		Transform playerChest = null;
		Transform playerNeck = null;
		Transform playerHead = null;
		Transform playerFrontHair01 = null;
		Transform playerFrontHair02 = null;
		Transform playerBackHair01L = null;
		Transform playerBackHair02L = null;
		Transform playerBackHair03L = null;
		Transform playerBackHair04L = null;
		Transform playerBackHair01R = null;
		Transform playerBackHair02R = null;
		Transform playerBackHair03R = null;
		Transform playerBackHair04R = null;

		// JS骨格
		Transform jsHips = root._Bone.GetBone("hips").tr;
		Transform jsSpine = root._Bone.GetBone("spine").tr;
		Transform jsChest = root._Bone.GetBone("chest").tr;
		Transform jsNeck = root._Bone.GetBone("neck").tr;
		Transform jsHead = root._Bone.GetBone("head").tr;
		Transform jsFrontHair01 = root._Bone.GetBone("front_hair01").tr;
		Transform jsFrontHair02 = root._Bone.GetBone("front_hair02").tr;
		Transform jsBackHair01L = root._Bone.GetBone("back_hair01.L").tr;
		Transform jsBackHair02L = root._Bone.GetBone("back_hair02.L").tr;
		Transform jsBackHair03L = root._Bone.GetBone("back_hair03.L").tr;
		Transform jsBackHair04L = root._Bone.GetBone("back_hair04.L").tr;
		Transform jsBackHair01R = root._Bone.GetBone("back_hair01.R").tr;
		Transform jsBackHair02R = root._Bone.GetBone("back_hair02.R").tr;
		Transform jsBackHair03R = root._Bone.GetBone("back_hair03.R").tr;
		Transform jsBackHair04R = root._Bone.GetBone("back_hair04.R").tr;

		// 怖がる台詞集
		string[] liftScareTexts = new string[]{ "레치]", "레치..]", "레칫!!]", "레챠!!]", "레챠아아]", "레챠아악]" };
		string[] liftScareS = new string[]{ "테치]", "테치..]", "테칫!!]", "테챠!!]", "테챠아아]", "테챠아악]" };
		string[] liftScareM = new string[]{ "테스]", "테스..]", "테슷!!]", "테샤!!]", "테샤아아]" };
		string[] liftScareL = new string[]{ "데스]", "데스..]", "데스우]", "데슷!!]", "데샤!!]", "데샤아아]" };

		string strScareVal;
		if( _TargetRoot._Live.Size == 1 ) { strScareVal = liftScareS[ Random.Range( 0, liftScareS.Length ) ]; }
		else if( _TargetRoot._Live.Size == 2 ) { strScareVal = liftScareM[ Random.Range( 0, liftScareM.Length ) ]; }
		else if( _TargetRoot._Live.Size == 3 ) { strScareVal = liftScareL[ Random.Range( 0, liftScareL.Length ) ]; }
		else { strScareVal = liftScareTexts[ Random.Range( 0, liftScareTexts.Length ) ]; }

		while( true ) {
			if( !_PluckHairFront && !_PluckHairBack ) {
				yield break;
			}

			// ダミーのプレイヤー
			if( playerDummy == null ) {
				if( type == HairType.Front ) {
					playerDummy = _HairFrontDummy;
				} else {
					playerDummy = _HairBackDummy;
				}
				js5Bone dummyBone = playerDummy.GetComponent<js5Bone>();
				playerHips = dummyBone.GetBone("hips").tr;
				playerSpine = dummyBone.GetBone("spine").tr;
				playerChest = dummyBone.GetBone("chest").tr;
				playerNeck = dummyBone.GetBone("neck").tr;
				playerHead = dummyBone.GetBone("head").tr;
				playerFrontHair01 = dummyBone.GetBone("front_hair01").tr;
				playerFrontHair02 = dummyBone.GetBone("front_hair02").tr;
				playerBackHair01L = dummyBone.GetBone("back_hair01.L").tr;
				playerBackHair02L = dummyBone.GetBone("back_hair02.L").tr;
				playerBackHair03L = dummyBone.GetBone("back_hair03.L").tr;
				playerBackHair04L = dummyBone.GetBone("back_hair04.L").tr;
				playerBackHair01R = dummyBone.GetBone("back_hair01.R").tr;
				playerBackHair02R = dummyBone.GetBone("back_hair02.R").tr;
				playerBackHair03R = dummyBone.GetBone("back_hair03.R").tr;
				playerBackHair04R = dummyBone.GetBone("back_hair04.R").tr;
			}

			yield return null;

			playerDummy.transform.position = root._transform.position;

			// プレイヤー頭へのトランスフォーム情報をコピー
			playerHips.position = jsHips.position;
			playerSpine.position = jsSpine.position;
			playerChest.position = jsChest.position;
			playerHips.rotation = jsHips.rotation;
			playerSpine.rotation = jsSpine.rotation;
			playerChest.rotation = jsChest.rotation;
			playerNeck.position = jsNeck.position;
			playerHead.position = jsHead.position;
			playerNeck.rotation = jsNeck.rotation;
			playerHead.rotation = jsHead.rotation;
			if( type == HairType.Front ) {
				playerFrontHair01.position = jsFrontHair01.position;
				playerFrontHair02.position = jsFrontHair02.position;
				playerFrontHair01.rotation = jsFrontHair01.rotation;
				playerFrontHair02.rotation = jsFrontHair02.rotation;
			} else {
				playerBackHair01L.position = jsBackHair01L.position;
				playerBackHair02L.position = jsBackHair02L.position;
				playerBackHair03L.position = jsBackHair03L.position;
				playerBackHair04L.position = jsBackHair04L.position;
				playerBackHair01L.rotation = jsBackHair01L.rotation;
				playerBackHair02L.rotation = jsBackHair02L.rotation;
				playerBackHair03L.rotation = jsBackHair03L.rotation;
				playerBackHair04L.rotation = jsBackHair04L.rotation;
				playerBackHair01R.position = jsBackHair01R.position;
				playerBackHair02R.position = jsBackHair02R.position;
				playerBackHair03R.position = jsBackHair03R.position;
				playerBackHair04R.position = jsBackHair04R.position;
				playerBackHair01R.rotation = jsBackHair01R.rotation;
				playerBackHair02R.rotation = jsBackHair02R.rotation;
				playerBackHair03R.rotation = jsBackHair03R.rotation;
				playerBackHair04R.rotation = jsBackHair04R.rotation;
			}

			// 引っ張る処理
			if( changeTime < Time.time ) {
				if( seq == 0 ) {
					if( type == HairType.Front ) {		// 前髪
						
						// JS のアクション
						root._BC.RotateBoneLocal( "front_hair02", new Vector3( -60, 0, 0 ), 0.15f, "head", null );
						_Hands.SetRightHandMoveTarget( root._Bone.GetBone("front_hair03").go );
						_Hands.SetRightHandState( HandScript.HandState.movetarget, 0 );
						_Hands.SetRightHandPose( HandScript.RHandPose.pick );

					} else {		// 後ろ髪

						// JS のアクション
						root._BC.RotateBoneLocal( "back_hair01.L", new Vector3( -20, 0, 0 ), 0.15f, "head", null );
						root._BC.RotateBoneLocal( "back_hair01.R", new Vector3( -20, 0, 0 ), 0.15f, "head", null );
						_Hands.SetRightHandMoveTarget( root._Bone.GetBone("back_hair04.R").go );
						_Hands.SetRightHandState( HandScript.HandState.movetarget, 0 );
						_Hands.SetRightHandPose( HandScript.RHandPose.nigiri );

					}

					// 表情
					root._Face.SetFaceType( js5Face.JsFacePreset.笑顔中 );

					seq++;

				} else if( seq == 1 ) {

					// 台詞
					float voice_t = root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.TE06_てーq, js5SndMap.VoiceMap.TCA09_手u茶q }, new float[] { 0.5f, 0.5f } );

					if( type == HairType.Front ) {
						
						// JS のアクション
						root._BC.RotateBoneLocal( "head", new Vector3( -40, 0, 0 ), 0.25f + voice_t, "neck", null );

					} else {

						// JS のアクション
						root._BC.RotateBoneLocal( "head", new Vector3( 10, 0, 0 ), 0.5f + voice_t, "neck", null );

					}

					// 表情
					root._Face.SetFaceType( js5Face.JsFacePreset.オドロキ );

					changeTime = Time.time + voice_t;	// プレイヤー頭を変更するまでの時間
					playerScareStartTime = changeTime;	// プレイヤー頭を変更した時間

					seq++;

				} else if( seq == 2 ) {

					if( headCount > 0 ) {
						if( type == HairType.Front ) {
							// JS のアクション
							root._BC.RotateBoneLocal( "head", new Vector3( -40, headRot, 0 ), waitTime, "neck", null );

							if( _TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) { _TargetRoot._Live.MyName = "[똥닌겐! 그 손 치우는 " + strScareVal; }
							if( _TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.優良 ) { _TargetRoot._Live.MyName = "[앞머리를 뽑으면 안되는 " + strScareVal; }
							if( _TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.基本 ) { _TargetRoot._Live.MyName = "[앞머리씨에서 손 치우는 " + strScareVal; }
						}
						else {
							// JS のアクション
							root._BC.RotateBoneLocal( "head", new Vector3( 10, headRot, 0 ), waitTime, "neck", null );

							if( _TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ) { _TargetRoot._Live.MyName = "[세레브한 뒷머리는 안되는 " + strScareVal; }
							if( _TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.優良 ) { _TargetRoot._Live.MyName = "[뒷머리를 가져가지 마는 " + strScareVal; }
							if( _TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.基本 ) { _TargetRoot._Live.MyName = "[소중한 뒷머리씨는 다메 " + strScareVal; }
						}
					}

					// JS のアクション
					root._BC.RotateBoneLocal( "upper_arm.L", new Vector3( 60, 0, leftUpperArmRot ), waitTime, "chest", null );
					root._BC.RotateBoneLocal( "upper_arm.R", new Vector3( 60, 0, rightUpperArmRot ), waitTime, "chest", null );

					// JS のアクション
					root._BC.RotateBoneLocal( "thigh.L", new Vector3( leftThighRot, 0, 0 ), waitTime, "hips", null );
					root._BC.RotateBoneLocal( "thigh.R", new Vector3( rightThighRot, 0, 0 ), waitTime, "hips", null );

					headRot *= -1;
					leftThighRot *= -1;
					rightThighRot *= -1;
					leftUpperArmRot *= -1;
					rightUpperArmRot *= -1;

					changeTime = Time.time + waitTime - 0.02f;
					
					if( headCount == 2 ) {
						if( playerScareStartTime + 3f < Time.time ) {
							seq++;
						}
					} else if( headCount == 1 ) {
						if( playerScareStartTime + 1.2f < Time.time ) {
							root._Face.SetFaceType( js5Face.JsFacePreset.苦痛中 );
							root._Sound.PlayVoice( js5SndMap.VoiceMap.HY15_テギャーーーq, 0.8f, 0f );
							root._Emotion.Namida( true );
							waitTime = 0.1f;
							headCount++;
						}
					} else {
						root._Face.SetFaceType( js5Face.JsFacePreset.苦痛小 );
						root._Sound.PlayVoice( js5SndMap.VoiceMap.HY07_チャーe_驚, 0.8f, 0f );
						
						headCount++;
					}

				} else if( seq == 3 ) {

					// プレイヤーの頭に装着
					playerDummy.transform.parent = _RightHandObject.transform;
					if( type == HairType.Front ) {
						playerHead.position -= new Vector3( 0f, 0.05f, 0f );
						playerFrontHair01.position += new Vector3( 0f, 0.03f, 0f );
						playerFrontHair02.position += new Vector3( 0f, 0.03f, 0f );
					} else {
						playerHead.position += new Vector3( 0f, 0.1f, 0f );
					}

					// JS のステータス
					root._Live.Danger += 50f;
					root._Live.Happy -= 150f;

					// JS の表情
					root._Face.SetFaceType( js5Face.JsFacePreset.苦痛大 );
					root._Sound.PlayVoice( js5SndMap.VoiceMap.HY17_テスッe_弱, 0.8f, 0f );
					root._Sound.PlayEffect( 0, js5SndMap.EffectMap.SE36_SNAPPING, 1.0f, 0 );

					if( type == HairType.Front ) {

						// 処置
						root._Live.HairFrontSet = 0;	// 前髪セット
						
						// JS のアクション
						root._BC.RotateBoneLocal( "head", new Vector3( -80, 0, 0 ), 0.05f, "neck", null );
					
						// 抜け毛カウンタ
						_World.GR_HairFrontPluckCnt++;
						_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;

					} else {
					
						// 処置
						root._Live.HairBackSet = 0;		// 後ろ髪セット
						
						// JS のアクション
						root._BC.RotateBoneLocal( "head", new Vector3( 80, 0, 0 ), 0.05f, "neck", null );
						
						// 抜け毛カウンタ
						_World.GR_HairBackPluckCnt++;
						_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
					}

					_World.GetHUD().PrintLiftText( true, root._Live.HairFront == 1, root._Live.HairBack == 1, root._Live.MyName == string.Empty ? false : true );

					// JS 手をホームポジションへ戻す
					_Hands.SetRightHandMoveTarget( _HangUpperTarget );

					// JS アクション基本ポーズ
					root._BC.RotateBoneLocal( "upper_arm.L", new Vector3( 90, 0, 0 ), 0.05f, "chest", null );
					root._BC.RotateBoneLocal( "upper_arm.R", new Vector3( 90, 0, 0 ), 0.05f, "chest", null );
					root._BC.RotateBoneLocal( "thigh.L", new Vector3( 150, 0, 0 ), 0.05f, "hips", null );
					root._BC.RotateBoneLocal( "thigh.R", new Vector3( 150, 0, 0 ), 0.05f, "hips", null );

					root._Face.SetFaceType( js5Face.JsFacePreset.怒り小 );

					changeTime = Time.time + 0.05f;

					if( root._Live.HairPluckCnt == 0 ) { seq++; }	// おさわり系台詞があるので飛ばす
					if( root._Live.HairPluckCnt == 1 ) { seq = 8; }	// 泣きまくっているシーケンスに飛ばす

					bCancel = true;
					_SetLiftDangerMode = true;
					root._Live.HairPluckCnt++;

					break;
				}

			}
		}

		/** 終了前アクション **/

		while( bCancel ) {

			yield return null;

			if( ( _PluckHairFront && type == HairType.Back ) || ( _PluckHairBack && type == HairType.Front ) ) {
				ResetHairParts();
				yield break;
			}

			if( changeTime < Time.time ) {

				if( seq == 4 ) {

					// JS アクション見つめ
					if( type == HairType.Front ) {
						// JS のアクション
						root._BC.RotateBoneLocal( "head", new Vector3( 30, 0, 0 ), 0.05f, "neck", null );
					} else {
						// JS のアクション
						root._BC.RotateBoneLocal( "head", new Vector3( -30, 0, 0 ), 0.05f, "neck", null );
					}

					changeTime = Time.time + 0.05f;

					seq++;

				} else if( seq == 5 ) {

					// JS アクション反対向く
					root._BC.RotateBoneLocal( "head", new Vector3( 0, 0, 0 ), 0.05f, "neck", null );
					
					changeTime = Time.time + 2f;

					seq++;

					leftArmTime = Time.time;
					headRot = 30;

				} else if( seq == 6 ) {

					// JS アクション顔を左右に振る
					root._BC.RotateBoneLocal( "head", new Vector3( 0, headRot, 0 ), 1f, "neck", null );
					root._Face.SetFaceType( js5Face.JsFacePreset.none );

					if( headCount == 3 ) {
						root._Sound.PlayVoice( js5SndMap.VoiceMap.TE03_テq, 0.5f, 0f );

						headCount++;
					}

					headRot *= -1;

					changeTime = Time.time + 1f;

					if( leftArmTime + 4f < Time.time ) {
						seq++;
					}

				} else if( seq == 7 ) {

					// JS アクション
					root._BC.RotateBoneWorld( "head", _World.GetPlayerEye(), 0.2f, "neck", true );

					// JS 台詞
					root._Sound.PlayVoice( js5SndMap.VoiceMap.TE06_てーq, 0.5f, 0f );

					changeTime = Time.time + 2f;

					seq++;

				} else if( seq == 8 ) {

					// JS 表情と台詞
					root._Face.SetFaceType( js5Face.JsFacePreset.苦痛大 );
					root._Sound.PlayVoice( js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 0.8f, 0f );
								   
					// JS アクション
					root._BC.RotateBoneLocal( "forearm.L", new Vector3( 0, -30, -80 ), 0.05f, "upper_arm.L", null );
					root._BC.RotateBoneLocal( "forearm.R", new Vector3( 0, 30, 80 ), 0.05f, "upper_arm.R", null );
					root._BC.RotateBoneLocal( "thigh.L", new Vector3( 90, 0, 0 ), 0.05f, "hips", null );
					root._BC.RotateBoneLocal( "thigh.R", new Vector3( 90, 0, 0 ), 0.05f, "hips", null );

					seq++;
					leftArmTime = Time.time;
					headRot = 5;

				} else if( seq == 9 ) {

					// JS アクション顔を左右に振る
					root._BC.RotateBoneLocal( "head", new Vector3( -30, headRot, 0 ), 0.05f, "neck", null );
					
					headRot *= -1;
					changeTime = Time.time + 0.05f;
					
					if( leftArmTime + 2f < Time.time ) {
						seq++;
					}

				} else if( seq == 10 ) {
					break;
				}
			}
		}

		/** 終了後処理 **/
		ResetHairParts();

		// JS アクション基本ポーズ
		root._BC.ReturnToRotation( "front_hair02", 0, "head" );
		root._BC.ReturnToRotation( "back_hair01.L", 0, "head" );
		root._BC.ReturnToRotation( "back_hair01.R", 0, "head" );
		root._BC.DequeRotate( "chest" );
		root._BC.DequeRotate( "forearm.L" );
		root._BC.DequeRotate( "forearm.R" );
		
		// 表情 泣きを止める
		root._Emotion.Namida( false );

		// JS 手をホームポジションへ戻す
		_Hands.SetRightHandMoveTarget( _HangUpperTarget );
		_Hands.SetRightHandState( HandScript.HandState.home, 0.5f );

	}

	IEnumerator UnHairPluck( js5Root root )
	{
		if( root._Live.LiveStatValue == js5LiveMgr.LiveStat.dead ) { yield break; }

		root._Sound.PlayVoice( js5SndMap.VoiceMap.HY19_テチャァq_驚, 0.5f, 0f );
		root._Live.Namida = true;
		yield return new WaitForSeconds( 1.3f );

		// JSアクション制御変数
		int seq = 0;

		float afterTime = 0.1f;
		float beforeTime = 0.3f;

		float leftLegTime = afterTime + 0.04f;
		float rightLegTime = afterTime + 0.08f;
		float leftArmTime = afterTime + 0.02f;
		float rightArmTime = afterTime + 0.06f;

		// 振り幅
		float headRotSpeed = 30;
		float leftThighRot = 150;
		float rightThighRot = -150;
		float leftUpperArmRot = 30;
		float rightUpperArmRot = 30;

		float rightArmCnt, leftArmCnt, rightLegCnt, leftLegCnt;
		float headRotSpd = leftLegCnt = rightLegCnt = leftArmCnt = rightArmCnt = 0f;
		float nextPushTime = 0f;
		float crySetFaceTime = 0f;
		
		// JSアクション開始
		while( true ) {

			// 頭の処理
			if( _partNo < 4 ) {
				// 動かす
				if( headRotSpd > beforeTime ) {
					root._BC.RotateBoneLocal( "head", new Vector3( Random.Range( -20f, 20f ), headRotSpeed, 0 ), beforeTime, "neck", null );
					headRotSpd = 0;
					headRotSpeed *= -1;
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

			headRotSpd += Time.deltaTime + afterTime - 0.02f;
			leftLegCnt += Time.deltaTime + afterTime - 0.02f;
			rightLegCnt += Time.deltaTime + afterTime - 0.02f;
			leftArmCnt += Time.deltaTime + afterTime - 0.02f;
			rightArmCnt += Time.deltaTime + afterTime - 0.02f;

			// 表情
			if( nextPushTime < Time.time ) {
				root._Face.SetFaceType( js5Face.JsFacePreset.苦痛大 );

				if( root._Live.Size == 2 || root._Live.Size == 3 ) {
					
					// 台詞と表情
					float t = root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{ js5SndMap.VoiceMap.HY28_手エエエン, js5SndMap.VoiceMap.HY22_手ーーん_泣, js5SndMap.VoiceMap.HY22_手ーーん_泣 }, new float[] { 0.7f, 0.6f, 0.8f } );
					nextPushTime = Time.time + Random.Range( 2.5f, 3.5f );
					crySetFaceTime = Time.time + t + 0.1f;

				} else {
					
					// SE
					float t = root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{ js5SndMap.VoiceMap.HY14_テーーんq_泣, js5SndMap.VoiceMap.HY26_チュワーq, js5SndMap.VoiceMap.HY27_テチャーーーq }, new float[] { 0.5f, 0.5f, 0.5f } );
					nextPushTime = Time.time + Random.Range( 2.5f, 3.5f );
					crySetFaceTime = Time.time + t + 0.1f;

				}
			}
			if( crySetFaceTime < Time.time ) {
				root._Face.SetFaceType( js5Face.JsFacePreset.普通暗い );
				crySetFaceTime = Mathf.Infinity;
			}
			yield return new WaitForSeconds( afterTime - 0.02f );

			seq++;
		}
	}
}
