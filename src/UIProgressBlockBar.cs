/*
 * Draws a row of block sprites that stand for a progress value from 0 to 1. Awake builds
 * _maxBlockNumber fill/block pairs. Setting Value clamps it and turns on the first Value ×
 * _maxBlockNumber blocks, either all at once or, with _animatedPop, one per _popInterval from
 * Update. Each animated pop can play a sound and spawn a particle, and EventOnAnimatedPopEnd is
 * raised when the run finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIProgressBlockBar : MonoBehaviour {
	
	public GameObject	_fillBlockSprite;
	public GameObject	_blockSprite;
	public int			_maxBlockNumber;
	public float 			_popInterval = 0.5f;
	public int			_intervalPixel;
	
	public bool 		_animatedPop = false;
	public SfxPlayer		_getStarSound = null;
	
	public GameObject 	_particlePrefab = null;
	
	float 				_fillBlockTextureSize;
	float 				_blockTextureSize;
	
	List<GameObject>			_blocks = new List<GameObject>();
	List<GameObject>			_fillBlocks = new List<GameObject>();
	
	float 				_value = 0f;
	
	Transform 			_transform;
	
	bool				_initialized = false;
	
	float				_waitingTimer = 0;
	int					_starProcess = 0;
	
	bool				_beginAnimated = false;
	float				_lastUpateTimer = 0f;
	
	void Awake()
	{
		_transform = this.transform;
		
		InitProgress();
	}
	
	void OnEnable()
	{
	}
	
	public float Value 
	{
		get { return _value; }
		set { _value = Mathf.Clamp01(value); UpdateProgress();}
	}
	
	public System.Action EventOnAnimatedPopEnd;
	
	public float GetProgressBarWidth()
	{
		return (_maxBlockNumber * _fillBlockTextureSize);
	}
	
	void InitProgress()
	{
		if(_fillBlockSprite == null || _blockSprite == null)
		{
			Debug.LogError("You must Set _fillSprite and _blockSprite");
		}
		
		_fillBlockTextureSize = _fillBlockSprite.GetComponent<PackedSprite>().width;
		_blockTextureSize = _blockSprite.GetComponent<PackedSprite>().width;		
		
		CreateBlocks(_maxBlockNumber);
		
		_initialized = true;
	}
	
	void CreateBlocks(int number)
	{
		float offsetX = 0.0f;
		// Spacing uses the wider of the two sprites: with widths 40 and 32 and _intervalPixel 4,
		// each pair sits 24 units right of the previous one.
		float textureSize = Mathf.Max(_fillBlockTextureSize, _blockTextureSize);
		for(int i = 0; i < _maxBlockNumber; ++i)
		{
			GameObject fillBlock = Instantiate(_fillBlockSprite) as GameObject;
			Utils.SetParent(fillBlock.transform, _transform);
			
			GameObject block = Instantiate(_blockSprite) as GameObject;
			Utils.SetParent(block.transform, _transform);
			
			fillBlock.transform.localPosition = new Vector3(offsetX, 0, 0); 
			block.transform.localPosition = new Vector3(offsetX, 0, -1);
			
			offsetX += textureSize / 2 + _intervalPixel;
			
			_blocks.Add(block);
			_fillBlocks.Add(fillBlock);
		}
	}
	
	void UpdateProgress()
	{
		// Truncates: Value 0.5 with 6 blocks gives 3, so blocks 0–2 show, while Value 0.49 gives
		// 2.
		int valIndex = (int)(_value * _maxBlockNumber);
		
		if(_animatedPop)
		{
			AnimatedUpdateProgress();
		}
		else
		{
			for(int i = 0; i < valIndex; ++i)
			{
				_blocks[i].SetActiveRecursively(true);
			}
		
			// Hides the remaining blocks from the end down to valIndex; at Value 1 this loop does
			// not run.
			for(int i = _maxBlockNumber - 1; i >= valIndex; --i)
			{
				_blocks[i].SetActiveRecursively(false);
			}
		}
		
		
		
	}
	
	void Update()
	{
		if(_beginAnimated)
		{
			// Uses real time, so popping continues even when Time.timeScale is 0.
			_waitingTimer += Time.realtimeSinceStartup - _lastUpateTimer;
			_lastUpateTimer = Time.realtimeSinceStartup;
			
			if(_waitingTimer > _popInterval)
			{
				int valIndex = (int)(_value * _maxBlockNumber);

				
				_waitingTimer = 0f;
				
				
				// Ends once valIndex blocks are shown, one interval after the last pop; with Value
				// 0 it ends on the first tick.
				if(_starProcess > valIndex - 1)
				{
					_beginAnimated = false;
					
					if(EventOnAnimatedPopEnd != null)
					{
						EventOnAnimatedPopEnd();
					}
				}
				else
				{
					_waitingTimer = 0;

					_blocks[_starProcess].SetActiveRecursively(true);
					
					if(_particlePrefab != null)
					{						
						GameObject particle = Instantiate(_particlePrefab) as GameObject;
						
						Utils.SetParent(particle, _blocks[_starProcess].transform);
						
						particle.transform.localPosition = new Vector3(0,0, 1);
					}
					
					_starProcess ++;
					
					if(_getStarSound != null)
					{
						_getStarSound.Play();
					}

				}
			}
		}
	}
	
	void AnimatedUpdateProgress()
	{
		for(int i = 0; i < _maxBlockNumber; ++i)
		{
			// Every block is hidden first, so the pop sequence replays from block 0 each time
			// Value is set.
			_blocks[i].SetActiveRecursively(false);
		}
		
		_waitingTimer = 0f;
		_starProcess = 0;
		
		_beginAnimated = true;
		
		// With the last time at zero, the first tick counts all time since startup, which normally
		// exceeds _popInterval, so the first block pops at once.
		_lastUpateTimer = 0f;
	}
}
