/*
 * Two coroutines play a held character's reactions while the right hand holds it: one grips front
 * or back hair and pulls it out onto a dummy copy, the other twists the head until it snaps. Each
 * is a polled state machine that yields once per frame, acts only when Time.time passes nTimer,
 * and advances an integer state. They run only while this class's flags (_PluckHairFront,
 * _PluckHairBack, _SpinHead) keep their loops alive. Both end by returning bones through root._BC
 * and sending the right hand home.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using MovementEffects;

public partial class js5HangTargetMover : MonoBehaviour {

	#region 髪の毛引き抜き処理
	/// <summary>
	/// 髪の毛を引き抜くローチン 
	/// </summary>
	/// <returns>The pluck hair.</returns>
	/// <param name="root">Root.</param>
	/// <param name="type">Type.</param>
	public IEnumerator<object> PluckHair(js5Root root, HairType type) {

		// 設定用変数
		float pitch_hips = 150f;
		// Pose values are signed so that negating them every tick swings the limbs back and forth;
		// the thighs start at +150 and −150, so they always move in opposite directions.
		float pitch_hipsR = -150f;
		float pitch_upperArmL = 40f;
		float pitch_upperArmR = 40f;
		float ang_head = 2.5f;
		// 処理内状態フラグ
		int state = 0;
		// Scream counter: 0 before the first scream, 1 after it, 2 after the second (the pluck
		// follows 3 s after voiceTimer), 3 after the cry in state 6.
		int voiceState = 0;
		// Time after which the next step runs; starting at 0 makes the first frame act at once.
		float nTimer = 0f;
		float nSpeed = 0.2f;
		float voiceTimer = 0f;
		// Start time for the timed stages 6 and 9.
		float pluckTimer = 0f;
		// Set only when the hair comes out in state 3; it decides whether the post-pluck phase
		// runs at all.
		bool endFlg = false;

		// 使用ボーン
		Transform hips = root._Bone.GetBone("hips").tr;
		// Bones of the held character; each frame their world poses are copied onto the same-named
		// bones of the dummy.
		Transform spine = root._Bone.GetBone("spine").tr;
		Transform chest = root._Bone.GetBone("chest").tr;
		Transform neck = root._Bone.GetBone("neck").tr;
		Transform head = root._Bone.GetBone("head").tr;
		Transform hair01f = root._Bone.GetBone("front_hair01").tr;
		Transform hair02f = root._Bone.GetBone("front_hair02").tr;
		Transform hair01b = root._Bone.GetBone("back_hair01.L").tr;
		Transform hair02b = root._Bone.GetBone("back_hair02.L").tr;
		Transform hair03b = root._Bone.GetBone("back_hair03.L").tr;
		Transform hair04b = root._Bone.GetBone("back_hair04.L").tr;
		Transform hair01br = root._Bone.GetBone("back_hair01.R").tr;
		Transform hair02br = root._Bone.GetBone("back_hair02.R").tr;
		Transform hair03br = root._Bone.GetBone("back_hair03.R").tr;
		Transform hair04br = root._Bone.GetBone("back_hair04.R").tr;
		// 台詞リストの初期化
		string[] voiceList0 = new string[]{"레치]", "레치..]", "레칫!!]", "레챠!!]", "레챠아아]", "레챠아악]",};
		string[] voiceList1 = new string[]{"테치]", "테치..]", "테칫!!]", "테챠!!]", "테챠아아]", "테챠아악]",};
		string[] voiceList2 = new string[]{"테스]", "테스..]", "테슷!!]", "테샤!!]", "테샤아아]",};
		string[] voiceList3 = new string[]{"데스]", "데스..]", "데스우]", "데슷!!]", "데샤!!]", "데샤아아]",};
		string howl = "";
		// The size is read from _TargetRoot here, while later size checks read root. Any size
		// other than the three listed falls back to voiceList0. The chosen line is appended to the
		// name text in state 2.
		if (_TargetRoot._Live.Size == (int)js5Define.tagJSSize.小) {
				howl = voiceList1[UnityEngine.Random.Range(0, voiceList1.Length)];
		} else if (_TargetRoot._Live.Size == (int)js5Define.tagJSSize.中) {
				howl = voiceList2[UnityEngine.Random.Range(0, voiceList2.Length)];
		} else if (_TargetRoot._Live.Size == (int)js5Define.tagJSSize.大) {
				howl = voiceList3[UnityEngine.Random.Range(0, voiceList3.Length)];
		} else {
			howl = voiceList0[UnityEngine.Random.Range(0, voiceList0.Length)];
		}

		// 演出用ダミーオブジェクト
		GameObject pickObj = null;
		// 演出用ボーン・制御変数
		Transform d_hips = null;
		// These stay null until the dummy is chosen on the first pass of the loop below.
		Transform d_spine = null;
		Transform d_chest = null;
		Transform d_neck = null;
		Transform d_head = null;
		Transform d_hair01f = null;
		Transform d_hair02f = null;
		Transform d_hair01b = null;
		Transform d_hair02b = null;
		Transform d_hair03b = null;
		Transform d_hair04b = null;
		Transform d_hair01br = null;
		Transform d_hair02br = null;
		Transform d_hair03br = null;
		Transform d_hair04br = null;

		// Each pass is one frame. If both flags clear before the pluck, endFlg stays false and the
		// coroutine exits below without running the cleanup at the end.
		while (_PluckHairFront || _PluckHairBack) {
			// The dummy and its bones are looked up once; later passes reuse them.
			if (pickObj == null) {
				// 引き抜き時は、演出用ダミーオブジェクトを取得
				if (type == HairType.Front) {
					pickObj = _HairFrontDummy;
				} else {
					pickObj = _HairBackDummy;
				}
				// 演出用ダミーオブジェクトのボーンを取得
				js5Bone pickBone = pickObj.GetComponent<js5Bone>();
				d_hips = pickBone.GetBone("hips").tr;
				d_spine = pickBone.GetBone("spine").tr;
				d_chest = pickBone.GetBone("chest").tr;
				d_neck = pickBone.GetBone("neck").tr;
				d_head = pickBone.GetBone("head").tr;
				d_hair01f = pickBone.GetBone("front_hair01").tr;
				d_hair02f = pickBone.GetBone("front_hair02").tr;
				d_hair01b = pickBone.GetBone("back_hair01.L").tr;
				d_hair02b = pickBone.GetBone("back_hair02.L").tr;
				d_hair03b = pickBone.GetBone("back_hair03.L").tr;
				d_hair04b = pickBone.GetBone("back_hair04.L").tr;
				d_hair01br = pickBone.GetBone("back_hair01.R").tr;
				d_hair02br = pickBone.GetBone("back_hair02.R").tr;
				d_hair03br = pickBone.GetBone("back_hair03.R").tr;
				d_hair04br = pickBone.GetBone("back_hair04.R").tr;

			}
			// The yield comes first, so the first pose copy happens on the frame after the dummy
			// is chosen.
			yield return null;

			// 各ボーンに演出オブジェクトの位置を合わせる
			pickObj.transform.position = root._transform.position;
			d_hips.position = hips.position;
			d_spine.position = spine.position;
			d_chest.position = chest.position;
			d_hips.rotation = hips.rotation;
			d_spine.rotation = spine.rotation;
			d_chest.rotation = chest.rotation;
			d_neck.position = neck.position;
			d_head.position = head.position;
			d_neck.rotation = neck.rotation;
			d_head.rotation = head.rotation;
			if (type == HairType.Front) {
				d_hair01f.position = hair01f.position;
				d_hair02f.position = hair02f.position;
				d_hair01f.rotation = hair01f.rotation;
				d_hair02f.rotation = hair02f.rotation;
			} else {
				d_hair01b.position = hair01b.position;
				d_hair02b.position = hair02b.position;
				d_hair03b.position = hair03b.position;
				d_hair04b.position = hair04b.position;
				d_hair01b.rotation = hair01b.rotation;
				d_hair02b.rotation = hair02b.rotation;
				d_hair03b.rotation = hair03b.rotation;
				d_hair04b.rotation = hair04b.rotation;

				d_hair01br.position = hair01br.position;
				d_hair02br.position = hair02br.position;
				d_hair03br.position = hair03br.position;
				d_hair04br.position = hair04br.position;
				d_hair01br.rotation = hair01br.rotation;
				d_hair02br.rotation = hair02br.rotation;
				d_hair03br.rotation = hair03br.rotation;
				d_hair04br.rotation = hair04br.rotation;
			}

			// 一定間隔で行われる判定
			if (Time.time > nTimer) {
				// 状態処理前の共通処理
				if (state == 0) {
					// 髪の毛を掴む
					if (type == HairType.Front) {
						// Front: front_hair02 bends up and the hand goes to front_hair03 with the
						// pick pose. Back: both back hair roots lift by −20 and the hand goes to
						// back_hair04.R with the nigiri pose.
						root._BC.RotateBoneLocal("front_hair02", new Vector3(-60f, 0f, 0f), 0.15f, "head");
						_Hands.SetRightHandMoveTarget(root._Bone.GetBone("front_hair03").go);
						_Hands.SetRightHandState(HandScript.HandState.movetarget, 0f);
						_Hands.SetRightHandPose(HandScript.RHandPose.pick);
					} else {
						root._BC.RotateBoneLocal("back_hair01.L", new Vector3(-20f, 0f, 0f), 0.15f, "head");
						root._BC.RotateBoneLocal("back_hair01.R", new Vector3(-20f, 0f, 0f), 0.15f, "head");
						_Hands.SetRightHandMoveTarget(root._Bone.GetBone("back_hair04.R").go);
						_Hands.SetRightHandState(HandScript.HandState.movetarget, 0f);
						_Hands.SetRightHandPose(HandScript.RHandPose.nigiri);
					}
					root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
					// nTimer is not moved, so state 1 runs on the next frame.
					state++;
				} else if (state == 1) {
					// 髪の毛を引っ張られた時
					float vTime = root._Sound.PlayVoiceRandom(
						new js5SndMap.VoiceMap[]{
							js5SndMap.VoiceMap.TE06_てーq,
							js5SndMap.VoiceMap.TCA09_手u茶q,
						}, new float[] { .5f, .5f });
					// サイズ中・大は声が違う
					if (root._Live.Size == (int)js5Define.tagJSSize.中 || root._Live.Size == (int)js5Define.tagJSSize.大) {
						// For sizes 中 and 大 a second random voice is started, and vTime is then
						// taken from that call.
						vTime = root._Sound.PlayVoiceRandom(
							new js5SndMap.VoiceMap[]{
								js5SndMap.VoiceMap.TES04_て酢q,
								js5SndMap.VoiceMap.TSN02_テスンq,
					}, new float[] { 1f, 1f });
					}
					// 前髪と後ろ髪で首の向きを変える
					if (type == HairType.Front) {
						// The head turn lasts as long as the voice plus a margin; with vTime 0.8
						// the front tilt takes 1.05 s and the back tilt 1.3 s.
						root._BC.RotateBoneLocal("head", new Vector3(-40f, 0f, 0f), 0.25f + vTime, "neck");
					} else {
						root._BC.RotateBoneLocal("head", new Vector3(10f, 0f, 0f), 0.5f + vTime, "neck");
					}
					root._Face.SetFaceType(js5Face.JsFacePreset.オドロキ);
					// The next step waits for the voice to end, and voiceTimer starts the scream
					// schedule of state 2 from that same moment.
					nTimer = Time.time + vTime;
					state++;
					voiceTimer = nTimer;
				} else if (state == 2) {
					// 一度叫んだ後は首を振って台詞を変える
					if (voiceState > 0) {
						// 前髪の場合
						if (type == HairType.Front) {
							// From the second pass of state 2 on, the name text is rewritten each
							// tick with a line chosen by behaviour type, and the head shakes. A
							// Daruma gets a fixed line and no head shake. A behaviour type
							// matching none of the three leaves the name unchanged.
							if (!_TargetRoot._Live.Daruma) {
								// 左右に首を振る
								root._BC.RotateBoneLocal("head", new Vector3(-40f, ang_head, 0f), nSpeed, "neck");
								if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) {
									_TargetRoot._Live.MyName = "[똥닌겐! 그 손 치우는 " + howl;
								}
								if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.優良) {
									_TargetRoot._Live.MyName = "[앞머리를 뽑으면 안되는 " + howl;
								}
								if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.普通) {
									_TargetRoot._Live.MyName = "[앞머리씨에서 손 치우는 " + howl;
								}
							} else {
								_TargetRoot._Live.MyName = "[앞머리는 하무라뾰!!]";
							}
						} else {
							if (!_TargetRoot._Live.Daruma) {
								// 左右に首を振る
								root._BC.RotateBoneLocal("head", new Vector3(10f, ang_head, 0f), nSpeed, "neck");
								if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲) {
									_TargetRoot._Live.MyName = "[세레브한 뒷머리는 안되는 " + howl;
								}
								if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.優良) {
									_TargetRoot._Live.MyName = "[뒷머리를 가져가지 마는 " + howl;
								}
								if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.普通) {
									_TargetRoot._Live.MyName = "[소중한 뒷머리씨는 다메 " + howl;
								}
							} else {
								_TargetRoot._Live.MyName = "[뒷머리는 루빠모! 메빠소!!]";
							}
						}
					}

					// 足と腕のポーズが毎回逆転する
					root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, pitch_upperArmL), nSpeed, "chest");
					root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, pitch_upperArmR), nSpeed, "chest");
					root._BC.RotateBoneLocal("thigh.L", new Vector3(pitch_hips, 0f, 0f), nSpeed, "hips");
					root._BC.RotateBoneLocal("thigh.R", new Vector3(pitch_hipsR, 0f, 0f), nSpeed, "hips");
					ang_head *= -1f;
					pitch_hips *= -1f;
					pitch_hipsR *= -1f;
					pitch_upperArmL *= -1f;
					pitch_upperArmR *= -1f;
					// The next tick comes just before the current rotation ends: 0.18 s at first,
					// then 0.08 s once nSpeed drops to 0.1.
					nTimer = Time.time + nSpeed - 0.02f;
					// ２回叫んだ後、一定時間経ったら引き抜く
					if (voiceState == 2 && (voiceTimer + 3f) < Time.time) {
						state++;
					} else if (voiceState == 1 && (voiceTimer + 1.2f) < Time.time) {
						// ２回目の悲鳴
						root._Face.SetFaceType(js5Face.JsFacePreset.苦痛中);
						// 大きさで台詞を変える
						if (root._Live.Size == (int)js5Define.tagJSSize.中 || root._Live.Size == (int)js5Define.tagJSSize.大) {
							root._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 1f);
						} else {
							root._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 0.8f);
						}
						// 泣く
						root._Emotion.Namida(true);
						// 手足の動きを速くする
						nSpeed = 0.1f;
						voiceState++;
					} else if (voiceState == 0) {
						root._Face.SetFaceType(js5Face.JsFacePreset.苦痛小);
						root._Sound.PlayVoice(js5SndMap.VoiceMap.HY07_チャーe_驚, 0.8f);
						voiceState++;
					}
				} else if (state == 3) {
					// 髪の毛を引き抜いた処理
					// 演出用ダミーオブジェクトを手に持たせる
					pickObj.transform.parent = _RightHandObject.transform;
					// 前髪後ろ髪で排他処理
					if (type == HairType.Front) {
						d_head.position -= new Vector3(0, 0.05f, 0);
						d_hair01f.position += new Vector3(0, 0.03f, 0);
						d_hair02f.position += new Vector3(0, 0.03f, 0);
					} else {
						d_head.position += new Vector3(0, 0.1f, 0);
					}
					// 追加ステータス変動
					root._Live.Danger += 50f;
					root._Live.Happy -= 150f;
					// 悲鳴を上げる
					root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
					root._Sound.PlayVoice(js5SndMap.VoiceMap.HY17_テスッe_弱, 0.8f);
					// 効果音を鳴らす
					root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1f);
					// 引っ張る前髪・後ろ髪で処理を変える
					if (type == HairType.Front) {
						// 前髪の場合
						// 髪の毛発生停止
						root._Live.HairFrontSet = (int)js5Define.tagHairState.off;
						// 首を後ろに反る
						root._BC.RotateBoneLocal("head", new Vector3(-80f, 0f, 0f), 0.05f, "neck");
						_World.GR_HairFrontPluckCnt++;
						// The name goes back to OrigName, undoing the lines written in state 2.
						_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
					} else {
						// 後ろ髪の場合
						// 髪の毛発生停止
						root._Live.HairBackSet = (int)js5Define.tagHairState.off;
						// 首を前に倒す
						root._BC.RotateBoneLocal("head", new Vector3(80f, 0f, 0f), 0.05f, "neck");
						_World.GR_HairBackPluckCnt++;
						_TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
					}
					// チェック表記をメッセージウインドウに出力
					_World.GetHUD().PrintLiftText(true, root._Live.HairFront == (int)js5Define.tagHairState.on, root._Live.HairBack == (int)js5Define.tagHairState.on, root._Live.MyName != string.Empty);
					// 持ち上げターゲットに戻る
					_Hands.SetRightHandMoveTarget(_HangUpperTarget);
					// 足と腕のポーズを変える
					root._BC.RotateBoneLocal("upper_arm.L", new Vector3(90f, 0f, 0f), 0.05f, "chest");
					root._BC.RotateBoneLocal("upper_arm.R", new Vector3(90f, 0f, 0f), 0.05f, "chest");
					root._BC.RotateBoneLocal("thigh.L", new Vector3(150f, 0f, 0f), 0.05f, "hips");
					root._BC.RotateBoneLocal("thigh.R", new Vector3(150f, 0f, 0f), 0.05f, "hips");
					root._Face.SetFaceType(js5Face.JsFacePreset.怒り小);
					// The post-pluck phase starts 0.05 s later.
					nTimer = Time.time + 0.05f;

					// 初回は首振り、２回目は出血へ
					if (root._Live.HairPluckCnt == 0) {
						// HairPluckCnt is read before it is incremented below. On the first pluck
						// the path is 4→5→6→7→8→9→10: a head shake, a plea, then bleeding. On the
						// second pluck it jumps straight to 8.
						state++;
					} 
					if (root._Live.HairPluckCnt == 1) {
						// 出血状態に飛ぶ
						state = 8;
					}
					// endFlg makes the loop break at its end; the count is raised after the branch
					// choice above.
					endFlg = true;
					_SetLiftDangerMode = true;
					root._Live.HairPluckCnt++;

				}
			}
			// 引き抜いたら次の処理へ
			if (endFlg) {
				break;
			}
		}

		// 引き抜く前に中断された
		if (!endFlg) {
			// On this path the hand, the bone rotations and the name text are left as they are.
			yield break;
		}

		// 引き抜いた後の処理
		while (true) {
			// This loop does not check the pluck flags, except to watch for the opposite hair
			// type.
			yield return null;

			// 反対側の髪の毛を引き抜き始めたら中断
			if ((_PluckHairFront && type == HairType.Back) || (_PluckHairBack && type == HairType.Front)) {
				ResetHairParts();
				yield break;
			}

			if (Time.time > nTimer) {
				if (state == 4) {
					// ブンブン首を振る小
					if (type == HairType.Front) {
						// A short flick opposite to the earlier pull: the front hair pulled the
						// head to −40, so it flicks to +30; the back hair flicks the other way.
						root._BC.RotateBoneLocal("head", new Vector3(30f, 0f, 0f), 0.05f, "neck");
					} else {
						root._BC.RotateBoneLocal("head", new Vector3(-30f, 0f, 0f), 0.05f, "neck");
					}
					nTimer = Time.time + 0.05f;
					state++;

				} else if (state == 5) {
					// ブンブン首を振る小
					root._BC.RotateBoneLocal("head", new Vector3(0f, 0f, 0f), 0.05f, "neck");
					// After a 2 s pause state 6 begins. pluckTimer marks the start of its 4 s
					// window.
					nTimer = Time.time + 2f;
					state++;
					pluckTimer = Time.time;
					// ang_head becomes 30, so state 6 swings the yaw between +30 and −30 once a
					// second.
					ang_head = 30f;

				} else if (state == 6) {
					// 首を左右に振る大
					root._BC.RotateBoneLocal("head", new Vector3(0f, ang_head, 0f), 1f, "neck");
					// 表情を普通に戻す
					root._Face.SetFaceType(js5Face.JsFacePreset.none);
					// 叫ぶ
					if (voiceState == 2) {
						// voiceState is 2 only after both screams of state 2, so this cry plays
						// once on the first-pluck path and then voiceState becomes 3.
						root._Sound.PlayVoice(js5SndMap.VoiceMap.TE03_テq, 0.5f);
						voiceState++;
					}

					ang_head *= -1f;
					nTimer = Time.time + 1f;
					// 一定時間経ったら次へ
					if (pluckTimer + 4f < Time.time) {
						state++;
					}
				} else if (state == 7) {
					// 首をカメラに向けて「お願いします」
					root._BC.RotateBoneWorld("head", _World.GetPlayerEye(), 0.2f, "neck", true);
					if (root._Live.Size == (int)js5Define.tagJSSize.中 || root._Live.Size == (int)js5Define.tagJSSize.大) {
						root._Sound.PlayVoice(js5SndMap.VoiceMap.TES04_て酢q, 0.8f);
					} else {
						root._Sound.PlayVoice(js5SndMap.VoiceMap.TE06_てーq, 0.5f);
					}
					// The bleeding stage follows 2 s after the plea.
					nTimer = Time.time + 2f;
					state++;
				} else if (state == 8) {
					// 出血開始
					root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
					// State 3 can also jump straight here on the second pluck.
					if (root._Live.Size == (int)js5Define.tagJSSize.中 || root._Live.Size == (int)js5Define.tagJSSize.大) {
						root._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ, 1f);
					} else {
						root._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 0.8f);
					}
					// 足と腕を動かす（もがいているようなポーズ）
					root._BC.RotateBoneLocal("forearm.L", new Vector3(0f, -30f, -80f), 0.05f, "upper_arm.L");
					root._BC.RotateBoneLocal("forearm.R", new Vector3(0f, 30f, 80f), 0.05f, "upper_arm.R");
					root._BC.RotateBoneLocal("thigh.L", new Vector3(90f, 0f, 0f), 0.05f, "hips");
					root._BC.RotateBoneLocal("thigh.R", new Vector3(90f, 0f, 0f), 0.05f, "hips");
					state++;

					// pluckTimer restarts for the 2 s of state 9, and ang_head becomes 5 for a
					// small twitch.
					pluckTimer = Time.time;
					ang_head = 5f;
				} else if (state == 9) {
					// 首をしゃっくりする様な動き
					root._BC.RotateBoneLocal("head", new Vector3(-30f, ang_head, 0f), 0.05f, "neck");
					ang_head *= -1f;
					nTimer = Time.time + 0.05f;
					// 一定時間経ったら終了
					if (pluckTimer + 2f < Time.time) {
						state++;		
					}
				} else if (state == 10) {
					// 後処理へ
					break;
				}
			}
		}

		// 終了時制御変数
		ResetHairParts();
		// Hair bones snap back at once (time 0), queued chest and forearm rotations are dropped,
		// and the hand returns to the upper target before going home over 0.5 s.
		root._BC.ReturnToRotation("front_hair02", 0f, "head");
		root._BC.ReturnToRotation("back_hair01.L", 0f, "head");
		root._BC.ReturnToRotation("back_hair01.R", 0f, "head");
		root._BC.DequeRotate("chest");
		root._BC.DequeRotate("forearm.L");
		root._BC.DequeRotate("forearm.R");
		root._Emotion.Namida(false);
		_Hands.SetRightHandMoveTarget(_HangUpperTarget);
		_Hands.SetRightHandState(HandScript.HandState.home, 0.5f);
	}
	#endregion

	#region 首折り処理
	/// <summary>
	/// 首折りローチン
	/// </summary>
	/// <returns>The neck hang.</returns>
	/// <param name="root">Root.</param>
	public IEnumerator<object> NeckHang(js5Root root) {
		// 設定用
		float pitch_hips = 150f;
		// These start values and sign flips work as in PluckHair; ang_head is flipped here but not
		// read.
		float pitch_hipsR = -150f;
		float pitch_upperArmL = 40f;
		float pitch_upperArmR = 40f;
		float ang_head = 2.5f;

		// 処理内
		int state = 0;
		// Each interval set below waits nSpeed seconds between flailing ticks.
		float nTimer = 0f;
		float nSpeed = 0.1f;
		// Each state runs its setup once while stageStarted is false, and times its length from
		// stageStart.
		float stageStart = 0f;
		bool stageStarted = false;
		// This is recomputed from HitPoints at the end of each pass; after the loop it decides the
		// death handling.
		bool killRot = false;


		// The loop runs while _SpinHead is set; one pass is one frame. It also ends by the break
		// in state 3.
		while (_SpinHead) {
			yield return null;

			// 動作処理
			if(Time.time > nTimer) {
				
				// 共通処理
				if (state == 0) {

					// 掴む準備
					_Hands.SetRightHandMoveTarget(root._Bone.GetBone("head").go);
					// The hand grabs the head bone with the spin pose. Each SetAddSpin call
					// follows the head yaw steps with the same duration: 0→40 over 0.5 s here,
					// 40→80 over 1 s in state 1, 80→90 over 1 s in state 2. In state 3 it goes
					// 90→110 while the head turns to 140.
					_Hands.SetRightHandState(HandScript.HandState.movetarget, 0f);
					_Hands.SetRightHandPose(HandScript.RHandPose.spin);
					_Hands.ResetSpin();
					// 笑顔
					root._Face.SetFaceType(js5Face.JsFacePreset.笑顔中);
					// 首を左に回す
					root._BC.RotateBoneLocal("head", new Vector3(0f, 40f, 0f), 0.5f, "neck");
					// ちから
					root._Sound.PlayVoice(js5SndMap.VoiceMap.TCH06_手ちq, 1f);
					// 首を掴む準備が出来ればすぐに実行
					_Hands.SetAddSpin(0f, 40f, 0.5f);

					// 足と体
					root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, 0f), 0.5f, "chest");
					root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, 0f), 0.45f, "chest");
					root._BC.RotateBoneLocal("thigh.L", new Vector3(90f, 0f, 0f), 0.55f, "hips");
					root._BC.RotateBoneLocal("thigh.R", new Vector3(90f, 0f, 0f), 0.6f, "hips");


					// State 0 holds for 1 s, and stageStarted is cleared so that state 1 runs its
					// setup.
					nTimer = Time.time + 1f;
					state++;
					stageStarted = false;

				} else if (state == 1) {
					// The setup runs on the first tick of state 1 only.
					if (!stageStarted) {
						// 驚く
						root._Face.SetFaceType(js5Face.JsFacePreset.オドロキ);
						// 首を右に回す
						root._BC.RotateBoneLocal("head", new Vector3(0f, 80f, 0f), 1f, "neck");
						// 驚く
						root._Sound.PlayVoice(js5SndMap.VoiceMap.HY19_テチャァq_驚, 1f);
						// 指定角度まで行くと次へ
						_Hands.SetAddSpin(40f, 80f, 1f);
						// ある程度時間が経ったらリセット
						stageStart = Time.time;
						stageStarted = true;
						nSpeed = 0.2f;
					}

					// 急激な足のバタバタ
					if (stageStart + 1f < Time.time) {
						// After 1 s the flailing interval halves from 0.2 s to 0.1 s.
						nSpeed = 0.1f;
					}
					// 2秒間は手足をばたつかせ、その後次へ
					if (stageStart + 2f >= Time.time) {
						// For 2 s after stageStart the limbs alternate on each tick; the next tick
						// comes after the current nSpeed.
						root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, pitch_upperArmL), nSpeed, "chest");
						root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, pitch_upperArmR), nSpeed, "chest");
						root._BC.RotateBoneLocal("thigh.L", new Vector3(pitch_hips, 0f, 0f), nSpeed, "hips");
						root._BC.RotateBoneLocal("thigh.R", new Vector3(pitch_hipsR, 0f, 0f), nSpeed, "hips");
						ang_head *= -1f;
						pitch_hips *= -1f;
						pitch_hipsR *= -1f;
						pitch_upperArmL *= -1f;
						pitch_upperArmR *= -1f;

						nTimer = Time.time + nSpeed;
					} else {
						// After 2 s, state 2 starts on its next tick with a fresh setup.
						state++;
						stageStarted = false;
					}

				} else if (state == 2) {
					if (!stageStarted) {
						// 表情がアレ
						root._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
						// 首を右に回す
						root._BC.RotateBoneLocal("head", new Vector3(0f, 90f, 0f), 1f, "neck");
						if (root._Live.Size == (int)js5Define.tagJSSize.中 || root._Live.Size == (int)js5Define.tagJSSize.大) {
							root._Sound.PlayVoice(js5SndMap.VoiceMap.HY21_てちゃああああああああ, 1f);
						} else {
							root._Sound.PlayVoice(js5SndMap.VoiceMap.HY20_テチャァァァァァァq, 1f);
						}
						// 指定角度まで行くと次へ
						_Hands.SetAddSpin(80f, 90f, 1f);
						stageStart = Time.time;
						stageStarted = true;
						// State 2 flails at 0.05 s intervals for 1 s.
						nSpeed = 0.05f;
					}

					// 1秒経ったら次へ、それまでは足をブンブンさせる
					if (stageStart + 1f < Time.time) {
						state++;
						stageStarted = false;
					} else {
						root._BC.RotateBoneLocal("upper_arm.L", new Vector3(60f, 0f, pitch_upperArmL), nSpeed, "chest");
						root._BC.RotateBoneLocal("upper_arm.R", new Vector3(60f, 0f, pitch_upperArmR), nSpeed, "chest");
						root._BC.RotateBoneLocal("thigh.L", new Vector3(pitch_hips, 0f, 0f), nSpeed, "hips");
						root._BC.RotateBoneLocal("thigh.R", new Vector3(pitch_hipsR, 0f, 0f), nSpeed, "hips");
						ang_head *= -1f;
						pitch_hips *= -1f;
						pitch_hipsR *= -1f;
						pitch_upperArmL *= -1f;
						pitch_upperArmR *= -1f;
						nTimer = Time.time + nSpeed;
					}

				} else if (state == 3) {
					if (!stageStarted) {
						// 表情がアレ
						root._Face.SetFaceType(js5Face.JsFacePreset.デス);
						// 首を右に回す
						root._BC.RotateBoneLocal("head", new Vector3(0f, 140f, 0f), 0.1f, "neck");
						_Hands.SetAddSpin(90f, 110f, 0.1f);
						// The voice stops so that only the snapping effect is heard.
						root._Sound.StopVoice();
						// コキャア
						root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE37_首コキャ, 1f);

						stageStart = Time.time;
						stageStarted = true;
						
						// 泣け
						root._Emotion.Namida(true);
						// アニメは終わり
						root._Anim.SetLayerWeight(1, 0f);

						// ゲームオーバー状態に
						root._Live.HitPoints -= 200f;
						// The HitPoints drop sets killRot at the end of this same pass, but only
						// if it leaves HitPoints at or below zero. That matters because the break
						// below skips the killRot line.
						root._Live.Tired -= 200f;
						root._Live.Danger += 50f;
						root._Live.UnkoTankValue = 200f;
					}

					// 一定時間後足の動きを止める
					if (stageStart + 0.5f < Time.time) {
						// After 0.5 s the limbs go to a fixed pose and the loop ends.
						root._BC.RotateBoneLocal("upper_arm.L", new Vector3(90f, 0f, 0f), 0.05f, "chest");
						root._BC.RotateBoneLocal("upper_arm.R", new Vector3(90f, 0f, 0f), 0.05f, "chest");
						root._BC.RotateBoneLocal("thigh.L", new Vector3(150f, 0f, 0f), 0.05f, "hips");
						root._BC.RotateBoneLocal("thigh.R", new Vector3(150f, 0f, 0f), 0.05f, "hips");
						// 首折り完了
						break;
					}
					
				}

			}

			// ここでHPが0以下なら生死判定
			killRot = root._Live.HitPoints <= 0;
		}

		// ソフトジョイント回転制限解除（首）
		if (killRot) {
			// The limits loosen on the head joint of the ghost skeleton. SoftJointLimit is a
			// struct, so each limit is copied, changed and assigned back; changing the copy alone
			// would have no effect.
			CharacterJoint headJoint = root._Ghostbone.GetBone("head").go.GetComponent<CharacterJoint>();
			// ロージョイントは反対方向に動けないので少し狭めて対応
			SoftJointLimit lowTwistLimit = headJoint.lowTwistLimit;
			lowTwistLimit.limit = -40f;
			headJoint.lowTwistLimit = lowTwistLimit;

			SoftJointLimit highTwistLimit = headJoint.highTwistLimit;
			highTwistLimit.limit = 65f;
			headJoint.highTwistLimit = highTwistLimit;

			SoftJointLimit swing = headJoint.swing1Limit;
			swing.limit = 45f;
			headJoint.swing1Limit = swing;
		}

		// 首を戻す
		if (root._Live.HitPoints < 0) {
			// The head is returned only when HitPoints is below zero, while killRot uses at or
			// below zero; at exactly 0 the joint loosens but the head stays turned.
			root._BC.ReturnToRotation("head", 0.1f, "neck");
		}
		// 身体を直す
		root._BC.ReturnToRotation("chest", 0.1f, "hips");
		// 腕戻す
		root._BC.ReturnToRotation("upper_arm.L", 0.15f, "chest");
		root._BC.ReturnToRotation("upper_arm.R", 0.15f, "chest");
		root._BC.ReturnToRotation("forearm.L", 0.2f, "upper_arm.L");
		root._BC.ReturnToRotation("forearm.R", 0.2f, "upper_arm.R");
		// 足戻す
		root._BC.ReturnToRotation("thigh.R", 0.25f, "hips");
		root._BC.ReturnToRotation("thigh.L", 0.25f, "hips");


		// 手を元に戻す
		_Hands.SetRightHandState(HandScript.HandState.home, 0f);

		// 他終了状態（死亡演出）
		if (killRot) {

			// ゲームオーバーのメッセージ
			_World.GetHUD().PrintLiftText(false, false, false, false);
			// 自動再生オフ
			root._Ghost.AutoRecover = false;
			// 泣く
			root._Emotion.MajiNamida(true);
			// 瞬きを止める
			root._Anim.SetLayerWeight(1, 0f);
			// 死亡フラグ
			root._Live.LiveStatValue = js5LiveMgr.LiveStat.dead;
			// xx秒止める
			yield return new WaitForSeconds(2f);
			// 画面テーブル（びしゃー
			root._Live.UnkoTankValue = 200f;
			// This runs after the 2 s wait, with the character already marked dead.
			root._UM.OmoraFire();

			// The shortest lifetime on record is updated when this one is shorter.
			if (root._World.GR_MinLivingJSTime > root._Live.LifeTime) {
				root._World.GR_MinLivingJSTime = root._Live.LifeTime;
			}

			// 終了ログ
			string pName = root._Live.MyName;
			// An empty name gets a default label; a name longer than 7 characters is cut to its
			// first 7, so a 10-character name keeps 7.
			if (pName == string.Empty) {
				pName = "이름없는 실장";
			} else {
				if (pName.Length > 7) {
					pName = pName.Substring(0, 7);
				}
			}
			// The final log line is the name, a fixed text and the printed lifetime.
			pName = pName + " 쨩을 [목꺾기] 했습니다.\n사육기간：" + root._Live.LifeTimePrint();

			// 持ったものを離す
			_Hands.StopNaderi();
			// 終了メッセージ
			root._World.PrintInfo(pName, null);
		}
	}

	#endregion
}
