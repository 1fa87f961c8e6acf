/*
 * Plain value holder for one featured app offer: two counts, plus text fields and URLs.
 */
using UnityEngine;

public struct TapjoyFeaturedAppInfo
{
	public int    amount;
	public int    maxTimesToDisplayThisApp;
    public string cost;
	public string storeId;
    public string name;
    public string description;
    public string iconURL;
    public string redirectURL;
    public string fullScreenAdURL;
}
