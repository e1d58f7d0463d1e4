/*
 * Coroutines that walk the character to the player and play a reaction picked by JSBEhav, shared
 * by several numbered patterns. Each one waits a frame and checks a gate: LiveStatValue must be
 * awake for patterns 2–4, and CheckNingen() must return none for patterns 5–8. If the gate passes,
 * it asks SetMoveTarget for a move, polls _AIC.IsArrived, then sets a face, an animation and a
 * sound, and holds for a time that grows with PersonalityValue. Whether or not the gate passed,
 * each one ends by clearing _RunningLoveAppeal, calling _root.EndOfCo and setting
 * _root._Ghost.AutoRecover back to true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AnimationOrTween;

public partial class js5Think : MonoBehaviour
{
		
		/// <summary>
		/// Aims at one world unit in front of the player, because transform.forward is a unit
		/// vector added to the player's position.
		/// </summary>
		IEnumerator IENUM_LovePat2(){
		// Delays the gate check by one frame, so it reads state from after the frame that started
		// the coroutine.
		yield return null;
		// When the character is not awake the whole reaction is skipped and control falls straight
		// to the cleanup at the end.
		if(_root._Live.LiveStatValue == js5LiveMgr.LiveStat.awake){
			// The target is captured once, so if the player moves during the walk the character
			// still heads to the old spot.
			Vector3 target = _root._World.GetPlayer().transform.position;
			target += _root._World.GetPlayer().transform.forward;
			// Retries every 0.1 seconds until SetMoveTarget accepts; if it never returns true, the
			// coroutine never reaches its cleanup and _RunningLoveAppeal stays set.
			while(!_root._Think.SetMoveTarget( target, 1, false, true )){
				yield return new WaitForSeconds(0.1f);
			}
			// Arrival polling starts only two frames after the move was accepted.
			yield return null;
			yield return null;
			// Polled every frame with no timeout, so the reaction waits however long the walk
			// takes.
			while(!_root._AIC.IsArrived()){
				yield return null;
			}
				
			// If JSBEhav matches none of the three types, an stays empty and face stays none, and
			// both are still passed on below.
			string an = string.Empty;
			js5Face.JsFacePreset face = js5Face.JsFacePreset.none;
			if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲){
				an = "rig|Kaechitee";
				face = js5Face.JsFacePreset.苦痛小;
				_root._Sound.PlayVoice( js5SndMap.VoiceMap.HY14_テーーんq_泣 );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.甘えたがり){
				an = "rig|NakiStand";
				face = js5Face.JsFacePreset.泣き;
				// Of the three types, only 甘えたがり calls _HLC.SetTarget before its sound plays.
				_root._HLC.SetTarget();
				_root._Sound.PlayVoice( js5SndMap.VoiceMap.HY05_テチッ_弱, 0, 0.2f );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良){
				an = "rig|KyoroKyoro";
				face = js5Face.JsFacePreset.半目寝ぼけ;
				// In this pattern 優良 plays a sound effect instead of a voice.
				_root._Sound.PlayEffect( 0, js5SndMap.EffectMap.SE06_onara_046, 10f, 0f );
			}
			_root._Face.SetFaceType(face);
			_root._Anim.MakeTransition( an );
		
			// Hold time is 1 + 2 × PersonalityValue seconds, e.g. PersonalityValue 0.5 gives 1 +
			// 0.5 × 2 = 2.0 s, and 0 gives 1.0 s.
			yield return new WaitForSeconds(1.0f + _root._Live.PersonalityValue * 2);
		}
		
			// Reached on both the gated and the skipped path, so the flag, EndOfCo and AutoRecover
			// are reset either way.
			_RunningLoveAppeal = false;
			_root.EndOfCo();
			_root._Ghost.AutoRecover = true;
		}
		
		/// <summary>
		/// Same flow as pattern 2, but the target is the player's own position with no forward
		/// offset, and 優良 plays the HY07 voice.
		/// </summary>
		IEnumerator IENUM_LovePat3(){
		yield return null;
		if(_root._Live.LiveStatValue == js5LiveMgr.LiveStat.awake){
			Vector3 target = _root._World.GetPlayer().transform.position;
			while(!_root._Think.SetMoveTarget( target, 1, false, true )){
				yield return new WaitForSeconds(0.1f);
			}
			yield return null;
			yield return null;
			while(!_root._AIC.IsArrived()){
				yield return null;
			}
				
			string an = string.Empty;
			js5Face.JsFacePreset face = js5Face.JsFacePreset.none;
			if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲){
				an = "rig|Kaechitee";
				face = js5Face.JsFacePreset.苦痛小;
				_root._Sound.PlayVoice( js5SndMap.VoiceMap.HY14_テーーんq_泣 );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.甘えたがり){
				an = "rig|NakiStand";
				face = js5Face.JsFacePreset.泣き;
				_root._HLC.SetTarget();
				_root._Sound.PlayVoice( js5SndMap.VoiceMap.HY05_テチッ_弱, 0, 0.2f );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良){
				an = "rig|KyoroKyoro";
				face = js5Face.JsFacePreset.半目寝ぼけ;
				_root._Sound.PlayVoice( js5SndMap.VoiceMap.HY07_チャーe_驚 );
			}
			_root._Face.SetFaceType(face);
			_root._Anim.MakeTransition( an );
		
			yield return new WaitForSeconds(1.0f + _root._Live.PersonalityValue * 2);
		}
		
			_RunningLoveAppeal = false;
			_root.EndOfCo();
			_root._Ghost.AutoRecover = true;
		}
		
		/// <summary>
		/// Same target and gate as pattern 3; every voice is picked by PlayVoiceRandom from a
		/// two-entry array that pairs VoiceMap.none with one clip, and 優良 uses Kaechitee with the
		/// 泣き face rather than KyoroKyoro.
		/// </summary>
		IEnumerator IENUM_LovePat4(){
		yield return null;
		if(_root._Live.LiveStatValue == js5LiveMgr.LiveStat.awake){
			Vector3 target = _root._World.GetPlayer().transform.position;
			while(!_root._Think.SetMoveTarget( target, 1, false, true )){
				yield return new WaitForSeconds(0.1f);
			}
			yield return null;
			yield return null;
			while(!_root._AIC.IsArrived()){
				yield return null;
			}
				
			string an = string.Empty;
			js5Face.JsFacePreset face = js5Face.JsFacePreset.none;
			if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲){
				an = "rig|Kaechitee";
				face = js5Face.JsFacePreset.苦痛小;
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.HY14_テーーんq_泣
				} );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.甘えたがり){
				an = "rig|NakiStand";
				face = js5Face.JsFacePreset.泣き;
				_root._HLC.SetTarget();
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.HY05_テチッ_弱
				} );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良){
				an = "rig|Kaechitee";
				face = js5Face.JsFacePreset.泣き;
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none, 
					js5SndMap.VoiceMap.HY07_チャーe_驚
				} );
			}
			_root._Face.SetFaceType(face);
			_root._Anim.MakeTransition( an );
		
			yield return new WaitForSeconds(1.0f + _root._Live.PersonalityValue * 2);
		}
		
			_RunningLoveAppeal = false;
			_root.EndOfCo();
			_root._Ghost.AutoRecover = true;
		}
		
		/// <summary>
		/// Same reactions as pattern 4, but the gate is CheckNingen() returning
		/// NingensensorZone.none instead of the awake status, and the target is again one unit in
		/// front of the player.
		/// </summary>
		IEnumerator IENUM_LovePat5(){
		yield return null;
		// A failed sensor check skips straight to the cleanup, as the awake check does in patterns
		// 2–4.
		if(CheckNingen() == NingensensorZone.none){
			Vector3 target = _root._World.GetPlayer().transform.position;
			target += _root._World.GetPlayer().transform.forward;
			while(!_root._Think.SetMoveTarget( target, 1, false, true )){
				yield return new WaitForSeconds(0.1f);
			}
			yield return null;
			yield return null;
			while(!_root._AIC.IsArrived()){
				yield return null;
			}
				
			string an = string.Empty;
			js5Face.JsFacePreset face = js5Face.JsFacePreset.none;
			if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲){
				an = "rig|Kaechitee";
				face = js5Face.JsFacePreset.苦痛小;
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.HY14_テーーんq_泣
				} );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.甘えたがり){
				an = "rig|NakiStand";
				face = js5Face.JsFacePreset.泣き;
				_root._HLC.SetTarget();
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.HY05_テチッ_弱
				} );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良){
				an = "rig|Kaechitee";
				face = js5Face.JsFacePreset.泣き;
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.HY07_チャーe_驚
				} );
			}
			_root._Face.SetFaceType(face);
			_root._Anim.MakeTransition( an );
		
			yield return new WaitForSeconds(1.0f + _root._Live.PersonalityValue * 2);
		}
		
			_RunningLoveAppeal = false;
			_root.EndOfCo();
			_root._Ghost.AutoRecover = true;
		}
		
		/// <summary>
		/// Like pattern 5, except 優良 takes the 普通暗い face and loops the TCH04 voice instead of a
		/// random pick.
		/// </summary>
		IEnumerator IENUM_LovePat6(){
		yield return null;
		if(CheckNingen() == NingensensorZone.none){
			Vector3 target = _root._World.GetPlayer().transform.position;
			target += _root._World.GetPlayer().transform.forward;
			while(!_root._Think.SetMoveTarget( target, 1, false, true )){
				yield return new WaitForSeconds(0.1f);
			}
			yield return null;
			yield return null;
			while(!_root._AIC.IsArrived()){
				yield return null;
			}
				
			string an = string.Empty;
			js5Face.JsFacePreset face = js5Face.JsFacePreset.none;
			if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲){
				an = "rig|Kaechitee";
				face = js5Face.JsFacePreset.苦痛小;
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.HY14_テーーんq_泣
				} );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.甘えたがり){
				an = "rig|NakiStand";
				face = js5Face.JsFacePreset.泣き;
				_root._HLC.SetTarget();
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.HY05_テチッ_弱
				} );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良){
				an = "rig|Kaechitee";
				face = js5Face.JsFacePreset.普通暗い;
				// Each array passed to PlayVoiceLoop holds a single entry; the last value is 1 +
				// PersonalityValue, e.g. 1.5 for PersonalityValue 0.5, while the hold below is
				// then 2.0 s.
				_root._Sound.PlayVoiceLoop( 0, new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.TCH04_て_地}, new float[]{0.5f}, new float[]{1 + _root._Live.PersonalityValue} );
			}
			_root._Face.SetFaceType(face);
			_root._Anim.MakeTransition( an );
		
			yield return new WaitForSeconds(1.0f + _root._Live.PersonalityValue * 2);
		}
		
			_RunningLoveAppeal = false;
			_root.EndOfCo();
			_root._Ghost.AutoRecover = true;
		}
		
		/// <summary>
		/// Like pattern 6, but 糞蟲 also switches from a random pick to a looped HY14 voice.
		/// </summary>
		IEnumerator IENUM_LovePat7(){
		yield return null;
		if(CheckNingen() == NingensensorZone.none){
			Vector3 target = _root._World.GetPlayer().transform.position;
			target += _root._World.GetPlayer().transform.forward;
			while(!_root._Think.SetMoveTarget( target, 1, false, true )){
				yield return new WaitForSeconds(0.1f);
			}
			yield return null;
			yield return null;
			while(!_root._AIC.IsArrived()){
				yield return null;
			}
				
			string an = string.Empty;
			js5Face.JsFacePreset face = js5Face.JsFacePreset.none;
			if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲){
				an = "rig|Kaechitee";
				face = js5Face.JsFacePreset.苦痛小;
				// Same loop arguments as the 優良 branch, so both types scale their loop value by
				// PersonalityValue in the same way.
				_root._Sound.PlayVoiceLoop( 0, new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.HY14_テーーんq_泣}, new float[]{0.5f}, new float[]{1 + _root._Live.PersonalityValue} );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.甘えたがり){
				an = "rig|NakiStand";
				face = js5Face.JsFacePreset.泣き;
				_root._HLC.SetTarget();
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.HY05_テチッ_弱
				} );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良){
				an = "rig|Kaechitee";
				face = js5Face.JsFacePreset.普通暗い;
				_root._Sound.PlayVoiceLoop( 0, new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.TCH04_て_地}, new float[]{0.5f}, new float[]{1 + _root._Live.PersonalityValue} );
			}
			_root._Face.SetFaceType(face);
			_root._Anim.MakeTransition( an );
		
			yield return new WaitForSeconds(1.0f + _root._Live.PersonalityValue * 2);
		}
		
			_RunningLoveAppeal = false;
			_root.EndOfCo();
			_root._Ghost.AutoRecover = true;
		}
		
		/// <summary>
		/// Same reactions as pattern 7, with one extra step: any playing voice is stopped first.
		/// </summary>
		IEnumerator IENUM_LovePat8(){
		yield return null;
		// Runs before the sensor gate, so the current voice is cut even when the gate fails and no
		// new sound is started.
		_root._Sound.StopVoice();
		if(CheckNingen() == NingensensorZone.none){
			Vector3 target = _root._World.GetPlayer().transform.position;
			target += _root._World.GetPlayer().transform.forward;
			while(!_root._Think.SetMoveTarget( target, 1, false, true )){
				yield return new WaitForSeconds(0.1f);
			}
			yield return null;
			yield return null;
			while(!_root._AIC.IsArrived()){
				yield return null;
			}
				
			string an = string.Empty;
			js5Face.JsFacePreset face = js5Face.JsFacePreset.none;
			if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲){
				an = "rig|Kaechitee";
				face = js5Face.JsFacePreset.苦痛小;
				// With StopVoice above, this loop starts with no earlier voice left playing from
				// before the coroutine began.
				_root._Sound.PlayVoiceLoop( 0, new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.HY14_テーーんq_泣}, new float[]{0.5f}, new float[]{1 + _root._Live.PersonalityValue} );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.甘えたがり){
				an = "rig|NakiStand";
				face = js5Face.JsFacePreset.泣き;
				_root._HLC.SetTarget();
				_root._Sound.PlayVoiceRandom( new js5SndMap.VoiceMap[]{
					js5SndMap.VoiceMap.none,
					js5SndMap.VoiceMap.HY05_テチッ_弱
				} );
			}else if(_root._Live.JSBEhav == js5LiveMgr.JSBehavType.優良){
				an = "rig|Kaechitee";
				face = js5Face.JsFacePreset.普通暗い;
				_root._Sound.PlayVoiceLoop( 0, new js5SndMap.VoiceMap[]{js5SndMap.VoiceMap.TCH04_て_地}, new float[]{0.5f}, new float[]{1 + _root._Live.PersonalityValue} );
			}
			_root._Face.SetFaceType(face);
			_root._Anim.MakeTransition( an );
		
			yield return new WaitForSeconds(1.0f + _root._Live.PersonalityValue * 2);
		}
		
			// As in every pattern, cleanup runs after the hold, or at once when the gate failed.
			_RunningLoveAppeal = false;
			_root.EndOfCo();
			_root._Ghost.AutoRecover = true;
		}
}
