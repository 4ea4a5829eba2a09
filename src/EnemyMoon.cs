/*
 * Captures and restores the moon enemy's facial pose. The face is a tree of Futile containers and
 * sprites, and the fields below hold its parts, costume flags, animation tables and song timing.
 * SnapshotMoon copies the current transforms, alphas, atlas elements, costume and moon colour of
 * each face part into the z-prefixed fields. RetrieveSnapshot later stops facial animation,
 * switches to the low-resolution moon, opens the eyes, changes back to the saved costume if
 * needed, and writes those values back onto the sprites. Costume flags such as hatOn, beardOn,
 * glassesOn and sproutsOn decide which optional parts are captured and which are reapplied.
 * SnapshotMoon must run before RetrieveSnapshot, or the z fields still hold their defaults.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class EnemyMoon : EnemyBase
{
	private float[] scoringLines = new float[] { 0f, 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f, 9f };

	private List<EnemyRed> EnemyGraveyard = null;

	private spawnTypes spawnType;

	private tweenAnims tweenID;

	private beatTypes beatType;

	private gloatMouths gloatMouth = gloatMouths.noGloat;

	private gloatMouths lastGloatMouth = gloatMouths.noGloat;

	private FAtlasElement[] lidFrames = null;

	private FAtlasElement[] partyWhistleFrames = null;

	private FAtlasElement[] mouthSpriteFrames;

	private FAtlasElement[] weirdDreamSpriteFrames;

	private bool justDidHairFlip = false;

	private FParticleSystem hitParticles = null;

	private FParticleDefinition hitParticle = null;

	private FParticleDefinition angryFlames = null;

	private GamePlay sharedGamePlay = null;

	private string moonBaseType = null;

	private float mouthDefaultScale;

	private bool hiresSpritesOn = false;

	private bool noseOn;

	private FSprite largeMoonBase = null;

	private float defaultOpenEyeScale;

	private float defaultClosedEyeScale;

	private float defaultPupilScale;

	private float earDefaultRotation = 0f;

	private float earRotationVar = 0f;

	private float whistleMouthOrigScale;

	private float whistleOrigScale;

	private Vector2 whistleMouthOrigPos = Vector2.zero;

	private bool partyWhistleActive = false;

	private Color colWhite = Futile.white;

	/// <summary>
	/// Static, so one colour value is shared by every EnemyMoon instance; catEyeColor below works
	/// the same way.
	/// </summary>
	private static Color batEyeColor = new Color(1f, 0.941f, 0.667f);

	private static Color catEyeColor = new Color(0.922f, 1f, 0.745f);

	private Color eyeballColor;

	private Color initialMouthColor;

	private float scoreCalcFactor = 0f;

	private Vector2 faceholderNormalPos = new Vector2(0f, 0f);

	private Vector2 noseSize = Vector2.zero;

	private Vector2 leftEyeOrigPos = Vector2.zero;

	private Vector2 rightEyeOrigPos = Vector2.zero;

	private Vector2 eyeballCenter = Vector2.zero;

	private Vector2 lBlushOrigPos = Vector2.zero;

	private Vector2 rBlushOrigPos = Vector2.zero;

	private float eyeRadius = 0f;

	private float lidSpriteDefaultY = 0f;

	private float eyeShadowOpac = 0f;

	private float baseEyeShadowOpac = 0f;

	private bool browsOn;

	private int leftLidFrame;

	private int rightLidFrame;

	private bool spawnCraterHidden = false;

	private int expressionTweenID = 100;

	private float sWidth = 0f;

	private float sHeight = 0f;

	private float faceHolderYOffset = 0f;

	private float hatHolderChildDefY = 0f;

	/// <summary>
	/// Both spawn frame tables have 28 entries and line up step by step. The fur table holds its
	/// first eleven and last four entries at 1 where the plain table advances.
	/// </summary>
	private static int[] spawnAnimFrames = new int[] { 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 5, 6, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 14, 15, 16, 1 };

	private static int[] furSpawnAnimFrames = new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 6, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 1, 1, 1, 1 };

	private float blushLevel = 0f;

	private float blushStrength = 0f;

	private int angerLevel = 0;

	private bool hitAnimActive = false;

	private int lastHitSound = 0;

	private int lastLastHitSound = 0;

	private int isSpawnAnimRunning = 0;

	private bool glassesAreSingle = false;

	private bool eyesOpen = false;

	private bool bottomLidsOn = false;

	private bool earsOn = false;

	private bool tintableWings = false;

	private bool costumeBrowsOn = false;

	private bool glassesOn = false;

	private bool moustacheOn = false;

	private bool wingsOn = false;

	private bool beardOn = false;

	private bool hairOn = false;

	private bool hatOn = false;

	private bool sproutsOn = false;

	private bool noseDividerOn = false;

	private bool messHairsOn = false;

	private int spawnSide = 0;

	private int pupilShiftCounter = 0;

	private bool lookingAtPoint = false;

	/// <summary>
	/// 22 ascending values starting at zero.
	/// </summary>
	private float[] songPartTimes = new float[]
	{
		0f,
		9.99f,
		19.737f,
		29.26f,
		38.56f,
		47.644f,
		55.97f,
		64.141f,
		72.136f,
		79.974f,
		87.666f,
		94.806f,
		101.823f,
		108.718f,
		115.496f,
		122.155f,
		128.41f,
		134.56f,
		140.6f,
		142.44f,
		148.405f,
		149.92f
	};

	private int[] songPassageSequence = new int[]
	{
		1,
		1,
		2,
		2,
		1,
		1,
		1,
		1,
		2,
		2,
		1,
		1,
		1,
		1,
		2,
		2,
		1,
		1,
		1
	};

	private int[] browAndLidFlags = new int[]
	{
		1,
		1,
		1,
		3,
		2,
		2,
		0,
		1,
		0,
		2,
		1,
		1,
		3,
		1,
		1,
		2,
		2,
		0,
		1,
		1,
		1
	};

	private int[] mouthShapeMap = new int[]
	{
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		2,
		1,
		2,
		2,
		2,
		1,
		1,
		2,
		2,
		2,
		2
	};

	private int[] noteLengths = new int[]
	{
		1,
		1,
		1,
		1,
		1,
		1,
		2,
		0,
		1,
		1,
		2,
		0,
		1,
		1,
		2,
		0,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		1,
		3,
		0,
		0,
		0
	};

	private int[] weirdDreamFrameNumbers = new int[]
	{
		1,
		2,
		3,
		4,
		0,
		0,
		0,
		0,
		0,
		0,
		0,
		0,
		1,
		2,
		5,
		6,
		4,
		6,
		2,
		4,
		7,
		6,
		8,
		7,
		9,
		0
	};

	private float weirdDreamAnimSpeed = 0.06f;

	private FAtlasElement[] spawnAnim = null;

	private float spawnAnimTimer = 0f;

	private int[] animNoteLengthIs1 = new int[]
	{
		3,
		4,
		5,
		7,
		1,
		99,
		99,
		99,
		99,
		99
	};

	private int[] animNoteLengthIs2 = new int[]
	{
		3,
		4,
		5,
		6,
		6,
		5,
		5,
		7,
		1,
		99,
		99,
		99,
		99,
		99
	};

	private int[] animNoteLengthIs4 = new int[]
	{
		3,
		4,
		5,
		6,
		6,
		6,
		6,
		6,
		5,
		5,
		5,
		7,
		7,
		1,
		99,
		99,
		99,
		99,
		99
	};

	private int[] animNoteLength1MouthShape2 = new int[]
	{
		2,
		3,
		4,
		7,
		1,
		99,
		99,
		99,
		99,
		99
	};

	private int[] whistleAnimNoteLengthIs1 = new int[]
	{
		2,
		3,
		4,
		4,
		3,
		2,
		1,
		99,
		99,
		99,
		99
	};

	private int[] whistleAnimNoteLengthIs2 = new int[]
	{
		2,
		3,
		4,
		5,
		5,
		5,
		5,
		5,
		5,
		5,
		4,
		4,
		3,
		2,
		1,
		99,
		99,
		99,
		99
	};

	private int[] whistleAnimNoteLengthIs4 = new int[]
	{
		2,
		3,
		4,
		5,
		5,
		5,
		5,
		5,
		5,
		5,
		5,
		5,
		5,
		5,
		5,
		5,
		5,
		5,
		5,
		5,
		5,
		4,
		3,
		2,
		1,
		99,
		99,
		99,
		99
	};

	private int[] whistleAnimHit = new int[]
	{
		2,
		3,
		4,
		5,
		5,
		5,
		5,
		5,
		5,
		4,
		3,
		2,
		1,
		99,
		99,
		99
	};

	private float singingAnimSpeed = 0.033333f;

	private int currentSingAnimType = 1;

	private int beeWingAnimState = 0;

	private FSprite moonBase = null;

	private FSprite leftSpawnCrater = null;

	private FSprite rightSpawnCrater = null;

	private FSprite moonGlow = null;

	private FContainer faceHolder = null;

	private FContainer mouthHolder = null;

	private FContainer mouthHolderChild = null;

	private FSprite mouth = null;

	private FContainer browsHolder = null;

	private FContainer leftLidHolder = null;

	private FContainer rightLidHolder = null;

	private FContainer ringHolder = null;

	private FSprite nose = null;

	private FContainer leftEye = null;

	private FContainer rightEye = null;

	private FSprite leftEyeShadow = null;

	private FSprite rightEyeShadow = null;

	private FContainerSprite leftEyeball = null;

	private FContainerSprite rightEyeball = null;

	private FSprite leftPupil = null;

	private FSprite rightPupil = null;

	private FContainer leftBrowHolder = null;

	private FContainer rightBrowHolder = null;

	private FSprite leftBrow = null;

	private FSprite rightBrow = null;

	private FSprite leftLid = null;

	private FSprite rightLid = null;

	private FSprite leftBlush = null;

	private FSprite rightBlush = null;

	private FContainer hatHolder = null;

	private FContainer hatHolderChild = null;

	private FSprite leftEar = null;

	private FSprite rightEar = null;

	private FContainer leftMoHolder = null;

	private FContainer rightMoHolder = null;

	private FSprite leftMo = null;

	private FSprite rightMo = null;

	private FSprite glasses = null;

	private FSprite glassesLArm = null;

	private FSprite glassesRArm = null;

	private FContainer beardHolder = null;

	private FContainer beardHolderChild = null;

	private FSprite beard = null;

	private FSprite hairLowerZ = null;

	private FSprite hairHigherZ = null;

	private CoolHair coolhairs = null;

	private float glassesLJointXOffset;

	private float glassesLJointYOffset;

	private float glassesRJointXOffset;

	private float glassesRJointYOffset;

	private FSprite leftCostumeBrow = null;

	private FSprite rightCostumeBrow = null;

	private FSprite noseDivider = null;

	private FSprite moonHat = null;

	private FContainer glassesHolder = null;

	/// <summary>
	/// Indexed in parallel with petalVisibilities. RetrieveSnapshot copies visibility across by
	/// index only when petalArray.Count equals totalPetals, so the two stay aligned.
	/// </summary>
	private List<FSprite> petalArray = null;

	private bool[] petalVisibilities = null;

	private int totalPetals;

	private FSprite sproutLeft = null;

	private FSprite sproutCenter = null;

	private FSprite sproutRight = null;

	private FSprite auxSpr1L = null;

	private FSprite auxSpr2L = null;

	private FSprite auxSpr3L = null;

	private FSprite auxSpr4L = null;

	private FSprite auxSpr1R = null;

	private FSprite auxSpr2R = null;

	private FSprite auxSpr3R = null;

	private FSprite auxSpr4R = null;

	private float auxSpr1LRot = 0f;

	private float auxSpr2LRot = 0f;

	private float auxSpr3LRot = 0f;

	private float auxSpr1RRot = 0f;

	private float auxSpr2RRot = 0f;

	private float auxSpr3RRot = 0f;

	private float sproutYScale = 0f;

	private FSprite planetRingFront = null;

	private FSprite planetRingBack = null;

	private float hulaHoopTargetYScale = 0f;

	private float hulaHoopTargetYScaleRate = 0f;

	private bool hulaHoopCoolDown = false;

	private float hulaHoopDist = 0f;

	private float hulaHoopMaxDist;

	private float hulaHoopAngleReduction;

	private GoTweenConfig moveToZeroZero = null;

	private GoTweenConfig scaleYToOne = null;

	private GoTweenConfig zeroYPos = null;

	private GoTweenConfig fadeToZero = null;

	private GoTweenConfig closeEyeScalePt1 = null;

	private GoTweenConfig closeEyeScalePt2 = null;

	private GoTweenConfig closeEyeScalePt3 = null;

	private GoTweenConfig fadeHairIn = null;

	private GoTweenConfig fadeHairOut = null;

	private EnemyRed lastSubEnemy = null;

	private int beatCount = 0;

	private List<float> beatanimBacklog = null;

	private List<int> songAnimTypeBacklog = null;

	private float nextBeatanimStart = 0f;

	private float beatanimDelay = 0f;

	private float nextSongPartStart = 0f;

	private float prevSongPartStart = 0f;

	private int songLevel;

	private int prevSongLevel;

	private int songPosition = 0;

	private int rewindSongCounter = 0;

	private float vocalVol;

	private float musicVol;

	private float musicPitch;

	private float tempoAdjust = 0f;

	private float currentTempo;

	private float singleBeatTiming;

	private float timeSinceLastBeat = 0f;

	private float timeSinceLastSongChunk = 0f;

	private float deltaPulseOrbs = 0f;

	private bool canSing = false;

	private bool canMouthSing;

	private bool shouldMouthAnimateNow = false;

	private bool canChangeExpression = false;

	private int reachedFinalAngerLevel = 0;

	private int countUpToAngrySpawn = 0;

	private bool isGameOver = false;

	private bool moIsChildOfFaceHolder = false;

	private bool earsAreChildOfFaceHolder = false;

	private float gameOverVelX = 0f;

	private float gameOverVelY = 0f;

	private float calmDownTimeCount = 0f;

	private float timeSinceLastAnimFrame = 0f;

	private int mouthSingFrameID = 0;

	private int mouthSingFrameIndex = 0;

	private int currentMouthShape;

	private float currentRed;

	private float currentGreen;

	private float currentBlue;

	private float redDelta = 0f;

	private float greenDelta = 0f;

	private float blueDelta = 0f;

	private Color targetColor;

	private Color beardDefaultColor;

	private Color beardDarkestColor;

	private FAtlasElement blankSprite;

	private FAtlasElement beeWingUpFrame = null;

	private FAtlasElement beeWingDownFrame = null;

	private FAtlasElement beeWingBlurFrame = null;

	/// <summary>
	/// Costume captured by SnapshotMoon. RetrieveSnapshot calls ChangeCostume only when this
	/// differs from the live costumeType.
	/// </summary>
	private GamePlay.costumeTypes zCostume;

	/// <summary>
	/// Records the costume that was live when RetrieveSnapshot began, before any switch to
	/// zCostume.
	/// </summary>
	private GamePlay.costumeTypes origCostume;

	/// <summary>
	/// In the code here, this is read only as one of the three conditions for restoring daisy petal
	/// visibility in RetrieveSnapshot.
	/// </summary>
	private bool costumeChangedSinceGameOver = false;

	/// <summary>
	/// Fields from here with the z prefix hold the pose captured by SnapshotMoon, and
	/// RetrieveSnapshot reads them back. Where a left/right pair shares one field (blush alpha,
	/// brow alpha, lid alpha, lid scaleY), the left-side value is captured and applied to both
	/// sides.
	/// </summary>
	private Vector2 zPupPosL;

	private Vector2 zPupPosR;

	private float zPupScaleL;

	private float zPupScaleR;

	private Vector2 zEyePosL;

	private Vector2 zEyePosR;

	private float zEyeScaleL;

	private float zEyeScaleR;

	private Vector2 zMouthPos;

	private Vector2 zMouthScale;

	private FAtlasElement zMouthElement;

	private float zMouthRot;

	private Vector2 zNosePos;

	private Vector2 zBlushPosL;

	private Vector2 zBlushPosR;

	private float zBlushRotL;

	private float zBlushRotR;

	private float zBlushAlpha;

	private float zBlushScaleYL;

	private float zBlushScaleYR;

	private Vector2 zBrowPosL;

	private float zBrowRotL;

	private Vector2 zBrowScaleL;

	private Vector2 zBrowPosR;

	private float zBrowRotR;

	private Vector2 zBrowScaleR;

	private float zBrowAlpha;

	private Vector2 zLidPosL;

	private float zLidRotL;

	private Vector2 zLidScaleL;

	private Vector2 zLidPosR;

	private float zLidRotR;

	private Vector2 zLidScaleR;

	private float zLidAlpha;

	/// <summary>
	/// The inner lid sprite's scaleY, kept apart from zLidScaleL, which is the holder's scale. It
	/// is read from the left lid and written to both lids.
	/// </summary>
	private float zActualLidScaleY;

	private float zBrowsHolderPosY;

	private Vector2 zFaceHolderPos;

	private Color zMoonColor;

	/// <summary>
	/// Also reused for the saturn costume: it then means the planet ring is hidden, and zHatRot
	/// holds the ring's rotation.
	/// </summary>
	private bool zHatKnockedOff;

	private float zHatRot;

	private bool zGlassesknockedOff;

	private Vector2 zMoPosL;

	private float zMoRotL;

	private Vector2 zMoPosR;

	private float zMoRotR;

	private Vector2 zBeardPos;

	private float zBeardScaleY;

	private Color zBeardColor;

	private Vector2 zMoScaleL;

	private Vector2 zMoScaleR;

	private float zEarRotL;

	private float zEarRotR;

	private Vector2 zGlassesPos;

	private float zGlassesRot;

	private Vector2 zGlassesScale;

	private FAtlasElement zLidElementL;

	private FAtlasElement zLidElementR;

	/// <summary>
	/// Taken from the left eye shadow only, and restored only to the left eye shadow.
	/// </summary>
	private float zEyeShadowAlpha;

	private float zMouthZValue;

	private bool zPartyWhistleOn;

	private float zSproutScaleY;

	private bool zSproutsVisibility;

	/// <summary>
	/// For the alien costume, slots 1 and 2 on each side hold the glasses arm rotation and arm X
	/// scale instead of aux sprite rotations.
	/// </summary>
	private float zAuxSpr1LRot;

	private float zAuxSpr2LRot;

	private float zAuxSpr3LRot;

	private float zAuxSpr1RRot;

	private float zAuxSpr2RRot;

	private float zAuxSpr3RRot;

	private float zAuxSpr4LRot;

	private float zAuxSpr4RRot;

	/// <summary>
	/// The moon's position at the start of RetrieveSnapshot, before any other restore step runs.
	/// </summary>
	private Vector2 preScoreSharePos;

	private Vector2 zNoseLinePos;

	private float zNoseLineAlpha;

	private float zNoseLineSkew;

	private float zNoseLineScaleY;

	private float zHairHigherZAlpha;

	private bool updateSongActive = false;

	private bool updateMovementActive = false;

	private bool updateGlassesActive = false;

	private bool updateEyeStalksActive = false;

	private bool updatePlanetRingActive = false;

	private bool updateBeeWingsActive = false;

	private bool updateWeirdDreamLineActive = false;

	private bool delayActive = false;

	private bool tintingMoonActive = false;

	private bool spawnAnimActive = false;

	private bool calmingDownActive = false;

	private bool angerFlamesActive = false;

	private bool ouchAnimActive = false;

	private bool partyWhistleGloating = false;

	public Vector2 spawnPoint = Vector2.zero;

	private Vector2 pointToLookAt = Vector2.zero;

	private float pupilRangeLimit;

	public GamePlay.costumeTypes costumeType { get; private set; }

	public bool songON { get; set; }

	public bool sfxON { get; set; }

	public int hitTally { get; set; }

	public int winTally { get; set; }

	public float tenPointLineY { get; private set; }

	public bool changingExpression { get; private set; }

	public bool eyesActive { get; set; }

	public bool delay { get; set; }

	public bool songPaused { get; set; }

	public bool vocalsPaused { get; set; }

	/// <summary>
	/// Reads without null checks from the mouth, eyes, lids, brows, blush, nose, face and brow
	/// holders and hairHigherZ, so all of these must already exist. Optional parts are read only
	/// when their costume flag is set or their field is non-null.
	/// </summary>
	private void SnapshotMoon()
	{
		this.zPartyWhistleOn = this.partyWhistleActive;
		// The mouth holder's draw-order value is saved so retrieval can put the mouth back at the
		// same depth among its siblings.
		this.zMouthZValue = this.mouthHolder.sortZ;
		this.zEyeShadowAlpha = this.leftEyeShadow.alpha;
		// Atlas elements are saved by reference, so the exact lid frame shown at capture time
		// comes back.
		this.zLidElementL = this.leftLid.element;
		this.zLidElementR = this.rightLid.element;
		this.zCostume = this.costumeType;
		this.zMoonColor = this.moonBase.color;
		// Pupil positions are copied into new Vector2 values, so later pupil movement does not
		// change the snapshot.
		this.zPupPosL = new Vector2(this.leftPupil.x, this.leftPupil.y);
		this.zPupPosR = new Vector2(this.rightPupil.x, this.rightPupil.y);
		this.zPupScaleL = this.leftPupil.scale;
		this.zPupScaleR = this.rightPupil.scale;
		this.zNosePos = new Vector2(this.nose.x, this.nose.y);
		this.zMouthPos = new Vector2(this.mouthHolder.x, this.mouthHolder.y);
		this.zMouthScale = new Vector2(this.mouthHolder.scaleX, this.mouthHolder.scaleY);
		this.zMouthElement = this.mouth.element;
		this.zMouthRot = this.mouthHolder.rotation;
		this.zBlushPosL = new Vector2(this.leftBlush.x, this.leftBlush.y);
		this.zBlushPosR = new Vector2(this.rightBlush.x, this.rightBlush.y);
		this.zBlushRotL = this.leftBlush.rotation;
		this.zBlushRotL = this.rightBlush.rotation;
		this.zBlushAlpha = this.leftBlush.alpha;
		this.zBlushScaleYL = this.leftBlush.scaleY;
		this.zBlushScaleYR = this.rightBlush.scaleY;
		this.zBrowPosL = new Vector2(this.leftBrowHolder.x, this.leftBrowHolder.y);
		this.zBrowRotL = this.leftBrowHolder.rotation;
		this.zBrowScaleL = new Vector2(this.leftBrowHolder.scaleX, this.leftBrowHolder.scaleY);
		this.zBrowAlpha = this.leftBrow.alpha;
		this.zBrowPosR = new Vector2(this.rightBrowHolder.x, this.rightBrowHolder.y);
		this.zBrowRotR = this.rightBrowHolder.rotation;
		this.zBrowScaleR = new Vector2(this.rightBrowHolder.scaleX, this.rightBrowHolder.scaleY);
		this.zLidPosL = new Vector2(this.leftLidHolder.x, this.leftLidHolder.y);
		this.zLidScaleL = new Vector2(this.leftLidHolder.scaleX, this.leftLidHolder.scaleY);
		this.zLidRotL = this.leftLidHolder.rotation;
		this.zLidAlpha = this.leftLid.alpha;
		this.zActualLidScaleY = this.leftLid.scaleY;
		this.zLidPosR = new Vector2(this.rightLidHolder.x, this.rightLidHolder.y);
		this.zLidScaleR = new Vector2(this.rightLidHolder.scaleX, this.rightLidHolder.scaleY);
		this.zLidRotR = this.rightLidHolder.rotation;
		this.zFaceHolderPos = new Vector2(this.faceHolder.x, this.faceHolder.y);
		this.zBrowsHolderPosY = this.browsHolder.y;
		this.zEyePosL = new Vector2(this.leftEye.x, this.leftEye.y);
		this.zEyeScaleL = this.leftEye.scale;
		this.zEyePosR = new Vector2(this.rightEye.x, this.rightEye.y);
		this.zEyeScaleR = this.rightEye.scale;
		// This second read of the blush values overwrites the first one, so these assignments are
		// the ones RetrieveSnapshot sees. That includes zBlushRotR, which only this pass sets.
		this.zBlushPosL = new Vector2(this.leftBlush.x, this.leftBlush.y);
		this.zBlushRotL = this.leftBlush.rotation;
		this.zBlushAlpha = this.leftBlush.alpha;
		this.zBlushScaleYL = this.leftBlush.scaleY;
		this.zBlushPosR = new Vector2(this.rightBlush.x, this.rightBlush.y);
		this.zBlushRotR = this.rightBlush.rotation;
		this.zBlushScaleYR = this.rightBlush.scaleY;
		// A hidden hat holder is treated as knocked off. Its rotation is recorded either way.
		if (this.hatOn)
		{
			if (this.hatHolder.isVisible)
			{
				this.zHatKnockedOff = false;
			}
			else
			{
				this.zHatKnockedOff = true;
			}
			this.zHatRot = this.hatHolder.rotation;
		}
		// Moustache, wings and the bee costume all use leftMoHolder and rightMoHolder. For bee,
		// the holder rotations are replaced by the sprite rotations, and sprite scales are kept
		// too. This matches how retrieval writes sprite rotation for bee and holder rotation
		// otherwise.
		if (this.moustacheOn || this.wingsOn || this.costumeType == GamePlay.costumeTypes.bee)
		{
			this.zMoPosL = new Vector2(this.leftMoHolder.x, this.leftMoHolder.y);
			this.zMoRotL = this.leftMoHolder.rotation;
			this.zMoPosR = new Vector2(this.rightMoHolder.x, this.rightMoHolder.y);
			this.zMoRotR = this.rightMoHolder.rotation;
			if (this.costumeType == GamePlay.costumeTypes.bee)
			{
				this.zMoScaleL = new Vector2(this.leftMo.scaleX, this.leftMo.scaleY);
				this.zMoScaleR = new Vector2(this.rightMo.scaleX, this.rightMo.scaleY);
				this.zMoRotL = this.leftMo.rotation;
				this.zMoRotR = this.rightMo.rotation;
			}
		}
		if (this.beardOn)
		{
			this.zBeardPos = new Vector2(this.beardHolder.x, this.beardHolder.y);
			this.zBeardScaleY = this.beardHolder.scaleY;
			this.zBeardColor = this.beard.color;
		}
		if (this.earsOn)
		{
			this.zEarRotL = this.leftEar.rotation;
			this.zEarRotR = this.rightEar.rotation;
		}
		if (this.glassesOn)
		{
			// The transform is captured only while the glasses are visible. When they are hidden,
			// the earlier zGlassesPos, zGlassesRot and zGlassesScale stay as they were, and only
			// the knocked-off flag changes.
			if (this.glassesHolder.isVisible)
			{
				this.zGlassesPos = new Vector2(this.glassesHolder.x, this.glassesHolder.y);
				this.zGlassesRot = this.glassesHolder.rotation;
				this.zGlassesScale = new Vector2(this.glassesHolder.scaleX, this.glassesHolder.scaleY);
				this.zGlassesknockedOff = false;
			}
			else
			{
				this.zGlassesknockedOff = true;
			}
		}
		if (this.sproutsOn)
		{
			// The centre sprout stands in for all three sprouts. Retrieval applies its scaleY and
			// visibility to the left and right sprouts as well.
			this.zSproutScaleY = this.sproutCenter.scaleY;
			this.zSproutsVisibility = this.sproutCenter.isVisible;
			// Unlike the z fields, sproutYScale is live state, so taking a snapshot also updates
			// it to the current sprout scale.
			this.sproutYScale = this.sproutCenter.scaleY;
		}
		if (this.noseDividerOn)
		{
			this.zNoseLinePos = this.noseDivider.GetPosition();
			this.zNoseLineScaleY = this.noseDivider.scaleY;
			this.zNoseLineSkew = this.noseDivider.simpleSkewX;
			this.zNoseLineAlpha = this.noseDivider.alpha;
		}
		// Each aux sprite is saved only if its costume created it. Null ones leave their z
		// rotation untouched.
		if (this.auxSpr1L != null)
		{
			this.zAuxSpr1LRot = this.auxSpr1L.rotation;
		}
		if (this.auxSpr2L != null)
		{
			this.zAuxSpr2LRot = this.auxSpr2L.rotation;
		}
		if (this.auxSpr3L != null)
		{
			this.zAuxSpr3LRot = this.auxSpr3L.rotation;
		}
		if (this.auxSpr4L != null)
		{
			this.zAuxSpr4LRot = this.auxSpr4L.rotation;
		}
		if (this.auxSpr1R != null)
		{
			this.zAuxSpr1RRot = this.auxSpr1R.rotation;
		}
		if (this.auxSpr2R != null)
		{
			this.zAuxSpr2RRot = this.auxSpr2R.rotation;
		}
		if (this.auxSpr3R != null)
		{
			this.zAuxSpr3RRot = this.auxSpr3R.rotation;
		}
		if (this.auxSpr4R != null)
		{
			this.zAuxSpr4RRot = this.auxSpr4R.rotation;
		}
		// Runs after the aux sprite reads, so for alien these slots end up holding glasses arm
		// values. Slot 2 holds the arm's scaleX, not a rotation.
		if (this.costumeType == GamePlay.costumeTypes.alien)
		{
			this.zAuxSpr1LRot = this.glassesLArm.rotation;
			this.zAuxSpr2LRot = this.glassesLArm.scaleX;
			this.zAuxSpr1RRot = this.glassesRArm.rotation;
			this.zAuxSpr2RRot = this.glassesRArm.scaleX;
		}
		// Runs after the hat block, so for saturn the hat fields end up describing the planet
		// ring's front sprite.
		if (this.costumeType == GamePlay.costumeTypes.saturn)
		{
			this.zHatKnockedOff = !this.planetRingFront.isVisible;
			this.zHatRot = this.planetRingFront.rotation;
		}
		// While the party whistle is active, the element saved as the mouth frame comes from
		// auxSpr1L rather than the mouth sprite. Retrieval writes it back to the same sprite.
		if (this.zPartyWhistleOn)
		{
			this.zMouthElement = this.auxSpr1L.element;
		}
		this.zHairHigherZAlpha = this.hairHigherZ.alpha;
	}

	/// <summary>
	/// Order matters here: cleanup calls and the costume switch come first, then every saved value
	/// is written, then the containers are re-sorted. Values come from the last SnapshotMoon call.
	/// </summary>
	public void RetrieveSnapshot()
	{
		// Cleared first, so calm-down handling is no longer flagged as active while the pose is
		// restored.
		this.calmingDownActive = false;
		this.preScoreSharePos = GetPosition();
        // Cancels any pending delayed CloseEyesWithAnim, so a call queued earlier cannot run after
        // the eyes below are opened and restored.
        Futile.instance.StopDelayedCall(CloseEyesWithAnim);
		// These three calls run before any saved value is written, so the writes below take
		// priority over anything they set on the same properties.
		this.StopFacialAnimation();
		this.SwitchToLoresMoon();
		this.OpenEyes(false, false);
		this.origCostume = this.costumeType;
		// The costume switch happens before the part writes. Every costume flag checked below,
		// such as hatOn, beardOn, glassesOn and sproutsOn, is read after it.
		if (this.zCostume != this.costumeType)
		{
			this.ChangeCostume(this.zCostume);
		}
		this.TintMoon(this.zMoonColor, 0f);
		this.leftPupil.SetPosition(this.zPupPosL);
		this.rightPupil.SetPosition(this.zPupPosR);
		this.leftPupil.scale = this.zPupScaleL;
		this.rightPupil.scale = this.zPupScaleR;
		this.leftEye.SetPosition(this.zEyePosL);
		this.leftEye.scale = this.zEyeScaleL;
		this.rightEye.SetPosition(this.zEyePosR);
		this.rightEye.scale = this.zEyeScaleR;
		this.browsHolder.y = this.zBrowsHolderPosY;
		this.faceHolder.SetPosition(this.zFaceHolderPos);
		// Both inner lids take the scaleY captured from the left lid.
		this.leftLid.scaleY = this.zActualLidScaleY;
		this.rightLid.scaleY = this.zActualLidScaleY;
		this.leftLidHolder.SetPosition(this.zLidPosL);
		this.leftLidHolder.scaleX = this.zLidScaleL.x;
		this.leftLidHolder.scaleY = this.zLidScaleL.y;
		this.leftLidHolder.rotation = this.zLidRotL;
		this.leftLid.alpha = this.zLidAlpha;
		this.rightLidHolder.SetPosition(this.zLidPosR);
		this.rightLidHolder.scaleX = this.zLidScaleR.x;
		this.rightLidHolder.scaleY = this.zLidScaleR.y;
		this.rightLidHolder.rotation = this.zLidRotR;
		this.rightLid.alpha = this.zLidAlpha;
		this.nose.SetPosition(this.zNosePos);
		this.mouthHolder.SetPosition(this.zMouthPos);
		this.mouthHolder.scaleX = this.zMouthScale.x;
		this.mouthHolder.scaleY = this.zMouthScale.y;
		this.mouthHolder.rotation = this.zMouthRot;
		this.leftBrowHolder.SetPosition(this.zBrowPosL);
		this.leftBrowHolder.scaleX = this.zBrowScaleL.x;
		this.leftBrowHolder.scaleY = this.zBrowScaleL.y;
		this.leftBrowHolder.rotation = this.zBrowRotL;
		this.leftBrow.alpha = this.zBrowAlpha;
		this.rightBrowHolder.SetPosition(this.zBrowPosR);
		this.rightBrowHolder.scaleX = this.zBrowScaleR.x;
		this.rightBrowHolder.scaleY = this.zBrowScaleR.y;
		this.rightBrowHolder.rotation = this.zBrowRotR;
		this.rightBrow.alpha = this.zBrowAlpha;
		this.leftBlush.SetPosition(this.zBlushPosL);
		this.leftBlush.rotation = this.zBlushRotL;
		this.leftBlush.scaleY = this.zBlushScaleYL;
		this.leftBlush.alpha = this.zBlushAlpha;
		this.rightBlush.SetPosition(this.zBlushPosR);
		this.rightBlush.rotation = this.zBlushRotR;
		this.rightBlush.scaleY = this.zBlushScaleYR;
		this.rightBlush.alpha = this.zBlushAlpha;
		// Mirrors the capture: without the whistle, the saved element goes back on the mouth. For
		// partyMoon, the mouth sprite is shown and mouthHolderChild is hidden.
		if (!this.zPartyWhistleOn)
		{
			this.mouth.element = this.zMouthElement;
			if (this.costumeType == GamePlay.costumeTypes.partyMoon)
			{
				this.mouthHolderChild.isVisible = false;
				this.mouth.isVisible = true;
			}
		}
		else
		{
			// With the whistle on, the saved element came from auxSpr1L and goes back there,
			// leaving the mouth sprite's element unchanged.
			this.auxSpr1L.element = this.zMouthElement;
		}
		// The branch is chosen by the saved costume, not the live one. For saturn, the back ring
		// follows the front ring's restored visibility, and both get the same rotation.
		if (this.zCostume == GamePlay.costumeTypes.saturn)
		{
			this.planetRingFront.isVisible = !this.zHatKnockedOff;
			this.planetRingBack.isVisible = this.planetRingFront.isVisible;
			this.planetRingFront.rotation = this.zHatRot;
			this.planetRingBack.rotation = this.zHatRot;
		}
		else if (this.zHatKnockedOff)
		{
			this.hatHolder.isVisible = false;
		}
		else if (this.hatOn)
		{
			this.hatHolder.rotation = this.zHatRot;
		}
		if (this.beardOn)
		{
			this.beardHolder.SetPosition(this.zBeardPos);
			this.beardHolder.scaleY = this.zBeardScaleY;
			this.beard.color = this.zBeardColor;
		}
		// Bee restores sprite scale and rotation on leftMo and rightMo. Moustache and wings
		// restore rotation on the holders instead. Holder positions are restored in both cases.
		if (this.moustacheOn || this.wingsOn || this.costumeType == GamePlay.costumeTypes.bee)
		{
			this.leftMoHolder.SetPosition(this.zMoPosL);
			this.rightMoHolder.SetPosition(this.zMoPosR);
			if (this.costumeType == GamePlay.costumeTypes.bee)
			{
				this.leftMo.scaleX = this.zMoScaleL.x;
				this.leftMo.scaleY = this.zMoScaleL.y;
				this.rightMo.scaleX = this.zMoScaleR.x;
				this.rightMo.scaleY = this.zMoScaleR.y;
				this.leftMo.rotation = this.zMoRotL;
				this.rightMo.rotation = this.zMoRotR;
			}
			else
			{
				this.leftMoHolder.rotation = this.zMoRotL;
				this.rightMoHolder.rotation = this.zMoRotR;
			}
		}
		if (this.earsOn)
		{
			this.leftEar.rotation = this.zEarRotL;
			this.rightEar.rotation = this.zEarRotR;
		}
		if (this.glassesOn)
		{
			// A knocked-off pair hides the holder, lenses and both arms together.
			if (this.zGlassesknockedOff)
			{
				this.glassesHolder.isVisible = false;
				this.glasses.isVisible = false;
				this.glassesLArm.isVisible = false;
				this.glassesRArm.isVisible = false;
			}
			else
			{
				this.glassesHolder.SetPosition(this.zGlassesPos);
				this.glassesHolder.rotation = this.zGlassesRot;
				this.glassesHolder.scaleX = this.zGlassesScale.x;
				this.glassesHolder.scaleY = this.zGlassesScale.y;
				// Called after the holder transform is set, so it sees the restored position,
				// rotation and scale.
				this.UpdateGlassesArms();
			}
		}
		// Runs after the holder positions are set. Any tweens still targeting the wing sprites are
		// killed so they stop changing leftMo and rightMo.
		if (this.wingsOn)
		{
            Go.killAllTweensWithTarget(leftMo);
            Go.killAllTweensWithTarget(rightMo);
		}
		if (this.noseDividerOn)
		{
			this.noseDivider.SetPosition(this.zNoseLinePos);
			this.noseDivider.simpleSkewX = this.zNoseLineSkew;
			this.noseDivider.alpha = this.zNoseLineAlpha;
			this.noseDivider.scaleY = this.zNoseLineScaleY;
		}
		// One saved scale and one visibility flag drive all three sprouts.
		if (this.sproutsOn)
		{
			this.sproutCenter.scaleY = this.zSproutScaleY;
			this.sproutLeft.scaleY = this.zSproutScaleY;
			this.sproutRight.scaleY = this.zSproutScaleY;
			this.sproutCenter.isVisible = this.zSproutsVisibility;
			this.sproutLeft.isVisible = this.zSproutsVisibility;
			this.sproutRight.isVisible = this.zSproutsVisibility;
		}
		// Aux rotations are restored only for sprites that exist under the current costume.
		if (this.auxSpr1L != null)
		{
			this.auxSpr1L.rotation = this.zAuxSpr1LRot;
		}
		if (this.auxSpr2L != null)
		{
			this.auxSpr2L.rotation = this.zAuxSpr2LRot;
		}
		if (this.auxSpr3L != null)
		{
			this.auxSpr3L.rotation = this.zAuxSpr3LRot;
		}
		if (this.auxSpr4L != null)
		{
			this.auxSpr4L.rotation = this.zAuxSpr4LRot;
		}
		if (this.auxSpr1R != null)
		{
			this.auxSpr1R.rotation = this.zAuxSpr1RRot;
		}
		if (this.auxSpr2R != null)
		{
			this.auxSpr2R.rotation = this.zAuxSpr2RRot;
		}
		if (this.auxSpr3R != null)
		{
			this.auxSpr3R.rotation = this.zAuxSpr3RRot;
		}
		if (this.auxSpr4R != null)
		{
			this.auxSpr4R.rotation = this.zAuxSpr4RRot;
		}
		// Keyed on the saved costume and run after the aux writes. Slot values go onto the glasses
		// arms, with slot 2 restored as each arm's scaleX.
		if (this.zCostume == GamePlay.costumeTypes.alien)
		{
			this.glassesLArm.rotation = this.zAuxSpr1LRot;
			this.glassesLArm.scaleX = this.zAuxSpr2LRot;
			this.glassesRArm.rotation = this.zAuxSpr1RRot;
			this.glassesRArm.scaleX = this.zAuxSpr2RRot;
		}
		// Petal visibility is restored only for daisy, only when the costume has changed since
		// game over, and only when the petal list holds all totalPetals entries. The hat holder is
		// made visible first so the petals can show.
		if (this.costumeType == GamePlay.costumeTypes.daisy && this.costumeChangedSinceGameOver && this.petalArray.Count == this.totalPetals)
		{
			this.hatHolder.isVisible = true;
			for (int i = 0; i < this.totalPetals; i++)
			{
				this.petalArray[i].isVisible = this.petalVisibilities[i];
			}
		}
		// The saved mouth sortZ is reapplied before the two HandleUpdateAndSort calls, so the
		// re-sort uses it to set draw order in the face holder and in the moon itself.
		this.mouthHolder.sortZ = this.zMouthZValue;
		this.leftEyeShadow.alpha = this.zEyeShadowAlpha;
		this.leftLid.element = this.zLidElementL;
		this.rightLid.element = this.zLidElementR;
		// Restored unconditionally, like the capture, so hairHigherZ must exist for every costume.
		this.hairHigherZ.alpha = this.zHairHigherZAlpha;
		this.faceHolder.HandleUpdateAndSort();
		this.HandleUpdateAndSort();
	}
}
