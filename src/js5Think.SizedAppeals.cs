/*
 * Four coroutines on the creature's think component each stage a short begging display toward the
 * player. If CheckNingen reports no human zone, the creature first walks to a point one unit ahead
 * of the player and waits to arrive, then turns toward the player. A suffix chosen by Size and a
 * phrase chosen by JSBEhav are joined into a temporary MyName, while OrigName keeps the earlier
 * name, and the face, animation and voice are set for that behaviour type. After a wait scaled by
 * PersonalityValue the name is restored, _RunningLoveAppeal is cleared, _root.EndOfCo is called
 * and _Ghost.AutoRecover is turned on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;

// 糞蟲AI
public partial class js5Think : MonoBehaviour
{
	/// <summary>
	/// Baseline variant: the 糞蟲 phrase list here holds nine entries, the voice depends on size only
	/// in the 糞蟲 branch, and UnkoTankValue is left untouched.
	/// </summary>
	IEnumerator Default()   // kaechidow
	{
		// The first yield delays all work by one frame, so the player position below is read on
		// the frame after the coroutine starts.
		yield return null;
		// The target is the player position plus transform.forward, a unit vector; for example, a
		// player at (2,0,5) facing +z gives (2,0,6).
		Vector3 te = _root._World.GetPlayer().transform.position;
		te += _root._World.GetPlayer().transform.forward;
		// The creature walks only when CheckNingen reports none; any other zone skips straight to
		// the display from wherever the creature stands.
		if (CheckNingen() == NingensensorZone.none)
		{
			// SetMoveTarget is retried every 0.1 seconds until it returns true, and the coroutine
			// stays in this loop for as long as it keeps returning false.
			while(!_root._Think.SetMoveTarget( te, 1.0f, false, true, 0.1f )) {
				yield return new WaitForSeconds(0.1f);
			}
			yield return null;
			// Arrival is polled once per frame, and nothing below runs until IsArrived returns
			// true.
			while(!_root._AIC.IsArrived())
				yield return null;
		}

		// anim and face keep these defaults when JSBEhav matches none of the three branches below;
		// MakeTransition then receives an empty string and MyName is not replaced before the
		// restore at the end.
		string anim = string.Empty;
		js5Face.JsFacePreset face = js5Face.JsFacePreset.none;

		// Each suffix ends with "]" to close the "[" that opens every phrase. Random.Range with
		// int bounds excludes the upper bound, so every pick stays inside its array.
		string[] smaller = {"레치]","레치..]","레칫!!]","레챠!!]","레챠아아]","레챠아악]"};
		string[] small = {"테치]","테치..]","테칫!!]","테챠!!]","테챠아아]","테챠아악]"};
		string[] medium = {"테스]","테스..]","테슷!!]","테샤!!]","테샤아아]"};
		string[] large = {"데스]","데스..]","데스우]","데슷!!]","데샤!!]","데샤아아]"};

		string name;
		// A Size equal to 1 selects small, TargetSize.L selects medium, TargetSize.XL selects
		// large, and any other value selects smaller.
		if( _root._Live.Size == 1 )
			name = small[UnityEngine.Random.Range(0,small.Length)];
		else if( _root._Live.Size == js5LiveMgr.TargetSize.L )
			name = medium[UnityEngine.Random.Range(0,medium.Length)];
		else if( _root._Live.Size == js5LiveMgr.TargetSize.XL )
			name = large[UnityEngine.Random.Range(0,large.Length)];
		else name = smaller[UnityEngine.Random.Range(0,smaller.Length)];

		if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ){  // kaechidow
			anim = "rig|Kaechitee";
			face = js5Face.JsFacePreset.苦痛小;

			// L and XL bodies get the HY10 voice; every other size gets HY14.
			if(_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL)
				_root._Sound.PlayVoice(js5SndMap.VoiceMap.HY10_ちゃああああああああ);
			else _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣);

			string[] saying = {
				"[스시를 바치라는",
				"[스테이크를 대령하란",
				"[똥닌겐이 굼뜬",
				"[쓸모없는 똥노예인",
				"[우마우마를 대령하라는",
				"[테에에 뭘 보고 있는",
				"[멍청한 똥닌겐은 어서 우마우마를 가져오는",
				"[세레브한 아타치에게 스시와 스테이크를 바치는",
				"[가난하고 무능한 똥닌겐 때문에 배고픈"
			};

			// OrigName is captured only when it is empty, MyName is not empty, and MyName does not
			// begin with a phrase from this branch's list. This keeps a bubble left over from an
			// earlier run from being saved as the real name. Only the current branch's list is
			// checked.
			if(_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals("")) {
				bool flag = false;
				for(int cc = 0; cc < saying.Length; ++cc) {
					if(_root._Live.MyName.StartsWith(saying[cc])) {
						flag = true;
						break;
					}
				}
				if(!flag)
					_root._Live.OrigName = _root._Live.MyName;
			}

			// The name becomes phrase, a space, then suffix; for example, index 2 with the suffix
			// "데스]" gives the third phrase followed by " 데스]". It stays in MyName until the wait
			// below ends.
			_root._Live.MyName = saying[UnityEngine.Random.Range(0,saying.Length)] + " " + name;

		}
		else if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.泣いてる )  // naki
		{
			anim = "rig|NakiStand";
			face = js5Face.JsFacePreset.泣き;

			// The crying branch turns tears on and passes a null target to _HLC before it chooses
			// a voice.
			_root._Emotion.Namida(true);
			_root._HLC.SetTarget(null,0.0f,0.1f);
			 	
			// The candidate array lists none beside a single voice.
			_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.none,
				js5SndMap.VoiceMap.HY05_テチッ_弱}, null); 
			string[] saying = {
				"[굶으려고 이 집에 온게 아닌",
				"[배고파 죽겠는",
				"[밥을 내놓는",
				"[히끅 히끅",
				"[와타시는 불행한"
			};

			if(_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals("")) {
				bool flag = false;
				for(int cc = 0; cc < saying.Length; ++cc) {
					if(_root._Live.MyName.StartsWith(saying[cc])) {
						flag = true;
						break;
					}
				}
				if(!flag)
					_root._Live.OrigName = _root._Live.MyName;
			}

			_root._Live.MyName = saying[UnityEngine.Random.Range(0,saying.Length)] + " " + name;
		}
		else if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良 )
		{
			anim = "rig|PlayHold";
			face = js5Face.JsFacePreset.普通暗い;

			_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.none,
				js5SndMap.VoiceMap.TCH04_て_地}, null);
			
			string[] saying = {
				"[배가 고픈",
				"[먹을 것을 주시는",
				"[배고파요",
				"[밥주세요",
				"[주인사마 푸드를 주시는"
			};

			if(_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals("")) {
				bool flag = false;
				for(int cc = 0; cc < saying.Length; ++cc) {
					if(_root._Live.MyName.StartsWith(saying[cc])) {
						flag = true;
						break;
					}
				}
				if(!flag)
					_root._Live.OrigName = _root._Live.MyName;
			}

			_root._Live.MyName = saying[UnityEngine.Random.Range(0,saying.Length)] + " " + name;
		}

		// The turn toward the player's transform and GetPlayerEye is set after the walk, so the
		// creature faces the player from wherever it stopped.
		_root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform,_root._World.GetPlayerEye());

		_root._Face.SetFaceType(face);
		// The face and the animation are applied in the same frame as the name change, just before
		// the timed wait.
		_root._Anim.MakeTransition( anim );

		// The display lasts 1 + 2 × PersonalityValue seconds; for example, 0.25 gives 1.5 s and 0
		// gives 1 s.
		yield return new WaitForSeconds(1.0f + (_root._Live.PersonalityValue*2.0f));

		// MyName is set back to whatever OrigName holds. This code never clears OrigName, so once
		// it has been captured, later runs restore that same value.
		_root._Live.MyName = _root._Live.OrigName;

		// The flag is cleared and EndOfCo is called only after the name has been restored, and
		// AutoRecover is set last.
		_RunningLoveAppeal = false;
		_root.EndOfCo();

		_root._Ghost.AutoRecover = true;
	}

	/// <summary>
	/// Same flow as Default, except that the 糞蟲 phrase list has eleven entries, two more than
	/// Default's nine.
	/// </summary>
	IEnumerator Neta10()   // mugen
	{
		yield return null;
		Vector3 te = _root._World.GetPlayer().transform.position;
		te += _root._World.GetPlayer().transform.forward;
		if (CheckNingen() == NingensensorZone.none)
		{
			while(!_root._Think.SetMoveTarget( te, 1.0f, false, true, 0.1f )) {
				yield return new WaitForSeconds(0.1f);
			}
			yield return null;
			while(!_root._AIC.IsArrived())
				yield return null;
		}

		string anim = string.Empty;
		js5Face.JsFacePreset face = js5Face.JsFacePreset.none;

		string[] smaller = {"레치]","레치..]","레칫!!]","레챠!!]","레챠아아]","레챠아악]"};
		string[] small = {"테치]","테치..]","테칫!!]","테챠!!]","테챠아아]","테챠아악]"};
		string[] medium = {"테스]","테스..]","테슷!!]","테샤!!]","테샤아아]"};
		string[] large = {"데스]","데스..]","데스우]","데슷!!]","데샤!!]","데샤아아]"};
		
		string name;
		if( _root._Live.Size == 1 )
			name = small[UnityEngine.Random.Range(0,small.Length)];
		else if( _root._Live.Size == js5LiveMgr.TargetSize.L )
			name = medium[UnityEngine.Random.Range(0,medium.Length)];
		else if( _root._Live.Size == js5LiveMgr.TargetSize.XL )
			name = large[UnityEngine.Random.Range(0,large.Length)];
		else name = smaller[UnityEngine.Random.Range(0,smaller.Length)];

		if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ){  // kaechidow
			anim = "rig|Kaechitee";
			face = js5Face.JsFacePreset.苦痛小;

			if(_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL)
				_root._Sound.PlayVoice(js5SndMap.VoiceMap.HY10_ちゃああああああああ);
			else _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣);
			
			// With eleven phrases, Random.Range(0,11) picks an index from 0 to 10.
			string[] saying = {
				"[스시를 바치라는",
				"[스시를 얼른 내놔라",
				"[스테이크를 대령하란",
				"[스테이크로 용서해주겠다는",
				"[똥닌겐이 굼뜬",
				"[쓸모없는 똥노예인",
				"[우마우마를 대령하라는",
				"[테에에 뭘 보고 있는",
				"[멍청한 똥닌겐은 어서 우마우마를 가져오는",
				"[세레브한 아타치에게 스시와 스테이크를 바치는",
				"[가난하고 무능한 똥닌겐 때문에 배고픈"
			};

			// Because the list is longer, a MyName that starts with either of the two added
			// phrases is also recognised as a bubble and is not saved into OrigName.
			if(_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals("")) {
				bool flag = false;
				for(int cc = 0; cc < saying.Length; ++cc) {
					if(_root._Live.MyName.StartsWith(saying[cc])) {
						flag = true;
						break;
					}
				}
				if(!flag)
					_root._Live.OrigName = _root._Live.MyName;
			}

			_root._Live.MyName = saying[UnityEngine.Random.Range(0,saying.Length)] + " " + name;
		}
		else if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.泣いてる )  // naki
		{
			anim = "rig|NakiStand";
			face = js5Face.JsFacePreset.泣き;
			
			_root._Emotion.Namida(true);
			_root._HLC.SetTarget(null,0.0f,0.1f);

			_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.none,
				js5SndMap.VoiceMap.HY05_テチッ_弱}, null); 
			string[] saying = {
				"[굶으려고 이 집에 온게 아닌",
				"[배고파 죽겠는",
				"[밥을 내놓는",
				"[히끅 히끅",
				"[와타시는 불행한"
			};

			if(_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals("")) {
				bool flag = false;
				for(int cc = 0; cc < saying.Length; ++cc) {
					if(_root._Live.MyName.StartsWith(saying[cc])) {
						flag = true;
						break;
					}
				}
				if(!flag)
					_root._Live.OrigName = _root._Live.MyName;
			}

			_root._Live.MyName = saying[UnityEngine.Random.Range(0,saying.Length)] + " " + name;
		}
		else if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良 )
		{
			anim = "rig|PlayHold";
			face = js5Face.JsFacePreset.普通暗い;

			_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.none,
				js5SndMap.VoiceMap.TCH04_て_地}, null);

			string[] saying = {
				"[배가 고픈",
				"[먹을 것을 주시는",
				"[배고파요",
				"[밥주세요",
				"[주인사마 푸드를 주시는"
			};

			if(_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals("")) {
				bool flag = false;
				for(int cc = 0; cc < saying.Length; ++cc) {
					if(_root._Live.MyName.StartsWith(saying[cc])) {
						flag = true;
						break;
					}
				}
				if(!flag)
					_root._Live.OrigName = _root._Live.MyName;
			}

			_root._Live.MyName = saying[UnityEngine.Random.Range(0,saying.Length)] + " " + name;
		}

		_root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform,_root._World.GetPlayerEye());
		
		_root._Face.SetFaceType(face);
		_root._Anim.MakeTransition( anim );
		
		yield return new WaitForSeconds(1.0f + (_root._Live.PersonalityValue*2.0f));
		
		_root._Live.MyName = _root._Live.OrigName;

		_RunningLoveAppeal = false;
		_root.EndOfCo();

		_root._Ghost.AutoRecover = true;
	}
	
	/// <summary>
	/// Uses the same phrase lists as Neta10, but the 糞蟲 branch also sets UnkoTankValue to 200, and
	/// the crying and 優良 branches pick their voice set by size.
	/// </summary>
	IEnumerator OmeNeta()   // omenokaechi
	{
		yield return null;
		Vector3 te = _root._World.GetPlayer().transform.position;
		te += _root._World.GetPlayer().transform.forward;
		if (CheckNingen() == NingensensorZone.none)
		{
			while(!_root._Think.SetMoveTarget( te, 1.0f, false, true, 0.1f )) {
				yield return new WaitForSeconds(0.1f);
			}
			yield return null;
			while(!_root._AIC.IsArrived())
				yield return null;
		}

		string anim = string.Empty;
		js5Face.JsFacePreset face = js5Face.JsFacePreset.none;

		string[] smaller = {"레치]","레치..]","레칫!!]","레챠!!]","레챠아아]","레챠아악]"};
		string[] small = {"테치]","테치..]","테칫!!]","테챠!!]","테챠아아]","테챠아악]"};
		string[] medium = {"테스]","테스..]","테슷!!]","테샤!!]","테샤아아]"};
		string[] large = {"데스]","데스..]","데스우]","데슷!!]","데샤!!]","데샤아아]"};
		
		string name;
		if( _root._Live.Size == 1 )
			name = small[UnityEngine.Random.Range(0,small.Length)];
		else if( _root._Live.Size == js5LiveMgr.TargetSize.L )
			name = medium[UnityEngine.Random.Range(0,medium.Length)];
		else if( _root._Live.Size == js5LiveMgr.TargetSize.XL )
			name = large[UnityEngine.Random.Range(0,large.Length)];
		else name = smaller[UnityEngine.Random.Range(0,smaller.Length)];

		if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ){  // kaechidow
			anim = "rig|Kaechitee";
			face = js5Face.JsFacePreset.苦痛小;

			// UnkoTankValue is set to 200 outright, whatever its earlier value, before any voice
			// plays. The name restore at the end does not undo it.
			_root._Live.UnkoTankValue = 200.0f;

			if(_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL)
				_root._Sound.PlayVoice(js5SndMap.VoiceMap.HY10_ちゃああああああああ);
			else _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣);
			
			string[] saying = {
				"[스시를 바치라는",
				"[스시를 얼른 내놔라",
				"[스테이크를 대령하란",
				"[스테이크로 용서해주겠다는",
				"[똥닌겐이 굼뜬",
				"[쓸모없는 똥노예인",
				"[우마우마를 대령하라는",
				"[테에에 뭘 보고 있는",
				"[멍청한 똥닌겐은 어서 우마우마를 가져오는",
				"[세레브한 아타치에게 스시와 스테이크를 바치는",
				"[가난하고 무능한 똥닌겐 때문에 배고픈"
			};

			if(_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals("")) {
				bool flag = false;
				for(int cc = 0; cc < saying.Length; ++cc) {
					if(_root._Live.MyName.StartsWith(saying[cc])) {
						flag = true;
						break;
					}
				}
				if(!flag)
					_root._Live.OrigName = _root._Live.MyName;
			}

			_root._Live.MyName = saying[UnityEngine.Random.Range(0,saying.Length)] + " " + name;
		}
		else if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.泣いてる )  // naki
		{
			anim = "rig|NakiStand";
			face = js5Face.JsFacePreset.泣き;
			
			_root._Emotion.Namida(true);
			_root._HLC.SetTarget(null,0.0f,0.1f);


			// L and XL bodies are offered TES10 instead of HY05 here.
			if(_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL) {
				_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.TES10_手u巣r}, null);
			} else {
				_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.HY05_テチッ_弱}, null);
			}

			string[] saying = {
				"[굶으려고 이 집에 온게 아닌",
				"[배고파 죽겠는",
				"[밥을 내놓는",
				"[히끅 히끅",
				"[와타시는 불행한"
			};

			if(_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals("")) {
				bool flag = false;
				for(int cc = 0; cc < saying.Length; ++cc) {
					if(_root._Live.MyName.StartsWith(saying[cc])) {
						flag = true;
						break;
					}
				}
				if(!flag)
					_root._Live.OrigName = _root._Live.MyName;
			}

			_root._Live.MyName = saying[UnityEngine.Random.Range(0,saying.Length)] + " " + name;
		}
		else if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良 )
		{
			anim = "rig|PlayHold";
			face = js5Face.JsFacePreset.普通暗い;

			// The same size split applies in the 優良 branch: L and XL are offered TES10, and
			// smaller sizes keep TCH04.
			if(_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL) {
				_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.TES10_手u巣r}, null);
			} else {
				_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.TCH04_て_地}, null);
			}

			string[] saying = {
				"[배가 고픈",
				"[먹을 것을 주시는",
				"[배고파요",
				"[밥주세요",
				"[주인사마 푸드를 주시는"
			};

			if(_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals("")) {
				bool flag = false;
				for(int cc = 0; cc < saying.Length; ++cc) {
					if(_root._Live.MyName.StartsWith(saying[cc])) {
						flag = true;
						break;
					}
				}
				if(!flag)
					_root._Live.OrigName = _root._Live.MyName;
			}

			_root._Live.MyName = saying[UnityEngine.Random.Range(0,saying.Length)] + " " + name;
		}

		_root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform,_root._World.GetPlayerEye());
		
		_root._Face.SetFaceType(face);
		_root._Anim.MakeTransition( anim );
		
		yield return new WaitForSeconds(1.0f + (_root._Live.PersonalityValue*2.0f));
		
		_root._Live.MyName = _root._Live.OrigName;

		_RunningLoveAppeal = false;
		_root.EndOfCo();

		_root._Ghost.AutoRecover = true;
	}


	/// <summary>
	/// Sets UnkoTankValue to 200 in the 糞蟲 branch, as OmeNeta does, but chooses voices the way
	/// Default does, with size mattering only in the 糞蟲 branch.
	/// </summary>
	IEnumerator EvilNeta()   // akuma
	{
		yield return null;
		Vector3 te = _root._World.GetPlayer().transform.position;
		te += _root._World.GetPlayer().transform.forward;
		if (CheckNingen() == NingensensorZone.none)
		{
			while(!_root._Think.SetMoveTarget( te, 1.0f, false, true, 0.1f )) {
				yield return new WaitForSeconds(0.1f);
			}
			yield return null;
			while(!_root._AIC.IsArrived())
				yield return null;
		}

		string anim = string.Empty;
		js5Face.JsFacePreset face = js5Face.JsFacePreset.none;
		
		string[] smaller = {"레치]","레치..]","레칫!!]","레챠!!]","레챠아아]","레챠아악]"};
		string[] small = {"테치]","테치..]","테칫!!]","테챠!!]","테챠아아]","테챠아악]"};
		string[] medium = {"테스]","테스..]","테슷!!]","테샤!!]","테샤아아]"};
		string[] large = {"데스]","데스..]","데스우]","데슷!!]","데샤!!]","데샤아아]"};
		
		string name;
		if( _root._Live.Size == 1 )
			name = small[UnityEngine.Random.Range(0,small.Length)];
		else if( _root._Live.Size == js5LiveMgr.TargetSize.L )
			name = medium[UnityEngine.Random.Range(0,medium.Length)];
		else if( _root._Live.Size == js5LiveMgr.TargetSize.XL )
			name = large[UnityEngine.Random.Range(0,large.Length)];
		else name = smaller[UnityEngine.Random.Range(0,smaller.Length)];
		
		if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲 ){  // kaechidow
			anim = "rig|Kaechitee";
			face = js5Face.JsFacePreset.苦痛小;
			
			// This assignment happens before the voice and the name change, and it persists after
			// the display ends.
			_root._Live.UnkoTankValue = 200.0f;

			if(_root._Live.Size == js5LiveMgr.TargetSize.L || _root._Live.Size == js5LiveMgr.TargetSize.XL)
				_root._Sound.PlayVoice(js5SndMap.VoiceMap.HY10_ちゃああああああああ);
			else _root._Sound.PlayVoice(js5SndMap.VoiceMap.HY14_テーーんq_泣);
			
			string[] saying = {
				"[스시를 바치라는",
				"[스시를 얼른 내놔라",
				"[스테이크를 대령하란",
				"[스테이크로 용서해주겠다는",
				"[똥닌겐이 굼뜬",
				"[쓸모없는 똥노예인",
				"[우마우마를 대령하라는",
				"[테에에 뭘 보고 있는",
				"[멍청한 똥닌겐은 어서 우마우마를 가져오는",
				"[세레브한 아타치에게 스시와 스테이크를 바치는",
				"[가난하고 무능한 똥닌겐 때문에 배고픈"
			};
			
			if(_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals("")) {
				bool flag = false;
				for(int cc = 0; cc < saying.Length; ++cc) {
					if(_root._Live.MyName.StartsWith(saying[cc])) {
						flag = true;
						break;
					}
				}
				if(!flag)
					_root._Live.OrigName = _root._Live.MyName;
			}
			
			_root._Live.MyName = saying[UnityEngine.Random.Range(0,saying.Length)] + " " + name;
		}
		else if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.泣いてる )  // naki
		{
			anim = "rig|NakiStand";
			face = js5Face.JsFacePreset.泣き;
			
			_root._Emotion.Namida(true);
			_root._HLC.SetTarget(null,0.0f,0.1f);
			_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.none,
				js5SndMap.VoiceMap.HY05_テチッ_弱}, null); 
			string[] saying = {
				"[굶으려고 이 집에 온게 아닌",
				"[배고파 죽겠는",
				"[밥을 내놓는",
				"[히끅 히끅",
				"[와타시는 불행한"
			};
			
			if(_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals("")) {
				bool flag = false;
				for(int cc = 0; cc < saying.Length; ++cc) {
					if(_root._Live.MyName.StartsWith(saying[cc])) {
						flag = true;
						break;
					}
				}
				if(!flag)
					_root._Live.OrigName = _root._Live.MyName;
			}
			
			_root._Live.MyName = saying[UnityEngine.Random.Range(0,saying.Length)] + " " + name;

		}
		else if( _root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良 )
		{
			anim = "rig|PlayHold";
			face = js5Face.JsFacePreset.普通暗い;
			_root._Sound.PlayVoiceRandom(new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.none,
				js5SndMap.VoiceMap.TCH04_て_地}, null);

			string[] saying = {
				"[배가 고픈",
				"[먹을 것을 주시는",
				"[배고파요",
				"[밥주세요",
				"[주인사마 푸드를 주시는"
			};
			
			if(_root._Live.OrigName.Equals("") && !_root._Live.MyName.Equals("")) {
				bool flag = false;
				for(int cc = 0; cc < saying.Length; ++cc) {
					if(_root._Live.MyName.StartsWith(saying[cc])) {
						flag = true;
						break;
					}
				}
				if(!flag)
					_root._Live.OrigName = _root._Live.MyName;
			}
			
			_root._Live.MyName = saying[UnityEngine.Random.Range(0,saying.Length)] + " " + name;
		}
		
		_root._SoptTurn.SetTurnLookAt(_root._World.GetPlayer().transform,_root._World.GetPlayerEye());
		
		_root._Face.SetFaceType(face);
		_root._Anim.MakeTransition( anim );
		
		yield return new WaitForSeconds(1.0f + (_root._Live.PersonalityValue*2.0f));
		
		_root._Live.MyName = _root._Live.OrigName;
		
		_RunningLoveAppeal = false;
		_root.EndOfCo();
		
		// AutoRecover is enabled after EndOfCo returns, the same last step taken by the other
		// three coroutines.
		_root._Ghost.AutoRecover = true;
	}

}
