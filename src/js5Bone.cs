/*
 * Builds a name-keyed table of bone records from every Transform under a bone tree plus extra
 * listed objects, then lets other code rotate bones, clamp Euler angles, toggle physics flags and
 * copy poses between two instances. Awake fills the dictionary, snapshots its keys into a list
 * whose indices serve as parent references, and resolves each bone's parent to such an index.
 * Because JSBonePart is a struct, every change is made on a copy and must be written back into the
 * dictionary. Lookups of unknown names return a blank record whose go is null, and callers test
 * that before acting.
 */
using UnityEngine;
using System.Collections.Generic;

public class js5Bone : MonoBehaviour {

	[System.Serializable]
	public struct AddBonesData
	{
		public string name;
		public GameObject go;
	}

	[SerializeField] private GameObject _BoneTree;
	/// <summary>
	/// Extra objects registered under the given names after the tree scan; a name already used by a
	/// tree bone makes Dictionary.Add throw.
	/// </summary>
	[SerializeField] private AddBonesData[] _AddBones;
    
	public struct JSBonePart
	{
		public GameObject go;
		public Transform tr;
		public Vector3 storedPosition;
		public Quaternion storedRotation;
		public Vector3 init_local_pos;
		public Quaternion init_local_rot;

		// 制限用パラメータ
		public bool const_xMin;
		public bool const_xMax;
		public bool const_yMin;
		public bool const_yMax;
		public bool const_zMin;
		public bool const_zMax;
		public Vector3 const_Min;	// 最小値
		public Vector3 const_Max;	// 最大値
		public Rigidbody rigidbody;	// リジッドボディ
		public Collider coll;

		/// <summary>
		/// Index into _JSPartKeys, or -1 when the parent Transform is not itself a registered bone.
		/// </summary>
		public int parent;		// 上位のボーンインデックス
		/// <summary>
		/// Set for objects whose name starts with "@"; only CopyBoneRotateTo honours it.
		/// </summary>
		public bool skipCopy;
	}
	Dictionary<string,JSBonePart> _JSBonePart = new Dictionary<string,JSBonePart>();

	Transform _BoneTransform;
	/// <summary>
	/// Key of the only bone whose position, not just rotation, CopyBoneRotateTo blends.
	/// </summary>
	const string _UsingBornPosition = "hips";
	
	List<string> _JSPartKeys;	// ボーンを検索するためのキー用

