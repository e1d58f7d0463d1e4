/*
 * Shortens a character's skirt and apron over time by scaling their bones. Start collects the
 * spring bones, transforms and bone fixers whose names begin with "ORG-skirt_", and records the
 * first skirt bone's scale as the rest pose, with a target that has Y at 0.1. The Up and Reset
 * methods set a direction and a starting length, and LateUpdate advances that length each frame
 * and lerps the scales. Springs and fixers are turned off when a raise starts and turned back on
 * once lowering finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class js5ItemAnimation : MonoBehaviour
{
    private js5Root _root;

	[SerializeField]
	private	Transform	_Epron;

	[SerializeField]
	private 	List<SpringBone>	_SkirtSprings = new List<SpringBone>();
	[SerializeField]
	private 	List<Transform>	   _SkirtBones = new List<Transform>();
	[SerializeField]
	private 	List<BoneFixer>		_BoneFixers = new List<BoneFixer>();

	/// <summary>
	/// +1 while raising, -1 while lowering, 0 while idle.
	/// </summary>
	private int _SkirtMoveDir;
	private int _EpronMoveDir;

	private	Vector3	_TargetScale;
	private	Vector3	_InitScale;
	
	private Vector3	_EpronLongScale = new Vector3( 1.0f, 1.0f, 1.0f);
	private Vector3	_EpronShortScale = new Vector3( 1.0f, 0.5f, 1.0f);

	
	private float	_SkirtLen = 1.0f;
	private float	_EpronLen = 1.0f;
	private bool _IsSkirtUp = false;
	
	public bool	IsSkirtUP(){ return _IsSkirtUp; }
	
	public void SkirtUp()
	{ 
		SkirtSpring(false);
		_SkirtMoveDir = 1; 
		// Restarts from the full-length pose, even if a lowering is still in progress.
		_SkirtLen = 0.0f;
	}
	public void SkirtReset()
	{ 
		_SkirtMoveDir = -1;
		_SkirtLen = 1.0f;
	}
	
	public void EpronUP()
	{ 
		_EpronMoveDir = 1; 
		_EpronLen = 0.0f;
	}
	public void EpronReset()
	{ 
		_EpronMoveDir = -1; 
		_EpronLen = 1.0f;
	}

	public	void	SkirtSpring(bool sw)
	{
		for(int ii=0;ii<_SkirtSprings.Count;ii++)
		{
			_SkirtSprings[ii]._Enabled = sw;
		}
		for(int ii=0;ii<_BoneFixers.Count;ii++)
		{
			_BoneFixers[ii]._Enabled = sw;
		}
	}

	void Start()
    {
        _root = GetComponent<js5Root>();

        SpringBone[] springs = GetComponentsInChildren<SpringBone>();
        for( int ii=0; ii<springs.Length; ii++)
		{
			if( springs[ii].transform.name.StartsWith("ORG-skirt_"))
			{
				_SkirtSprings.Add(springs[ii]);
			}
		}
        Transform[] bones = GetComponentsInChildren<Transform>();
        for( int ii=0; ii<bones.Length; ii++)
		{
			if( bones[ii].name.StartsWith("ORG-skirt_"))
			{
				_SkirtBones.Add(bones[ii]);
			}
		}
		// Indexing an empty list throws, so at least one skirt bone must be found. Every skirt
		// bone is lerped using this single pair of scales.
		_InitScale   = _SkirtBones[0].transform.localScale;
		_TargetScale = _SkirtBones[0].transform.localScale;
		_TargetScale.y = 0.1f;
		BoneFixer[] fixers = GetComponentsInChildren<BoneFixer>();
        for( int ii=0; ii<fixers.Length; ii++)
		{
            if( fixers[ii].transform.name.StartsWith("ORG-skirt_"))
            {
                _BoneFixers.Add(fixers[ii]);
            }
        }
    }

    void LateUpdate()
	{
		if( _SkirtMoveDir>0 )
		{
			// At 2 per second a raise takes 0.5 s; lowering at 4 per second takes 0.25 s.
			_SkirtLen = Mathf.Clamp01( _SkirtLen + Time.deltaTime * 2.0f );
			for( int ii=0;ii<_SkirtBones.Count;ii++)
			{
				_SkirtBones[ii].transform.localScale = Vector3.Lerp( _InitScale, _TargetScale, _SkirtLen );
			}
			if( _SkirtLen == 1.0f)
			{
				_IsSkirtUp = true;
				_SkirtMoveDir = 0;
				
			}
		}
		if( _SkirtMoveDir<0 )
		{
			// The check runs before the decrement. The frame that reaches 0 applies the rest
			// scale, and the next frame stops the motion and re-enables the springs.
			if( _SkirtLen == 0.0f)
			{
				_SkirtMoveDir = 0;

				SkirtSpring(true);
				_IsSkirtUp = false;
				
			}
			_SkirtLen = Mathf.Clamp01( _SkirtLen - Time.deltaTime * 4.0f );
			for( int ii=0;ii<_SkirtBones.Count;ii++)
			{
				_SkirtBones[ii].transform.localScale = Vector3.Lerp( _InitScale, _TargetScale, _SkirtLen );
			}
		}
		if( _EpronMoveDir>0 )
		{
			_EpronLen = Mathf.Clamp01( _EpronLen + Time.deltaTime * 2.0f );
			// Lerps from (1,1,1) to (1,0.5,1); at length 0.5 the Y scale is 0.75.
			_Epron.localScale = Vector3.Lerp( _EpronLongScale, _EpronShortScale, _EpronLen );
			if( _EpronLen == 1.0f)
			{
				_EpronMoveDir = 0;
			}
		}
		if( _EpronMoveDir<0 )
		{
			if( _EpronLen == 0.0f)
			{
				_EpronMoveDir = 0;
			}
			_EpronLen = Mathf.Clamp01( _EpronLen - Time.deltaTime * 4.0f );
			_Epron.localScale = Vector3.Lerp( _EpronLongScale, _EpronShortScale, _EpronLen );
		}
    }
}
