/*
 * Drives a character's solo play with toys and one hunger sequence, with all state kept in shared
 * fields on this partial class. CheckToy picks the nearest toy and locks it in _LockTargetObject,
 * _ToyController and _LockTargetPositioner. cPlayingToy then loops on _PlayToyMode, either walking
 * to a locked toy or doing a short throw animation. CatchToy, CatchToyEnd, ReleaseToy and
 * EndToyShot read and change those flags: _CatchToy, _CatchObject, _ReleaseType, _KeepToy and
 * _KeepTarget. cxEndToyShot can queue a nearby toy in _KeepTarget, and the next pass of
 * cPlayingToy locks onto it. PlayingToyRollback resets this state when the coroutine is cut short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class js5Think : MonoBehaviour {

	public void PlayingToyRollback() {
		_CatchToy = false;
		_PlayToyMode = PlayToyMode.none;
		_KeepTarget = null;

		// The throw coroutine is stopped first, so it cannot keep driving the toy after the toy is
		// let go.
		if( _ThrowToy != null ) {
			StopCoroutine(_ThrowToy);
			_ThrowToy = null;
		}

		if( _LockTargetPositioner != null ) {
			// The toy is pushed along the character's forward axis, scaled by _ReleasePower,
			// before aim and ownership are dropped.
			_LockTargetPositioner.ReleaseObject(_root._transform.forward * _ReleasePower);
			_LockTargetPositioner.DelTargetAim();
			_LockTargetPositioner.ReleaseOwner(_root._go);
		}

		// Only a solo release drops the lock; any other release type keeps _LockTargetObject.
		if( _ReleaseType == ToyReleaseType.solo ) {
			ClearLockTarget();
		}
		_ReleaseType = ToyReleaseType.none;

		_root._Anim.MakeTransition(new string[] { "rig|Moving" }, new int[] { 0 });
		_root._Anim.SetLayerWeight(2, 1f);

		_root._Anim.SetInt("UdeType", 0);
		_root._BC.ReturnToRotation("head", 0.1f, "neck");
		_root._HLC.SetTarget(null);
	}


	// おもちゃを持つ、振り回す、立ち止まる
	IEnumerator cPlayingToy() {
		while( true ) {
			// A toy queued by cxEndToyShot is taken only if AddTargetAim accepts it; otherwise
			// _KeepTarget stays set.
			if( _KeepToy && _KeepTarget != null ) {
				_LockTargetObject = _KeepTarget;
				_ToyController = _LockTargetObject.GetComponent<ToyController>();
				_LockTargetPositioner = _LockTargetObject.GetComponent<js5ObjectPositioner>();
				_KeepToy = false;

				if( _LockTargetPositioner != null && _LockTargetPositioner.AddTargetAim(_root._transform.position) ) {
					_MyTargetType = MyTargetType.toy;
					_KeepTarget = null;
					_PlayToyMode = PlayToyMode.soloCatch;
				}
			}


			// This runs on every pass, so the lock can move to a nearer toy at any time.
			if( !CheckToy(false) ) {
				ClearLockTarget();
			}


			if( _MyTargetType == MyTargetType.none ) {
				_PlayToyMode = PlayToyMode.none;
				_root.EndOfCo();
				break;
			}


			if( _PlayToyMode == PlayToyMode.none ) {
				// Integer Random.Range excludes its upper bound, so this picks enum value 1 or 2.
				_PlayToyMode = _PlayToyMode = (PlayToyMode)Random.Range(1, 3);
				if( _PlayToyMode == PlayToyMode.soloThrow ) {
					yield return new WaitForSeconds(Random.Range(0.5f, 1.0f));
				} else {
					yield return new WaitForSeconds(Random.Range(1.0f, 2.0f));
				}
				continue;
			}


			if( _PlayToyMode == PlayToyMode.soloCatch ) {
				// 終了フラグ(soloCatch)
				bool isnearing = false;

				// 方向維持
				if( _CatchToy ) {
					isnearing = true;
					_ReleaseType = ToyReleaseType.none;
				} else if( _ReleaseType == ToyReleaseType.none ) {
					// After this random wait isnearing is still false, so the end condition below
					// calls ReleaseToy on the same pass.
					_ReleaseType = (ToyReleaseType)Random.Range(1, 3);
					yield return new WaitForSeconds(Random.Range(1f, 5f));
				} else {
					isnearing = true;
				}

				if( SetMoveTarget(_LockTargetObject.transform.position, 1f, false) ) {
					_root._HLC.SetTarget(_LockTargetObject);
				}

				// 終了条件(soloCatch)
				if( _KeepToy || isnearing == false || Vector3.Distance(_root._transform.position, _LockTargetObject.transform.position) < 0.5f ) {
					ReleaseToy();
					// _KeepToy == true 投げもにに行かない
					if( _KeepToy == false ) {
						yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));	// ためる
					}
				}

				// ループ終了
				if( _PlayToyMode == PlayToyMode.none ) {
					if( _ReleaseType != ToyReleaseType.none ) {
						ReleaseToy();
					}
					_root.EndOfCo();
					break;
				}
				yield return null;
				continue;
			}


			if( _PlayToyMode == PlayToyMode.soloThrow ) {
				// The move target is 0.3 units ahead at a lower speed value, which makes a short
				// step during the throw animation.
				SetMoveTarget(_root._transform.position + (_root._transform.forward * 0.3f), 0.6f, false);
				_root._Anim.MakeTransition("rig|Toy3");
				yield return new WaitForSeconds(0.5f);
				_PlayToyMode = PlayToyMode.none;
			}
		}

		yield return null;
	}


	public void ThrowToyAction() {
		_root.StartCo(cThrowToy(), ThrowToyRollback);
	}


	private void ThrowToyRollback() {
	}


	IEnumerator cThrowToy() {
		// The toy is not grabbed until its controller reports false here.
		while( _ToyController.IsEmptyWaitPostion() ) {
			yield return null;
		}

		// ここから
		// 制御権を確保
		_ToyController.HoldController();

		// おもちゃテレポ
		_ToyController.GetPositioner().SetTransformPos(_root._transform.position + new Vector3(0f, 1.5f, 0f));

		// おもちゃを持たせる
		_ToyController.GetPositioner().AttachObject(_root._Bone.GetBone("hand.L").go, _root._Bone.GetBone("hand.R").go, _root._transform);

		// 投擲目標を設定
		GameObject trgPoint;
		// The queued toy is aimed at only in soloCatch mode and only when no one owns it;
		// otherwise the world's neutral target is used.
		if( _PlayToyMode == PlayToyMode.soloCatch && !_KeepTarget.GetComponent<js5ObjectPositioner>().CheckOwner() ) {
			trgPoint = _KeepTarget;
		} else {
			trgPoint = _root._World.GetNetrualTarget();
		}

		// 目標を狙う
		_ToyController.SetTargetMark(trgPoint);

		// ちょっと待つ
		yield return new WaitForSeconds(Random.Range(1f, 3f));

		_ToyController.GetPositioner().DetachObject();
		// The launch force is 10 units forward plus 3 up, relative to the character.
		_ToyController.GetPositioner().ApplyForceObject(_root._transform.forward * 10.0f + _root._transform.up * 3.0f);
		_ToyController.GetPositioner().release();

		_ToyController.ResetController();

		yield return null;
	}


	// ターゲット取得
	public bool CheckToy(bool NoReservedOnly) {
		GameObject toy = null;

		ToyController _checkedCnt = null;

		// 一番近いおもちゃを探す
		var _nearDist = 100f;
		// The distances are squared, so the starting limit of 100 means only toys within 10 units
		// qualify; for example, a toy 8 units away gives 64 and is taken.
		for( int i = 0; i < _Toys.Count; i++ ) {

			// オブジェクトが壊滅してないか
			if( _Toys[i] == null ) {
				continue;
			}

			var _dist = (_Toys[i].transform.position - _root._transform.position).sqrMagnitude;
			if( _nearDist > _dist ) {

				// 予約済チェック
				if(NoReservedOnly) {
					var _cnt = _Toys[i].GetComponent<ToyController>();
					if(_cnt.GetPositioner().CheckOwner()) {
						continue;
					}
					// This is updated together with toy, so it always belongs to the final pick
					// when NoReservedOnly is true.
					_checkedCnt = _cnt;
				}

				_nearDist = _dist;
				toy = _Toys[i];
			}
		}

		// キープ中のおもちゃを優先して取る
		if( toy == null && _PlayToyMode == PlayToyMode.soloCatch && _KeepTarget != null && !_KeepTarget.GetComponent<js5ObjectPositioner>().CheckOwner() ) {
			toy = _KeepTarget;
		}

		if( toy != null ) {
			_LockTargetObject = toy;
			if( _checkedCnt == null ) {
				_ToyController = _LockTargetObject.GetComponent<ToyController>();
			} else {
				_ToyController = _checkedCnt;
			}
			_LockTargetPositioner = _LockTargetObject.GetComponent<js5ObjectPositioner>();

			// If the aim is refused, the lock is undone and the caller sees false.
			if( !_LockTargetPositioner.AddTargetAim(_root._transform.position) ) {
				ClearLockTarget();
				return false;
			}

			_MyTargetType = MyTargetType.toy;
			_root._HLC.SetTarget(_LockTargetObject);
			return true;
		}

		return false;
	}

	public void CatchToy() {

		if( !_CatchToy ) {
			return;
		}

		// ReleaseToy reads this flag to decide whether to push the toy; it becomes true only after
		// a real attach.
		_CatchObject = false;

		if( _LockTargetPositioner != null ) {
			_root._HLC.SetTarget(null);

			GameObject myRightHand;
			GameObject myLeftHand;
			js5Bone.JSBonePart _bonepart;

			_bonepart = _root._Bone.GetBone("hand.L");
			myLeftHand = _bonepart.go;
			_bonepart = _root._Bone.GetBone("hand.R");
			myRightHand = _bonepart.go;
			_LockTargetPositioner.AttachObject(myLeftHand, myRightHand, _root._transform);
			_CatchObject = true;
		}
	}

	public void CatchToyEnd() {
		if( !_CatchToy ) {
			return;
		}
		_root._BC.RotateBoneLocal("head", new Vector3(-45, 0, 0), 0.1f, "neck");
		_root._Anim.MakeTransition(new string[] { "rig|Moving" }, new int[] { 0 });
		_root._Anim.SetLayerWeight(2, 1f);
		// This flag is read by cPlayingToy. ContinueOfCo runs before the new demo coroutine
		// starts, and that coroutine uses PlayingToyRollback as its rollback.
		_KeepToy = true;
		_root.ContinueOfCo();
		_root.StartCo(cDemoToy(), PlayingToyRollback);
		_CatchToy = false;
	}

	public void ReleaseToy() {
		// ReleaseToy leaves _ReleaseType unchanged, so a second call repeats the release.
		if( _ReleaseType == ToyReleaseType.none ) {
			return;
		}

		if( _LockTargetPositioner != null ) {
			if( _CatchObject ) {
				_LockTargetPositioner.ReleaseObject(_root._transform.forward * _ReleasePower);
			}
			_LockTargetPositioner.DelTargetAim();
			_LockTargetPositioner.ReleaseOwner(_root._go);
		}

		if( _ReleaseType == ToyReleaseType.solo ) {
			ClearLockTarget();
		}

		_root._Anim.SetInt("UdeType", 0);
		_root._BC.ReturnToRotation("head", 0.1f, "neck");
	}

	public void EndToyShot() {
		if( _ReleaseType == ToyReleaseType.none ) {
			return;
		}
		_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[] { js5SndMap.VoiceMap.TES09_手酢q_短 }, new float[] { 0f });
		_root._Sound.PlayEffect(0, js5SndMap.EffectMap.SE32_HipStep, 1f);

		// These coroutines start on this component directly, not through _root.StartCo.
		StartCoroutine(cxEndToyShot());
		StartCoroutine(cReleaseEnd());
	}


	IEnumerator cxEndToyShot() {
		// This polls each frame until the animator reaches the base toy state, then waits a
		// further second.
		while( _root._Anim.GetCurrentStateName() != "rig|Toy0" ) {
			yield return null;
		}
		yield return new WaitForSeconds(1f);

		if( _PlayToyMode == PlayToyMode.soloThrow ) {
			yield break;
		}

		foreach( var _Toy in _Toys ) {
			if( _Toy == null ) {
				continue;
			}
			float _dist = (_Toy.transform.position - _root._transform.position).sqrMagnitude;
			// SoloPlayDistance is compared squared; for example, 2 gives a limit of 4.
			if( _dist <= SoloPlayDistance * SoloPlayDistance ) {
				// ターゲットを捨ててないか
				if( _LockTargetObject == null ) {
					// Any failing check ends the whole scan with break. When several toys pass,
					// the last one overwrites _KeepTarget.
					break;
				}

				ToyController _tgttoy = _LockTargetObject.GetComponent<ToyController>();
				if( _tgttoy == null ) {
					break;
				}

				ToyController _chctoy = _Toy.GetComponent<ToyController>();
				if( _chctoy == null ) {
					break;
				}

				if( _chctoy.GetPositioner().CheckOwner() ) {
					break;
				}

				// A toy is queued only if it has the same position type as the current lock.
				if( _tgttoy.GetPositioner().GetPositionType() != _chctoy.GetPositioner().GetPositionType() ) {
					break;
				}

				_KeepToy = true;
				_KeepTarget = _Toy;
			}
		}
	}


	// 限界フルコンボ
	IEnumerator cHungryAction() {
		_ActionEvent = true;

		_root._World.StopPlayTimer();
		_root._World.PlayBGM(js5World.BGM.BOTURE);
		_root._Anim.MakeTransition("rig|Techu002");
		// The interval is drawn once and reused, so every poll waits the same time.
		var _wait = new WaitForSeconds(Random.Range(0.5f, 1f));
		// The coroutine ends as soon as the foot sensor reports false.
		while(_root._Sensor.Foot) {
			yield return _wait;
		}
	}

}