	/// <summary>
	/// Returned by GetBone and GetBoneParent for any miss; its go stays null, which is the test
	/// callers use.
	/// </summary>
	JSBonePart _NullCharPart;
    /*
     * 初期化
     * 
     */
    void Awake()
	{
		if(_BoneTree == null){ return; }
        _BoneTransform = _BoneTree.transform;
        // GetComponentsInChildren also returns the root Transform itself, so the tree root becomes
        // a bone too.
        Component[] llComponents = _BoneTransform.GetComponentsInChildren(typeof( Transform ));
        foreach (Transform tJsPartDef in llComponents) {
        	// Objects whose names start with "!" are left out entirely and can never be looked up.
        	if( tJsPartDef.gameObject.name.StartsWith("!") ){
        		continue ; 
        	}
        	JSBonePart llPart = new JSBonePart() ;
        	llPart.go	= tJsPartDef.gameObject ;
        	llPart.tr	= llPart.go.transform ;
        	llPart.init_local_pos = llPart.go.transform.localPosition ;
        	llPart.init_local_rot = llPart.go.transform.localRotation ;
        	llPart.const_zMax		= llPart.const_zMin		= llPart.const_yMax
        							= llPart.const_yMin		= llPart.const_xMax
        	                        = llPart.const_xMin		= false ;
        	llPart.const_Max		= llPart.const_Min		= Vector3.zero ;
			llPart.rigidbody		= llPart.go.GetComponent<Rigidbody>() ;
			llPart.coll				= llPart.go.GetComponent(typeof(Collider)) as Collider;
			llPart.parent			= -1 ;

			if( tJsPartDef.gameObject.name.StartsWith("@") ){
				llPart.skipCopy = true ;
			}
        	// The key is the part after a single hyphen, so "x-arm" and "arm" both register as
        	// "arm" and the second Add throws; names with two or more hyphens give three or more
        	// parts and are not registered.
        	string[] lsBoneOfSplit = llPart.go.name.Split( new char[]{'-'} );
        	if( lsBoneOfSplit.Length == 1 ) { _JSBonePart.Add( lsBoneOfSplit[0], llPart ); }
        	if( lsBoneOfSplit.Length == 2 ) { _JSBonePart.Add( lsBoneOfSplit[1], llPart ); }
        }

		// Add Bones
		int i ;
		for( i=0 ; i<_AddBones.Length ;i++ ){
			JSBonePart llPart = new JSBonePart() ;
			llPart.go				= _AddBones[i].go ;
        	llPart.tr				= llPart.go.transform ;
        	llPart.init_local_pos = llPart.go.transform.localPosition ;
        	llPart.init_local_rot = llPart.go.transform.localRotation ;
        	llPart.const_zMax		= llPart.const_zMin		= llPart.const_yMax
        							= llPart.const_yMin		= llPart.const_xMax
        	                        = llPart.const_xMin		= false ;
        	llPart.const_Max		= llPart.const_Min		= Vector3.zero ;
			llPart.rigidbody		= llPart.go.GetComponent<Rigidbody>() ;
			llPart.coll				= llPart.go.GetComponent(typeof(Collider)) as Collider;
			llPart.parent			= -1 ;
			_JSBonePart.Add( _AddBones[i].name, llPart );
		}

		// Parent indices refer to this list's order, so the list must not be reordered or rebuilt
		// after parents are resolved.
		_JSPartKeys = new List<string>(_JSBonePart.Keys);

		// Parentの解決
		for( i=0 ; i<_JSPartKeys.Count ; i++ ){
			Transform	ltParent	;
			JSBonePart	ltJSPart	= _JSBonePart[ _JSPartKeys[i] ] ;
			ltParent	= ltJSPart.tr.parent;
			if( ltParent == null )	{ continue; }

			// Linear search over all bones; if no bone owns the parent Transform the index stays
			// -1.
			for( int j=0 ; j<_JSPartKeys.Count ;j++ ){
				if( j == i ){continue ; }
				if( _JSBonePart[ _JSPartKeys[j] ].tr == ltParent ){
					// The struct is re-read, changed and stored back, since editing ltJSPart would
					// only change a local copy.
					JSBonePart ltWJSPart = _JSBonePart[ _JSPartKeys[i] ];
					ltWJSPart.parent = j ;
					_JSBonePart[ _JSPartKeys[i] ] = ltWJSPart ;
					break ;
				}
			}
		}

		// Null用の作成
		_NullCharPart.go				= null ;
		_NullCharPart.tr				= null ;
		_NullCharPart.init_local_pos	= Vector3.zero ;
		_NullCharPart.init_local_rot	= Quaternion.identity ;
		_NullCharPart.const_zMax		= _NullCharPart.const_zMin		= _NullCharPart.const_yMax
        								= _NullCharPart.const_yMin		= _NullCharPart.const_xMax
        	                        	= _NullCharPart.const_xMin		= false ;
        _NullCharPart.const_Max			= _NullCharPart.const_Min		= Vector3.zero ;
		_NullCharPart.rigidbody			= null ;

        return;
    }
    /*
     * 動きの制限をかける
     * 
     * @name		ボーン名
     * @erot         回転値（オイラー角）
     */
    public Vector3 GetBoneConstrain( string name, Vector3 erot)
	{
		JSBonePart llPart = GetBone(name);
	    // Unknown bones give a zero vector, not the input angles.
	    if( llPart.go == null ){ return new Vector3(0,0,0) ; } ;

		// Euler angles arrive in 0..360, so values of 180 and up are read as negative; with
		// const_Min.x = -30, erot.x = 300 means -60, which is below -30 and becomes 330.
		if( llPart.const_xMin && erot.x >= 180 ){
			if( (erot.x-360) < llPart.const_Min.x ){
				erot.x = llPart.const_Min.x + 360;
			}
		}
		// With const_Max.x = 45, erot.x = 60 is clamped to 45.
		if( llPart.const_xMax && erot.x < 180	){
			if( erot.x > llPart.const_Max.x ){
				erot.x = llPart.const_Max.x ;
			}
		}
		// The y axis splits at 175/185 instead of 180, leaving a band that neither limit touches.
		if( llPart.const_yMin && erot.y > 185  ){
			if( (erot.y-360) < llPart.const_Min.y ){
				erot.y = llPart.const_Min.y + 360;
			}
		}
		if( llPart.const_yMax && erot.y < 175	){
			if( erot.y > llPart.const_Max.y ){
				erot.y = llPart.const_Max.y ;
			}
		}
		// Any y angle in 175..185 is forced to 0 whether or not a y limit is set.
		if( erot.y <= 185 && erot.y >= 175){
			erot.y = 0 ;
		}
		if( llPart.const_zMin && erot.z >= 180	){
			if( (erot.z-360) < llPart.const_Min.z ){
				erot.z = llPart.const_Min.z + 360;
			}
		}
		if( llPart.const_zMax && erot.z < 180	){
			if( erot.z > llPart.const_Max.z ){
				erot.z = llPart.const_Max.z ;
			}
		}

		return erot;
    }
    /*
     * 回転させる（クォータ）
     * 
     * @name         ボーン名
     * @rot          回転
     */
    public void Rotate( string name, Quaternion rot )
	{
		JSBonePart llPart = GetBone( name );
	    if( llPart.go == null ){ return ; } ;

		llPart.tr.rotation = rot;
		return ;
	}
    /*
     * 回転させる（クォータ）
     * 
     * @name         ボーン名
     * @rot          ローカル回転
     */
    public void RotateLocal( string name, Quaternion rot )
	{
		JSBonePart llPart = GetBone( name );
	    if( llPart.go == null ){ return ; } ;

		llPart.tr.localRotation = rot ;
		return ;
	}

