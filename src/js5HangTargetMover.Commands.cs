/*
 * Turns key and physics events into actions on the current target character and on held objects.
 * OperateLifting handles commands aimed at _TargetRoot. OperateObjectCommand picks up, throws and
 * releases objects. OperateJSCommand starts lift, flick, punch and grab moves through
 * MoveToTarget. Once a move is accepted, MovingAction steps the mover through the MoverStat
 * states, and FixedUpdate drags a held rigidbody along while the mover is at home or returning.
 * The Q lift in OperateJSCommand registers the same eighteen primary keys that the Q press in
 * OperateLifting unregisters, so the two lists must change together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class js5HangTargetMover: MonoBehaviour
{
  /// <summary>
  /// Handles one key event for _TargetRoot. Z, X, Y, J, L, P and F9 are always handled first. After
  /// that, a held pluck blocks everything below it, and a head stroke (V) blocks H, Q and the final
  /// branch. The order of these sections therefore decides which keys stay live while another is
  /// held.
  /// </summary>
  private void OperateLifting(js5PlayerInput.KeyType type, KeyCode key)
  {
    if (_TargetRoot == null)
      return;
    // While the name dialog opened by N is showing, every key event is ignored here, presses and
    // releases alike.
    if (_HUDPanel._OpenNameDialog)
      return;
    if (key == KeyCode.Z)
    {
      // A press starts the front pluck only when HairFront is non-zero, and HohoAka is cleared for
      // its duration.
      if (type == js5PlayerInput.KeyType.down && _TargetRoot._Live.HairFront != 0)
      {
        _PluckHairFront = true;
        _TargetRoot._Live.HohoAka = false;
      }
      // Release ends the pluck and restores the shown name from OrigName. HohoAka comes back only
      // if the skirt is still up and neither danger flag is set.
      if (type == js5PlayerInput.KeyType.up)
      {
        _PluckHairFront = false;
        if (_TargetRoot._ItemAnim.IsSkirtUP() && !_LiftDangerMode && !_SetLiftDangerMode)
          _TargetRoot._Live.HohoAka = true;
        _TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
      }
    }
    // Same handling as Z, applied to HairBack and _PluckHairBack.
    if (key == KeyCode.X)
    {
      if (type == js5PlayerInput.KeyType.down && _TargetRoot._Live.HairBack != 0)
      {
        _PluckHairBack = true;
        _TargetRoot._Live.HohoAka = false;
      }
      if (type == js5PlayerInput.KeyType.up)
      {
        _PluckHairBack = false;
        if (_TargetRoot._ItemAnim.IsSkirtUP() && !_LiftDangerMode && !_SetLiftDangerMode)
          _TargetRoot._Live.HohoAka = true;
        _TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
      }
    }
    if (key == KeyCode.Y)
    {
      // Both press and release set Namida and the オドロキ face; only the release goes on to the limb
      // logic below.
      _TargetRoot._Emotion.Namida(true);
      _TargetRoot._Face.SetFaceType(js5Face.JsFacePreset.オドロキ);
      if (type == js5PlayerInput.KeyType.up)
      {
        // Each release zeroes the first remaining limb in the fixed order left arm, left leg,
        // right arm, right leg. A limb counts as remaining only while its hand or foot bone has an
        // x scale of exactly 1. Example: after two releases the left arm and left leg are at zero,
        // so the third release takes the hand.R branch.
        if (_TargetRoot._Bone.GetBone("hand.L").tr.localScale.x == 1.0)
        {
          _TargetRoot._Bone.GetBone("upper_arm.L").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          _TargetRoot._Bone.GetBone("forearm.L").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          _TargetRoot._Bone.GetBone("hand.L").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          // L and XL targets get HY16 and every other size gets HY15. Each removal adds 50 to
          // Danger and subtracts 50 from Happy.
          if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 1.5f, 0.0f, false);
          else
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 1.5f, 0.0f, false);
          _TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1f, 0.0f);
          _TargetRoot._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
          _TargetRoot._Live.Danger += 50f;
          _TargetRoot._Live.Happy -= 50f;
        }
        else if (_TargetRoot._Bone.GetBone("foot.L").tr.localScale.x == 1.0)
        {
          _TargetRoot._Bone.GetBone("thigh.L").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          _TargetRoot._Bone.GetBone("shin.L").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          _TargetRoot._Bone.GetBone("foot.L").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          _TargetRoot._Bone.GetBone("toe.L").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 1.5f, 0.0f, false);
          else
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 1.5f, 0.0f, false);
          _TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1f, 0.0f);
          _TargetRoot._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
          _TargetRoot._Live.Danger += 50f;
          _TargetRoot._Live.Happy -= 50f;
        }
        else if (_TargetRoot._Bone.GetBone("hand.R").tr.localScale.x == 1.0)
        {
          _TargetRoot._Bone.GetBone("upper_arm.R").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          _TargetRoot._Bone.GetBone("forearm.R").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          _TargetRoot._Bone.GetBone("hand.R").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 1.5f, 0.0f, false);
          else
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 1.5f, 0.0f, false);
          _TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1f, 0.0f);
          _TargetRoot._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
          _TargetRoot._Live.Danger += 50f;
          _TargetRoot._Live.Happy -= 50f;
        }
        else if (_TargetRoot._Bone.GetBone("foot.R").tr.localScale.x == 1.0)
        {
          _TargetRoot._Bone.GetBone("thigh.R").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          _TargetRoot._Bone.GetBone("shin.R").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          _TargetRoot._Bone.GetBone("foot.R").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          _TargetRoot._Bone.GetBone("toe.R").tr.localScale = new Vector3(0.0f, 0.0f, 0.0f);
          if (_TargetRoot._Live.Size == js5LiveMgr.TargetSize.L || _TargetRoot._Live.Size == js5LiveMgr.TargetSize.XL)
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY16_テギャああああああああ, 1.5f, 0.0f, false);
          else
            _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.HY15_テギャーーーq, 1.5f, 0.0f, false);
          _TargetRoot._Sound.PlayEffect(0, js5SndMap.EffectMap.SE36_SNAPPING, 1f, 0.0f);
          _TargetRoot._Face.SetFaceType(js5Face.JsFacePreset.苦痛大);
          _TargetRoot._Live.Danger += 50f;
          _TargetRoot._Live.Happy -= 50f;
          // Only the last limb in the order also sets Daruma, turns on MajiNamida and stops the AI
          // with WorkingAI(false).
          _TargetRoot._Live.Daruma = true;
          _TargetRoot._Emotion.MajiNamida(true);
          _TargetRoot._AIC.WorkingAI(false);
        }
        else
        {
          // Reached once none of the four hand or foot bones is at scale 1, so every later release
          // lands here again. AutoRecover is turned off and UnkoTankValue is set to a fixed 200.
          _TargetRoot._Ghost.AutoRecover = false;
          _TargetRoot._Face.SetFaceType(js5Face.JsFacePreset.笑顔大);
          _TargetRoot._Live.UnkoTankValue = 200f;
          _TargetRoot._Live.Daruma = true;
          // Unity starts this coroutine by name, so a method called EarPaPaPa must exist on this
          // component. Renaming it breaks the call without any compile error.
          this.StartCoroutine("EarPaPaPa");
          _TargetRoot._Emotion.EarAngle(0.0f);
        }
      }
    }
    if (key == KeyCode.J && type == js5PlayerInput.KeyType.up)
    {
      // J release sets both hair values to 1. The HUD receives three flags: HairFront equals 1,
      // HairBack equals 1, and the name is non-empty.
      _TargetRoot._Live.HairFrontSet = 1;
      _TargetRoot._Live.HairBackSet = 1;
      _TargetRoot._Face.SetFaceType(js5Face.JsFacePreset.テチチ);
      _World.GetHUD().PrintLiftText(true, _TargetRoot._Live.HairFront == 1, _TargetRoot._Live.HairBack == 1, _TargetRoot._Live.MyName != string.Empty);
    }
    // L release revives the target only while the head bone's x scale is above zero.
    if (key == KeyCode.L && type == js5PlayerInput.KeyType.up && _TargetRoot._Bone.GetBone("head").tr.localScale.x > 0.0)
    {
      // A dead or zero-HP target gets fixed values, HP 30 and Happy 20. A living target gets those
      // amounts added instead, so HP 45 becomes 75. Both paths lower Danger by 10 and turn on
      // AutoRecover.
      if (_TargetRoot._Live.HitPoints <= 0.0 || _TargetRoot._Live.LiveStatValue == js5LiveMgr.LiveStat.dead)
      {
        _TargetRoot._Ghost.AutoRecover = true;
        _TargetRoot._Live.LiveStatValue = js5LiveMgr.LiveStat.awake;
        _TargetRoot._Live.HitPoints = 30f;
        _TargetRoot._Live.Happy = 20f;
        _TargetRoot._Live.Danger -= 10f;
        _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.TCA01_テチャq, 0.0f, 0.0f, false);
      }
      else
      {
        _TargetRoot._Ghost.AutoRecover = true;
        _TargetRoot._Live.LiveStatValue = js5LiveMgr.LiveStat.awake;
        _TargetRoot._Live.HitPoints += 30f;
        _TargetRoot._Live.Happy += 20f;
        _TargetRoot._Live.Danger -= 10f;
        _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.TCA01_テチャq, 0.0f, 0.0f, false);
      }
    }
    if (key == KeyCode.P && type == js5PlayerInput.KeyType.up)
    {
      float[] sizeScales = new float[4]{7f, 10f, 14f, 18f};
      // The voice and wake-up happen only while the head is present; the resize below runs either
      // way.
      if (_TargetRoot._Bone.GetBone("head").tr.localScale.x > 0.0)
      {
        _TargetRoot._Ghost.AutoRecover = true;
        _TargetRoot._Live.LiveStatValue = js5LiveMgr.LiveStat.awake;
        _TargetRoot._Sound.PlayVoice(js5SndMap.VoiceMap.TSN01_テスンr, 100f, 0.0f, false);
      }
      // Size steps through four values and wraps, so index 3 goes to 0 and picks factor 7.
      _TargetRoot._Live.Size = (_TargetRoot._Live.Size + 1) % 4;
      float scale = sizeScales[_TargetRoot._Live.Size];
      // The factor multiplies this mover's own local scale, not the target's current scale. With
      // the mover at (1,1,1) and Size 1, the target becomes (10,10,10), and repeated presses do
      // not compound.
      _TargetRoot._Live.transform.localScale = new Vector3(this.transform.localScale.x * scale, this.transform.localScale.y * scale, this.transform.localScale.z * scale);
    }
    if (key == KeyCode.F9 && type == js5PlayerInput.KeyType.up)
    {
      // F9 cycles 糞蟲, then 弱弱, then 優良, then back to 糞蟲. Any other value also goes to 糞蟲.
      if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
        _TargetRoot._Live.JSBEhav = js5LiveMgr.JSBehavType.弱弱;
      else if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.弱弱)
        _TargetRoot._Live.JSBEhav = js5LiveMgr.JSBehavType.優良;
      else
        _TargetRoot._Live.JSBEhav = js5LiveMgr.JSBehavType.糞蟲;
    }
    // From here on nothing runs while either pluck is held, including the Q release and the name
    // restore below.
    if (_PluckHairFront || _PluckHairBack)
      return;
    if (key == KeyCode.V)
    {
      // Repeated presses during a stroke are dropped, so _NaderiHead is set once per stroke.
      // czNaderiHead polls this flag every frame.
      if (type == js5PlayerInput.KeyType.down && this._NaderiHead)
        return;
      if (type == js5PlayerInput.KeyType.down)
        this._NaderiHead = true;
      if (type == js5PlayerInput.KeyType.up)
      {
        this._NaderiHead = false;
        _TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
      }
    }
    // While the head is being stroked, H, Q and every later key are ignored.
    if (this._NaderiHead)
      return;
    if (key == KeyCode.H)
    {
      if (type == js5PlayerInput.KeyType.down)
      {
        // The first press only sets _SpinHead. The head rotates on each further press event that
        // arrives while the flag stays set.
        if (_SpinHead)
          _TargetRoot._BC.RotateBoneLocal("head", new Vector3(0.0f, 40f, 0.0f), 0.5f, "neck");
        else
          _SpinHead = true;
      }
      if (type == js5PlayerInput.KeyType.up)
      {
        _SpinHead = false;
        _TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
      }
    }
    if (type == js5PlayerInput.KeyType.down && key == KeyCode.Q)
    {
      // If a lift coroutine is running, it is stopped, and the hair, right hand and HUD lift text
      // are reset before the put-down.
      if (_LiftingAnimation != null)
      {
        StopCoroutine(_LiftingAnimation);
        ResetHairParts();
        _Hands.SetRightHandMoveTarget(_HangUpperTarget);
        _Hands.SetRightHandState(HandScript.HandState.home, 0.5f);
        _LiftingAnimation = null;
        _World.GetHUD().PrintLiftText(false, false, false, false);
      }
      if(_TargetRoot)
      {
        StopPluckAnimation(_TargetRoot);
        ResetHairParts();
        _Hands.SetRightHandMoveTarget(_HangUpperTarget);
        _Hands.SetRightHandState(HandScript.HandState.home, 0.5f);
      }
      // PutDownJS runs only after the animations are stopped. The sensor is re-armed 1 second
      // later, as in the other release paths.
      PutDownJS();
      _Lift = false;
      _TargetRoot._ItemAnim.SkirtReset();
      _TargetRoot._ItemAnim.EpronReset();
      _TargetRoot._Live.HohoAka = false;
      _Hands.SetLeftHandState(HandScript.HandState.home, 0.5f);
      _NextSensorActiveTime = Time.time + 1f;
      // These calls mirror the SetPrimaryKeyCode list in OperateJSCommand one for one. A key added
      // there must also be removed here, or it stays registered after release.
      _Input.UnsetPrimaryKeyCode(KeyCode.Q);
      _Input.UnsetPrimaryKeyCode(KeyCode.V);
      _Input.UnsetPrimaryKeyCode(KeyCode.H);
      _Input.UnsetPrimaryKeyCode(KeyCode.Z);
      _Input.UnsetPrimaryKeyCode(KeyCode.X);
      _Input.UnsetPrimaryKeyCode(KeyCode.N);
      _Input.UnsetPrimaryKeyCode(KeyCode.T);
      _Input.UnsetPrimaryKeyCode(KeyCode.Alpha2);
      _Input.UnsetPrimaryKeyCode(KeyCode.Alpha3);
      _Input.UnsetPrimaryKeyCode(KeyCode.Alpha4);
      _Input.UnsetPrimaryKeyCode(KeyCode.Alpha5);
      _Input.UnsetPrimaryKeyCode(KeyCode.Alpha6);
      _Input.UnsetPrimaryKeyCode(KeyCode.Alpha7);
      _Input.UnsetPrimaryKeyCode(KeyCode.Y);
      _Input.UnsetPrimaryKeyCode(KeyCode.J);
      _Input.UnsetPrimaryKeyCode(KeyCode.L);
      _Input.UnsetPrimaryKeyCode(KeyCode.P);
      _Input.UnsetPrimaryKeyCode(KeyCode.F9);
      _Input.MouseLeftLock = false;
      _Input.MouseRightLock = false;
    }
    else
    {
      // Every key release that reaches here ends in a name restore and returns, so the item, T and
      // N branches below act only on presses.
      if (type == js5PlayerInput.KeyType.up)
      {
        // If no original name has been stored yet, a non-empty current name becomes it first.
        // Example: with OrigName empty and MyName "A", OrigName becomes "A" and MyName stays "A".
        if(_TargetRoot._Live.OrigName.Equals("") && !_TargetRoot._Live.MyName.Equals(""))
        {
          _TargetRoot._Live.OrigName = _TargetRoot._Live.MyName;
        }
        _TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
        return;
      }
      // Keys 2 to 7 each cycle one outfit field through ValueLib.cycric with step 1 and bounds 0
      // and 2. PantsSet is the exception, with an upper bound of 1.
      if (key == KeyCode.Alpha2)
        _TargetRoot._Live.ZukinSet = ValueLib.cycric(_TargetRoot._Live.ZukinSet, 1, 0, 2);
      else if (key == KeyCode.Alpha3)
        _TargetRoot._Live.FukuSet = ValueLib.cycric(_TargetRoot._Live.FukuSet, 1, 0, 2);
      else if (key == KeyCode.Alpha4)
        _TargetRoot._Live.KutsuSet = ValueLib.cycric(_TargetRoot._Live.KutsuSet, 1, 0, 2);
      else if (key == KeyCode.Alpha5)
        _TargetRoot._Live.PantsSet = ValueLib.cycric(_TargetRoot._Live.PantsSet, 1, 0, 1);
      else if (key == KeyCode.Alpha6)
        _TargetRoot._Live.RibbonSet = ValueLib.cycric(_TargetRoot._Live.RibbonSet, 1, 0, 2);
      else if (key == KeyCode.Alpha7)
        _TargetRoot._Live.BagSet = ValueLib.cycric(_TargetRoot._Live.BagSet, 1, 0, 2);
      else if (key == KeyCode.T && type == js5PlayerInput.KeyType.down)
      {
        // T toggles the skirt and apron together and keeps HohoAka in step with them.
        if (_TargetRoot._ItemAnim.IsSkirtUP())
        {
          _TargetRoot._ItemAnim.SkirtReset();
          _TargetRoot._ItemAnim.EpronReset();
          _TargetRoot._Live.HohoAka = false;
          _TargetRoot._Live.MyName = _TargetRoot._Live.OrigName;
        }
        else
        {
          _TargetRoot._ItemAnim.SkirtUp();
          _TargetRoot._ItemAnim.EpronUP();
          // Raising them sets HohoAka and a face chosen by JSBEhav, but only outside danger mode
          // and while HP is above zero.
          if (!_LiftDangerMode && _TargetRoot._Live.HitPoints > 0.0)
          {
            _TargetRoot._Live.HohoAka = true;
            if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.糞蟲)
              _TargetRoot._Face.SetFaceType(js5Face.JsFacePreset.媚);
            else if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.弱弱)
              _TargetRoot._Face.SetFaceType(js5Face.JsFacePreset.テチチ);
            else if (_TargetRoot._Live.JSBEhav == js5LiveMgr.JSBehavType.優良)
              _TargetRoot._Face.SetFaceType(js5Face.JsFacePreset.恍惚);
          }
        }
      }
      else
      {
        // Any other press except N is ignored. N opens the name dialog, which then blocks this
        // method through the check at its start.
        if (key != KeyCode.N)
          return;
        _HUDPanel.PrintNameDialog(true, _TargetRoot);
      }
    }
  }

  /// <summary>
  /// Space charges and throws a held toy; E picks up or releases an object.
  /// </summary>
  private void OperateObjectCommand(js5PlayerInput.KeyType type, KeyCode key)
  {
    // The Space handling applies only when the held positioner's type is toy.
    if (_HoldObjectPositioner != null && _HoldObjectPositioner.ObjectType == js5World.JSObjectType.toy)
    {
      if (type == js5PlayerInput.KeyType.down && key == KeyCode.Space)
      {
        _PowerGageStart = true;
        _PositionHome = false;
      }
      // The release throws only if a press started the gauge. MoveToTarget toward _Home runs
      // ThrowObject and then ThrowAfterObject. Only when the move is accepted are E, Space and
      // both mouse locks released.
      if (type == js5PlayerInput.KeyType.up && key == KeyCode.Space && _PowerGageStart)
      {
        _PowerGageStart = false;
        _PowerGage.GageEnabled = false;
        if (MoveToTarget(_Home, Quaternion.identity, 0.7f, 0.0f, true, 0.0f, 0.7f, ThrowObject, ThrowAfterObject))
        {
          _Input.UnsetPrimaryKeyCode(KeyCode.E);
          _Input.UnsetPrimaryKeyCode(KeyCode.Space);
          _Input.MouseLeftLock = false;
          _Input.MouseRightLock = false;
        }
      }
    }
    // Everything below runs only on an E press.
    if (!(type == js5PlayerInput.KeyType.down && key == KeyCode.E))
      return;
    if (_HoldObjectPositioner == null)
    {
      // Called with no arguments, SetMovingPoint makes _Home both the rest point and the return
      // point.
      SetMovingPoint();
      if (MoveToTarget(_World.GetCurrentObjectGO(), Quaternion.identity, 0.3f, 0.0f, true, 0.1f, 0.1f, PickupObject))
      {
        // The right hand follows the mover. Collision sensing is turned off with an infinite
        // re-arm time until a release sets a finite one.
        _Hands.SetRightHandMoveTarget(_transform.gameObject);
        _Hands.SetRightHandState(HandScript.HandState.movetarget, 0.0f);
        _Hands.SetRightHandPose(HandScript.RHandPose.none);
        _Sensor.CheckCollision = false;
        _NextSensorActiveTime = float.PositiveInfinity;
        // Only objects whose name starts with "ball" get the power gauge, which is reset to zero.
        if (!_PowerGage.GageEnabled && _World.GetCurrentObjectGO().name.StartsWith("ball"))
        {
          _PowerGage.ResetGageValue(0.0f);
          _PowerGage.GageEnabled = true;
          _PowerGageLevel = 0.0f;
        }
      }
    }
    else
    {
      // Release runs in this order: release pose, ReleaseObject, hand home, sensor re-armed after
      // 1 second. The gauge is switched off last, and only if it was on.
      _Hands.SetRightHandPose(HandScript.RHandPose.release);
      ReleaseObject();
      _Hands.SetRightHandState(HandScript.HandState.home, 0.5f);
      _NextSensorActiveTime = Time.time + 1f;
      if (!_PowerGage.GageEnabled)
        return;
      _PowerGage.GageEnabled = false;
    }
  }

  /// <summary>
  /// Q is checked on its own. G, R and E form one else-if chain, so at most one of them is handled
  /// per event.
  /// </summary>
  private void OperateJSCommand(js5PlayerInput.KeyType type, KeyCode key)
  {
    if (type == js5PlayerInput.KeyType.down && key == KeyCode.Q && _TargetJSRigidBody == null)
    {
      // The lift grabs the ghost bone named by _LiftPartName and saves its initial local rotation.
      // MovingAction writes that rotation back to the bone during the action and after-wait
      // phases.
      js5Bone.JSBonePart bone = _World.GetCurrentJSRoot()._Ghostbone.GetBone(_LiftPartName);
      _InitRotation = bone.init_local_rot;
      SetMovingPoint();
      if (MoveToTarget(bone.go, Quaternion.LookRotation(_World.GetCurrentJSGo().transform.forward), 0.3f, 0.0f, true, 0.1f, 0.1f, LiftUpJS))
      {
        _Hands.SetLeftHandMoveTarget(_transform.gameObject);
        _Hands.SetLeftHandState(HandScript.HandState.movetarget, 0.0f);
        _Sensor.CheckCollision = false;
        _NextSensorActiveTime = float.PositiveInfinity;
        // _Lift also makes FixedUpdate turn the held body toward the player eye.
        _Lift = true;
        // These register the keys that OperateLifting consumes; its Q press unregisters the same
        // list.
        _Input.SetPrimaryKeyCode(KeyCode.Q);
        _Input.SetPrimaryKeyCode(KeyCode.V);
        _Input.SetPrimaryKeyCode(KeyCode.H);
        _Input.SetPrimaryKeyCode(KeyCode.Z);
        _Input.SetPrimaryKeyCode(KeyCode.X);
        _Input.SetPrimaryKeyCode(KeyCode.N);
        _Input.SetPrimaryKeyCode(KeyCode.T);
        _Input.SetPrimaryKeyCode(KeyCode.Alpha2);
        _Input.SetPrimaryKeyCode(KeyCode.Alpha3);
        _Input.SetPrimaryKeyCode(KeyCode.Alpha4);
        _Input.SetPrimaryKeyCode(KeyCode.Alpha5);
        _Input.SetPrimaryKeyCode(KeyCode.Alpha6);
        _Input.SetPrimaryKeyCode(KeyCode.Alpha7);
        _Input.SetPrimaryKeyCode(KeyCode.Y);
        _Input.SetPrimaryKeyCode(KeyCode.J);
        _Input.SetPrimaryKeyCode(KeyCode.L);
        _Input.SetPrimaryKeyCode(KeyCode.P);
        _Input.SetPrimaryKeyCode(KeyCode.F9);
        _Input.MouseLeftLock = true;
        _Input.MouseRightLock = true;
      }
    }
    if (type == js5PlayerInput.KeyType.down && key == KeyCode.G)
    {
      // The flick is refused while a rigidbody is held.
      if (_TargetJSRigidBody == null)
      {
        _DekopinFire = false;
        js5Bone.JSBonePart dekopinBone = _World.GetCurrentJSRoot()._Bone.GetBone("Dekopin");
        js5Bone.JSBonePart headBone = _World.GetCurrentJSRoot()._Bone.GetBone("head");
        Vector3 toEye = (_World.GetPlayerEye().transform.position - headBone.go.transform.position).normalized;
        // The Dekopin bone, taken from _Bone rather than _Ghostbone, is placed 0.25 units from the
        // head toward the player eye, 0.15 along the head's up axis and 0.1 along the eye's right
        // axis. The mover then travels to that point.
        dekopinBone.go.transform.position = toEye * 0.25f + headBone.go.transform.position + headBone.go.transform.up * 0.15f + _World.GetPlayerEye().transform.right * 0.1f;
        _DekopinStep = 1;
        SetMovingPoint();
        if (MoveToTarget(dekopinBone.go, Quaternion.identity, 0.8f, 0.01f, false, 0.2f, 0.25f, DekopinJS))
        {
          _Hands.SetRightHandMoveTarget(_transform.gameObject);
          _Hands.SetRightHandState(HandScript.HandState.movetarget, 0.0f);
          _Hands.SetRightHandPose(HandScript.RHandPose.dekopin01);
          _Input.SetPrimaryKeyCode(KeyCode.G);
        }
      }
    }
    else if (type == js5PlayerInput.KeyType.down && key == KeyCode.R)
    {
      // The punch has no held-body check and aims at the ghost head. GR_PunchCnt counts only
      // punches that MoveToTarget accepts.
      js5Bone.JSBonePart bone = _World.GetCurrentJSRoot()._Ghostbone.GetBone("head");
      SetMovingPoint();
      if (MoveToTarget(bone.go, Quaternion.identity, 0.8f, 0.01f, false, 0.2f, 0.25f, PunchJS))
      {
        _Hands.SetRightHandMoveTarget(_transform.gameObject);
        _Hands.SetRightHandState(HandScript.HandState.movetarget, 0.0f);
        _Hands.SetRightHandPose(HandScript.RHandPose.goo);
        _Input.SetPrimaryKeyCode(KeyCode.R);
        ++_World.GR_PunchCnt;
      }
    }
    else if (type == js5PlayerInput.KeyType.down && key == KeyCode.E)
    {
      if (_TargetJSRigidBody == null)
      {
        // GetPartIdx picks the grabbed part, which indexes _parts. The stored _partNo also decides
        // in FixedUpdate whether the held body faces the player.
        this._partNo = GetPartIdx();
        js5Bone.JSBonePart bone = _World.GetCurrentJSRoot()._Ghostbone.GetBone(_parts[_partNo]);
        _InitRotation = bone.init_local_rot;
        SetMovingPoint();
        if (MoveToTarget(bone.go, Quaternion.LookRotation(_World.GetCurrentJSGo().transform.forward), 0.3f, 0.0f, true, 0.1f, 0.1f, PickUpJS))
        {
          _Hands.SetRightHandMoveTarget(_transform.gameObject);
          _Hands.SetRightHandState(HandScript.HandState.movetarget, 0.0f);
          _Hands.SetRightHandPose(HandScript.RHandPose.none);
          _Sensor.CheckCollision = false;
          _NextSensorActiveTime = float.PositiveInfinity;
          Quaternion jsRotation = _World.GetCurrentJSRoot()._transform.rotation;
          if (this._partNo == 6)
            jsRotation = Quaternion.Inverse(jsRotation);
          ++_World.GR_PickupCnt;
        }
      }
      else
      {
        // Releasing a held target stops any hanging coroutine first, then separates the target and
        // re-arms the sensor after 1 second.
        if (_HangingAnimation != null)
          StopCoroutine(_HangingAnimation);
        _HangingAnimation = null;
        _Hands.SetRightHandPose(HandScript.RHandPose.release);
        SeparateJS();
        _Hands.SetRightHandState(HandScript.HandState.home, 0.5f);
        _NextSensorActiveTime = Time.time + 1f;
      }
    }
  }

  private void FixedUpdate()
  {
    // Because && binds tighter than ||, the rest runs only while a rigidbody is held and the mover
    // is in home or getback; in other states the body is not moved here.
    if (_TargetJSRigidBody == null || this._MoveStat != MoverStat.home && this._MoveStat != MoverStat.getback)
      return;
    // MovePosition and MoveRotation move the body through the physics step instead of setting its
    // transform directly.
    _TargetJSRigidBody.MovePosition(this._transform.position);
    Quaternion faceEye = Quaternion.LookRotation(_World.GetPlayerEye().transform.position - this._transform.position);
    // A lifted body, or one held by part index 2 or above, turns toward the player eye. Parts 0
    // and 1 take the mover's own rotation.
    if (_Lift)
      _TargetJSRigidBody.MoveRotation(faceEye);
    else if (this._partNo >= 2)
      _TargetJSRigidBody.MoveRotation(faceEye);
    else
      _TargetJSRigidBody.MoveRotation(this._transform.rotation);
  }

  /// <summary>
  /// Both points default to _Home's transform. The home point is followed in the home state, and
  /// the end point is the goal in getback.
  /// </summary>
  public void SetMovingPoint(Transform home = null, Transform end = null)
  {
    if (home == null)
      this._HomeTransform = _Home.transform;
    else
      this._HomeTransform = home;
    if (end == null)
      this._EndTransform = _Home.transform;
    else
      this._EndTransform = end;
  }

  /// <summary>
  /// Advances the mover one step of its state machine. Returns false only in the home state and
  /// true in every other state.
  /// </summary>
  private bool MovingAction()
  {
    MoverStat moveStat = this._MoveStat;
    if (moveStat == MoverStat.home)
    {
      js5World.GameField field = _World.GetField(_transform.position);
      // In home the mover eases toward _HomeTransform but never drops below field height plus
      // 0.25, or plus 0.3 on the field named TANK_BASE. Example: height 1.0 and home y 1.1 give y
      // 1.25.
      float minHeight = field.height + (field.name != "TANK_BASE" ? 0.25f : 0.3f);
      Vector3 position = this._HomeTransform.position;
      if (position.y < minHeight)
        position.y = minHeight;
      // Lerping by a fixed fraction closes the same share of the remaining gap on each call. With
      // 0.3, a gap of 1.0 shrinks to 0.7, then 0.49, approaching the point without landing exactly
      // on it.
      _transform.position = Vector3.Lerp(_transform.position, position, _ChaseDelay);
      _transform.rotation = this._HomeTransform.rotation;
      return false;
    }
    if (moveStat != MoverStat.moveto)
    {
      if (moveStat != MoverStat.beforewait)
      {
        if (moveStat != MoverStat.action)
        {
          if (moveStat != MoverStat.afterwait)
          {
            if (moveStat == MoverStat.getback)
            {
              // getback eases both position and rotation toward _EndTransform by _BackSpeed.
              _transform.position = Vector3.Lerp(_transform.position, _EndTransform.position, _BackSpeed);
              _transform.rotation = Quaternion.Slerp(_transform.rotation, _EndTransform.rotation, _BackSpeed);
              // Within 0.1 units (squared distance under 0.01), the rotation snaps and the state
              // returns to home. _TargetGO is dropped and _ActionTerminated is invoked if set.
              if ((_transform.position - _EndTransform.position).sqrMagnitude < 0.01f)
              {
                this._MoveStat = MoverStat.home;
                _transform.rotation = _EndTransform.rotation;
                _TargetGO = null;
                if (_ActionTerminated != null)
                  _ActionTerminated();
              }
            }
          }
          else
          {
            // afterwait either follows the target or holds the position recorded when the action
            // finished, until _MoveWaitTime passes.
            if (_ChaseTarget)
              _transform.position = _TargetGO.transform.position;
            else
              _transform.position = _NoChasePosition;
            _TargetGO.transform.localRotation = _InitRotation;
            _transform.rotation = _TargetGO.transform.rotation;
            if (_MoveWaitTime < Time.time)
              this._MoveStat = MoverStat.getback;
          }
        }
        else
        {
          // action sticks to the target and restores the saved local rotation of the target bone
          // on every call, until _ActionArrived reports completion.
          _transform.position = _TargetGO.transform.position;
          _TargetGO.transform.localRotation = _InitRotation;
          _transform.rotation = _TargetGO.transform.rotation;
          if (_ActionArrived())
          {
            this._MoveStat = MoverStat.afterwait;
            _MoveWaitTime = Time.time + _AfterWait;
            _NoChasePosition = _TargetGO.transform.position;
          }
        }
      }
      else
      {
        // beforewait sticks to the target until _BeforeWait has elapsed.
        _transform.position = _TargetGO.transform.position;
        if (_MoveWaitTime >= Time.time)
          return true;
        this._MoveStat = MoverStat.action;
      }
    }
    else
    {
      // moveto eases toward the target by _ToSpeed. Within 0.1 units it switches to beforewait; if
      // _ActionTimeout passes first, it gives up and heads back.
      _transform.position = Vector3.Lerp(_transform.position, _TargetGO.transform.position, _ToSpeed);
      if ((_transform.position - _TargetGO.transform.position).sqrMagnitude < 0.01f)
      {
        this._MoveStat = MoverStat.beforewait;
        _MoveWaitTime = Time.time + _BeforeWait;
      }
      else
      {
        if (_ActionTimeout >= Time.time)
          return true;
        this._MoveStat = MoverStat.getback;
      }
    }
    return true;
  }

  /// <summary>
  /// Coroutine that animates a head stroke while _NaderiHead stays set, checking the flag every
  /// frame.
  /// </summary>
  private IEnumerator czNaderiHead(js5Root root)
  {
    // An 18-frame delay. A release within it ends the coroutine without touching the pluck
    // animation.
    for (int i = 0; i < 18; ++i)
    {
      if (!this._NaderiHead)
        yield break;
      yield return null;
    }
    int n = 120;
    // Up to 120 frames of head rotation with 40 on y. The ?. skips the rotation for a null root,
    // but the frames still pass.
    while(n-- > 0 && this._NaderiHead)
    {
      root?._BC.RotateBoneLocal("head", new Vector3(0.0f, 40f, 0.0f), 0.5f, "neck");
      yield return null;
    }
    // The pluck animation is stopped whether this loop ended by running out of frames or by a
    // release.
    if (_PluckHairFront||_PluckHairBack)
      StopPluckAnimation(root);
    // Alternates 50 frames at -30 on y with 100 frames at 60. A release during either leg restarts
    // the pluck animation if a pluck flag is set, then ends the coroutine.
    while(this._NaderiHead)
    {
      for (int i = 0; i < 50; ++i)
      {
        if (!this._NaderiHead)
          break;
        root?._BC.RotateBoneLocal("head", new Vector3(0.0f, -30f, 0.0f), 0.02f, "neck");
        yield return null;
      }
      if (!this._NaderiHead)
      {
        if (_PluckHairFront||_PluckHairBack)
          StartPluckAnimation(root);
        yield break;
      }
      for (int i = 0; i < 100; ++i)
      {
        if (!this._NaderiHead)
          break;
        root?._BC.RotateBoneLocal("head", new Vector3(0.0f, 60f, 0.0f), 0.02f, "neck");
        yield return null;
      }
      if (!this._NaderiHead)
      {
        if (_PluckHairFront||_PluckHairBack)
          StartPluckAnimation(root);
        yield break;
      }
    }
    // Reached only when the stroke was released during the 120-frame section. The head is turned
    // back over 120 frames before the pluck resumes.
    for (int i = 0; i < 120; ++i)
    {
      root?._BC.RotateBoneLocal("head", new Vector3(0.0f, -20f, 0.0f), 0.5f, "neck");
      yield return null;
    }
    if (_PluckHairFront||_PluckHairBack)
      StartPluckAnimation(root);
  }
}
