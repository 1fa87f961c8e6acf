/*
 * Spawns special mutants during play as the player's distance passes thresholds taken from
 * SpecialLevelData.MutantDispose. Each frame Update computes the distance, and CheckDataDispose
 * fires the current entry once the distance is past _baseDistance plus that entry's StartDistance.
 * CheckMutantData then moves to the next entry, or wraps to the first entry and raises the base so
 * the whole list repeats further on. Init disables the component for an empty list.
 */
using UnityEngine;

public class SpecialLevelManager : MonoBehaviour 
{
    private static SpecialLevelManager _instance = null;

    public static SpecialLevelManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(SpecialLevelManager)) as SpecialLevelManager;

            return _instance;
        }
    }

    private SpecialLevelData _data = null;
    public SpecialLevelData Data
    {
        get
        {
            return _data;
        }
    }

    private int _dataIndex = 0;
    private float _baseDistance = 0;

    void Awake()
    {
        _instance = this;
    }
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Nothing is spawned while the game is paused, outside GS_Play, or without data or a
        // player.
        if (Game.Instance.IsPause())
            return;

        if (Game.Instance.gameState != Game.GameState.GS_Play || Data == null || Game.Instance.Player == null)
            return;

        // The distance includes the sky's z offset as well as the car's own distance.
        float distance = Game.Instance.Player.SelfCarState.Distance + SimpleSky.Instance.Offset.z;
        CheckDataDispose(distance);
	}

    public void Init(SpecialLevelData data)
    {
        _data = data;

        // Disabling the component keeps Update from indexing an empty array.
        if (Data.MutantDispose.Length == 0)
        {
            enabled = false;
            return;
        }

        enabled = true;
    }

    public void Reset()
    {
        ResetData();
        // Reset also clears the base distance, while ResetData rewinds only the index.
        _baseDistance = 0;
    }

    public void ResetData()
    {
        _dataIndex = 0;
    }

    private void CheckDataDispose(float distance)
    {
        // With entries starting at 100 and 300 and a last ActiveLength of 50: entry 0 fires past
        // 100, entry 1 past 300, then the index wraps and the base becomes 350, so entry 0 next
        // fires past 450.
        if (distance > _baseDistance + Data.MutantDispose[_dataIndex].StartDistance)
        {
            MutantManager.Instance.GenerateSpecialMutants(distance, Data.MutantDispose[_dataIndex].Mutant, Data.MutantDispose[_dataIndex].ActiveLength);
            CheckMutantData(distance);
        }
    }

    public void CheckMutantData(float distance)
    {
        int size = Data.MutantDispose.Length;
        if ((_dataIndex + 1) < size)
        {
            // Compares against StartDistance without the base, so once the base has grown this
            // test always passes.
            if (distance >= Data.MutantDispose[_dataIndex].StartDistance)
            {
                _dataIndex++;
            }
        }
        else
        {
            if (Data.MutantDispose.Length > 0)
            {
                ResetData();
                // The next cycle starts after the last entry's start plus its active length.
                _baseDistance += Data.MutantDispose[Data.MutantDispose.Length - 1].StartDistance + Data.MutantDispose[Data.MutantDispose.Length - 1].ActiveLength;
            }
        }
    }
}
