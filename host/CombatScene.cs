// "combatScene": the run's managers, the HUD, the menus, the store, the popups and the task UI, wired as the
// scene's inspector did. Objects are made inactive and woken at the end in the order made (Awake sees the whole scene);
// object fields left empty get a blank child of their type named after the field (art is blank).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class CombatScene
{
	static List<GameObject> _built;
	static List<Component> _added;
	static HashSet<GameObject> _asleep;

	public static void Build()
	{
		Build(() =>
		{
			Transform root = Node(null, "CombatSceneRoot");
			BuildRun(root);
			BuildHud(root);
			BuildMenus(root);
			BuildStore(root);
			BuildTasks(root);
		});
	}

	// The popup and window managers are built with the first scene: they have started before a level's
	// OnLevelWasLoaded opens a popup.
	public static void BuildPopupManagers()
	{
		Build(BuildPopups);
	}

	static void Build(Action build)
	{
		_built = new List<GameObject>();
		_added = new List<Component>();
		_asleep = new HashSet<GameObject>();
		build();
		for (int i = 0; i < _added.Count; i++)
			Fill(_added[i]);
		foreach (GameObject go in _built)
			if (!Asleep(go.transform)) go.active = true;
	}

	// The run's managers: found by Instance, FindObjectOfType or by name.
	static void BuildRun(Transform root)
	{
		Add<Camera>(root, "UICamera");
		Add<UIManager>(root, "UICamera");

		Add<MutantManager>(root, "MutantManager");
		Add<LootManager>(root, "LootManager");
		Add<CollectiblesManager>(root, "CollectiblesManager");
		Add<SpecialLevelManager>(root, "SpecialLevelManager");
		Add<CarSteerGesture>(root, "CarSteerGesture");
		Add<ComBoManager>(root, "ComBoManager")._comboTime = 3f;
		Add<Skidmarks>(root, "Skidmarks");

		AircraftManager aircraft = Add<AircraftManager>(root, "AircraftManager");
		aircraft._helicopterPrefab = (GameObject)Resources.Load("Aircraft/Helicopter");
		aircraft._helicopterData = (HelicopterData)Resources.Load("Aircraft/HelicopterData");

		EffectManager effects = Add<EffectManager>(root, "EffectManager");
		effects._scratchEffectPrefab = (GameObject)Resources.Load("Effects/Scratch");
		effects._NOSEffectPrefabs = new GameObject[6];
		for (int i = 0; i < 6; i++) effects._NOSEffectPrefabs[i] = (GameObject)Resources.Load("Effects/NOS");
		effects._tyreSmokeEffectPrefab = (GameObject)Resources.Load("Effects/TyreSmoke");
		effects._groundScratchPrefab = (GameObject)Resources.Load("Effects/GroundScratch");
		effects._obstacleBrokenPrefabs = new GameObject[4];
		for (int i = 0; i < 4; i++) effects._obstacleBrokenPrefabs[i] = (GameObject)Resources.Load("Effects/ObstacleBroken");
		effects.CornerTiltingCurveNormal = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.09f), new Keyframe(1f, 0f));
		effects.CornerDriftingCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.25f), new Keyframe(1f, 0f));

		Add<HPBarManager>(root, "HPBarManager")._barPrefabs = new[] { (GameObject)Resources.Load("HPBars/Small"), (GameObject)Resources.Load("HPBars/Large") };
	}

	#region Making objects
	// The object at path under parent; missing parts are made inactive, to wake at the end of Build.
	static Transform Node(Transform parent, string path)
	{
		foreach (string name in path.Split('/'))
		{
			Transform t = parent == null ? null : parent.Find(name);
			if (t == null)
			{
				GameObject go = new GameObject(name);
				go.active = false;
				go.transform.parent = parent;
				_built.Add(go);
				t = go.transform;
			}
			parent = t;
		}
		return parent;
	}

	static T Add<T>(Transform parent, string path) where T : Component
	{
		return (T)Add(parent, path, typeof(T));
	}

	static Component Add(Transform parent, string path, Type type)
	{
		GameObject go = Node(parent, path).gameObject;
		Component c = go.GetComponent(type);
		if (c != null) return c;
		c = (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);
		_added.Add(c);
		if (c is SfxPlayer) go.AddComponent<AudioSource>();
		if (c is UIButton) go.AddComponent<BoxCollider>();
		return c;
	}

	// Starts inactive, with everything under it (a dismissed panel, a hidden menu).
	static T Asleep<T>(T c) where T : Component
	{
		_asleep.Add(c.gameObject);
		return c;
	}

	static bool Asleep(Transform t)
	{
		for (; t != null; t = t.parent)
			if (_asleep.Contains(t.gameObject)) return true;
		return false;
	}

	// A button wired in the inspector to a method of a script.
	static UIButton Button(Transform parent, string path, MonoBehaviour target, string method)
	{
		return Button<UIButton>(parent, path, target, method);
	}

	static T Button<T>(Transform parent, string path, MonoBehaviour target, string method) where T : UIButton
	{
		T button = Add<T>(parent, path);
		button.scriptWithMethodToInvoke = target;
		button.methodToInvoke = method;
		return button;
	}

	static SpriteText Label(Transform parent, string path, string text)
	{
		SpriteText label = Add<SpriteText>(parent, path);
		label.Text = text;
		return label;
	}

	// A panel transition's animations: rotation or position targets with their timing.
	static void Transition(UIPanel panel, UIPanelManager.SHOW_MODE mode, params EZTransition.AnimParams[] anims)
	{
		EZTransition transition = panel.Transitions.list[(int)mode];
		transition.animParams = anims;
		transition.animationTypes = new EZAnimation.ANIM_TYPE[anims.Length];
	}

	static EZTransition.AnimParams Anim(Vector3 vec, float delay, float duration)
	{
		EZTransition.AnimParams anim = new EZTransition.AnimParams();
		anim.vec = vec;
		anim.delay = delay;
		anim.duration = duration;
		return anim;
	}

	static GameObject Prefab(string name)
	{
		return (GameObject)Resources.Load("UI/" + name);
	}

	// Empty object fields of the scene's own scripts get a blank child of their type; arrays get one for each empty
	// slot. Prefab fields are set by hand.
	static void Fill(Component c)
	{
		for (Type t = c.GetType(); t.Assembly == typeof(Game).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				string name = f.Name.TrimStart('_');
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) || f.IsDefined(typeof(HideInInspector), false)
					|| name.ToLower().Contains("prefab") || name.ToLower().Contains("perfab"))
					continue;
				name = char.ToUpper(name[0]) + name.Substring(1);
				Array array = f.GetValue(c) as Array;
				if (array != null && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
				{
					for (int i = 0; i < array.Length; i++)
						if (!(array.GetValue(i) as Object)) array.SetValue(Blank(c.transform, name + i, f.FieldType.GetElementType()), i);
				}
				else if (array == null && !(f.GetValue(c) as Object))
				{
					Object blank = Blank(c.transform, name, f.FieldType);
					if (blank) f.SetValue(c, blank);
				}
			}
	}

	static Object Blank(Transform parent, string name, Type type)
	{
		if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type == typeof(MonoBehaviour) || type.IsAbstract))
			return null;
		if (type == typeof(GameObject)) return Node(parent, name).gameObject;
		return Add(parent, name, type);
	}
	#endregion
}
