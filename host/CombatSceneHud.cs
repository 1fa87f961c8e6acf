// "combatScene": the HUD of a run, the player's HP bar, and the corner tips.
using UnityEngine;

public static partial class CombatScene
{
	static void BuildHud(Transform root)
	{
		// Node and Add below name the same "HUD" child of root: Node finds the existing child by
		// name, so t is the transform that also carries the HUDManager, and every HUD path below
		// hangs under it.
		Transform t = Node(root, "HUD");
		HUDManager hud = Add<HUDManager>(root, "HUD");

		hud._data = (HUDManagerData)Resources.Load("UI/HUDManagerData");
		hud._btnPause = Add<UIButton>(t, "Pause");

		hud._carStick = Add<Arcstick>(t, "Left/CarStick");
		// The steering stick takes the left half of the screen and its bottom third, centred a
		// quarter of the way across. For a 1024 x 768 screen, that is Rect(0, 0, 512, 256) with
		// centre (256, 0). The int division drops remainders, so a width of 1025 gives 512.
		hud._carStick._touchArea = new Rect(0f, 0f, Screen.width / 2, Screen.height / 3);
		hud._carStick._center = new Vector2(Screen.width / 4, 0f);
		hud._leftController = Node(t, "Left").gameObject;
		hud._shootStick = Add<Arcstick>(t, "Right/ShootStick");
		// The shooting stick takes the right half and bottom third. The centre multiplies before
		// it divides, so 1024 gives 768 and 1025 gives 3075 / 4 = 768.
		hud._shootStick._touchArea = new Rect(Screen.width / 2, 0f, Screen.width / 2, Screen.height / 3);
		hud._shootStick._center = new Vector2(Screen.width * 3 / 4, 0f);
		hud._rightController = Node(t, "Right").gameObject;
		// UIActionBtn and ChangeColorUIButton are UIButtons, so Add gives each one a BoxCollider
		// as well.
		hud._weaponFireButton = Button<UIActionBtn>(t, "Right/Fire", hud, "Fire");
		hud._weaponRefillButton = Button<ChangeColorUIButton>(t, "Right/Refill", hud, "WeaponRefill");

		hud._switchWeaponController = Node(t, "WeaponSwitch").gameObject;
		hud._weaponButton = Add<HUDItemButton>(t, "WeaponSwitch/Weapon");
		// Asleep keeps this panel inactive when Build wakes the scene, along with everything under
		// it, such as the Text child added two lines down.
		hud._weaponsPanel = Asleep(Add<UIPanel>(t, "WeaponSwitch/Weapons"));
		hud._weaponNamePanel = Asleep(Add<UIPanel>(t, "WeaponSwitch/WeaponName"));
		Add<SpriteText>(t, "WeaponSwitch/WeaponName/Text");
		hud._switchSkillController = Node(t, "SkillSwitch").gameObject;
		hud._skillButton = Add<HUDItemButton>(t, "SkillSwitch/Skill");
		Button(t, "SkillSwitch/Skill/Button", hud, "UseSkill");
		hud._skillsPanel = Asleep(Add<UIPanel>(t, "SkillSwitch/Skills"));
		hud._skillNamePanel = Asleep(Add<UIPanel>(t, "SkillSwitch/SkillName"));
		Add<SpriteText>(t, "SkillSwitch/SkillName/Text");

		// The string is the name of the method that the button calls on hud, and it is kept
		// exactly as the method is spelled.
		hud._superNitroBtn = Button(t, "SuperNitro", hud, "UseSuperNigrogen");
		hud._superNitroLongBtn = Button(t, "SuperNitroLong", hud, "UseSuperNigrogenLong");
		hud._superShockBtn = Button(t, "SuperShock", hud, "UseSuperShock");
		// The curve goes 0 to 1 at 0.25, back to 0 at 0.5, then climbs slowly to 1 at 5.
		hud._blinkCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(0.5f, 0f), new Keyframe(5f, 1f));

		hud._missonController = Node(t, "Mission").gameObject;
		hud._gameCenterController = Node(t, "GameCenter").gameObject;
		hud._GCFriendPanel = Asleep(Add<UIPanel>(t, "GameCenter/Friend"));
		Add<SpriteText>(t, "GameCenter/Friend/Distance");
		hud._bottomTipsPanel = Asleep(Add<UIPanel>(t, "BottomTips"));
		Add<SpriteText>(t, "BottomTips/Text");
		hud._rankupPanel = Asleep(Add<UIPanel>(t, "RankUp"));
		// Transition writes one anim into the DISMISS slot. Its animationTypes array gets one
		// default entry for each anim.
		Transition(hud._rankupPanel, UIPanelManager.SHOW_MODE.DISMISS, Anim(Vector3.zero, 1f, 0.5f));

		// The record panels slide in from the side of their grandparent.
		Node(t, "Record").localPosition = new Vector3(-120f, 0f, 0f);
		hud._yourRecordPanel = Asleep(Add<UIPanel>(t, "Record/Slide/YourRecord"));
		Add<SpriteText>(t, "Record/Slide/YourRecord/Text");
		// There are two anims with no delay: (0, 90, 0) over 0.5 and (0, 200, 0) over 2.5.
		Transition(hud._yourRecordPanel, UIPanelManager.SHOW_MODE.SHOW, Anim(new Vector3(0f, 90f, 0f), 0f, 0.5f), Anim(new Vector3(0f, 200f, 0f), 0f, 2.5f));
		hud._breakRecordPanel = Asleep(Add<UIPanel>(t, "Record/Slide/BreakRecord"));
		Transition(hud._breakRecordPanel, UIPanelManager.SHOW_MODE.SHOW, Anim(new Vector3(0f, 90f, 0f), 0f, 0.5f), Anim(new Vector3(0f, 200f, 0f), 0f, 2.5f));

