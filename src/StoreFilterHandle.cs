/*
 * Holds editor-assigned references for one store filter entry behind plain get/set properties;
 * SetInfo copies a category's name into the label.
 */
using UnityEngine;

public class StoreFilterHandle : MonoBehaviour
{
	
	public SpriteText _filterName;
	
	public UIButton _filterButton;
	
	public UIPanel _panel;
	
	#region Property
	
	public SpriteText FilterName{
		get{
			return _filterName;
		}
		set{
			_filterName = value;
		}
	}
	
	public UIButton FilterButton{
		get{
			return _filterButton;
		}
		set{
			_filterButton = value;
		}
	}
	
	public UIPanel Panel{
		get{
			return _panel;
		}
		set{
			_panel = value;
		}
	}
	
	#endregion
	
	public void SetInfo(StoreCategoryData categoryData)
	{
		// Only the label text changes; the button and panel stay as they are.
		_filterName.Text = categoryData.CategoryName;
	}
	
	
	
		
}
