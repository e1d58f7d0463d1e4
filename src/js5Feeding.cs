/*
 * Drives a hold-F feeding sequence. Pressing F opens a pie menu, and releasing F picks an entry.
 * The chosen food prefab is spawned at the hang target and held, kinematic, in the right hand
 * until F is pressed again, when it drops as a physics object. CommandBranch is registered in
 * Start as the F handler and advances a three-step state in _Step, while Update keeps the first
 * item on the hang target during picking. For ten-item entries the cxCreateFoods coroutine spawns
 * the rest, releases all of them, and resets the state itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class js5Feeding : MonoBehaviour {
  public enum MenuType { foodOnly, foodDDNP, foodKonpeito, all };
  /// <summary>
  /// None waits on the menu, Picking holds the first item in hand, and Release drops the items.
  /// </summary>
  private enum TakeStep { None, Picking, Release };

  js5World _World;
  js5Player _Player;
  js5PlayerInput _Input;
  [SerializeField] private js5HUDPanel _HUDPanel;
  [SerializeField] private js5HangTargetMover _HangTarget;
  [SerializeField] private HandScript _Hand;
  [SerializeField] private Transform _FoodFolder;
  [SerializeField] private Sprite[] _MenuImage;
  /// <summary>
  /// Per-type copy of _MenuImage handed to the pie menu, so blanking slots leaves the serialized
  /// sprites untouched.
  /// </summary>
  private Sprite[] _MenuImageCopy;
  [SerializeField] private GameObject[] _Foods;
  [SerializeField] private string[] _FoodNames;
  private bool _PieMenuOpen = false;
  private TakeStep _Step = TakeStep.None;
  /// <summary>
  /// Sized 10 to hold the largest batch, and each slot is set back to null once its item is
  /// released.
  /// </summary>
  private GameObject[] _NewFoods = new GameObject[10];
  private Rigidbody[] _Rigidbodys = new Rigidbody[10];
  private int _SelectedIdx = 0;
  /// <summary>
  /// Index into _Foods: 0 for slots 1 and 5, 1 for slots 2 and 4, 2 for slots 6 and 8.
  /// </summary>
  private int _SelectedFoodNo = 0;
  private int _SelectedFoodCnt = 0;

  void Start()
  {
    _World = GameObject.Find("GameWorld").GetComponent<js5World>();
    _Player = GetComponent<js5Player>();

    _Input = GameObject.Find("GameWorld").GetComponent<js5PlayerInput>();
    _Input.AddKeyDownMap(KeyCode.F, CommandBranch, string.Empty);

    // Must be allocated before UpdateMenuImage copies into it, and the menu starts with slots 6
    // and 8 blank.
    _MenuImageCopy = new Sprite[_MenuImage.Length];
    UpdateMenuImage(MenuType.foodKonpeito);
  }

  public void UpdateMenuImage(MenuType type)
  {
    // Restarts from the full sprite set each call, so slots blanked for an earlier type do not
    // carry over.
    _MenuImage.CopyTo(_MenuImageCopy, 0);
    if (MenuType.foodOnly == type) {
      _MenuImageCopy[2] = null;
      _MenuImageCopy[4] = null;
      _MenuImageCopy[6] = null;
      _MenuImageCopy[8] = null;
    }
    if (MenuType.foodDDNP == type) {
      _MenuImageCopy[2] = null;
      _MenuImageCopy[4] = null;
    }
    if (MenuType.foodKonpeito == type) {
      _MenuImageCopy[6] = null;
      _MenuImageCopy[8] = null;
    }
  }

  void CommandBranch(
      js5PlayerInput.KeyType type,
      KeyCode key,
      js5PlayerInput input)
  {
    Vector3 tg_vec = Vector3.zero;

    if (_Step == TakeStep.None) {
      if (!_PieMenuOpen) {
        if (type == js5PlayerInput.KeyType.down && key == KeyCode.F) {
          _HUDPanel.OpenPieMenu2(_MenuImageCopy, input);
          _PieMenuOpen = true;
          // F stays the primary key until the sequence ends, which is on cancel, after a
          // single-item release, or at the end of cxCreateFoods.
          _Input.SetPrimaryKeyCode(KeyCode.F);
          return;
        }
      } else {
        if (type == js5PlayerInput.KeyType.up && key == KeyCode.F) {
          _SelectedIdx = _HUDPanel.ClosePieMenu2(input);
          _PieMenuOpen = false;
          _SelectedFoodNo = 0;
          _SelectedFoodCnt = 1;
          // Slot 0 means nothing was chosen, so the sequence ends without spawning.
          if (0 == _SelectedIdx) {
            _Input.UnsetPrimaryKeyCode(KeyCode.F);
            return;
          }
          if (1 == _SelectedIdx || 5 == _SelectedIdx) {
            _SelectedFoodNo = 0;
            // A ten-item slot adds 1 and then 9 more, so the counter rises by the number of items
            // spawned.
            _World.GR_GivenFoods += 1;
            if (5 == _SelectedIdx) {
              _SelectedFoodCnt = 10;
              _World.GR_GivenFoods += (10 - 1);
            }
          }
          if (2 == _SelectedIdx || 4 == _SelectedIdx) {
            _SelectedFoodNo = 1;
            _World.GR_GivenKonpeito += 1;
            if (4 == _SelectedIdx) {
              _SelectedFoodCnt = 10;
              _World.GR_GivenKonpeito += (10 - 1);
            }
          }
          if (8 == _SelectedIdx || 6 == _SelectedIdx) {
            _SelectedFoodNo = 2;
            _World.GR_GivenDDNP += 1;
            if (6 == _SelectedIdx) {
              _SelectedFoodCnt = 10;
              _World.GR_GivenDDNP += (10 - 1);
            }
          }
          _Step = TakeStep.Picking;
          // Spawn point sits 0.1 units back along the hang target's up vector, and Update reuses
          // this same offset each frame.
          tg_vec = _HangTarget.GetTargetVector(Vector3.up) * 0.1f;
          _NewFoods[0] = Instantiate(
              _Foods[_SelectedFoodNo],
              _HangTarget.GetTargetPosition() - tg_vec,
              _HangTarget.transform.rotation);
          _NewFoods[0].transform.parent = _FoodFolder;
          _NewFoods[0].GetComponent<js5ObjectPositioner>().PlayerKeeping = true;
          _Rigidbodys[0] = _NewFoods[0].GetComponent<Rigidbody>();
          _Rigidbodys[0].isKinematic = true;
          _HangTarget.SetMovingPoint(null, null);
          _Hand.SetRightHandMoveTarget(_HangTarget.gameObject);
          _Hand.SetRightHandPose(HandScript.RHandPose.pick);
          _Hand.SetRightHandState(HandScript.HandState.movetarget, 0.0f);
        }
      }
    }
    // right hand pick
    else if (TakeStep.Picking == _Step) {
      if (type == js5PlayerInput.KeyType.down && key == KeyCode.F) {
        _Step = TakeStep.Release;
        // A single item drops at once, while for ten the coroutine handles the rest and returns
        // _Step to None itself.
        if (1 == _SelectedFoodCnt) {
          for (int i = 0; i < _SelectedFoodCnt; i++) {
            // Each item is pushed 0.1 along its forward vector, turned i*36 degrees about world
            // up, and for one item i is 0, so there is no turn.
            _NewFoods[i].transform.position += Quaternion.AngleAxis(i*36, Vector3.up) *
                (_NewFoods[i].transform.forward * 0.1f);
            _NewFoods[i].GetComponent<js5ObjectPositioner>().PlayerKeeping = false;
            _Rigidbodys[i].isKinematic = false;
            _NewFoods[i] = null;
            _Rigidbodys[i] = null;
          }
          _Hand.SetRightHandPose(HandScript.RHandPose.release);
        } else {
          StartCoroutine(cxCreateFoods());
        }
      }
    }
    // right hand release
    else {
      if (TakeStep.Release == _Step) {
        // Only the single-item path ends on F up.
        if (type == js5PlayerInput.KeyType.up && key == KeyCode.F
            && 1 == _SelectedFoodCnt) {
          // end commands
          _Step = TakeStep.None;
          _Hand.SetRightHandState(HandScript.HandState.home, 0.0f);
          _Input.UnsetPrimaryKeyCode(KeyCode.F);
        }
      }
    }
  }

  IEnumerator cxCreateFoods()
  {
    Vector3 tg_vec = _HangTarget.GetTargetVector(Vector3.up) * 0.1f;
    // Slot 0 already exists from the menu step, so slots 1 to 9 are spawned one per frame.
    for (int i = 1; i < _SelectedFoodCnt; i++) {
      _NewFoods[i] = Instantiate(
          _Foods[_SelectedFoodNo],
          _HangTarget.GetTargetPosition() - tg_vec,
          _HangTarget.transform.rotation);
      _NewFoods[i].transform.parent = _FoodFolder;
      _NewFoods[i].GetComponent<js5ObjectPositioner>().PlayerKeeping = true;
      _Rigidbodys[i] = _NewFoods[i].GetComponent<Rigidbody>();
      _Rigidbodys[i].isKinematic = true;
      yield return null;
    }
    _Hand.SetRightHandPose(HandScript.RHandPose.release);
    // With ten items the turns run 0, 36, ... 324 degrees, spreading them in a full ring, with one
    // item let go per frame.
    for (int i = 0; i < _SelectedFoodCnt; i++) {
      _NewFoods[i].transform.position += Quaternion.AngleAxis(i*36, Vector3.up) *
          (_NewFoods[i].transform.forward * 0.1f);
      _NewFoods[i].GetComponent<js5ObjectPositioner>().PlayerKeeping = false;
      _Rigidbodys[i].isKinematic = false;
      _NewFoods[i] = null;
      _Rigidbodys[i] = null;
      yield return null;
    }
    yield return new WaitForSeconds(0.1f);
    _Step = TakeStep.None;
    _Hand.SetRightHandState(HandScript.HandState.home, 0.0f);
    _Input.UnsetPrimaryKeyCode(KeyCode.F);
  }

  // Update is called once per frame
  void Update()
  {
    Vector3 tg_vec = Vector3.zero;

    // In the ten-item path _Step is already Release, so item 0 stays where it was when F was
    // pressed.
    if (TakeStep.Picking == _Step) {
      tg_vec = _HangTarget.GetTargetVector(Vector3.up) * 0.1f;
      _NewFoods[0].transform.position = _HangTarget.GetTargetPosition() - tg_vec;
      _NewFoods[0].transform.rotation = _HangTarget.transform.rotation;
    }
  }
}
