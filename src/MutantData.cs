/*
 * Holds one mutant kind's tuning as an editor-filled asset with no logic. Code reads some fields
 * directly and others through the read-only properties at the end, where _prefab appears as
 * MutantPrefab. SoundData and AnimationData are marked Serializable, so Unity stores and edits
 * them inline in this asset.
 */
using UnityEngine;

/// <summary>
/// One kind of mutant: its prefab and looks, movement, attack, health, rewards, effects and sounds.
/// </summary>
public class MutantData : ScriptableObject
{
	/// <summary>
	/// Each sound is referenced as a GameObject prefab, not an AudioClip, and every field has a
	/// matching read-only property.
	/// </summary>
	[System.Serializable]
	public class SoundData
	{
		public GameObject _jumpPrefab;
		public GameObject _hurtPrefab;
		public GameObject _readyJumpPrefab;
		public GameObject _runOverPrefab;
		public GameObject _scrapePrefab;
		public GameObject _armoredAttackPrefab;
		public GameObject _armoredPrepareAttackPrefab;
		public GameObject _explodePrefab;

		public GameObject JumpPrefab					{ get { return _jumpPrefab; } }
		public GameObject HurtPrefab					{ get { return _hurtPrefab; } }
		public GameObject ReadyJumpPrefab				{ get { return _readyJumpPrefab; } }
		public GameObject RunOverPrefab					{ get { return _runOverPrefab; } }
		public GameObject ScrapePrefab					{ get { return _scrapePrefab; } }
		public GameObject ArmoredAttackPrefab			{ get { return _armoredAttackPrefab; } }
		public GameObject ArmoredPrepareAttackPrefab	{ get { return _armoredPrepareAttackPrefab; } }
		public GameObject ExplodePrefab					{ get { return _explodePrefab; } }
	}

	[System.Serializable]
	public class AnimationData
	{
		/// <summary>
		/// An unkeyed array: nothing here ties an entry to a particular movement or attack.
		/// </summary>
		public AnimationClip[] _animationClips;
	}

	public string _name;
	/// <summary>
	/// Typed as MutantTypes, the enum ForbiddenAreaData also uses to say which mutants an area
	/// keeps out.
	/// </summary>
	public MutantTypes _type;
	public GameObject _prefab;
	public Material _material;
	public Material _farMaterial;
	public Vector3 _scale = Vector3.one;
	public AnimationData _animationData;
	public AnimationClip _blinkAnimClip;
	public SoundData _soundData;
	/// <summary>
	/// Its integer value indexes HPBarManager._barPrefabs, where Small is 0 and Large is 1, so that
	/// array needs an entry for it.
	/// </summary>
	public HPBarTypes _HPBarType;
	/// <summary>
	/// Both slot names are free strings with defaults; nothing in this asset checks them against
	/// the prefab.
	/// </summary>
	public string _exclamationMarkSlotName = "HeadTop";
	public string _shootBloodSlotName = "Bip001/Bip001 Pelvis";

	public float _maxHP = 1000;
	/// <summary>
	/// With the defaults, recovery starts after 3 unhurt seconds and, at 100 HP a second, refills
	/// 1000 HP from empty in 10 seconds.
	/// </summary>
	public bool _isAutoRecoverHealth;
	/// <summary>
	/// Seconds unhurt before health comes back, then HP regained per second.
	/// </summary>
	public float _autoRecoverTime = 3;
	public float _autoRecoverHPFactor = 100;
	public float _mass = 80;

	public float _walkSpeed = 2;
	public float _runSpeed = 8;
	public float _jumpSpeed = 20;
	public float _jumpDistanceMax = 30;
	public float _potralRange = 10;
	public float _alarmRange = 60;
	public Vector3 _leftMountOffset = new Vector3(1, 0, 0);

	public Mutant.AttackTypes _attackType;
	public float _attackInterval = 3;
	public float _damage = 10;
	public float _dragForce = 1;
	public bool _useExplosionForce;
	public AttackInfo.AttackData _dragAttackInfoData;

	public float _energy = 1;
	public LootData _loot;

	public GameObject _shootBlood;
	public GameObject _obstacleBloodPrefab;
	public GameObject _collideBloodPrefab;
	public GameObject _fragmentDiePrefab;
	public GameObject _exclamationMarkPrefab;
	public GameObject _explosionFirePrefab;
	public GameObject _selfExplosionPrefab;
	public GameObject _attackSparkPrefab;
	public GameObject _attackThunderPrefab;

	/// <summary>
	/// Only these fields get properties; the rest are reached as public fields.
	/// </summary>
	public MutantTypes Type					{ get { return _type; } }
	public GameObject MutantPrefab			{ get { return _prefab; } }
	public GameObject ShootBlood			{ get { return _shootBlood; } }
	public GameObject ObstacleBloodPrefab	{ get { return _obstacleBloodPrefab; } }
	public GameObject CollideBloodPrefab	{ get { return _collideBloodPrefab; } }
	public GameObject FragmentDiePrefab		{ get { return _fragmentDiePrefab; } }
	public GameObject ExclamationMarkPrefab	{ get { return _exclamationMarkPrefab; } }
	public GameObject ExplosionFirePrefab	{ get { return _explosionFirePrefab; } }
	public GameObject SelfExplosionPrefab	{ get { return _selfExplosionPrefab; } }
	public GameObject AttackSparkPrefab		{ get { return _attackSparkPrefab; } }
	public GameObject AttackThunderPrefab	{ get { return _attackThunderPrefab; } }
}