	public void SetBone( string name, JSBonePart part)
	{
		if( _JSBonePart.ContainsKey(name) ){
			_JSBonePart[name] = part ;
		}
	}

	public JSBonePart GetBone( string name)
	{
		if( _JSBonePart.ContainsKey(name) ){
			return _JSBonePart[name];
		}
		return _NullCharPart;
	}

	public JSBonePart GetBoneParent( string name)
	{
		if( _JSBonePart.ContainsKey(name) ){
			JSBonePart llPart = _JSBonePart[name];
			if( llPart.parent >= 0){
				return _JSBonePart[ _JSPartKeys[llPart.parent] ] ;
			}
		}
		return _NullCharPart;
	}

	public bool SetConstrain(string name, params object[] xyzParams)
	{
		JSBonePart llPart = GetBone(name);
	    if( llPart.go == null ){ return false ; } ;

		int i ;
		// Arguments come as name/value string pairs, for example "xMin","-30"; an odd trailing
		// entry is ignored, unparsable values are skipped, and a non-string entry throws on the
		// cast.
		for( i=0 ; i<xyzParams.Length-1 ;i+=2){
			double llVal;
			string strCon	= (string)xyzParams[i+1];
			if( !double.TryParse( strCon, out llVal) ){ continue; }
			string KeyName	= (string)xyzParams[i];

			switch( KeyName ){
			case "xMin":
				// A Min is accepted only when negative and a Max only when positive, so a zero or
				// wrong-signed value leaves that limit off; unrecognised key names are ignored.
				if( (float)llVal < 0.0f ){
					llPart.const_Min.x = (float)llVal; 
					llPart.const_xMin = true; 
				}
				break;
			case "xMax":
				if( (float)llVal > 0.0f ){
					llPart.const_Max.x = (float)llVal; 
					llPart.const_xMax = true; 
				}
				break;
			case "yMin":
				if( (float)llVal < 0.0f ){
					llPart.const_Min.y = (float)llVal; 
					llPart.const_yMin = true;
				}
				break;
			case "yMax":
				if( (float)llVal > 0.0f ){
					llPart.const_Max.y = (float)llVal; 
					llPart.const_yMax = true;
				}
				break;
			case "zMin":
				if( (float)llVal < 0.0f ){
					llPart.const_Min.z = (float)llVal; 
					llPart.const_zMin = true;
				}
				break;
			case "zMax":
				if( (float)llVal > 0.0f ){
					llPart.const_Max.z = (float)llVal; 
					llPart.const_zMax = true;
				}
				break;
			}
		}
		// Writes the modified copy back; limits are stored even if no pair was accepted.
		_JSBonePart[name] = llPart;
		return true;
	}

