/*
 * Looks up remote store entries by id and pack id and reports each entry's price. It switches to
 * the discounted price table while a discount window is open. Discount windows are stored as text,
 * parsed by StringToDateTime and compared against the local clock. The static helpers reach the
 * store list through the lazily found scene instance.
 */
using System;

using UnityEngine;

public class StorePriceManager : MonoBehaviour
{
    private static StorePriceManager _instance;
    public static StorePriceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType(typeof(StorePriceManager)) as StorePriceManager;
            }
            return _instance;
        }
    }

    public StoreDataRemoterList _storeDataList;

    private const int nErrorCode_NULL = -1;
    private const int nErrorCode_OutOfRange = -2;

    #region Systems getter functions
    // Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// Scans every entry without stopping, so if several match the same id and pack id the last one
    /// wins; returns null when none match.
    /// </summary>
    public StoreDataRemoter GetDataById(string strId, string strPackId)
    {
        StoreDataRemoter foundValue = null;
        foreach (StoreDataRemoter gemData in _storeDataList.Items)
        {
            if (strId == gemData._id && strPackId == gemData._packId)
                foundValue= gemData;
        }

        return foundValue;
    }

    public static bool IsDiscountInEffect(string strId, string strPackId)
    {
        StoreDataRemoter storeData = Instance.GetDataById(strId, strPackId);
        return IsDiscountInEffect(storeData);
    }
    /// <summary>
    /// True only when the discount flag is set and the local time lies strictly between start and
    /// end.
    /// </summary>
    public static bool IsDiscountInEffect(StoreDataRemoter data)
    {
        bool flag = false;
        if (data == null)
            return flag;

        if (data._isDiscount)
        {
            DateTime currTime = System.DateTime.Now;
            DateTime startDate = StringToDateTime(data._discountStartTime);
            DateTime endDate = StringToDateTime(data._discountEndTime);
            if (startDate < currTime && currTime < endDate)
                flag = true;
        }
        return flag;
    }

    public static int GetFinalDataById(string strId, string strPackId, int nStoreDataType)
    {
        StoreDataRemoter storeData = Instance.GetDataById(strId, strPackId);
        return GetFinalDataById(storeData, nStoreDataType);
    }
    /// <summary>
    /// Error codes share the return value with prices: -1 means no entry, and -2 means a cost type
    /// at or past All. Otherwise the discounted or normal cost table is indexed by the type.
    /// </summary>
    public static int GetFinalDataById(StoreDataRemoter data, int nStoreDataType)
    {
        if (data == null)
            return nErrorCode_NULL;
        if (nStoreDataType >= (int)StoreDataRemoter.DataCostTypes.All)
            return nErrorCode_OutOfRange;

        if (IsDiscountInEffect(data))
            return data.DiscountCostValue[nStoreDataType];
        else
            return data.CostValue[nStoreDataType];
    }

    /// <summary>
    /// Expects a date and a time joined by 'T'. The date is split on '-' into year, month and day,
    /// and the time on ':' into hour, minute and second. Seconds are parsed as a float and
    /// truncated, so a field of 07.9 yields 7. An empty string yields the current local time.
    /// </summary>
    public static DateTime StringToDateTime(string strVal)
    {
        if (strVal.Length > 0)
        {
            string[] _s1 = strVal.Split('T');
            string[] _s2_1 = _s1[0].Split('-');
            string[] _s2_2 = _s1[1].Split(':');

            DateTime time = new System.DateTime(int.Parse(_s2_1[0]),
                                                int.Parse(_s2_1[1]),
                                                int.Parse(_s2_1[2]),
                                                int.Parse(_s2_2[0]),
                                                int.Parse(_s2_2[1]),
                                                (int)float.Parse(_s2_2[2]));
            return time;
        }
        else
            return System.DateTime.Now;
    }
    #endregion
}
