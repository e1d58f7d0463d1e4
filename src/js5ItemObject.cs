/*
 * Gives an edible item heal, happiness and DDNP-timer stores by type at start, locks its
 * positioner and registers it with the GameWorld js5World; EatFood then hands out bites from those
 * stores, and Update destroys the object once both are spent.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(js5ObjectSemaphore))]
public class js5ItemObject : MonoBehaviour {
	public enum ItemType{
		food,
		konpeito,
		DDNP
	}
	js5World _world;
	js5ObjectPositioner _MyPositioner;
	[SerializeField]
	private ItemType _ItemType;
	[SerializeField]
	private float _HealPower;
	[SerializeField]
	private float _HappyPower;
	[SerializeField]
	private float _DDNPTimer;

	public js5ObjectPositioner GetPositioner(){
		return _MyPositioner;
	}
	public ItemType GetItemName(){
		return _ItemType;
	}
	/// <summary>
	/// Bite: heal is the store clamped to 0..10 over 3, happy clamped over 2, each store then drops
	/// by 10; food's 70 heal lasts seven bites. Returns false once both stores are spent.
	/// </summary>
	public bool EatFood(ref float heal, ref float happy,ref float fireDDNP){
		heal = Mathf.Clamp(_HealPower, 0f, 10f)/3f;
		_HealPower -= 10f;
		happy = Mathf.Clamp(_HappyPower, 0f, 10f)/2f;
		_HappyPower -= 10f;
		fireDDNP = _DDNPTimer;
		_DDNPTimer = 0f;
		
		if (_HealPower <= 0f && _HappyPower <= 0f){
			return false;
		}
		return true;
	}
	void Start () {
		_world = GameObject.Find("GameWorld").GetComponent<js5World>();
		_MyPositioner = GetComponent<js5ObjectPositioner>();
		_MyPositioner.LockObject(true);

		//ItemType
		if (_ItemType == ItemType.food){
			_HealPower = 70f;
			_HappyPower = UnityEngine.Random.Range(10f, 30f);
			_DDNPTimer = 0f;
		}
		if (_ItemType == ItemType.konpeito){
			_HealPower = 35f;
			_HappyPower = 100f;
			_DDNPTimer = 0f;
		}
		if (_ItemType == ItemType.DDNP){
			_HealPower = UnityEngine.Random.Range(10f, 20f);
			_HappyPower = UnityEngine.Random.Range(60f, 100f);
			_DDNPTimer = 3f;
		}

		_world.AddFoodObject(gameObject);
	}
	void Update () {
		if (_HealPower <= 0f && _HappyPower <= 0f){
			Destroy(gameObject);
		}
	}
}