	public void IsKinematic( bool sw, string partName)
	{
		// Unknown names return quietly; bones without a Rigidbody are skipped.
		if( !_JSPartKeys.Contains(partName) ){
			return ;
		}
		JSBonePart llPart = GetBone( partName );
		if(llPart.rigidbody != null){
			llPart.rigidbody.isKinematic = sw ;
		}
	}
	public void IsKinematic( bool sw)
	{
		for( int i=0 ; i< _JSPartKeys.Count ;i++){
			JSBonePart llPart = GetBone( _JSPartKeys[i] );
			if(llPart.rigidbody != null){
				llPart.rigidbody.isKinematic = sw ;
			}
		}
	}
	public void IsTrigger( bool sw)
	{
		for( int i=0 ; i< _JSPartKeys.Count ;i++){
			JSBonePart llPart = GetBone( _JSPartKeys[i] );
			if(llPart.coll != null){
				llPart.coll.isTrigger = sw ;
			}
		}
	}

	/// <summary>
	/// Captures each bone's world position and rotation into its record, writing each copy back
	/// through SetBone.
	/// </summary>
	public void StoredTransform()
	{
		for( int i=0 ; i< _JSPartKeys.Count ;i++){
			JSBonePart llPart = GetBone( _JSPartKeys[i] );
			llPart.storedPosition = llPart.tr.position;
			llPart.storedRotation = llPart.tr.rotation;
			SetBone( _JSPartKeys[i], llPart );
		}
		return ;
	}

	/// <summary>
	///  同じ名前のパーツを、相対値でコピーする
	/// </summary>
	/// <param name="boneset">Boneset.</param>
	public void CopyBoneRotateFrom( js5Bone boneset )
	{
	
		// Copies local rotation and world position from the same-named bone of the other instance;
		// bones missing there are skipped, and skipCopy is not checked in this direction.
		for( int i=0 ; i< _JSPartKeys.Count ;i++){
			JSBonePart	myPart	= _JSBonePart[	_JSPartKeys[i] ];
			JSBonePart	srcPart	= boneset.GetBone(	_JSPartKeys[i] );
			if( srcPart.go == null ){ continue; }
			myPart.tr.localRotation = srcPart.tr.localRotation;	// 相対値なのでローカル回転の値をそのまま入れてしまう
			myPart.tr.position = srcPart.tr.position;			// 移動値もコピーする
		}
		return ;
	}

	/// <summary>
	///  同じ名前のパーツを、相対値でコピーする
	/// </summary>
	/// <param name="boneset">Boneset.</param>
	public void CopyBoneRotateTo( js5Bone boneset )
	{
	
		for( int i=0 ; i< _JSPartKeys.Count ;i++){
			JSBonePart	myPart	= _JSBonePart[	_JSPartKeys[i] ];
			// Bones marked with "@" keep the other instance's pose untouched.
			if(myPart.skipCopy){
				continue ;
			}
			JSBonePart	srcPart	= boneset.GetBone(	_JSPartKeys[i] );
			if( srcPart.go == null ){ continue; }
			srcPart.tr.localRotation = myPart.tr.localRotation;	// 相対値なのでローカル回転の値をそのまま入れてしまう
			// Only the hips bone gets a position update, moved 90% of the way toward this
			// instance's hips: source x 0 and this x 10 give 9.
			if( _JSPartKeys[i] == _UsingBornPosition ){
				srcPart.tr.position = Vector3.Lerp(srcPart.tr.position, myPart.tr.position, 0.9f);		// 移動値もコピーする
			}
		}
		return ;
	}

	///
	/// すべてをコライダに設定する
	/// 
	public void SetIgnoreCollision( Collider ignColl )
	{
		// Every registered bone that has a Collider stops colliding with ignColl; bones without
		// one are skipped.
		for( int i = 0 ; i < _JSPartKeys.Count ;i++){
			JSBonePart llPart = _JSBonePart[ _JSPartKeys[i] ] ;
			if( llPart.coll != null ){
				Physics.IgnoreCollision( llPart.coll, ignColl );
			}
		}
	}

}
