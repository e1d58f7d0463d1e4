/*
 * Gives each object entering this trigger a single kick while enabled, choosing the reaction by
 * tag and playing a step effect. Hit objects are remembered in _ForceList and skipped until
 * ResetForce clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class js5ForceTrigger : MonoBehaviour {


  #region field

  /// <summary>有効/無効</summary>
  [SerializeField] private bool _Enable = false;
  /// <summary>自身のTransform情報</summary>
  private Transform _transform;
  /// <summary>キックの力</summary>
  [SerializeField] private float _Force = 3.0f;
  /// <summary>キック済リスト</summary>
  private List<Transform> _ForceList = new List<Transform>();
  private js5Sound _Sound = null;

  #endregion


  #region property

  /// <summary>
  /// Disabling stops new kicks but keeps _ForceList, which only ResetForce clears.
  /// </summary>
  public bool Enable{
    set{ _Enable = value; }
    get{ return _Enable; }
  }

  #endregion


  #region public

  public void ResetForce(){
    _ForceList.Clear();
  }

  #endregion


  #region mono

  private void Start() {
    _transform = transform;
    _Sound = GetComponent<js5Sound>();
  }

  private void Update() {
  }

  private void OnTriggerEnter(Collider other){
    if( !_Enable )  return;
    // to sneaker
    if( other.gameObject.tag.StartsWith("JISSOU") && !_ForceList.Contains( other.gameObject.transform.root ) ){
      // Keying by root keeps several colliders of one character from kicking it more than once.
      var ghost = other.gameObject.transform.root.GetComponent<js5Ghost>();
      // Force points between forward and up, scaled by _Force, so with the default 3.0 its length
      // is about 4.24.
      ghost.AttackJS("hips",(_transform.forward + _transform.up)*_Force, 10.0f, js5SndMap.VoiceMap.HY20_テチャァァァァァァq);
      _Sound.PlayEffect( 0, js5SndMap.EffectMap.SE00_step, 0f, 0f );
      _ForceList.Add( other.gameObject.transform.root );

      return;
    }
    // to JSBOX
    if( other.gameObject.tag == "JSBOX" && !_ForceList.Contains( other.transform ) ){
      Vector3 force = (_transform.forward + _transform.up)*3.5f;
      Vector3 torque = _transform.right * 10f;
      other.gameObject.GetComponent<JSBOXScript>().Kicked( force, torque );
      _Sound.PlayEffect( 0, js5SndMap.EffectMap.SE00_step, 0f, 0f );
      _ForceList.Add( other.transform );

      return;
    }
    // to toy
    if( other.gameObject.tag == "TOY" && !_ForceList.Contains( other.transform ) ){
      Vector3 force = (_transform.forward + _transform.up)*3.5f;
      Vector3 torque = _transform.right * 10f;
      // VelocityChange applies the vector as an immediate velocity change, regardless of the toy's
      // mass.
      other.gameObject.GetComponent<Rigidbody>().AddForce( force, ForceMode.VelocityChange );
      _Sound.PlayEffect( 0, js5SndMap.EffectMap.SE00_step, 0f, 0f );
      _ForceList.Add( other.transform );

      return;
    }
  }
 
  private void OnTriggerExit(Collider other){
    if( !_Enable )  return;

  }

  private void OnCollisionEnter(Collision collision){
    if( !_Enable )  return;

  }

  private void OnCollisionStay(Collision collision){
    if( !_Enable )  return;

  }

  private void OnCollisionExit(Collision collision){
    if( !_Enable )  return;

  }

  #endregion
}
