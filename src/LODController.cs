/*
 * Shows either the high-detail or the low-detail objects, chosen each frame by the main camera's
 * distance. It starts in low detail, and it compares squared distances, so no square root is
 * taken.
 */
using UnityEngine;

public class LODController : MonoBehaviour
{
	public GameObject[] HighLevel;
	public GameObject[] LowLevel;
	
	public float Distance;
	
	protected bool _isLow = false;
	
	private Transform _tr;
	private Transform _trMainCam;
	
	private void Start()
	{
		SetLOD(true);
		_tr = transform;
		_trMainCam = Camera.main.transform;
	}
	
	private void Update()
	{
		var diff = _tr.position-_trMainCam.position;
		var dis = diff.sqrMagnitude;
		// A distance exactly equal to Distance counts as near, so the high-detail set is shown.
		if(_isLow && dis <= Distance*Distance)
		{
			SetLOD(false);
		}
		else if(!_isLow && dis > Distance*Distance)
		{
			SetLOD(true);
		}
	}
	
	private void SetLOD(bool low)
	{
		for(int i=0;i<HighLevel.Length;++i)
		{
			HighLevel[i].active = !low;
		}
		
		for(int i=0;i<LowLevel.Length;++i)
		{
			LowLevel[i].active = low;
		}
		
		_isLow = low;
	}
}
