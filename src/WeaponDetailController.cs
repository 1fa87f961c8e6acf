/*
 * Fills a weapon detail panel from an item and brings it in, and a close button wired in Awake
 * dismisses it. Only items whose type is Weapon are shown; other items leave the panel and its
 * current contents untouched. Each showing replaces the previous thumbnail with a fresh instance
 * of the weapon's thumb prefab.
 */
using UnityEngine;

public class WeaponDetailController : MonoBehaviour {
	
	public SpriteText _title = null;
	public SpriteText _itemOne = null;
	public SpriteText _itemOneValue = null;
	
	public SpriteText _itemTwo = null;
	public SpriteText _itemTwoValue = null;
	
	public SpriteText _itemThree = null;
	public SpriteText _itemThreeValue = null;
	
	public SpriteText _itemFour = null;
	public SpriteText _itemFourValue = null;
	
	public SpriteText _itemFive = null;
	public SpriteText _itemFiveValue = null;
	
	public SpriteText _itemDetail = null;
	
	public UIButton _btnClose = null;

	public Transform _itemIconAnchor = null;
		
	private GameObject _itemIcon = null;
	private UIPanel _panel = null;
	
	// Use this for initialization
	void Awake () {
		_panel = gameObject.GetComponent<UIPanel>();
		
		// The button calls its handler by name, so renaming CloseWeaponDetailPanel also requires
		// changing this string.
		_btnClose.scriptWithMethodToInvoke = this;
        _btnClose.methodToInvoke = "CloseWeaponDetailPanel";
	}
	
	public void ShowWeaponDetail(ItemData item)
	{
		if (ItemData.GetItemType(item) == ItemData.ItemTypes.Weapon)
		{
			// The cast relies on the type check above.
			WeaponData weaponData = ( WeaponData )item;
			
			_title.Text = weaponData.Name;
			_itemOneValue.Text = weaponData.DamagePerHit.ToString();
			_itemTwoValue.Text = weaponData.BulletPerMinute.ToString();
			_itemThreeValue.Text = weaponData.ReloadTime.ToString();
			_itemFourValue.Text = weaponData.AmmoAmount.ToString();
			_itemFiveValue.Text = weaponData.BulletPerMag.ToString();
			_itemDetail.Text = weaponData.Description;
			
			// Removes the thumbnail created by the previous call before the new one is made.
			Destroy(_itemIcon);	
			_itemIcon = null;
			GameObject itemPic = Instantiate(weaponData.ThumbImagePrefab) as GameObject;
			_itemIcon = itemPic;
			Utils.SetParent(itemPic.transform, _itemIconAnchor);
			itemPic.transform.localPosition = Vector3.zero;
			// The thumbnail is centred on the anchor and drawn at 90% scale.
			itemPic.transform.localScale = new Vector3 (0.9f, 0.9f, 0.9f);
			
			_panel.BringIn();
		}
	}

    private void CloseWeaponDetailPanel()
    {
        _panel.Dismiss();

    }
	
}
