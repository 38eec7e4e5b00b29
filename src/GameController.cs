/*
 * Runs a grid puzzle game on a square board of gameSize cells. One coroutine, GameState, loops
 * forever through the title screen, a turn-based play loop and game over, while Update eases glow,
 * music and time scale every frame. Each turn waits for a swipe, slides the player and pushes the
 * cubes in its path toward a wall, turns full block lines into bombs, then spawns one new piece
 * chosen from the round counter. Every board query scans the shared allCube list, so each cube
 * that is spawned, converted or removed must be added to or taken out of it, with blockList kept
 * in step for blocks. The public On... methods only flip flags such as isGameStart, isPause and
 * isGiveUpGame, which the coroutines poll.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using DG.Tweening;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake. RefreshRemoveAdsButtonView reads it statically, so that
    /// method must not run before this component has awoken.
    /// </summary>
    public static GameController instance;

    //GameState
    private bool isGaming;
    /// <summary>
    /// Turn counter. Init sets it to -20 and AddRound adds one per turn, so the first 19 turns are
    /// a warm-up with negative values and the regular spawn pattern begins at round 0.
    /// </summary>
    private int round;
    private int score;
    static Camera _mainCamera;
    public static Camera mainCamera
    {
        get
        {
            // The cache is refreshed whenever the stored reference compares equal to null, and
            // with Unity's equality that includes a destroyed camera.
            if (_mainCamera == null)
            {
                _mainCamera = Camera.main;
            }
            return _mainCamera;
        }
    }

    [SerializeField]
    bool isSlidePlay = true;

    [SerializeField]
    JuicyTextMeshPro scoreText;

    [SerializeField]
    public int gameSize = 5;

    [SerializeField]
    Player player;
    [SerializeField]
    Transform environment;
    [SerializeField]
    Transform table;
    /// <summary>
    /// World-space x and z of the environment, recomputed in Init. It is added to board coordinates
    /// to place particles and floating text in the world.
    /// </summary>
    Vector3 tableOffset;

    [SerializeField]
    Image hintImage;
    [Header("0-None, 1-Block, 2-BonusBlock, 3-Bomb, 4-FullBomb")]
    [SerializeField]
    Sprite[] hint_sprite;
    /// <summary>
    /// The order must match hint_sprite, because SetHint indexes that array by the enum's integer
    /// value.
    /// </summary>
    public enum HintType
    {
        None,
        Block,
        BonusBlock,
        Bomb,
        FullBomb
    }

    [SerializeField]
    int colorRoundFrequency = 20;
    /// <summary>
    /// Round of the last colour change. SpawnLevelCube advances it by colorRoundFrequency each
    /// time, so with the defaults the changes fall on rounds 0, 20, 40 and so on.
    /// </summary>
    int lastColorRound;

    [SerializeField]
    LightChanger lightChanger;

    [SerializeField]
    float scoreLightChangeRatio = 0.2f;

    System.DateTime gameStartTime;

    [SerializeField]
    AudioClip spawnBombSfx;
    [SerializeField]
    AudioClip spawnFullBombSfx;
    [SerializeField]
    ParticleSystem pumpPar;

    /// <summary>
    /// Number of 100-point thresholds already announced. AddScore also uses it as the index into
    /// scoreLevelSfx.
    /// </summary>
    int lastScoreLevel;
    [SerializeField]
    AudioClip[] scoreLevelSfx;
    [SerializeField]
    AudioClip[] scoreLevelSfxSP;
    [SerializeField]
    ParticleSystem scoreLevelParticles;

    [SerializeField]
    UIManager uiManager;
    /// <summary>
    /// These integer values are what uiAnimator receives in its State parameter.
    /// </summary>
    public enum UIState
    {
        Menu,
        M_Option,
        Game,
        G_Option,
    }
    /// <summary>
    /// True while the in-game track should be heard. AdjustAudio crossfades the title and game
    /// sources toward this state every frame.
    /// </summary>
    bool gameMusicState;

    //音效
    [Header("音效")]
    [SerializeField]
    AudioClip[] gameStartSfx;
    [SerializeField]
    AudioClip[] gameOverSfx;
    [SerializeField]
    AudioClip[] highScoreVoice;
    [SerializeField]
    ParticleSystem wallsParticles;

    [SerializeField]
    Animator uiAnimator;

    /// <summary>
    /// Set by OnGiveUpGame. The waiting loops in the game coroutines check it, so a give-up ends
    /// input, spawning and line checks at their next check.
    /// </summary>
    bool isGiveUpGame;

    [SerializeField]
    AudioClip[] colorRoundSfx;

    [SerializeField]
    Transform fullBombHint;

    [SerializeField]
    ParticleSystem highScoreParticle;
    [SerializeField]
    AudioClip highScoreSfx;

    /// <summary>
    /// Created once and reused by SpawnInitBlock for every pause between opening blocks.
    /// </summary>
    WaitForSeconds spawnInitBlockDelay = new WaitForSeconds(0.075f);

    const string UIParameter = "State";

    /// <summary>
    /// Holds 0 until a revive has been offered this game, then 1 if the player accepted and 2 if
    /// not. Init resets it, so at most one offer is made per game. AdsCounter shows a rewarded ad
    /// instead of an interstitial when it is 1.
    /// </summary>
    int reviveTime = 0;
    [Header("Revive")]
    [SerializeField]
    ContinueCheck continueCheck;
    [SerializeField]
    AudioMixerGroup musicMixerGroup;
    [SerializeField]
    AudioClip reviveSfx;
    [SerializeField]
    ParticleSystem reviveParticles;
    [SerializeField]
    AudioClip reviveHitGround;
    [SerializeField]
    AudioClip reviveVoice;

    const string GAME_OVER_Data_Set_Key = "OnGameOver";
    const int adsCDMax = 4;
    /// <summary>
    /// Interstitial countdown. It starts one below adsCDMax, AdsCounter subtracts one per finished
    /// game, and AdsEnd refills it to adsCDMax. The first interstitial can therefore come after the
    /// third game and later ones after every fourth.
    /// </summary>
    int adsCD = adsCDMax - 1;

    [SerializeField]
    GraphicRaycaster rayacaster;

    [SerializeField]
    AnimationCurve playerFallCurve;
    [SerializeField]
    AudioClip playerFallSfx;
    [SerializeField]
    AudioClip blockPopSfx;

    /// <summary>
    /// Set by BombAllLeftCrossBombs when a cross bomb was still on the board at game over. It
    /// allows a revive offer whatever the score.
    /// </summary>
    bool isBombAnyCrossBomb;

    [Header("BonusText")]
    [SerializeField]
    TMPro.TextMeshProUGUI bonusText;
    [SerializeField]
    float bonusTextStartScale = 2f;
    [SerializeField]
    float bonusTextDuration = 0.5f;
    [SerializeField]
    AudioClip bonusVoice;


    [SerializeField]
    AudioClip slideSFX;

    [SerializeField]
    WallHint wallHint;
    /// <summary>
    /// Set by OnSlideForwardPlayer when at least one cube moved or popped. InputManager keeps
    /// asking for swipes until it is true.
    /// </summary>
    bool isMovementComplete;
    /// <summary>
    /// Direction of the last read swipe. The input coroutines write it and InputManager passes it
    /// on to the slide.
    /// </summary>
    Coordinate input_dir = Coordinate.Zero;

    [SerializeField]
    float slideMoveDuration = 0.5f;


    /// <summary>
    /// A shared 0.05 factor with several roles: the swipe threshold as a fraction of screen width,
    /// the camera nudge on a blocked move, seconds per point in the score count-up, and the
    /// per-frame time-scale step in AdjustAudio.
    /// </summary>
    const float inputCap = 0.05f;

    [Header("藍方消除震動")]
    [SerializeField]
    bool bD_isSexy;
    [SerializeField]
    Vector3 bD_magnetude;
    [SerializeField]
    float bD_duration;
    [SerializeField]
    float bD_motion;
    [SerializeField]
    Ease bD_ease;

    [SerializeField]
    Color bombFloatingTextColor = Color.cyan;
    [SerializeField]
    float bombFontSize = 8;

    /// <summary>
    /// Time between a cross bomb's prepare effect and its explosion. OnSlideForwardPlayer adds it
    /// to the pop delay and CrossBombDisapear subtracts it again, so the explosion lands this long
    /// after the prepare effect.
    /// </summary>
    public const float crossBombPrepareWait = 0.01f;

    [SerializeField]
    ParticleSystem crossBombPrepareVFX;
    [SerializeField]
    AudioClip crossBombExplodeSFX;
    /// <summary>
    /// Set when a CrossBombExplode chain reaches another cross bomb. GameState clears it at the
    /// start of each turn and waits an extra half second when it is set.
    /// </summary>
    bool isCrossBomb;

    [SerializeField]
    AnimationCurve tweenOutCurve;

    [SerializeField]
    float tweenOutDuration = 0.5f;
    /// <summary>
    /// Smoothed glow value that Update eases toward targetGlowIntensity. Starting at 3 makes the
    /// bloom begin bright and settle after launch.
    /// </summary>
    float lastGlowIntesity = 3f;

    [SerializeField]
    AnimationCurve cubeMoveCurve;

    [Header("排消震動")]
    [SerializeField]
    bool lD_isSexy;
    [SerializeField]
    Vector3 lD_magnetude;
    [SerializeField]
    float lD_duration;
    [SerializeField]
    float lD_motion;
    [SerializeField]
    Ease lD_ease;


    [SerializeField]
    AudioClip linePopSFX;

    //for scene VFX
    float targetGlowIntensity;
    /// <summary>
    /// When set, InputManager ends the turn after any swipe, even if nothing moved.
    /// </summary>
    bool forceIgnoreInput;

    //for audio & vfx
    [SerializeField]
    Vector2 cutOffFrequencyRange;

    bool isHighScore;

    [SerializeField]
    ParticleSystem scenePar;
    [SerializeField]
    Vector2 emitRate;

    [SerializeField]
    ParticleSystem highScorePar;

    /// <summary>
    /// Reusable destruction particle systems. Start seeds it with the scene's cubeParticle, and
    /// CubeParticlePoolPop instantiates more when it is empty.
    /// </summary>
    Queue<ParticleSystem> cubeParticlePool = new Queue<ParticleSystem>();
    [SerializeField]
    ParticleSystem cubeParticle;

    [SerializeField]
    AudioSource titleMusicSource;

    [SerializeField]
    AudioSource gameMusicSource;

    [SerializeField]
    AudioLowPassFilter[] lowPassFilters;

    /// <summary>
    /// Set by OnGameStart. GameState polls it once per frame before starting a game.
    /// </summary>
    bool isGameStart;

    const string Analytics_PurchaseResult_Key = "PurchaseResult";

    [SerializeField]
    GameObject removeAdsButton;

    /// <summary>
    /// Score of the last finished game. OnGameOver writes it, and a give-up resets it to 0.
    /// </summary>
    public static int LastScore = 0;

    #region 暫停與選單中選項
    /// <summary>
    /// While set, AdjustAudio ramps Time.timeScale down and InputManager discards swipes.
    /// </summary>
    bool isPause;

    [SerializeField]
    Animator tutorialAnimator;
    const string tutorialAnimatorKey = "TutorialOn";

    [SerializeField]
    CanvasGroup loadingPanel;
    /// <summary>
    /// Blocks a second loading-panel coroutine. LoadingPanelState sets it as soon as it starts, and
    /// CloseLoadingPanel clears it.
    /// </summary>
    bool isShowingLoadingPanel;
    #endregion


    //Color
    static Color hintColorBlack = new Color(0.2f, 0.2f, 0.2f);

    [SerializeField]
    AudioClip titleSfx;

    #region GameMethod
    List<Cube> blockList = new List<Cube>();
    /// <summary>
    /// allCube holds every cube on the board, including the player, and is the only source for grid
    /// lookups. blockList holds just the Block entries.
    /// </summary>
    List<Cube> allCube = new List<Cube>();

    /// <summary>
    /// Call this whenever a cube leaves the board so both lists stay consistent. It does not return
    /// the cube to the pool; callers push it to the pool separately when needed.
    /// </summary>
    public void RemoveCubeFromAllCubeList(Cube cube)
    {
        allCube.Remove(cube);
        if (cube is Block)
        {
            blockList.Remove(cube);
        }
    }

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        RefreshRemoveAdsButtonView();
        // The main loop runs for the life of this component and never finishes.
        StartCoroutine("GameState");
        // Puts the scene's own particle system into the pool as its first reusable entry.
        cubeParticlePool.Enqueue(cubeParticle);
    }

    /// <summary>
    /// Resets the per-game state and lays out the board for the current gameSize. The player is
    /// added back as the first entry of allCube, so a scan of the player's cell meets it first.
    /// </summary>
    void Init()
    {
        round = -20;
        // Makes the first colour change fall exactly colorRoundFrequency rounds later, which is
        // round 0 with the default of 20.
        lastColorRound = round;
        score = 0;
        targetGlowIntensity = 0.75f;
        isHighScore = false;

        scoreText.SetTextInstant(string.Empty);

        highScorePar.Stop();

        allCube.Clear();
        blockList.Clear();

        // Example with gameSize 5: halfSize is 2.5 and its fraction 0.5, so environment goes to
        // (2.5, 0, 2.5) and the table to x and z of 2. Mathf.RoundToInt rounds 2.5 to the even
        // value 2, which puts the player at (2, 2).
        float halfSize = gameSize * 0.5f;
        float halfSizeFraction = halfSize % 1;
        environment.localPosition = new Vector3(halfSize, 0, halfSize);
        float tableX = halfSize - halfSizeFraction;
        table.localPosition = new Vector3(tableX, table.localPosition.y, tableX);

        // Read after environment has moved, so it matches this game's board size.
        tableOffset = new Vector3(environment.position.x, 0, environment.position.z);

        lastScoreLevel = 0;

        int placement = Mathf.RoundToInt(halfSize);
        player.MoveToCoordinate(Coordinate.One * placement, true, 0.25f);

        // Drops the full-bomb countdown marker to its lowest point. AddRound raises it one unit
        // per round from here.
        fullBombHint.localPosition = Vector3.up * -20;

        allCube.Add(player);
        player.PlayRotateAnimation(Coordinate.Right);

        SetHint(HintType.None);

        bonusText.transform.localScale = Vector3.zero;
        bonusText.gameObject.SetActive(false);
        player.gameObject.SetActive(true);

        reviveTime = 0;
    }

    /// <summary>
    /// Swaps the hint icon and restarts its elastic pop-in from zero scale. The sprite is assigned
    /// even for None, so hint_sprite needs an entry at index 0.
    /// </summary>
    void SetHint(HintType hintType)
    {
        hintImage.sprite = hint_sprite[(int)hintType];

        hintImage.DOComplete();
        hintImage.transform.localScale = Vector3.zero;
        hintImage.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutElastic);

        if (hintType == HintType.None)
        {
            hintImage.gameObject.SetActive(false);
        }
        else
        {
            hintImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Chooses and spawns the piece for the current round. Negative rounds add plain blocks on even
    /// rounds only. From round 0 on, even rounds add a bomb, or fill every empty cell with bombs
    /// when the step is a multiple of 10, and odd rounds add a block, which is a bonus block on
    /// bonus steps. It also sets the hint for the coming round; GameState ignores the return value
    /// and uses spawnedCube only to test for an immediate line.
    /// </summary>
    bool SpawnLevelCube(out Cube spawnedCube)
    {
        Coordinate seed;
        bool success = false;
        spawnedCube = null;
        int degradeCycleCount = 0;


        // Outside slide play, adjustedRound is fixed at 1 and only the Block branch runs. The
        // step still follows the real round.
        int adjustedRound = isSlidePlay ? round : 1;

        // Two rounds make one step. Example: rounds 120 and 121 both give step 60.
        int step = Mathf.FloorToInt(round / 2f);

        // Fires every colorRoundFrequency rounds. The hue shifts by scoreLightChangeRatio, and the
        // score particles are tinted 80% of the way from lightChanger.GetLightColor(2) toward
        // black.
        if (round - lastColorRound >= colorRoundFrequency)
        {
            lastColorRound += colorRoundFrequency;

            lightChanger.AddHue(scoreLightChangeRatio);

            var mainModule = scoreLevelParticles.main;
            Color c = Color.Lerp(lightChanger.GetLightColor(2), Color.black, 0.8f);
            mainModule.startColor = new ParticleSystem.MinMaxGradient(c);

            scoreLevelParticles.Play();

            AudioManager.PlaySFX(colorRoundSfx, AudioManager.AudioOutput.Voice);
        }

        // Up to 90 it is 60, from 91 to 150 it is 30, up to 330 it is 20, and above 330 it is 10.
        int bonusFrequency = 999;
        if (step <= 90)
        {
            bonusFrequency = 60;
        }
        else if (step <= 150 && step > 90)
        {
            bonusFrequency = 30;
        }
        else if (step <= 330)
        {
            bonusFrequency = 20;
        }
        else
        {
            bonusFrequency = 10;
        }

        // Example: step 60 gives 0.6, which rounds to level 1, and step 180 gives 1.8, which
        // rounds to level 2. The check below then raises 180 to level 3, because it is above 150
        // and a multiple of 90; level 3 targets the centre cell.
        int bonusLevel = Mathf.RoundToInt(Mathf.Clamp(step / 100f, 0f, 2f));

        if (step > 150 && step % 90 == 0)
        {
            bonusLevel = 3;
        }

        HintType needToAnounce = HintType.Block;

        // Even rounds from 0 on. With slide play off, adjustedRound is always 1, so this branch
        // never runs.
        if (adjustedRound % 2 == 0 && adjustedRound >= 0) //Bomb
        {
            AudioClip sfxToPlay = spawnBombSfx;
            // A step that is a multiple of 10, meaning rounds 0, 20, 40 and so on, fills the board
            // with bombs instead of adding one.
            if (step % 10 == 0) //嘗試生成FullBomb
            {
                sfxToPlay = spawnFullBombSfx;
                SpawnFullBomb();
            }
            else
            {
                success = SpawnBombRandomly(out spawnedCube);
            }

            // For an even round 2k, round + 1 still gives step k, so this predicts whether the
            // coming odd round is a bonus round. Example: round 120 has step 60, a multiple of 60,
            // so the hint shows BonusBlock and round 121 spawns one.
            int nextStep = Mathf.FloorToInt((round + 1) / 2f);

            if (nextStep % bonusFrequency == 0 && step > 0)
            {
                needToAnounce = HintType.BonusBlock;
            }

            AudioManager.PlaySFX(sfxToPlay, AudioManager.AudioOutput.Sfx);
        }
        else if (adjustedRound >= 0) //Block
        {

            // At most two passes. Each failed pass bumps adjustedRound to try the next kind of
            // spawn, and after the second failure a bomb is tried instead.
            do
            {
                // Rounds 4k+1 have the even step 2k, and every bonus frequency above is even,
                // which is why bonus spawns only ever happen in this branch.
                if (adjustedRound % 4 == 1)
                {
                    // Bonus round. The chain first tries the requested level while avoiding a
                    // board that is already lost, then the widest area, level 1, then the inner
                    // and widest areas without that check, stopping at the first success.
                    if (step % bonusFrequency == 0 && step > 0)
                    {
                        if (bonusLevel < 3)
                        {
                            success = SpawnBonusBlock_PreventGameOver(bonusLevel);

                            if (!success)
                            {
                                success = SpawnBonusBlock_PreventGameOver(1);
                            }

                            if (!success)
                            {
                                success = SpawnBonusBlock(2);
                            }

                            if (!success)
                            {
                                success = SpawnBonusBlock(1);
                            }
                        }
                        else
                        {
                            // Level 3 aims at the fixed centre cell. A plain block there is
                            // swapped for a bonus block, and an empty centre gets a new one. The
                            // player, a bomb or an existing bonus block there sends the spawn to
                            // the ring search instead.
                            Coordinate center = new Coordinate(2, 2);
                            if (GetIfCubeOnGrid<Cube>(center, out Cube target))
                            {
                                Block block = null;
                                if (target is Block)
                                {
                                    block = (Block)target;
                                }

                                if (!(target is Player) && block != null && !block.isBonus)
                                {
                                    RemoveCubeFromAllCubeList(target);
                                    CubeObjectPool.Push(target);
                                    success = SpawnBlockAtCoodinate(center, true);
                                }
                                else
                                {
                                    success = SpawnBonusBlock_PreventGameOver(2);

                                    if (!success)
                                    {
                                        success = SpawnBonusBlock_PreventGameOver(1);
                                    }

                                    if (!success)
                                    {
                                        success = SpawnBonusBlock(2);
                                    }

                                    if (!success)
                                    {
                                        success = SpawnBonusBlock(1);
                                    }
                                }
                            }
                            else
                            {
                                spawnedCube = SpawnBlockAtCoodinate(center, true);
                                success = spawnedCube != null;
                            }
                        }

                    }
                    else
                    {
                        // Plain block: first a cell that neither completes a line nor traps the
                        // player, then one that only avoids lines, then any empty cell.
                        success = GetRandomAvailableCoordinate(out seed, true, true);
                        if (!success)
                        {
                            success = GetRandomAvailableCoordinate(out seed, true, false);
                        }
                        if (!success)
                        {
                            success = GetRandomAvailableCoordinate(out seed, false, false);
                        }

                        if (success)
                        {
                            spawnedCube = SpawnBlockAtCoodinate(seed);
                        }
                    }
                }
                else if (adjustedRound % 4 == 3)
                {
                    // From step 25 on, rounds 4k+3 first try to drop the block on one of the
                    // player's four neighbours.
                    if (step >= 25)
                    {
                        success = GetRandomAmongPlayer(out seed, true, true);

                        if (!success)
                        {
                            success = GetRandomAvailableCoordinate(out seed, true, true);
                        }
                    }
                    else
                    {
                        success = GetRandomAvailableCoordinate(out seed, true, true);
                    }

                    if (!success)
                    {
                        success = GetRandomAvailableCoordinate(out seed, true, false);
                    }
                    if (!success)
                    {
                        success = GetRandomAvailableCoordinate(out seed, false, false);
                    }

                    if (success)
                    {
                        spawnedCube = SpawnBlockAtCoodinate(seed);
                    }
                }

                // Last try in this pass: any empty cell on the board, with no guards.
                if (!success) //如果生block沒有成功，代表降一階
                {
                    success = GetRandomAvailableCoordinate(out seed, false, false);

                    spawnedCube = SpawnBlockAtCoodinate(seed);
                }

                // After a block round the next round is even, so the hint is Bomb, or FullBomb
                // when that round's step is a multiple of 10. Example: round 19 gives nextStep 10,
                // so the hint warns of the full bomb at round 20.
                needToAnounce = HintType.Bomb;
                int nextStep = Mathf.FloorToInt((round + 1) / 2f);
                if (nextStep % 10 == 0)
                {
                    needToAnounce = HintType.FullBomb;
                }

                if (!success)
                {
                    adjustedRound++; //如果生氣泡還是生不出來，就嘗試下一個block
                    degradeCycleCount++;
                }

                // After two failed passes the last attempt is a bomb on any empty cell, and the
                // loop ends whatever the result.
                if (degradeCycleCount == 2)
                {
                    success = SpawnBombRandomly(out spawnedCube);
                }
            }
            while (!success && degradeCycleCount < 2);

        }
        else
        {
            // Warm-up rounds. Only the even ones, from -18 up to -2, add a block, preferring a
            // cell that avoids both lines and a trapped player, then one that only avoids
            // trapping, then any. Mathf.Abs is needed because the remainder of a negative odd
            // number is -1.
            seed = Coordinate.Zero;

            if (Mathf.Abs(adjustedRound % 2) == 0)
            {
                success = GetRandomAvailableCoordinate(out seed, true, true);
                if (!success)
                {
                    success = GetRandomAvailableCoordinate(out seed, false, true);
                }
                if (!success)
                {
                    success = GetRandomAvailableCoordinate(out seed, false, false);
                }

                spawnedCube = SpawnBlockAtCoodinate(seed);
            }
        }

        // Hints are shown from round 0 on. Round -1 warns of the full bomb that round 0 brings,
        // and earlier warm-up rounds leave the hint unchanged.
        if (adjustedRound > -1)
        {
            SetHint(needToAnounce);
        }
        else if (adjustedRound == -1)
        {
            SetHint(HintType.FullBomb);
        }

        return success;
    }

    /// <summary>
    /// Takes a block from CubeObjectPool, parents it to the board, places it at the coordinate and
    /// registers it in both lists. It does not check that the cell is free; callers choose the cell
    /// first.
    /// </summary>
    private Block SpawnBlockAtCoodinate(Coordinate coordinate, bool isBonus = false)
    {
        Block block = CubeObjectPool.Pop<Block>();
        block.SetIsBonus(isBonus);

        block.transform.SetParent(environment);

        block.MoveToCoordinate(coordinate, true, 0.25f);

        block.PlaySpawnAnimation();

        blockList.Add(block);
        allCube.Add(block);

        return block;
    }

    /// <summary>
    /// Places a bonus block in the level's seed area. Empty cells in the area are preferred. Only
    /// when none is empty is a random plain block converted, by spawning the bonus block on its
    /// cell and then removing and pooling the old block. Returns false when the area holds neither,
    /// for example when it is filled by bombs, bonus blocks or the player.
    /// </summary>
    private bool SpawnBonusBlock(int level)
    {
        Coordinate[] bonusArea = GetBonusBlockSeedArea(level);

        List<Block> availabeForConvert = new List<Block>();
        List<Coordinate> availabeForSpawn = new List<Coordinate>();
        for (int i = 0; i < bonusArea.Length; i++)
        {
            Coordinate c = bonusArea[i];
            bool onGrid = GetIfCubeOnGrid<Cube>(c, out Cube cube);
            if (!onGrid)
            {
                availabeForSpawn.Add(c);
            }
            else if (cube is Block)
            {
                Block target = (Block)cube;

                if (!target.isBonus)
                {
                    availabeForConvert.Add(target);
                }
            }
        }

        if (availabeForSpawn.Count > 0)
        {
            // Uniform pick, so coordinates listed twice in the seed area get twice the chance.
            var pickedSpawn = availabeForSpawn[Random.Range(0, availabeForSpawn.Count)];

            SpawnBlockAtCoodinate(pickedSpawn, true);

            return true;
        }
        else if (availabeForConvert.Count > 0)
        {
            var pickedConvert = availabeForConvert[Random.Range(0, availabeForConvert.Count)];

            SpawnBlockAtCoodinate(pickedConvert.coordinate, true);
            RemoveCubeFromAllCubeList(pickedConvert);
            CubeObjectPool.Push(pickedConvert);

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same search as SpawnBonusBlock, but a candidate is used only if CheckIfWillGameOver,
    /// treating the new cell as a static obstacle, finds that the player can still move. Rejected
    /// candidates are removed one at a time, so every candidate is tried before the method returns
    /// false.
    /// </summary>
    private bool SpawnBonusBlock_PreventGameOver(int level)
    {
        Coordinate[] bonusArea = GetBonusBlockSeedArea(level);

        List<Block> availabeForConvert = new List<Block>();
        List<Coordinate> availabeForSpawn = new List<Coordinate>();
        for (int i = 0; i < bonusArea.Length; i++)
        {
            Coordinate c = bonusArea[i];
            bool onGrid = GetIfCubeOnGrid<Cube>(c, out Cube cube);
            if (!onGrid)
            {
                availabeForSpawn.Add(c);
            }
            else if (cube is Block)
            {
                Block target = (Block)cube;

                if (!target.isBonus)
                {
                    availabeForConvert.Add(target);
                }
            }
        }

        while (availabeForSpawn.Count > 0)
        {
            var pickedSpawn = availabeForSpawn[Random.Range(0, availabeForSpawn.Count)];

            if (!CheckIfWillGameOver(pickedSpawn, Cube.CollideMode.Static))
            {
                SpawnBlockAtCoodinate(pickedSpawn, true);
                return true;
            }

            availabeForSpawn.Remove(pickedSpawn);
        }

        while (availabeForConvert.Count > 0)
        {
            var pickedConvert = availabeForConvert[Random.Range(0, availabeForConvert.Count)];

            if (!CheckIfWillGameOver(pickedConvert.coordinate, Cube.CollideMode.Static))
            {
                SpawnBlockAtCoodinate(pickedConvert.coordinate, true);
                RemoveCubeFromAllCubeList(pickedConvert);
                CubeObjectPool.Push(pickedConvert);
                return true;
            }

            availabeForConvert.Remove(pickedConvert);
        }

        return false;
    }

    /// <summary>
    /// Builds the candidate cells for a bonus block from fixed coordinates in the range 0 to 4.
    /// Level 0 is the twelve outer-ring cells without the corners. Level 2 is the inner ring around
    /// the centre, where the four inner corners appear twice each. Level 1 is both lists together.
    /// Any other level throws, so SpawnLevelCube passes only 0, 1 or 2 and handles level 3 itself.
    /// </summary>
    Coordinate[] GetBonusBlockSeedArea(int level)
    {
        Coordinate[] safeBonusSeed = new Coordinate[]
        {
            new Coordinate(0,1),
            new Coordinate(0,2),
            new Coordinate(0,3),

            new Coordinate(1,0),
            new Coordinate(2,0),
            new Coordinate(3,0),

            new Coordinate(4,1),
            new Coordinate(4,2),
            new Coordinate(4,3),

            new Coordinate(1,4),
            new Coordinate(2,4),
            new Coordinate(3,4),
        };

        if (level == 0)
        {
            return safeBonusSeed;
        }

        Coordinate[] dangerousBonusSeed = new Coordinate[]
        {
            new Coordinate(1,1),
            new Coordinate(1,2),
            new Coordinate(1,3),

            new Coordinate(1,1),
            new Coordinate(2,1),
            new Coordinate(3,1),

            new Coordinate(3,1),
            new Coordinate(3,2),
            new Coordinate(3,3),

            new Coordinate(1,3),
            new Coordinate(2,3),
            new Coordinate(3,3),
        };

        if (level == 2)
        {
            return dangerousBonusSeed;
        }

        List<Coordinate> overKillBonusSeed = new List<Coordinate>();
        overKillBonusSeed.AddRange(dangerousBonusSeed);
        overKillBonusSeed.AddRange(safeBonusSeed);

        if (level == 1)
        {
            return overKillBonusSeed.ToArray();
        }

        throw new System.Exception();
    }

    /// <summary>
    /// Places one bomb on a random empty cell with no line or game-over guard. When the board is
    /// full, bomb stays null and false is returned.
    /// </summary>
    bool SpawnBombRandomly(out Cube bomb)
    {
        bomb = null;
        Coordinate seed;
        bool success = GetRandomAvailableCoordinate(out seed, false, false);
        if (success)
        {
            bomb = SpawnBombAtCoodinate(seed);
        }

        return success;
    }

    /// <summary>
    /// Repeats single-bomb spawns until no empty cell is left, so every free cell ends up holding a
    /// bomb. Then it plays the pump effect and a camera shake.
    /// </summary>
    void SpawnFullBomb()
    {
        bool success = true;
        while (success)
        {
            success = SpawnBombRandomly(out Cube bomb);
        }

        pumpPar.Play();

        PerlinShaker.ShakePosition(mainCamera.transform, new Vector3(0.2f, 0, 0.2f), 0.5f, 10, true, false, Ease.InOutCubic);
    }

    /// <summary>
    /// Also plays destruction particles at the new bomb, so a bomb that replaces a cleared block
    /// shows as a burst. Bombs are not added to blockList.
    /// </summary>
    private Bomb SpawnBombAtCoodinate(Coordinate coordinate)
    {
        Bomb bomb = CubeObjectPool.Pop<Bomb>();

        bomb.transform.SetParent(environment);

        bomb.MoveToCoordinate(coordinate, true, 0.25f);

        bomb.PlaySpawnAnimation();

        allCube.Add(bomb);

        PlayCubeDestroyParticles(bomb.transform.position);
        return bomb;
    }

    /// <summary>
    /// Unlike SpawnBombAtCoodinate, this plays no particles at spawn.
    /// </summary>
    private CrossBomb SpawnCrossBombAtCoordinate(Coordinate coordinate)
    {
        CrossBomb crossBomb = CubeObjectPool.Pop<CrossBomb>();

        crossBomb.transform.SetParent(environment);

        crossBomb.MoveToCoordinate(coordinate, true, 0.25f);

        crossBomb.PlaySpawnAnimation();

        allCube.Add(crossBomb);

        return crossBomb;
    }


    /// <summary>
    /// Adds points and triggers score feedback. A single point animates the text, and larger
    /// amounts count up over amount × 0.05 s, so 6 points take 0.3 s. The high-score effects fire
    /// once per game, the first time the score passes the stored top score.
    /// </summary>
    private void AddScore(int amount = 1)
    {
        if (amount == 0)
        {
            return;
        }

        score += amount;

        if (amount == 1)
        {
            scoreText.SetTextAnimation(score.ToString());
        }
        else
        {
            scoreText.SetNumberAnimation(score, amount * inputCap);
        }

        if (score > GameDataManager.TopScore && !isHighScore)
        {
            AudioManager.PlaySFX(highScoreVoice, AudioManager.AudioOutput.Voice);

            isHighScore = true;
            UpdateSceneVFX();
            highScorePar.Play();
            wallHint.FadeAllWall();
        }

        // Only one 100-point level is announced per call. Example: going from 95 to 305 in one
        // call plays only level 1, and levels 2 and 3 follow on later scoring calls.
        if (score >= (lastScoreLevel + 1) * 100)
        {
            // Announcements come from scoreLevelSfx in order until it runs out, then from
            // scoreLevelSfxSP.
            if (lastScoreLevel < scoreLevelSfx.Length)
            {
                AudioManager.PlaySFX(scoreLevelSfx[lastScoreLevel], AudioManager.AudioOutput.Voice);
            }
            else
            {
                AudioManager.PlaySFX(scoreLevelSfxSP, AudioManager.AudioOutput.Voice);
            }

            lastScoreLevel++;

            lightChanger.NextRotation();
        }
    }

    /// <summary>
    /// 此方法確認是否有可以生方塊的座標。
    /// </summary>
    /// <param name="availableCoordinate">可以預防match的座標</param>
    /// <param name="isPreventMatch">true=防止四條線內out;false=相反</param>
    /// <param name="isPreventGameOver">true=防止生成後隨即遊戲over;false=相反</param>
    private bool GetRandomAvailableCoordinate(out Coordinate availableCoordinate, bool isPreventMatch, bool isPreventGameOver)
    {
        // Tests every cell of the board with GetIfBlockSpawnAvailable and picks one of the passing
        // cells uniformly at random. availableCoordinate stays Zero when none passes, so callers
        // must check the result.
        bool success = false;
        availableCoordinate = Coordinate.Zero;

        List<Coordinate> availabeList = new List<Coordinate>();
        for (int i = 0; i < gameSize; i++)
        {
            for (int j = 0; j < gameSize; j++)
            {
                if (GetIfBlockSpawnAvailable(new Coordinate(i, j), isPreventMatch, isPreventGameOver))
                {
                    availabeList.Add(new Coordinate(i,j));
                }
            }
        }

        success = availabeList.Count > 0;

        if (success)
        {
            availableCoordinate = availabeList[Random.Range(0, availabeList.Count)];
            availabeList.Remove(availableCoordinate);
        }

        return success;
    }

    /// <summary>
    /// The candidates are the player's four neighbours. Cells off the board or failing the same
    /// checks as GetRandomAvailableCoordinate are dropped before a random pick.
    /// </summary>
    private bool GetRandomAmongPlayer(out Coordinate availableCoordinate, bool isPreventMatch, bool isPreventGameOver)
    {
        List<Coordinate> availabeList = new List<Coordinate>();
        availabeList.Add(player.coordinate + Coordinate.Up);
        availabeList.Add(player.coordinate + Coordinate.Down);
        availabeList.Add(player.coordinate + Coordinate.Right);
        availabeList.Add(player.coordinate + Coordinate.Left);

        availableCoordinate = Coordinate.Zero;

        int index = 0;

        do
        {
            // Removing an entry shifts the next one into the same index, so index only advances
            // when it keeps one.
            if (!GetIfBlockSpawnAvailable(availabeList[index], isPreventMatch, isPreventGameOver))
            {
                availabeList.Remove(availabeList[index]);
            }
            else
            {
                index++;
            }
        }
        while (index < availabeList.Count);

        bool success = availabeList.Count > 0;

        if (success)
        {
            availableCoordinate = availabeList[Random.Range(0, availabeList.Count)];
        }

        return success;
    }

    /// <summary>
    /// 這個方法用來確認某個座標是否可生成。
    /// </summary>
    private bool GetIfBlockSpawnAvailable(Coordinate coordinate, bool isPreventMatch, bool isPreventGameOver)
    {
        // A cell qualifies when it holds no cube and lies on the board. When isPreventMatch is
        // set, a block there must not fill a line, and when isPreventGameOver is set, it must not
        // trap the player.
        Cube myCube;

        bool isFobbidden = false;
        bool blockOnGrid = GetIfCubeOnGrid<Cube>(coordinate, out myCube);
        bool preventGameOver = isPreventGameOver;

        int x = 0;
        int y = 0;
        // Counts the blocks in the line with the same x and in the line with the same y. On an
        // empty cell, a count of gameSize - 1 means a block here would complete that line; for
        // gameSize 5 that is four blocks already present. Only the value after the last iteration
        // counts, when both tallies are complete.
        for (int i = 0; i < gameSize; i++)
        {
            Coordinate checkPointHori = new Coordinate(coordinate.x, i);
            if (GetIfCubeOnGrid<Block>(checkPointHori, out myCube))
            {
                x++;
            }

            Coordinate checkPointVert = new Coordinate(i, coordinate.y);
            if (GetIfCubeOnGrid<Block>(checkPointVert, out myCube))
            {
                y++;
            }

            isFobbidden = (x == gameSize - 1) || (y == gameSize - 1);
        }

        if (!isPreventMatch)
        {
            isFobbidden = false;
        }

        if (preventGameOver)
        {
            // Pushable mode treats the new block as something the player can shove, so this check
            // fails only when the player would be sealed in.
            preventGameOver = CheckIfWillGameOver(coordinate, Cube.CollideMode.Pushable);
        }

        bool success = !blockOnGrid && CheckIfInsideGameSize(coordinate) && !isFobbidden && !preventGameOver;

        return success;
    }

    /// <summary>
    /// The marker climbs one unit per round in a 20-round cycle. Round -20 puts it at -20.15 and
    /// round -1 at -1.15, and round 0 drops it back to -20.15 as the full bomb lands.
    /// </summary>
    private void AddRound()
    {
        round++;

        fullBombHint.DOLocalMoveY(-20.15f + Mathf.Abs(round + 20) % 20, 0.5f).SetEase(Ease.OutBounce);
    }

    /// <summary>
    /// Callback for the revive countdown: 1 means revived and 2 means declined. GameState reads it
    /// right after the countdown finishes.
    /// </summary>
    public void OnRevived(bool isRevived)
    {
        reviveTime = isRevived ? 1 : 2;
    }

    /// <summary>
    /// 此方法為遊戲主體。
    /// </summary>
    IEnumerator GameState()
    {
        // Lights and UI are reset once before the endless loop; the per-game resets happen inside
        // it.
        lightChanger.ResetHue();
        lightChanger.ResetRotation();

        uiManager.Resset();

        uiAnimator.SetInteger(UIParameter, (int)UIState.Menu);
        yield return uiManager.PanelIn(false);

        // Each pass plays the title effects, louder if the last game set a high score, resets the
        // board and waits for OnGameStart. Then it plays the intro, places nine opening blocks and
        // runs turns until game over or give-up, and finally records the game, shows ads and
        // cleans up.
        while (true)
        {
            if (isHighScore)
            {
                AudioManager.PlaySFX(highScoreVoice, AudioManager.AudioOutput.Voice);
                AudioManager.PlaySFX(highScoreSfx, AudioManager.AudioOutput.Sfx);

                highScoreParticle.Play();

                PerlinShaker.ShakePosition(mainCamera.transform, Vector3.one * 1.5f, 0.5f, 50, true, false, Ease.OutSine);
            }
            else
            {
                AudioManager.PlaySFX(titleSfx, AudioManager.AudioOutput.Voice);
            }

            // Init replaces this glow target with 0.75 straight away, so what this call leaves in
            // effect is the scene particle emission rate for the previous game's high-score state.
            UpdateSceneVFX();

            Init();
            lightChanger.hue = 0.6f;
            lightChanger.SetRotation(0);
            wallsParticles.Clear();

            isGameStart = false;
            isGiveUpGame = false;
            forceIgnoreInput = false;

            // Polls once per frame until OnGameStart sets the flag.
            while (!isGameStart) { yield return null; }

            gameStartTime = System.DateTime.Now;

            AudioManager.PlaySFX(gameStartSfx, AudioManager.AudioOutput.Voice);

            uiAnimator.SetInteger(UIParameter, (int)UIState.Game);

            gameMusicState = true;
            // Stopping before Play restarts the game track from its beginning each game.
            gameMusicSource.Stop();
            gameMusicSource.Play();

            UpdateSceneVFX();

            yield return uiManager.PanelOut();

            player.PlayRotateAnimation(Coordinate.Left);

            isGaming = true;
            yield return new WaitForSeconds(0.5f);

            yield return StartCoroutine("SpawnInitBlock");

            // A top score of 0 is treated as a first game, so the tutorial opens.
            if (GameDataManager.TopScore == 0)
            {
                OnShowTutorial();
            }

            wallsParticles.Play();
        
            // One iteration is one turn: swipe and slide, clear lines, advance the round, spawn,
            // clear lines again, then test for game over.
            while (isGaming && !isGiveUpGame)
            {
                isCrossBomb = false;
                yield return StartCoroutine("InputManager");
        
                if (!isGiveUpGame)
                {
                    yield return StartCoroutine("CheckLine");
                }

                AddRound();

                // Gives the chain explosions started during the slide time to finish before the
                // next piece appears.
                if (isCrossBomb && !isGiveUpGame)
                {
                    yield return new WaitForSeconds(0.5f);
                }

                if (!isGiveUpGame)
                {
                    yield return new WaitForSeconds(0.1f);

                    Cube spawnedCube;
                    SpawnLevelCube(out spawnedCube);

                    // A spawned block that completes a line stays on screen for half a second
                    // before CheckLine clears it.
                    if (spawnedCube is Block && IsCoordinateIsMatch(spawnedCube.coordinate))
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                }

                if (!isGiveUpGame)
                {
                    yield return StartCoroutine("CheckLine");

                    isGaming = !CheckIsGameOver();

                    if (!isGaming)
                    {
                        yield return new WaitForSeconds(0.5f);

                        isBombAnyCrossBomb = false;

                        yield return StartCoroutine("GameOverAnimation");

                        // A revive is offered only once per game, only if a leftover cross bomb
                        // went off or the score reached 100, and only with a network connection.
                        // The music mixer is lowered around the countdown when the in-app music
                        // setting is off.
                        if (reviveTime == 0)
                        {
                            if (isBombAnyCrossBomb || score >= 100)
                            {
                                if (Application.internetReachability!= NetworkReachability.NotReachable)
                                {
                                    SuspendAudio();
                                    yield return continueCheck.StartCountDown(OnRevived);
                                    ResumeAudio();
                                    if (reviveTime == 1)
                                    {
                                        // Undoes the game-over result, so the turn loop continues
                                        // after the revive animation.
                                        isGaming = true;

                                        yield return StartCoroutine("ReviveAnimation");
                                    }
                                }
                            }
                        }
                    }
                }
            }

            wallsParticles.Stop();

            // A given-up game is not recorded; LastScore and the high-score flag are cleared
            // instead.
            if (!isGiveUpGame)
            {
                OnGameOver();
            }
            else
            {
                LastScore = 0;
                isHighScore = false;

                OnCloseTutorial();
            }
            isGaming = false;
            gameMusicState = false;
            titleMusicSource.Play();

            yield return StartCoroutine("AdsCounter");

            lightChanger.hue = 0.5f;

            uiAnimator.SetInteger(UIParameter, (int)UIState.Menu);

            // After a real game over the player was flung off the board, so it is hidden. After a
            // give-up it stays visible.
            if (!isGiveUpGame)
            {
                player.gameObject.SetActive(false);
            }
            yield return uiManager.PanelIn(true);

            // Returns every cube except the player to the pool before the next pass.
            Clear();
        }
    }

    /// <summary>
    /// Acts only when the in-app music setting is off. The mixer's Volume parameter drops to -80 dB
    /// during ads and revive countdowns, and ResumeAudio sets it back to -5 dB. With other settings
    /// both calls do nothing.
    /// </summary>
    void SuspendAudio()
    {
        if (SettingManager.audioSetting == SettingManager.AudioSetting.InAppMusicOff)
        {
            musicMixerGroup.audioMixer.SetFloat("Volume", -80);
        }
    }

    void ResumeAudio()
    {
        if (SettingManager.audioSetting == SettingManager.AudioSetting.InAppMusicOff)
        {
            musicMixerGroup.audioMixer.SetFloat("Volume", -5);
        }
    }

    /// <summary>
    /// Opening layout: up to nine blocks, 0.075 s apart, each on a cell that neither completes a
    /// line nor traps the player. It stops early on a give-up or when no cell qualifies.
    /// </summary>
    IEnumerator SpawnInitBlock()
    {
        int initBlockCount = 9;

        for (int i = 0; i < initBlockCount; i++)
        {
            if (isGiveUpGame)
            {
                break;
            }

            Coordinate pos;
            bool success = GetRandomAvailableCoordinate(out pos, true, true);

            if (success)
            {
                SpawnBlockAtCoodinate(pos);
            }
            else
            {
                break;
            }

            yield return spawnInitBlockDelay;
        }
    }

    /// <summary>
    /// Drops the player over 1.5 s from the height GameOverAnimation threw it to, back onto the
    /// board. It then detonates a cross explosion centred on the player, which removes and scores
    /// every other cube in its row and column, so the revived board has room to move.
    /// </summary>
    IEnumerator ReviveAnimation()
    {
        reviveParticles.transform.localPosition = player.coordinate.ToVector3();
        reviveParticles.Play();

        player.transform.DOMoveY(0, 1.5f).SetEase(Ease.InCirc);

        player.PlayRotateAnimation(Coordinate.Down);

        AudioManager.PlaySFX(reviveSfx, AudioManager.AudioOutput.Sfx);

        yield return new WaitForSeconds(1.5f);

        PerlinShaker.ShakePosition(mainCamera.transform, Vector3.up * 2, 1, 30, true, false, Ease.OutCirc);

        AudioManager.PlaySFX(reviveHitGround, AudioManager.AudioOutput.Sfx);
        AudioManager.PlaySFX(reviveVoice, AudioManager.AudioOutput.Voice);

        OnJuiceDownPlayer();
        yield return StartCoroutine(CrossBombExplode(player.coordinate));
        OnJuiceUpPlayer();
    }

    /// <summary>
    /// Records the finished game: the last score, the top score through GameDataManager, and the
    /// wall-clock time since the game started.
    /// </summary>
    void OnGameOver()
    {
        LastScore = score;
        GameDataManager.SetTopScore(score);

        System.DateTime gameOverTime = System.DateTime.Now;
        System.TimeSpan duration = gameOverTime - gameStartTime;
        GameDataManager.AddPlayDuration(duration);
    }

    /// <summary>
    /// Skipped for VIP users and when offline. After a revive the rewarded ad runs. Otherwise adsCD
    /// counts down and an interstitial runs once it reaches 0, except in a game that set a high
    /// score; there the countdown stays at or below 0 until the next eligible game.
    /// </summary>
    IEnumerator AdsCounter()
    {
        if (AdManager.isVIP || Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield break;
        }

        if (reviveTime == 1)
        {
            ShowLoadingPanel();
            SuspendAudio();
            yield return AdManager.ShowRewardedAds(AdsEnd);
            ResumeAudio();
            CloseLoadingPanel();
        }
        else
        {
            adsCD--;
            if (adsCD <= 0 && !isHighScore)
            {
                ShowLoadingPanel();
                SuspendAudio();
                yield return AdManager.ShowInterstitialAds(AdsEnd);
                ResumeAudio();
                CloseLoadingPanel();
            }
        }
    }

    /// <summary>
    /// Refills the countdown after any ad, whatever its load state.
    /// </summary>
    void AdsEnd(AdsLoadState loadState)
    {
        adsCD = adsCDMax;
    }

    /// <summary>
    /// Disables UI raycasts and flashes every block in the player's row and column. It then pops
    /// them from the far end inward before flinging the player up and detonating any leftover cross
    /// bombs.
    /// </summary>
    IEnumerator GameOverAnimation()
    {
        rayacaster.enabled = false;

        Coordinate playerCoordinate = player.coordinate;

        List<Block> crossBlocks = new List<Block>();
        for (int i = 0; i < gameSize; i++)
        {
            Block block_h = (Block)GetCubeOnGrid<Block>(new Coordinate(playerCoordinate.x, i));

            if (block_h != null)
            {
                crossBlocks.Add(block_h);
                block_h.DOFlash(4, 0.6f);
            }

            Block block_v = (Block)GetCubeOnGrid<Block>(new Coordinate(i, playerCoordinate.y));

            if (block_v != null)
            {
                block_v.DOFlash(4, 0.6f);
                crossBlocks.Add(block_v);
            }
        }

        AudioManager.PlaySFX(gameOverSfx, AudioManager.AudioOutput.Voice);

        yield return new WaitForSeconds(0.9f);

        float maxDelay = 0;

        for (int i = 0; i < crossBlocks.Count; i++)
        {
            Block block = crossBlocks[i];

            Coordinate offset = block.coordinate - player.coordinate;

            // Farther blocks get shorter delays, so the pops sweep toward the player. Example with
            // gameSize 5: an offset of 4 waits 0.1 s, and an offset of 1 waits 0.4 s.
            float delay = (gameSize - offset.GetLongistOffset()) * 0.1f;

            block.transform.DOScaleY(3, 0.15f).SetEase(Ease.OutCubic).SetDelay(delay);
            block.transform.DOScaleY(0.95f, 0.15f).SetEase(Ease.OutCubic).SetDelay(delay + 0.15f);
            // maxDelay is kept in tenths of a second, so the loop below plays roughly one pop
            // sound per 0.1 s of the longest delay.
            maxDelay = Mathf.Max(maxDelay, delay * 10);
        }

        yield return new WaitForSeconds(0.25f);

        for (int i = 1; i < maxDelay; i++)
        {
            AudioManager.PlaySFX(blockPopSfx, AudioManager.AudioOutput.Sfx);
            yield return new WaitForSeconds(0.1f);
        }

        wallHint.FadeAllWall();

        AudioManager.PlaySFX(playerFallSfx, AudioManager.AudioOutput.Sfx);

        PlayCubeDestroyParticles(player.transform.position);

        // Sends the player up to y 14 along playerFallCurve; ReviveAnimation brings it back down
        // from there.
        player.transform.DOMoveY(14, 0.3f).SetEase(playerFallCurve);

        PerlinShaker.ShakePosition(mainCamera.transform, Vector3.up * 2, 1, 30, true, false, Ease.OutCubic);
        yield return new WaitForSeconds(0.15f);

        yield return StartCoroutine(BombAllLeftCrossBombs());
    }

    /// <summary>
    /// Detonates the remaining cross bombs one after another, awaiting each explosion, until
    /// GetCrossBomb finds none. Explosions that hit bonus blocks create new cross bombs, which this
    /// loop then also picks up. Whether any existed is stored for the revive check; if so, the
    /// bonus text plays first and a 1.5 s pause follows.
    /// </summary>
    IEnumerator BombAllLeftCrossBombs()
    {
        CrossBomb crossBomb = GetCrossBomb();
        bool isHasBomb = crossBomb != null;
        isBombAnyCrossBomb = isHasBomb;
        if (isHasBomb)
        {
            yield return new WaitForSeconds(0.4f);

            yield return StartCoroutine("BonusTextAnimation");
        }

        while (crossBomb != null)
        {
            isHasBomb = true;

            yield return StartCoroutine(CrossBombExplode(crossBomb.coordinate));

            crossBomb = GetCrossBomb();

        }

        if (isBombAnyCrossBomb)
        {
            yield return new WaitForSeconds(1.5f);
        }
    }

    /// <summary>
    /// Shrinks the bonus text from bonusTextStartScale to normal size while fading it in, then
    /// fades it out after one more bonusTextDuration. The coroutine returns at the midpoint, before
    /// the fade-out, and plays the voice there.
    /// </summary>
    IEnumerator BonusTextAnimation()
    {
        bonusText.gameObject.SetActive(true);
        bonusText.transform.localScale = Vector3.one * bonusTextStartScale;
        bonusText.transform.DOScale(Vector3.one, bonusTextDuration).SetEase(Ease.OutQuad);
        bonusText.color = new Color(1, 1, 1, 0);
        bonusText.DOFade(1, bonusTextDuration).SetEase(Ease.OutCubic);

        PerlinShaker.ShakePosition(mainCamera.transform, Vector3.one * inputCap, bonusTextDuration, 10f, false, false, Ease.OutCirc);

        yield return new WaitForSeconds(bonusTextDuration);

        bonusText.color = Color.white;
        bonusText.DOFade(0, bonusTextDuration).SetEase(Ease.OutCubic).SetDelay(bonusTextDuration);

        AudioManager.PlaySFX(bonusVoice, AudioManager.AudioOutput.Voice);
    }

    void Clear()
    {
        // The player is taken out first so it is not pushed to the pool. Each removal below
        // shrinks allCube, which ends the loop.
        allCube.Remove(player);

        while (allCube.Count > 0)
        {
            Cube cube = allCube[0];
            RemoveCubeFromAllCubeList(cube);
            CubeObjectPool.Push(cube);
        }
    }

    /// <summary>
    /// Predicts whether a new piece at coordinate would leave the player with no move, by walking a
    /// ray from the player's cell in each of the four directions. A cube with collide mode Not, or
    /// any empty cell other than coordinate, means a move stays open, and a Static cube ends that
    /// ray. The candidate cell stops the ray in Static mode and is passed over like a pushable cube
    /// in Pushable mode. Mode Not never predicts game over.
    /// </summary>
    private bool CheckIfWillGameOver(Coordinate coordinate, Cube.CollideMode mode)
    {
        if (mode == Cube.CollideMode.Not)
        {
            return false;
        }

        bool isGameOver = true;

        Coordinate[] dirSet = new Coordinate[]
        {
            Coordinate.Up,
            Coordinate.Left,
            Coordinate.Down,
            Coordinate.Right,
        };

        // Stops at the first direction that leaves a move open.
        for (int i = 0; i < dirSet.Length; i++)
        {
            if (!isGameOver)
            {
                break;
            }

            Coordinate dir = dirSet[i];
            Coordinate check = player.coordinate;

            bool isEnd = false;
            while (!isEnd)
            {
                bool isCube = GetIfCubeOnGrid<Cube>(check, out Cube cube);

                if (isCube)
                {
                    if (cube.collideMode == Cube.CollideMode.Not)
                    {
                        isGameOver = false;
                        isEnd = true;
                    }
                    else if (cube.collideMode == Cube.CollideMode.Static)
                    {
                        isEnd = true;
                    }
                }
                else
                {
                    if (check != coordinate)
                    {
                        isGameOver = false;
                    }
                    else
                    {
                        if (mode == Cube.CollideMode.Static)
                        {
                            isEnd = true;
                        }
                    }
                }

                check = check + dir;

                if (!CheckIfInsideGameSize(check))
                {
                    isEnd = true;
                }
            }
        }

        return isGameOver;
    }

    /// <summary>
    /// Same ray walk as CheckIfWillGameOver, on the board as it is. The game is over only when, in
    /// every direction, the ray reaches the wall or a Static cube without passing an empty cell or
    /// a cube with collide mode Not.
    /// </summary>
    private bool CheckIsGameOver()
    {
        bool isGameOver = true;

        Coordinate[] dirSet = new Coordinate[]
        {
            Coordinate.Up,
            Coordinate.Left,
            Coordinate.Down,
            Coordinate.Right,
        };

        for (int i = 0; i < dirSet.Length; i++)
        {
            if (!isGameOver)
            {
                break;
            }

            Coordinate dir = dirSet[i];
            Coordinate check = player.coordinate;

            bool isEnd = false;
            while (!isEnd)
            {
                bool isCube = GetIfCubeOnGrid<Cube>(check, out Cube cube);

                if (isCube)
                {
                    if (cube.collideMode == Cube.CollideMode.Not)
                    {
                        isGameOver = false;
                        isEnd = true;
                    }
                    else if (cube.collideMode == Cube.CollideMode.Static)
                    {
                        isEnd = true;
                    }
                }
                else
                {
                    isGameOver = false;
                }

                check = check + dir;

                if (!CheckIfInsideGameSize(check))
                {
                    isEnd = true;
                }
            }
        }

        return isGameOver;
    }

    /// <summary>
    /// Collects swipes until one actually moves something or the game is given up. A swipe made
    /// while paused is discarded. A swipe that moves nothing still rotates the player, nudges the
    /// camera in that direction and fades that wall hint, then waits for another swipe.
    /// </summary>
    IEnumerator InputManager()
    {
        isMovementComplete = false;

        input_dir = Coordinate.Zero;
        while (!isMovementComplete && !isGiveUpGame)
        {
            yield return StartCoroutine("MouseInput");

            if (isPause)
            {
                OnJuiceUpPlayer();
                yield return null;
            }
            else
            {
                float performWait = 0f;
                player.PlayRotateAnimation(input_dir);
                yield return StartCoroutine("OnSlideForwardPlayer", input_dir);
                AudioManager.PlaySFX(slideSFX, AudioManager.AudioOutput.Sfx);

                if (!isMovementComplete)
                {
                    PerlinShaker.ShakePosition(mainCamera.transform, input_dir.ToVector3() * inputCap, 0.5f, 50, true, false, Ease.OutSine);
                    wallHint.FadeWall(input_dir);
                }
                else
                {
                    StartCoroutine(DelayFadeWall(input_dir, performWait));
                }

                if (forceIgnoreInput)
                {
                    isMovementComplete = true;
                }
            }
        }
    }

    IEnumerator DelayFadeWall(Coordinate dir, float delay)
    {
        yield return new WaitForSeconds(delay);
        wallHint.FadeWall(dir);
    }

    /// <summary>
    /// Arrow-key version of MouseInput. It waits for any arrow press, squashes the player, then
    /// takes the direction of the arrow key released. If several are released in the same frame the
    /// later checks win, so Right overrides the others.
    /// </summary>
    IEnumerator KeyBoardInput()
    {
        // Key Down
        bool isPressDown = false;
        while (!isPressDown && !isGiveUpGame)
        {
            isPressDown = (
                Input.GetKeyDown(KeyCode.DownArrow)
                || Input.GetKeyDown(KeyCode.UpArrow)
                || Input.GetKeyDown(KeyCode.LeftArrow)
                || Input.GetKeyDown(KeyCode.RightArrow));

            yield return null;
        }

        OnJuiceDownPlayer();

        // Key Up
        input_dir = Coordinate.Zero;
        bool isPressUp = false;
        while (!isPressUp && !isGiveUpGame)
        {
            if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                input_dir = Coordinate.Down;
            }

            if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                input_dir = Coordinate.Up;
            }

            if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                input_dir = Coordinate.Left;
            }

            if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                input_dir = Coordinate.Right;
            }

            isPressUp = input_dir != Coordinate.Zero;

            yield return null;
        }

        if (isGiveUpGame)
        {
            input_dir = Coordinate.Zero;
        }
    }

    /// <summary>
    /// Reads one swipe. A press squashes the player, and the swipe completes as soon as the drag
    /// passes 5% of the screen width, even before release; that is 54 pixels on a screen 1080
    /// pixels wide. A shorter drag that ends in a release unsquashes the player and waits for a new
    /// press. A give-up leaves input_dir as Zero.
    /// </summary>
    IEnumerator MouseInput()
    {
        bool isInputComplete = false;
        while (!isInputComplete)
        {
            Vector2 mouseDownPos = Vector2.zero;
            // Mouse Down
            while (!Input.GetMouseButtonDown(0) && !isGiveUpGame)
            {
                yield return null;
            }

            mouseDownPos = Input.mousePosition;
            OnJuiceDownPlayer();

            // Mouse Up
            Vector2 deltaVect = Vector2.zero;
            while (!isInputComplete && !isGiveUpGame && !Input.GetMouseButtonUp(0))
            {
                Vector2 mouseUpPos = Input.mousePosition;
                deltaVect = mouseUpPos - mouseDownPos;

                isInputComplete = deltaVect.magnitude > Screen.width * inputCap;

                if (isInputComplete)
                {
                    break;
                }

                yield return null;
            }
            isInputComplete = deltaVect.magnitude > Screen.width * inputCap;

            if (isGiveUpGame)
            {
                input_dir = Coordinate.Zero;
                yield break;
            }

            // Screen diagonals map to board axes: up-right is Right, down-right is Down, up-left
            // is Up and down-left is Left. A drag with exactly zero vertical movement leaves
            // input_dir at its previous value, and zero horizontal movement sets Zero.
            if (isInputComplete)
            {
                if (deltaVect.x > 0)
                {
                    if (deltaVect.y > 0)
                    {
                        input_dir = Coordinate.Right;
                    }
                    else if (deltaVect.y < 0)
                    {
                        input_dir = Coordinate.Down;
                    }
                }
                else if (deltaVect.x < 0)
                {
                    if (deltaVect.y > 0)
                    {
                        input_dir = Coordinate.Up;
                    }
                    else if (deltaVect.y < 0)
                    {
                        input_dir = Coordinate.Left;
                    }
                }
                else
                {
                    input_dir = Coordinate.Zero;
                }
            }
            else
            {
                OnJuiceUpPlayer();
            }
        }
    }

    /// <summary>
    /// Squash pose while a swipe is held. OnJuiceUpPlayer and OnMoveForwardPlayer tween the scale
    /// back.
    /// </summary>
    public void OnJuiceDownPlayer()
    {
        Vector3 squashScale = new Vector3(1.05f, 0.75f, 1.05f);
        float time = 0.5f;
        Ease ease = Ease.OutElastic;
        player.transform.DOScale(squashScale, time).SetEase(ease);
    }

    public void OnJuiceUpPlayer()
    {
        float time = 0.5f;
        Ease ease = Ease.OutElastic;
        player.transform.DOScale(Vector3.one * 0.95f, time).SetEase(ease);
    }

    /// <summary>
    /// Single-step move. The player steps into the next cell if it holds no block or player.
    /// Otherwise, if the cell beyond is free, the cube in the next cell is pushed there and the
    /// player follows. Bombs count as free cells here. Returns false when neither works, including
    /// at the board edge.
    /// </summary>
    public bool OnMoveForwardPlayer(Coordinate dir)
    {
        float time = 0.5f;
        Ease ease = Ease.OutElastic;
        player.transform.DOScale(Vector3.one, time).SetEase(ease);

        bool isMoveSuccess = true;

        Coordinate target1 = player.coordinate + dir;
        Coordinate target2 = player.coordinate + dir + dir;


        bool isGridWalkable_1 = GetIfGridWalkable(target1);
        bool isGridWalkable_2 = GetIfGridWalkable(target2);

        if (isGridWalkable_1)
        {
            player.MoveToCoordinate(target1, false, 0.25f);
        }
        else
        {
            if (isGridWalkable_2)
            {
                Cube block = GetCubeOnGrid<Cube>(target1);
                block.MoveToCoordinate(target2, false, 0.25f);
                player.MoveToCoordinate(target1, false, 0.25f);
            }
            else
            {
                isMoveSuccess = false;
            }
        }

        return isMoveSuccess;
    }

    /// <summary>
    /// Slides the player as far as it can go in dir. Every non-static cube between it and the wall
    /// is carried along and packed against the first Static cube or the wall. Bombs and cross bombs
    /// in the path are popped instead of moved: bombs score one point each and cross bombs explode.
    /// Sets isMovementComplete when anything changed, and waits for the player's own move before
    /// returning.
    /// </summary>
    public IEnumerator OnSlideForwardPlayer(Coordinate dir)
    {
        OnJuiceUpPlayer();

        // Keeps only the coordinate across the slide axis, so for dir Right the shift is (0,
        // player.y). A zero dir keeps both coordinates, and unless one of them is 0 the method
        // returns with nothing moved.
        int xMove = dir.x != 0 ? 0 : player.coordinate.x;
        int yMove = dir.y != 0 ? 0 : player.coordinate.y;

        if (xMove * yMove != 0)
        {
            isMovementComplete = false;
            yield break;
        }

        Coordinate shift = new Coordinate(xMove, yMove);

        // Far end of the line, clamped to the board; with gameSize 5 and dir Right that is (4,
        // player.y).
        Coordinate end = shift + dir * gameSize;
        end = new Coordinate(Mathf.Clamp(end.x, 0, gameSize - 1), Mathf.Clamp(end.y, 0, gameSize - 1));
        Coordinate true_end = end;

        List<Cube> pushableCubes = new List<Cube>();

        // Walks from the far end back toward the player and stops at the player's cell. A Static
        // cube discards everything collected beyond it and moves the stop point to the cell just
        // in front of it. pushableCubes is therefore ordered from the stop point back toward the
        // player.
        for (int i = 0; i < gameSize; i++)
        {
            bool isCube = GetIfCubeOnGrid<Cube>(end - dir * i, out Cube cube);

            if (isCube)
            {
                if (cube.collideMode == Cube.CollideMode.Static)
                {
                    pushableCubes.Clear();
                    true_end = cube.coordinate - dir;
                }
                else
                {
                    pushableCubes.Add(cube);
                }
            }

            if (end - dir * i == player.coordinate)
            {
                break;
            }
        }

        // Counts breaks in the chain: neighbours that are not one cell apart, or pairs where
        // either has collide mode Not. The count sets the staggered start delays below.
        int gapCount = 0;
        for (int i = 1; i < pushableCubes.Count; i++)
        {
            if ((pushableCubes[i].coordinate - pushableCubes[i - 1].coordinate).GetLongistOffset() != 1
                || pushableCubes[i].collideMode == Cube.CollideMode.Not
                || pushableCubes[i-1].collideMode == Cube.CollideMode.Not)
            {
                gapCount++;
            }
        }

        List<float> bombDelayList = new List<float>();
        List<Vector3> bombPosList = new List<Vector3>();

        List<float> crossBombDelayList = new List<float>();
        List<Coordinate> crossBombPosList = new List<Coordinate>();

        int gapProgress = 0;
        int bombCount = 0;
        float performWait = 0;
        var playerMoveOffset = (true_end - player.coordinate).GetLongistOffset();
        for (int i = 0; i < pushableCubes.Count; i++)
        {
            Cube cube = pushableCubes[i];
            Coordinate origin = cube.coordinate;

            if (i > 0)
            {
                if ((pushableCubes[i].coordinate - pushableCubes[i-1].coordinate).GetLongistOffset() != 1
                    || pushableCubes[i].collideMode == Cube.CollideMode.Not
                    || pushableCubes[i - 1].collideMode == Cube.CollideMode.Not)
                {
                    gapProgress++;
                }
            }

            Bomb bomb = null;
            CrossBomb crossBomb = null;

            if (cube is Bomb)
            {
                bomb = (Bomb)cube;
                bombCount++;
            }
            else if (cube is CrossBomb)
            {
                crossBomb = (CrossBomb)cube;
                bombCount++;
            }

            // Each bomb counts itself out before its target is computed, so it takes no slot and
            // the cubes behind it close up. Example with dir Right, a stop point at x 4 and the
            // list Block, Bomb, Player: the block goes to 4, the bomb is popped, and the player
            // goes to 3.
            Coordinate target = true_end - dir * (i - bombCount);

            if (origin != target)
            {
                // Travel time grows with distance; with slideMoveDuration 0.5, each cell takes 0.1
                // s.
                float moveDuration = (target - origin).GetLongistOffset() * slideMoveDuration / 5f;

                // gapRatio grows from 0 toward 1 as groups separated by gaps are passed. With no gaps
                // it is 1, so the curve is evaluated at 0 for every cube.
                float gapRatio = (gapCount == 0 ? 1 : ((float)gapProgress / gapCount));

                // The first group evaluates the curve at 1 and the last group, nearest the player,
                // at 0, so the groups start moving at staggered times.
                float moveDelay = cubeMoveCurve.Evaluate(1 - gapRatio) * slideMoveDuration / 5f;

                // A bomb pops once the player's travel time minus the bomb's own would-be travel
                // time has passed. Example: a player sliding 3 cells takes 0.3 s, so a bomb that
                // would have moved 1 cell pops after 0.2 s.
                float popDelay = slideMoveDuration * playerMoveOffset / 5f - moveDuration;



                if (cube is Player)
                {
                    // The final wait of this coroutine covers the player's own movement.
                    performWait = moveDuration + moveDelay;
                }

                if (bomb != null)
                {
                    bomb.PlayPopOutAnimation(slideMoveDuration / 5f, popDelay);
                    bombDelayList.Add(popDelay);
                    bombPosList.Add(bomb.transform.position);

                    // Taken off the board at once, so later lookups this turn see the cell as
                    // empty.
                    RemoveCubeFromAllCubeList(cube);
                }
                else if (crossBomb != null)
                {
                    crossBomb.PlayPopOutAnimation(slideMoveDuration / 5f, popDelay);
                    crossBombDelayList.Add(popDelay + crossBombPrepareWait);
                    RemoveCubeFromAllCubeList(cube);

                    crossBombPosList.Add(cube.coordinate);
                }
                else
                {
                    cube.MoveToCoordinate(target, cubeMoveCurve, moveDuration, moveDelay);
                }

                isMovementComplete = true;
            }
        }

        // Each popped bomb scores 1 and shows its own floating +1 at its pop time. The total is
        // added to the score in one call.
        if (bombDelayList.Count > 0)
        {
            int totalScore = 0;
            for (int i = 0; i < bombDelayList.Count; i++)
            {
                int score = 1;
                totalScore += score;


                StartCoroutine(BombDisapear(bombDelayList[i], "+" + score.ToString(), bombFloatingTextColor, bombPosList[i], bombFontSize));
            }

            AddScore(totalScore);
        }

        if (crossBombDelayList.Count > 0)
        {
            for (int i = 0; i < crossBombDelayList.Count; i++)
            {
                // Cross bombs are handled one after another, so each one's delay starts counting
                // when the previous one's coroutine has returned.
                yield return StartCoroutine(CrossBombDisapear(crossBombDelayList[i], crossBombPosList[i]));
            }
        }

        yield return new WaitForSeconds(performWait);
    }

    /// <summary>
    /// After the delay it shakes the camera with the bD_ settings, shows the floating text at the
    /// position and plays destruction particles there.
    /// </summary>
    IEnumerator BombDisapear(float delay, string text, Color color, Vector3 position, float size = 8, Transform parent = null, bool autoPlay = true)
    {
        yield return new WaitForSeconds(delay);

        PerlinShaker.ShakePosition(mainCamera.transform, bD_magnetude, bD_duration, bD_motion,bD_isSexy, false, bD_ease);

        FloatingTextMeshManager.SpawnFloatingTextMesh(text, color, position, size, parent, autoPlay);

        PlayCubeDestroyParticles(position);
    }

    /// <summary>
    /// Fires the prepare effect crossBombPrepareWait before the explosion, so the total wait
    /// matches the delay passed in.
    /// </summary>
    IEnumerator CrossBombDisapear(float delay, Coordinate coordinate, Transform parent = null, bool autoPlay = true)
    {
        yield return new WaitForSeconds(delay - crossBombPrepareWait);

        crossBombPrepareVFX.transform.localPosition = coordinate.ToVector3();

        PerlinShaker.ShakePosition(mainCamera.transform, bD_magnetude, bD_duration, bD_motion, bD_isSexy, false, bD_ease);

        crossBombPrepareVFX.Play();
        yield return new WaitForSeconds(crossBombPrepareWait);

        yield return StartCoroutine(CrossBombExplode(coordinate));
    }

    /// <summary>
    /// Explodes a cross centred on coordinate. Every cell in its column and row is hit with a delay
    /// of 0.1 s per cell of distance. Each hit cube is removed and scores 1, and cross bombs hit
    /// this way start their own explosions. The score is added in one call at the end.
    /// </summary>
    IEnumerator CrossBombExplode(Coordinate coordinate, float delay = 0)
    {
        if (delay != 0)
        {
            yield return new WaitForSeconds(delay);
        }

        DistortionManager.Play(Coordinate2TableVector3(coordinate));
        PerlinShaker.ShakePosition(mainCamera.transform, bD_magnetude * 3, bD_duration * 2, bD_motion, bD_isSexy, false, bD_ease);

        AudioManager.PlaySFX(crossBombExplodeSFX, AudioManager.AudioOutput.Sfx);

        CrossBombWavePool.CrossBombExpode(Coordinate2TableVector3(coordinate), table);

        float maxDelay = 0;

        Queue<CrossBomb> crossBombs = new Queue<CrossBomb>();

        int totalAddScore = 0;


        // The column and the row are walked together, with i indexing along both.
        for (int i = 0; i < gameSize; i++)
        {
            CrossBomb crossBomb = null;
            Coordinate cell_h = new Coordinate(coordinate.x, i);
            float delayTime = (Mathf.Abs(coordinate.y - i)) * 0.1f;
            if (CrossBombExplode_Grid(cell_h, delayTime, out crossBomb))
            {
                totalAddScore++;
                if (crossBomb != null)
                {
                    crossBombs.Enqueue(crossBomb);
                }
            }

            Coordinate cell_v = new Coordinate(i, coordinate.y);
            float delayTime_v = (Mathf.Abs(coordinate.x - i)) * 0.1f;
            if (CrossBombExplode_Grid(cell_v, delayTime_v, out crossBomb))
            {
                totalAddScore++;
                if (crossBomb != null)
                {
                    crossBombs.Enqueue(crossBomb);
                }
            }

            while (crossBombs.Count > 0)
            {
                CrossBomb aCrossBomb = crossBombs.Dequeue();

                if (aCrossBomb != null)
                {
                    aCrossBomb.PlayPopOutAnimation(slideMoveDuration / 5, 0);
                    isCrossBomb = true;
                    // maxDelay only grows during one explosion, so a chained explosion never gets
                    // a shorter delay than the ones started before it.
                    maxDelay = Mathf.Max(maxDelay, delayTime, delayTime_v);

                    StartCoroutine(CrossBombExplode(aCrossBomb.coordinate, maxDelay));
                }
            }
        }


        AddScore(totalAddScore);
    }

    /// <summary>
    /// Handles one cell of a cross explosion. An empty cell or the player's cell only gets delayed
    /// particles and returns false. Otherwise the cube leaves allCube, bombs and blocks play their
    /// pop, a bonus block leaves a new cross bomb on its cell, and a cross bomb is handed back
    /// through the out parameter for chaining. A floating +1 appears and the result is true.
    /// </summary>
    bool CrossBombExplode_Grid(Coordinate coordinate, float delay, out CrossBomb crossBomb)
    {
        crossBomb = null;

        Cube cube = GetCubeOnGrid<Cube>(coordinate);

        bool isSomethingThere = cube != null && !(cube is Player);

        if (!isSomethingThere)
        {
            StartCoroutine(DelayPlayParticle(coordinate.ToVector3() + tableOffset, delay));

            return false;
        }
        else
        {
            RemoveCubeFromAllCubeList(cube);

            if (cube is Bomb)
            {
                Bomb bomb = (Bomb)cube;

                bomb.PlayPopOutAnimation(slideMoveDuration / 5f, delay);
            }

            if (cube is CrossBomb)
            {
                crossBomb = (CrossBomb)cube;
            }

            if (cube is Block)
            {
                Block block = (Block)cube;

                block.PlayPopOutAnimation(slideMoveDuration / 5f, delay);

                if (block.isBonus)
                {
                    SpawnCrossBombAtCoordinate(block.coordinate);
                }
            }

            StartCoroutine(BombDisapear(delay, "+ 1", bombFloatingTextColor, coordinate.ToVector3() + tableOffset, 8f));
            return true;
        }
    }

    IEnumerator DelayPlayParticle(Vector3 position, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayCubeDestroyParticles(position);
    }



    /// <summary>
    /// Clears every row and column that is full of blocks. Each block on a full line is shrunk,
    /// flashed, flattened into the floor and replaced by a bomb, or by a cross bomb if it was a
    /// bonus block; CleanBlocks returns the blocks to the pool later. Example: with gameSize 5 and
    /// blocks in all five cells of the line x = 2, those five become bombs.
    /// </summary>
    IEnumerator CheckLine()
    {
        List<Coordinate> clearList = new List<Coordinate>();

        for (int i = 0; i < gameSize; i++)
        {
            for (int j = 0; j < gameSize; j++)
            {
                clearList.Add(new Coordinate(i, j));
            }
        }

        // badX collects each x whose line has a cell without a block, and badY each such y. An x
        // or y missing from its list therefore marks a full line.
        List<int> badX = new List<int>();
        List<int> badY = new List<int>();

        for (int i = 0; i < gameSize; i++)
        {
            for (int j = 0; j < gameSize; j++)
            {
                Coordinate check = new Coordinate(i, j);
                Cube cube;
                bool checkBlockResult = GetIfCubeOnGrid<Block>(check, out cube);

                if (!checkBlockResult)
                {
                    if (!badX.Contains(i))
                    {
                        badX.Add(i);
                    }

                    if (!badY.Contains(j))
                    {
                        badY.Add(j);
                    }
                }
            }
        }


        // Keeps the cells on at least one full line. A cell where two full lines cross appears
        // only once, so its block is converted once.
        clearList = clearList.Where(c => (!badX.Contains(c.x) || !badY.Contains(c.y)) && !GetIfGridWalkable(c)).ToList();

        bool isMatch = clearList.Count > 0;

        if (isMatch)
        {
            List<Block> needToClean = new List<Block>();

            for (int i = 0; i < clearList.Count; i++)
            {
                bool checkBlockResult = GetIfCubeOnGrid<Block>(clearList[i], out Cube cube);

                if (checkBlockResult)
                {
                    cube.transform.DOScale(new Vector3(1, 1, 1), tweenOutDuration * 0.33f).SetEase(tweenOutCurve);
                    needToClean.Add((Block)cube);
                    // Removed from allCube before any animation, so the new bombs spawned below
                    // are the only cubes the board sees at these cells.
                    RemoveCubeFromAllCubeList(cube);
                }

            }

            // The sequence uses a third of tweenOutDuration to settle, a third to flash and half
            // to sink. CleanBlocks then waits the full tweenOutDuration before pooling, so the
            // sink has finished.
            yield return new WaitForSeconds(tweenOutDuration * 0.33f);

            for (int i = 0; i < needToClean.Count; i++)
            {
                Block block = needToClean[i];

                block.DOFlash(2, tweenOutDuration * 0.33f);
            }
            yield return new WaitForSeconds(tweenOutDuration * 0.33f);

            for (int i = 0; i < needToClean.Count; i++)
            {
                Block block = needToClean[i];

                block.transform.DOScale(new Vector3(1, 0, 1), tweenOutDuration * 0.5f).SetEase(tweenOutCurve);
                block.transform.DOMoveY(-0.51f, tweenOutDuration * 0.5f).SetEase(tweenOutCurve);
                if (block.isBonus)
                {
                    SpawnCrossBombAtCoordinate(block.coordinate);
                }
                else
                {
                    SpawnBombAtCoodinate(block.coordinate);
                }
                PlayCubeDestroyParticles(block.transform.position);

                PerlinShaker.ShakePosition(mainCamera.transform, lD_magnetude, lD_duration, lD_motion, lD_isSexy, false, lD_ease);
            }

            AudioManager.PlaySFX(linePopSFX, AudioManager.AudioOutput.Sfx);
            // Started without waiting, so the turn goes on while the sinking tween plays.
            StartCoroutine("CleanBlocks", needToClean.ToArray());
        }

        clearList.Clear();
    }

    IEnumerator CleanBlocks(Block[] needToClean)
    {
        yield return new WaitForSeconds(tweenOutDuration);

        for (int i = 0; i < needToClean.Length; i++)
        {
            Block b = needToClean[i];

            CubeObjectPool.Push(b);
        }
    }


    /// <summary>
    /// True when the line with the same x or the line with the same y is completely filled with
    /// blocks. Unity's object-to-bool conversion makes a null lookup count as false.
    /// </summary>
    bool IsCoordinateIsMatch(Coordinate coordinate)
    {

        int x = 0;
        int y = 0;
        for (int i = 0; i < gameSize; i++)
        {
            Coordinate checkPointHori = new Coordinate(coordinate.x, i);

            if (GetCubeOnGrid<Block>(checkPointHori))
            {
                x++;
            }

            Coordinate checkPointVert = new Coordinate(i, coordinate.y);

            if (GetCubeOnGrid<Block>(checkPointVert))
            {
                y++;
            }

        }

        return (x == gameSize || y == gameSize);
    }

    /// <summary>
    /// A cell is walkable when it is on the board and holds neither a block nor the player; bombs
    /// and cross bombs do not block it.
    /// </summary>
    private bool GetIfGridWalkable(Coordinate coordinate)
    {
        bool inside = CheckIfInsideGameSize(coordinate);

        if (!inside)
        {
            return false;
        }
        else
        {
            bool block = GetIfCubeOnGrid<Block>(coordinate);
            bool player = GetIfCubeOnGrid<Player>(coordinate);

            return !block && !player;
        }
    }
    #endregion

    #region Get Instance

    /// <summary>
    /// Linear scan of allCube that returns the first cube of type T at the coordinate. On a miss
    /// the result is false and cube holds the last entry scanned, or null for an empty list, so
    /// read cube only after a true result.
    /// </summary>
    private bool GetIfCubeOnGrid<T>(Coordinate coordinate, out Cube cube)
    {
        cube = null;
        for (int i = 0; i < allCube.Count; i++)
        {
            cube = allCube[i];
            if (cube is T)
            {
                if (cube.coordinate == coordinate)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same scan, without the out value.
    /// </summary>
    private bool GetIfCubeOnGrid<T>(Coordinate coordinate)
    {
        for (int i = 0; i < allCube.Count; i++)
        {
            Cube cube = allCube[i];
            if (cube is T)
            {
                if (cube.coordinate == coordinate)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same scan, returning the cube itself or null.
    /// </summary>
    private Cube GetCubeOnGrid<T>(Coordinate coordinate)
    {
        for (int i = 0; i < allCube.Count; i++)
        {
            Cube cube = allCube[i];
            if (cube is T)
            {
                if (cube.coordinate == coordinate)
                {
                    return cube;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Both components must lie between 0 and gameSize - 1. For gameSize 5, (4, 0) is inside while
    /// (5, 0) and (-1, 2) are not.
    /// </summary>
    private bool CheckIfInsideGameSize(Coordinate coordinate)
    {
        return Mathf.Max(coordinate.x, coordinate.y) < gameSize && Mathf.Min(coordinate.x, coordinate.y) >= 0;
    }


    /// <summary>
    /// Collects every cube of type T, in allCube order.
    /// </summary>
    private Cube[] GetAllCubesByType<T>()
    {
        List<Cube> result = new List<Cube>();

        for (int i = 0; i < allCube.Count; i++)
        {
            Cube cube = allCube[i];
            if (cube is T)
            {
                result.Add(cube);
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Returns the first cross bomb in allCube order, or null. BombAllLeftCrossBombs calls it again
    /// after each explosion.
    /// </summary>
    CrossBomb GetCrossBomb()
    {
        Cube[] bombs = GetAllCubesByType<CrossBomb>();

        if (bombs.Length > 0)
        {
            return (CrossBomb)bombs[0];
        }

        return null;
    }
    #endregion

    #region Update Managements
    /// <summary>
    /// Each frame runs the audio and time-scale smoothing, then eases the glow toward
    /// targetGlowIntensity by 5% per 1/60 s, independent of frame rate. Bloom intensity is e^glow -
    /// 1, so a glow of 0.5 gives about 0.65 and 0.85 about 1.34.
    /// </summary>
    public void Update()
    {
        AdjustAudio();

        lastGlowIntesity = Mathf.Lerp(lastGlowIntesity, targetGlowIntensity, 1f - Mathf.Pow(0.95f, Time.deltaTime * 60f));

        var bloomIntensity = Mathf.Exp(lastGlowIntesity) - 1;
        FxProNS.BloomHelper.Mat.SetFloat("_BloomIntensity", bloomIntensity);
    }
    #endregion

    #region VFX Management
    /// <summary>
    /// Sets the glow target and the scene particle emission for the high-score state: 0.85 and
    /// emitRate.y in a high-score game, 0.5 and emitRate.x otherwise.
    /// </summary>
    void UpdateSceneVFX()
    {
        targetGlowIntensity = isHighScore ? 0.85f : 0.5f;

        var emitModule = scenePar.emission;
        emitModule.rateOverTime = (isHighScore ? emitRate.y : emitRate.x);
    }
    #endregion

    #region Audio management
    /// <summary>
    /// Crossfades the title and game music toward gameMusicState and bends each track's pitch with
    /// its volume. It also low-passes the filters as time slows, and steps Time.timeScale toward 0
    /// while paused and toward 1 otherwise.
    /// </summary>
    void AdjustAudio()
    {
        var progress = 1f - Mathf.Pow(0.95f, Time.deltaTime * Time.timeScale * 60f);

        float volume_title = 0;
        float volume_game = 0;

        volume_title = gameMusicState ? 0 : 1;
        volume_game = 1 - volume_title;

        titleMusicSource.volume = Mathf.Lerp(titleMusicSource.volume, volume_title, progress);
        gameMusicSource.volume = Mathf.Lerp(gameMusicSource.volume, volume_game, progress);

        // Disables a source once it has faded almost to silence.
        gameMusicSource.enabled = !(volume_game == 0 && gameMusicSource.volume <= 0.01f);
        titleMusicSource.enabled = !(volume_title == 0 && titleMusicSource.volume <= 0.011f);

        float timeScalePitchWeight = 0;

        // With timeScalePitchWeight at 0, sumTimeScale is always 1, so a paused track keeps normal
        // pitch.
        var pitchControl = 1 - timeScalePitchWeight;

        var sumTimeScale = Time.timeScale * timeScalePitchWeight + pitchControl;

        if (isPause)
        {
            titleMusicSource.pitch = Mathf.Lerp(0f, 1f, sumTimeScale);
            gameMusicSource.pitch = Mathf.Lerp(0f, 1f, sumTimeScale);
        }
        else
        {
            // While not paused, pitch follows volume. The title track goes from pitch 3 at silence
            // to 1 at full volume, and the game track from 0.33 to 1.
            titleMusicSource.pitch = Mathf.Lerp(3f, sumTimeScale, titleMusicSource.volume);
            gameMusicSource.pitch = Mathf.Lerp(0.33f, sumTimeScale, gameMusicSource.volume);
        }

        var cutOffMin = 500f;
        var cutOffMax = 22000f;

        // Example: a time scale of 0.5 gives a cutoff of 11250 Hz. At exactly 1 the cutoff equals
        // 22000 and the filters are switched off.
        float cutOffFrequency = Mathf.Lerp(cutOffMin, cutOffMax, Time.timeScale);

        for (int i = 0; i < lowPassFilters.Length; i++)
        {
            if (cutOffFrequency == cutOffMax)
            {
                lowPassFilters[i].enabled = false;
            }
            else
            {
                lowPassFilters[i].enabled = true;
                lowPassFilters[i].cutoffFrequency = cutOffFrequency;
            }
        }

        float targetTimeScale = isPause ? 0 : 1;

        // Moves 0.05 per frame, so a pause ramps down in about 20 frames. The clamp keeps the
        // scale at 0.01 or more, which also keeps FadeLoadingPanel's division by it finite.
        float direction = inputCap * Mathf.Sign(targetTimeScale - Time.timeScale);

        Time.timeScale = Mathf.Clamp(Time.timeScale + direction, 0.01f, 1);
    }
    #endregion

    #region Title Method
    public void OnGameStart()
    {
        isGameStart = true;
    }

    /// <summary>
    /// Shows the loading panel and starts a purchase. OnPuchasedEnd closes the panel when the
    /// result comes back.
    /// </summary>
    public void OnRemoveAds()
    {
        ShowLoadingPanel();

        Lanvano_TapTapController.RegistCallBack(OnPuchasedEnd);
        Lanvano_TapTapController.OnPurchase();
    }

    public void OnRestore()
    {
        ShowLoadingPanel();

        Lanvano_TapTapController.RegistCallBack(OnPuchasedEnd);
        Lanvano_TapTapController.OnRestore();
    }

    /// <summary>
    /// On success the user becomes VIP, the banner is dismissed and scene 0 is reloaded. On failure
    /// only the panel closes.
    /// </summary>
    void OnPuchasedEnd(bool result)
    {
        CloseLoadingPanel();

        if (result)
        {
            AdManager.SetVIP(true);
            AdManager.DismissBanner();

            SceneManager.LoadScene(0);
        }
    }

    /// <summary>
    /// Hides the remove-ads button for VIP users. The method is static but reads the instance set
    /// in Awake.
    /// </summary>
    public static void RefreshRemoveAdsButtonView()
    {
        instance.removeAdsButton.SetActive(!AdManager.isVIP);
    }

    public void OnSwitchMute()
    {
        // Toggles the global listener volume between 0 and 1; any value above 0 counts as on and
        // becomes 0.
        AudioListener.volume = AudioListener.volume > 0 ? 0 : 1;
    }

    public void OnOpenURL(string url)
    {
        Application.OpenURL(url);
    }
    #endregion

    #region Animation In Game
    public void OnChangeUI(int state)
    {
        uiAnimator.SetInteger(UIParameter, state);
    }

    /// <summary>
    /// Only sets the flag and the UI state. AdjustAudio then ramps time down, and InputManager
    /// discards swipes.
    /// </summary>
    public void OnPuase()
    {
        isPause = true;
        OnChangeUI((int)UIState.G_Option);
    }

    public void OnResume()
    {
        isPause = false;
        OnChangeUI((int)UIState.Game);
    }

    public void OnOpenMenuOption()
    {
        OnChangeUI((int)UIState.M_Option);
        isPause = true;
    }

    public void OnBackToMenu()
    {
        // Clearing the flag makes the next title pass play the normal title sound.
        isHighScore = false;
        OnChangeUI((int)UIState.Menu);
        isPause = false;
    }

    public void OnGiveUpGame()
    {
        // Sets the flag that the game coroutines poll, and resumes so the time scale returns to 1
        // while they finish.
        isGiveUpGame = true;
        OnResume();
    }

    public void OnShowTutorial()
    {
        tutorialAnimator.gameObject.SetActive(true);
        tutorialAnimator.Play("Show");
        tutorialAnimator.SetBool(tutorialAnimatorKey, true);
    }

    public void OnCloseTutorial()
    {
        tutorialAnimator.SetBool(tutorialAnimatorKey, false);
    }
    #endregion

    void PlayCubeDestroyParticles(Vector3 position)
    {
        // Each burst runs in its own coroutine, which returns the particle system to the pool when
        // it stops playing.
        StartCoroutine("ParticleManager", position);
    }

    IEnumerator ParticleManager(Vector3 position)
    {
        ParticleSystem par = CubeParticlePoolPop();
        par.transform.position = position;
        par.Play();

        while(par.isPlaying)
        {
            yield return null;
        }

        CubeParticlePoolPush(par);
    }

    /// <summary>
    /// Reuses a pooled system or instantiates a copy of cubeParticle. Pooled systems are never
    /// destroyed, so the pool grows to the largest number of bursts that overlapped.
    /// </summary>
    ParticleSystem CubeParticlePoolPop()
    {
        ParticleSystem par = null;

        if (cubeParticlePool.Count > 0)
        {
            par = cubeParticlePool.Dequeue();
        }
        else
        {
            par = Instantiate(cubeParticle);
        }

        par.gameObject.SetActive(true);

        return par;
    }

    void CubeParticlePoolPush(ParticleSystem par)
    {
        cubeParticlePool.Enqueue(par);
        par.gameObject.SetActive(false);
    }

    #region Loading Panel
    public void ShowLoadingPanel()
    {
        // Does nothing while a panel is already shown. The coroutine sets isShowingLoadingPanel
        // before its first yield, so the flag is already true when this call returns.
        if (!isShowingLoadingPanel)
        {
            StartCoroutine("LoadingPanelState");
        }
    }

    public void CloseLoadingPanel()
    {
        isShowingLoadingPanel = false;
    }

    /// <summary>
    /// Fades in over 0.3 s, holds until CloseLoadingPanel clears the flag, then fades out over 0.3
    /// s. A close during the fade-in makes the fade-out start right after it.
    /// </summary>
    IEnumerator LoadingPanelState()
    {
        isShowingLoadingPanel = true;
        loadingPanel.gameObject.SetActive(true);

        yield return StartCoroutine(FadeLoadingPanel(0f, 1f, 0.3f));

        while (isShowingLoadingPanel)
        {
            yield return null;
        }

        yield return StartCoroutine(FadeLoadingPanel(1f, 0f, 0.3f));

        loadingPanel.gameObject.SetActive(false);
    }
    #endregion

    Vector3 Coordinate2TableVector3(Coordinate coordinate)
    {
        // Board coordinate expressed in the environment's parent space, with the environment's
        // local position as the origin.
        return environment.localPosition + coordinate.ToVector3();
    }

    IEnumerator FadeLoadingPanel(float startAlpha, float targetAlpha, float duration)
    {
        float speed = 1 / duration;
        float progress = 0;

        loadingPanel.alpha = startAlpha;

        while (progress < 1)
        {
            // Dividing by Time.timeScale keeps the fade at its real duration while a pause has
            // slowed time. Progress can overshoot 1, so the alpha is set exactly to the target
            // after the loop.
            progress += speed * Time.deltaTime / Time.timeScale;

            var easeProgress = DOVirtual.EasedValue(0, 1, progress, Ease.InOutCubic);

            loadingPanel.alpha = Mathf.Lerp(startAlpha, targetAlpha, easeProgress);
            yield return null;
        }

        loadingPanel.alpha = targetAlpha;
    }
}
