/*
 * Keeps a stack of windows and popups, each instantiated from a prefab and recorded as a
 * WindowData in _listWindows, with the last entry as the current window in the static _window and
 * _windowPanel. ReorderWindows lays the stack out along Z, giving the first window 60 and each
 * later one 9 less. It then centres a BoxCollider at the top window's depth. CreateWindow closes
 * everything and shows one window, while CreatePopup stacks on top and queues a prefab with its
 * PopupInfo when no depth is left. A dismissed panel is destroyed by a transition delegate, which
 * then opens the oldest queued popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindowManager : UIPanelManager
{
	/// <summary>
	/// Struct, so list entries are copies: to change a field, read it out, modify it and write it
	/// back, as ReorderWindows does.
	/// </summary>
	[System.Serializable]
	public struct WindowData
	{
		public GameObject WindowObject;
		public string Name;
		public UIPanel Panel;
		public float Z;
	}
	BoxCollider _collider;
	List<WindowData> _listWindows;

	List<GameObject> _queueWindows;
	List<PopupInfo> _listPopupInfo;

	static GameObject _window;
	public GameObject Window
	{
		get
		{
			return _window;
		}
	}

	static UIPanel _windowPanel;

    public static UIPanel WindowPanel
    {
        get
        {
            return _windowPanel;
        }
    }

	/// <summary>
	/// Z slots are 60, 51, 42, 33, 24, 15 and 6, so seven windows fit. With the top at 6, 6 - 9 =
	/// -3 falls below 0.1 and CreatePopup refuses an eighth.
	/// </summary>
	float _maxRange = .1f;
	float _minRange = 60.0f;
	float _offsetZ = 9.0f;

	float _currentZ = 60.0f;


	static WindowManager _instance = null;

	public static WindowManager Instance
	{
		get
		{
			if (_instance == null || !_instance)
			{
				_instance = FindObjectOfType(typeof(WindowManager)) as WindowManager;
			}
			return (_instance);
		}

	}

	void Awake()
	{
		if (_instance == null || !_instance)
		{
			_instance = FindObjectOfType(typeof(WindowManager)) as WindowManager;
		}
		// Only the instance that the lookup found is kept across scene loads.
		if (_instance == this)
			DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start()
	{
		_currentZ = _minRange;
		_listWindows = new List<WindowData>();
		_queueWindows = new List<GameObject>();
		_listPopupInfo = new List<PopupInfo>();
	}

	// Update is called once per frame
	void Update()
	{

	}

	void SetTransitionZOrder( UIPanel panel, float posZ )
	{
		EZTransitionList transitions = panel.Transitions;

		//Bring all transtions Z pos to (0,0,Z)
		foreach( EZTransition transition in transitions.list )
		{
			for( int i = 0; i < transition.animParams.GetLength( 0 ); i++ )
			{
				if( transition.animationTypes[ i ] == EZAnimation.ANIM_TYPE.Position ||
					transition.animationTypes[ i ] == EZAnimation.ANIM_TYPE.LocalPosition )
				{
					// Outside To mode, both vec and vec2 get posZ; in To mode, only vec changes,
					// to z 0.
					if( transition.animParams[ i ].mode != EZAnimation.ANIM_MODE.To )
					{
						transition.animParams[ i ].vec =
							new Vector3( transition.animParams[ i ].vec.x, transition.animParams[ i ].vec.y, posZ );
						transition.animParams[ i ].vec2 =
							new Vector3( transition.animParams[ i ].vec2.x, transition.animParams[ i ].vec2.y, posZ );
					}
					else
					{
						transition.animParams[ i ].vec =
							new Vector3( transition.animParams[ i ].vec.x, transition.animParams[ i ].vec.y, 0 );
					}
				}
			}
		}
	}

	protected void ReorderWindows()
	{
		float zOffset = _minRange;

		//Reorder Z pos of all the windows
		for( int i = 0; i < _listWindows.Count; i++ )
		{
			Vector3 currentPos = _listWindows[ i ].WindowObject.transform.position;

			currentPos.z = zOffset;
			_listWindows[ i ].WindowObject.transform.position = currentPos;

			WindowData data = _listWindows[ i ];
			data.Z = zOffset;
			_listWindows[ i ] = data;

			if( _listWindows[ i ].Panel != null )
				SetTransitionZOrder( _listWindows[ i ].Panel, _listWindows[ i ].Z );

			// Ends as the Z of the last, topmost window; an empty list leaves it unchanged.
			_currentZ = zOffset;
			zOffset -= _offsetZ;
		}

		UpdateColliderPosition();

	}

	protected void UpdateColliderPosition()
	{
		if( _collider == null )
		{
			gameObject.AddComponent<BoxCollider>();
			_collider = gameObject.GetComponent<BoxCollider>();
			_collider.size = new Vector3( 2f, 2f, .01f );
			_collider.enabled = true;
		}

		_collider.enabled = true;
		// The offset is half the 0.01 depth, so one face of the box sits at _currentZ in local
		// units.
		_collider.center = new Vector3( 0, 0, _currentZ + .005f );
	}

	public void DisableCollider()
	{
		if( _collider == null )
		{
			_collider = gameObject.GetComponent<BoxCollider>();
		}


		if( _collider != null )
		{
			_collider.enabled = false;
		}
	}

	public void CloseWindow()
	{
		if( _window == null )
		{
			return;
		}

		if( _windowPanel )
		{
			// A close that comes during the panel's own transition is ignored and leaves the stack
			// untouched.
			if( _windowPanel.IsTransitioning )
			{
				return;
			}
			_windowPanel.AddTempTransitionDelegate( DestroyWindowOnDismissDelegate );
			_windowPanel.StartTransition( UIPanelManager.SHOW_MODE.DISMISS );
		}
		else
		{
			// Without a panel, the object is destroyed at once and no queued popup is started.
			DestroyObject( _window );
		}
		// Treats _window as the last entry; the entry before it becomes current, and its stored Z
		// moves the collider.
		_listWindows.RemoveAt( _listWindows.Count - 1 );

		if( _listWindows.Count > 0 )
		{
			_window = _listWindows[ _listWindows.Count - 1 ].WindowObject;
			_windowPanel = _listWindows[ _listWindows.Count - 1 ].Panel;
			_currentZ = _listWindows[ _listWindows.Count - 1 ].Z;
			UpdateColliderPosition();
		}
		else
		{
			_window = null;
			_windowPanel = null;
			DisableCollider();
		}
	}
	public void DestroyWindowOnDismissDelegate( UIPanelBase panel )
	{
		DestroyObject( panel.gameObject );

		// Both parallel queues lose their front entry together. If CreatePopup queues that prefab
		// again for lack of room, it goes to the back, and this removal still drops the old front.
		if( _queueWindows.Count > 0 )
		{
			//Play Queue dialog
			CreatePopup( _queueWindows[ 0 ], _listPopupInfo[ 0 ] );
			_queueWindows.RemoveAt( 0 );
			_listPopupInfo.RemoveAt( 0 );
		}
	}

	public void DestroyWindowOnDismissDelegate( UIPanelBase panel, EZTransition transition )
	{
		DestroyObject( panel.gameObject );

		if( _queueWindows.Count > 0 )
		{
			//Play Queue dialog
			CreatePopup( _queueWindows[ 0 ], _listPopupInfo[ 0 ] );
			_queueWindows.RemoveAt( 0 );
			_listPopupInfo.RemoveAt( 0 );
		}
	}


	public void CloseAllWindows()
	{
		// The queues are cleared first, so the dismiss delegates started below find nothing to
		// open.
		_queueWindows.Clear();
		_listPopupInfo.Clear();

		for( int i = _listWindows.Count - 1; i >= 0; i-- )
		{
			if( _listWindows[ i ].Panel != null )
			{
				_listWindows[ i ].Panel.AddTempTransitionDelegate( DestroyWindowOnDismissDelegate );
				_listWindows[ i ].Panel.StartTransition( UIPanelManager.SHOW_MODE.DISMISS );
			}
			else
			{
				DestroyObject( _listWindows[ i ].WindowObject );
			}
		}

		DisableCollider();

		_listWindows.Clear();
		_currentZ = _minRange;

		_window = null;
		_windowPanel = null;
	}

	public GameObject CreateWindow( GameObject windowPrefab )
	{
		WindowData data;
		data = new WindowData();
		// Instantiated before CloseAllWindows, so the new object is not in the list and survives
		// it; it then sits alone at Z 60.
		data.WindowObject = (GameObject)Instantiate( windowPrefab );
		data.Name = data.WindowObject.name;

		data.Panel = data.WindowObject.GetComponent<UIPanel>();

		CloseAllWindows();


		_listWindows.Add( data );

		ReorderWindows();


		if( data.Panel != null )
		{
			data.Panel.StartTransition( UIPanelManager.SHOW_MODE.SHOW );
		}

		_window = data.WindowObject;
		_windowPanel = data.Panel;

		PopupControl pc = _window.GetComponent<PopupControl>();
		if( pc != null && pc.HasTransitionAnimation == true )
		{
			pc.PlayTransition( UIPanelManager.SHOW_MODE.SHOW );
		}
		return data.WindowObject;
	}

	public GameObject CreatePopup( GameObject windowPrefab, PopupInfo info )
	{
		//If Already showing the given popup
		if (!IsNotShowing(info.Title) && !string.IsNullOrEmpty(info.Title))
			return null;


		if( _currentZ - _offsetZ < _maxRange )
		{
			//If out of range, queue it
			QueuePopup( windowPrefab, info );
			return null;
		}

		WindowData data;
		data = new WindowData();
		data.WindowObject = (GameObject)Instantiate( windowPrefab );
		data.Name = info.Title;

		data.Panel = data.WindowObject.GetComponent<UIPanel>();

		_listWindows.Add( data );

		ReorderWindows();

		if( data.Panel != null )
		{
			data.Panel.BringIn();
		}

		_window = data.WindowObject;
		_windowPanel = data.Panel;

		PopupControl pc = _window.GetComponent<PopupControl>();
		// The prefab must carry a PopupControl, because pc is used here without a null check.
		pc.SetInfo( info );


		if( info.IsAnimated == true )
		{
			pc.PlayTransition( UIPanelManager.SHOW_MODE.SHOW );
		}

		return data.WindowObject;
	}

	public GameObject CreatePopup( GameObject windowPrefab )
	{
		//If Already showing the given popup
		if (!IsNotShowing(windowPrefab.name))
			return null;


		// Unlike the PopupInfo overload, a popup with no room is dropped rather than queued.
		if( _currentZ - _offsetZ < _maxRange )
		{
			return null;
		}

		WindowData data;
		data = new WindowData();
		data.WindowObject = (GameObject)Instantiate( windowPrefab );
		data.Name = windowPrefab.name;

		data.Panel = data.WindowObject.GetComponent<UIPanel>();

		_listWindows.Add( data );

		ReorderWindows();

		if( data.Panel != null )
		{
			data.Panel.BringIn();
		}

		_window = data.WindowObject;
		_windowPanel = data.Panel;

		return data.WindowObject;
	}

	public void QueuePopup( GameObject popup, PopupInfo info )
	{
		_queueWindows.Add( popup );
		_listPopupInfo.Add( info );
	}

	public bool IsNotShowing(string popupName)
	{
		foreach (WindowData windata in _listWindows)
		{
			// Exact, case-sensitive match against each window's Name, which holds the title, the
			// prefab name or the instance name, depending on which method created it.
			if (windata.Name.Equals(popupName))
			{
				return false;
			}
		}		return true;
	}

	public bool IsShowing()
	{
		if (_listWindows.Count > 0)
			return true;

		return false;
	}
}