		// The label reads "<Left> <distance> <Right>"; HideAll hides it with the distance panel.
		hud._distancePanel = Add<UIPanel>(t, "Distance");
		hud._distanceBGPanel = Add<UIPanel>(t, "Distance/BG");
		Transition(hud._distanceBGPanel, UIPanelManager.SHOW_MODE.SHOW, Anim(Vector3.zero, 0f, 0.3f));
		Transition(hud._distanceBGPanel, UIPanelManager.SHOW_MODE.DISMISS, Anim(Vector3.zero, 0f, 0.3f));
		hud._distanceLablePanel = Add<UIPanel>(t, "Distance/Label");
		Add<SpriteText>(t, "Distance/Label/Left");
		hud._distanceText = Add<SpriteText>(t, "Distance/Label/Text");
		Add<SpriteText>(t, "Distance/Label/Right");

		// The pick-up banner: icon and name come in, the power-up is readied, then used as they go.
		hud._pickUpItemPanel = Asleep(Add<UIPanel>(t, "PickUpItem"));
		// PickupItem sits on the asleep banner object, so it starts inactive with it.
		hud._pickupItem = Add<PickupItem>(t, "PickUpItem");
		hud._pickupItem._icon = Add<PackedSprite>(t, "PickUpItem/Icon");
		// The UIPanel joins the PackedSprite on the same Icon object, because Add finds that node
		// by its path.
		Add<UIPanel>(t, "PickUpItem/Icon");
		hud._pickupItem._name = Add<SpriteText>(t, "PickUpItem/Name");
		Add<UIPanel>(t, "PickUpItem/Name");
		Add<SpriteText>(t, "PickUpItem/Name/Name_bg");
		// The sequencer shares the banner object. Its steps run in rising delay order: 0, 1, 1.5,
		// 1.8, 2.
		InvokeSequencer pickUp = Add<InvokeSequencer>(t, "PickUpItem");
		pickUp.scriptWithMethodToInvoke = hud;
		pickUp._invokeDatas = new[] { Call(0f, "ShowPickUpItemPanel"), Call(1f, "PreparePowerups"), Call(1.5f, "DismissPickUpItemIconAndText"),
			Call(1.8f, "UsePowerupEffect"), Call(2f, "DismissPickUpItemUI") };

		hud._energyBar = Add<UIProgressBar>(t, "Energy/Bar");
		hud._energyBar.width = 200f;
		hud._energyPanelManager = Add<UIPanelManager>(t, "Energy/Roulette");
		// Prefab fields are set here because Fill skips any field whose name contains "prefab" or
		// "perfab".
		hud._energyItemPrefab = Prefab("Panel");
		hud._energyIconEffectPrefab = (GameObject)Resources.Load("Prefabs/BlankEffect");
		hud._energyIconPrefabs = new GameObject[6];
		for (int i = 0; i < 6; i++) hud._energyIconPrefabs[i] = Prefab("Sprite");
		// The Anchor path makes PowerUp first. The next line then finds PowerUp and marks it
		// asleep, so Anchor starts inactive too.
		hud._energyPowerUpIconAnchor = Node(t, "Energy/PowerUp/Anchor");
		hud._energyPowerUpPanel = Asleep(Add<UIPanel>(t, "Energy/PowerUp"));

		hud._powerupIcons = new CircleBarSprite[4];
		for (int i = 0; i < 4; i++)
		{
			// Icon0 to Icon3 each get a UIPanel on the same object as their sprite.
			hud._powerupIcons[i] = Add<CircleBarSprite>(t, "Powerups/Icon" + i);
			Add<UIPanel>(t, "Powerups/Icon" + i);
		}
		hud._moneyPanel = Add<UIPanel>(t, "Money");
		hud._moneyIcon = Add<PackedSprite>(t, "Money/Icon");
		hud._money = Add<SpriteText>(t, "Money/Text");
		hud._rewardBuffers = Node(t, "RewardBuffers");
		hud._perfectPrefab = Prefab("Perfect");
		hud._whiteLinePrefab = (GameObject)Resources.Load("Milestones/WhiteLine");
		// These arrays keep null slots for Fill to give blank children of HUD. The field name
		// loses its underscore, gets a capital and an index: DebugTexts0 to DebugTexts2,
		// CheerSfxs0 to CheerSfxs2, and so on. Each blank SfxPlayer also gets an AudioSource.
		hud._debugTexts = new SpriteText[3];
		hud._cheerSfxs = new SfxPlayer[3];
		hud._powerupPrepareSfxs = new SfxPlayer[4];

		// These three components share one object that hangs under root, not under HUD.
		Add<PlayerHPBarManager>(root, "PlayerHPBar");
		Add<UIPanel>(root, "PlayerHPBar");
		Add<UIProgressBar>(root, "PlayerHPBar");

		Add<HUDCornerTips>(root, "CornerTips");
		// The arrows are art; a label on each lets the screen show them.
		Label(root, "CornerTips/LeftTip/Text", "<< Turn left");
		Label(root, "CornerTips/RightTip/Text", "Turn right >>");
		Label(root, "CornerTips/DeathTip/Text", "Missed the turn!");
	}

	static InvokeData Call(float delay, string method)
	{
		// Each entry pairs a delay with the name of a method that the sequencer calls on its
		// script.
		InvokeData data = new InvokeData();
		data._delayTime = delay;
		data._functionName = method;
		return data;
	}
}
