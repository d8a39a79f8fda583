/*
 * Runs an enemy through its life. init resets HP and per-life state. Each Update calls onUpdate
 * for speed, hit tint, the HP display and timed scene-effect damage, and then moves the object.
 * Player bullets arrive through onCollide, and all damage goes into onDoDamage; when HP reaches
 * zero it runs doDestroy (explosion, despawn, drops, score, EXP) and then onDestroy. Drops combine
 * a coin or gem roll with power-up countdowns kept on GameDataCenter rather than on the enemy.
 * Shots take bullets from an optional prefilled pool or spawn new ones, then aim and time them
 * from scene settings.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class Enemy : AIEntity
{
    /// <summary>
    /// onInitAttributes overwrites this from the spawn level whenever a SceneEngine_Play instance
    /// exists, so the inspector value only holds outside that scene.
    /// </summary>
    public float MAX_HP;
    public int ELEMENT_TYPE = -1;
    protected Vector3 m_explodeOffset = Vector3.zero;
    public Vector3 m_shootOffset = Vector3.zero;

    public bool SHOW_HP = false;
    public float HP_INDICATOR_X = 0f;
    public float HP_INDICATOR_Y;

    public string Name { get; set; }
    public int LV;
    public int EXP;

    public bool SPAWN_POWERUP = false;
    public int MIN_DIAMONDS_SPAWNED = 2;
    public int MAX_DIAMONDS_SPAWNED = 3;
    /// <summary>
    /// doScoreAddition scores a value of zero as 100.
    /// </summary>
    public int SCORE;

    public bool BULLET_AIM_TO_PLAYER = false;
    public bool BULLET_FACE_TO_PLAYER_ON_INIT = false;
    public bool BULLET_FACE2PLAYER_DOWNWARD_ALIGNMENT = false;

    public bool SET_BULLET_SPEED = false;
    public float BULLET_SPEED = 0.5f;

    public Transform BULLET;
    public AudioSource SHOOT_SFX;

    public bool USE_BULLET_POOL;
    /// <summary>
    /// Read once in onAwake to prefill the pool; onShoot fires nothing while the pool list is
    /// empty.
    /// </summary>
    public int BULLET_POOL_SIZE = 25;

    public Transform EXPLODE;
    public float EXPLODE_Z_OFFSET = 5;
    public AudioSource EXPLODE_SFX;
    public AudioSource HIT_SFX;

    protected Tweener m_tweener;
    /// <summary>
    /// init sets this to true. While it is false, player bullets still flash the enemy and show its
    /// HP bar but deal no damage.
    /// </summary>
    protected bool m_isDestroyable;
    /// <summary>
    /// init refills this from MAX_HP and doDestroy sets it to 0. A value at or below zero marks the
    /// enemy as dead for onDoDamage, onCollide and onGetDamaged.
    /// </summary>
    protected float m_curHP;
    /// <summary>
    /// One-frame flag: showDamagedColor sets it and the next updateShowingDamagedColor consumes it.
    /// </summary>
    protected bool m_showingDamagedColor;
    protected Renderer m_renderer;
    /// <summary>
    /// Created only when USE_BULLET_POOL is set; every pooled bullet holds a reference to this same
    /// list through AffiliatedBulletPool.
    /// </summary>
    protected List<Transform> m_bulletPool;

    /// <summary>
    /// Percentage text child. It is spawned on the first init with SHOW_HP and kept across later
    /// inits of a reused enemy.
    /// </summary>
    private Transform m_hpIndicator;
    /// <summary>
    /// Target percentage, shown percentage and SmoothDamp velocity for the text; init resets them
    /// to 100, 100 and 0.
    /// </summary>
    private float m_destHPPerc;
    private float m_curHPPerc;
    private float m_hpSpeed;

    /// <summary>
    /// True while m_hpInst is a bar spawned by onGetDamaged; clearThisActor despawns that bar and
    /// clears the flag.
    /// </summary>
    private bool m_ownHP;
    private EnemyHP m_hpInst;

    /// <summary>
    /// Per-enemy stamps that updateExtraDamage compares with the scene's last trigger times; init
    /// zeroes them so a reused enemy can be hit again.
    /// </summary>
    private float m_superWeaponLastTime;
    private float m_lightScatterLastTime;
    private float m_lightningLastTime;
    /// <summary>
    /// Statics shared by all enemies, loaded from GameDataCenter.D by the first Start that finds
    /// the interval still near zero.
    /// </summary>
    private static float s_superWeaponDamageInterval;
    private static float s_superWeaponDamage;
    private static float s_lightScatterDamage;
    private static float s_lightningDamage;

    /// <summary>
    /// Prefills the pool before any shot, placing each bullet at the enemy's position and hiding it
    /// until onShoot takes it. init later replaces m_initSpeed with the scene's
    /// ChallengeEnemySpeed.
    /// </summary>
    protected void onAwake()
    {
        if (USE_BULLET_POOL)
        {
            m_bulletPool = new List<Transform>();
            for (int i = 0; i < BULLET_POOL_SIZE; i++)
            {
                Transform t = spawn("EnemyWeapon", BULLET, transform.position);
                t.gameObject.SetActive(false);
                m_bulletPool.Add(t);
                BulletEnemy bc = t.gameObject.GetComponent<BulletEnemy>();
                bc.AffiliatedBulletPool = m_bulletPool;
            }
        }
        m_initSpeed = SPEED;
    }

    void Awake()
    {
        onAwake();
    }

    /// <summary>
    /// Deals damage equal to the remaining HP, so onDoDamage reaches zero and runs the death path.
    /// On an enemy that is already dead, onDoDamage returns early, yet this method still reports
    /// true.
    /// </summary>
    public virtual bool sufferImmediateDeathMagic()
    {
        onDoDamage(m_curHP);
        showDamagedColor();
        onGetDamaged();
        return true;
    }

    /// <summary>
    /// Only sets the flag; the tint is applied on the next onUpdate and lasts for a single frame.
    /// </summary>
    public void showDamagedColor()
    {
        m_showingDamagedColor = true;
    }
    /// <summary>
    /// Undoes init's registration in BulletTraceTargets and stops any running tween; clearThisActor
    /// calls it before despawning.
    /// </summary>
    public override void onDeactive()
    {
        if (m_tweener != null)
        {
            HOTween.Kill(m_tweener);
        }
        SceneEngine_Playable.CurrentScene.BulletTraceTargets.Remove(transform);
    }
    public float getCurHP()
    {
        return m_curHP;
    }
    /// <summary>
    /// onDoDamage calls this right after doDestroy, once per death.
    /// </summary>
    public virtual void onDestroy()
    {
        GameDataCenter.getInstance().Kills++;
    }

    /// <summary>
    /// Death sequence: zeroes HP and plays the explosion at the current position. It then despawns
    /// the actor, spawns drops at that same position, and adds score and EXP.
    /// </summary>
    public virtual void doDestroy()
    {
        m_curHP = 0;
        AudioPlayer.getInstance().playSFX(EXPLODE_SFX);
        doExplode();
        clearThisActor();
        onSpawnBonus();
        doScoreAddition();

        AttributeManager.getInstance().ExpEaten += EXP;
    }
    /// <summary>
    /// Needs a BoxCollider on the object and resizes it to fixed local values.
    /// </summary>
    protected void createSmallBoxCollider()
    {
        BoxCollider coll = base.gameObject.GetComponent<BoxCollider>();
        coll.center = new Vector3(0.01f, 0.67f, 0f);
        coll.size = new Vector3(0.99f, 1.3f, 0.1f);
    }
    /// <summary>
    /// The base version only deactivates the object; Enemy2 returns it to its pool instead.
    /// </summary>
    protected virtual void onDespawn()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// GetComponent&lt;AIEntity&gt; finds an AIEntity on this object, so the virtual onDeactive
    /// runs before the despawn. The HP bar is despawned last, only if this enemy owns one.
    /// </summary>
    protected virtual void clearThisActor()
    {
        AIEntity c = base.gameObject.GetComponent<AIEntity>();
        c.onDeactive();
        onDespawn();

        if (m_ownHP)
        {
            despawn("Effect", m_hpInst.transform);
            m_ownHP = false;
        }

    }
    protected virtual void doExplode()
    {
        SceneEngine_Play.getInstance().playExplodeEffect(EXPLODE, transform.position, Vector3.zero);
    }

    /// <summary>
    /// Death runs doDestroy then onDestroy once HP reaches zero or below; HP goes negative on
    /// overkill. Further calls after death do nothing, so two hits in one frame kill only once.
    /// </summary>
    protected void onDoDamage(float damage)
    {
        if (m_curHP <= 0)
        {
            return;
        }
        m_curHP -= damage;
        if (m_curHP <= 0)
        {
            doDestroy();
            onDestroy();
        }
    }

    /// <summary>
    /// Critical-hit hook. The base returns the remaining HP instead of the bullet damage, so unless
    /// a subclass overrides it, a critical hit empties HP in one blow.
    /// </summary>
    protected virtual float onHandleHitDamage(float damage)
    {
        return m_curHP;
    }

    /// <summary>
    /// Element hook; the base passes damage through unchanged. It runs after the critical hook, so
    /// it sees the critical value.
    /// </summary>
    protected virtual float onHandleElementDamage(float damage)
    {
        return damage;
    }

    /// <summary>
    /// Only colliders tagged PlayerBullet count, and only while the enemy is alive. The IsHit flag
    /// makes each bullet deal damage once, even if it touches another enemy or the same one in a
    /// later frame.
    /// </summary>
    public override void onCollide(GameObject collider, Vector3 contactPos)
    {
        if (collider.tag == "PlayerBullet")
        {
            if (m_curHP > 0)
            {
                if (m_isDestroyable)
                {
                    // ignore any bullet that has been hitting.
                    BulletPlayer bullet = collider.GetComponent<BulletPlayer>();
                    if (!bullet.IsHit)
                    {
                        bullet.IsHit = true;
                    }
                    else
                    {
                        return;
                    }

                    float damage = bullet.DAMAGE;

                    // When the challenge hit sandbox reports a critical, the effect is broadcast
                    // at the enemy's position and the damage goes through onHandleHitDamage.
                    if (SceneEngine_Challenge.getInstance().HitSandbox.TestHappen)
                    {
                        // trigger critical effect
                        DialogMgr.getInstance().broadcastEvent("show_critical_hit_effect", this.transform.position);

                        damage = onHandleHitDamage(damage);
                    }

                    damage = onHandleElementDamage(damage);
                    onDoDamage(damage);
                }
                // Non-destroyable enemies also reach this, so they flash and show a bar without
                // losing HP. After a killing hit, onGetDamaged spawns no new bar because HP is no
                // longer above zero.
                showDamagedColor();
                onGetDamaged();
            }
        }
    }

    /// <summary>
    /// Prepares a spawned or reused enemy. base init runs first, then onInitAttributes, so MAX_HP
    /// is set before HP is refilled from it. Missing explosion, sound and bullet references fall
    /// back to scene or audio defaults. Registering in BulletTraceTargets comes last, and
    /// onDeactive undoes it.
    /// </summary>
    public override void init()
    {
        base.init();
        onInitAttributes();
        m_isDestroyable = true;
        m_curHP = MAX_HP;
        m_initSpeed = SceneEngine_Playable.CurrentScene.ChallengeEnemySpeed;

        if (EXPLODE == null)
        {
            EXPLODE = SceneEngine_Playable.CurrentScene.EXPLODE_ENEMY;
        }

        if (EXPLODE_SFX == null)
        {
            EXPLODE_SFX = AudioPlayer.getInstance().SFX_EXPLODE;
        }

        if (!AIM_TO_PLAYER)
        {
            m_velocity = Vector3.down;
        }

        if (SHOW_HP)
        {
            // The text object survives reuse, so only the first init spawns and parents it; later
            // inits only reset the percentages below.
            if (m_hpIndicator == null)
            {
                m_hpIndicator = spawn("Effect", SceneEngine_Play.getInstance().HP_INDICATOR, Vector3.zero);
                m_hpIndicator.parent = transform;
                m_hpIndicator.localPosition = new Vector3(HP_INDICATOR_X, HP_INDICATOR_Y, -3f);
                m_hpIndicator.gameObject.SetActive(true);
                tk2dTextMesh tm = m_hpIndicator.gameObject.GetComponent<tk2dTextMesh>();
                tm.text = "100%";
            }

            m_curHPPerc = 100;
            m_destHPPerc = 100;
            m_hpSpeed = 0;
        }

        if (BULLET == null)
        {
            BULLET = SceneEngine_Playable.CurrentScene.BULLET_2;
        }

        if (SHOOT_SFX == null)
        {
            SHOOT_SFX = AudioPlayer.getInstance().SFX_SHOOT7;
        }

        m_superWeaponLastTime = 0f;
        m_lightScatterLastTime = 0f;
        m_lightningLastTime = 0f;

        m_ownHP = false;
        m_hpInst = null;
        SceneEngine_Playable.CurrentScene.BulletTraceTargets.Add(transform);
    }

    /// <summary>
    /// onShoot calls this after bullet init. It applies the optional aim at the player, then the
    /// scene's boss bullet speed, then the optional facing.
    /// </summary>
    public virtual void updateBulletDirectionAndSpeed(BulletEnemy sc)
    {
        setBulletAimToPlayer(sc);
        updateBulletSpeed(sc);
        setBulletFaceToPlayerOnInit(sc.transform);
    }
    protected virtual Transform getPrefabHP()
    {
        return SceneEngine_Play.getInstance().ENEMY_HP;
    }
    /// <summary>
    /// Spawns the HP bar on the first damage of a life and parents it so it follows the enemy. It
    /// then pushes the current HP to whichever bar exists.
    /// </summary>
    protected virtual void onGetDamaged()
    {
        // A dead enemy gets no new bar: clearThisActor has already despawned its own.
        if (!m_ownHP && m_curHP > 0)
        {
            m_ownHP = true;
            m_hpInst = spawn("Effect", getPrefabHP(), transform.position).gameObject.GetComponent<EnemyHP>();
            m_hpInst.transform.parent = transform;
            Vector3 pos = m_hpInst.ANCHOR.localPosition;

            m_hpInst.ANCHOR.localPosition = pos;
        }

        if (m_hpInst != null)
        {
            m_hpInst.setHP(m_curHP, MAX_HP);
        }
    }

    /// <summary>
    /// Spawns one pickup at the enemy's position and initialises it; the position is set again
    /// after the spawn.
    /// </summary>
    private BonusEntity_Score onSpawnCoinBonus(Transform bonus)
    {
        Transform instance = spawn("BonusEntity", bonus, transform.position);
        instance.position = transform.position;
        BonusEntity_Score bc = instance.gameObject.GetComponent<BonusEntity_Score>();
        bc.init();
        return bc;
    }

    /// <summary>
    /// Picks the drop kind from the scene's NextPickupBonus. Values 1, 2 and 3 may turn the coin
    /// into a red, green or blue gem at a D-table rate; any other value gives a coin. Example: with
    /// a rate of 30, Random.Range(1, 100) yields 1 to 99, and 29 of those values pass. Double coins
    /// doubles only coin drops, and the method returns the last pickup spawned.
    /// </summary>
    protected virtual BonusEntity_Score onSpawnCoinOrGem()
    {
        int bonusIndex = SceneEngine_Challenge.getInstance().NextPickupBonus;
        Transform bonus = SceneEngine_Play.getInstance().BONUS_COIN;
        int total = 1;

        bool gemDropped = false;
        if (bonusIndex == 1)
        {
            int p = Random.Range(1, 100);
            if (p < (int)GameDataCenter.D["g_d_r_r"])
            {
                bonus = SceneEngine_Play.getInstance().BONUS_GEM_RED;
                gemDropped = true;
            }
        }
        else if (bonusIndex == 2)
        {
            int p = Random.Range(1, 100);
            if (p < (int)GameDataCenter.D["g_d_r_g"])
            {
                bonus = SceneEngine_Play.getInstance().BONUS_GEM_GREEN;
                gemDropped = true;
            }
        }
        else if (bonusIndex == 3)
        {
            int p = Random.Range(1, 100);
            if (p < (int)GameDataCenter.D["g_d_r_b"])
            {
                bonus = SceneEngine_Play.getInstance().BONUS_GEM_BLUE;
                gemDropped = true;
            }
        }

        if (!gemDropped && SceneEngine_Play.getInstance().DoubleCoinsEffectTime > 0)
        {
            total = 2;
        }

        BonusEntity_Score bc = null;
        for (int i = 0; i < total; i++)
        {
            bc = onSpawnCoinBonus(bonus);
        }

        return bc;
    }

    /// <summary>
    /// Both drop checks roll 1 to 99, because the int upper bound is exclusive, and pass below a
    /// D-table rate. Subclasses can override them to change the drop odds.
    /// </summary>
    protected virtual bool checkProbSpeicalDrop()
    {
        int p = Random.Range(1, 100);
        return p < (int)GameDataCenter.D["sp_d_r_sp"];
    }

    protected virtual bool checkProbGearDrop()
    {
        int p = Random.Range(1, 100);
        return p < (int)GameDataCenter.D["sp_d_r_g"];
    }

    /// <summary>
    /// A value of -1 means no drop index. Each index that is set gets its own roll, and both use
    /// the same special-item prefab, differing only in IndexInGeneratedList.
    /// </summary>
    protected void onSpawnSpecial(int specialDrop, int gearDrop)
    {
        if (specialDrop != -1)
        {
            if (checkProbSpeicalDrop())
            {
                Transform instance = spawn("BonusEntity", SceneEngine_Play.getInstance().POWERUP_SPECIAL_ITEM, transform.position);
                instance.position = transform.position;
                BonusEntity_SpecialItem bc = instance.gameObject.GetComponent<BonusEntity_SpecialItem>();
                bc.IndexInGeneratedList = specialDrop;
                bc.init();
            }
        }

        if (gearDrop != -1)
        {
            if (checkProbGearDrop())
            {
                Transform instance = spawn("BonusEntity", SceneEngine_Play.getInstance().POWERUP_SPECIAL_ITEM, transform.position);
                instance.position = transform.position;
                BonusEntity_SpecialItem bc = instance.gameObject.GetComponent<BonusEntity_SpecialItem>();
                bc.IndexInGeneratedList = gearDrop;
                bc.init();
            }
        }
    }

    /// <summary>
    /// Takes both drop indices from Inventory.
    /// </summary>
    protected virtual void onSpawnSpecial()
    {
        int specialDrop = Inventory.getInstance().MonsterSpecialDrop;
        int gearDrop = Inventory.getInstance().MonsterGearDrop;
        onSpawnSpecial(specialDrop, gearDrop);
    }

    /// <summary>
    /// Drops a random number of coins or gems, then advances each power-up countdown. The counters
    /// live on GameDataCenter rather than on the enemy. When a counter reaches its target, it
    /// resets to 0, draws a new target and rolls once against cons_d_r.
    /// </summary>
    protected virtual void onSpawnBonus()
    {
        Transform instance = null;
        // The int overload of Random.Range excludes its upper bound, so the count lies between
        // MIN_DIAMONDS_SPAWNED and MAX_DIAMONDS_SPAWNED minus one.
        int dmNumDropped = Random.Range(MIN_DIAMONDS_SPAWNED, MAX_DIAMONDS_SPAWNED);
        for (int i = 0; i < dmNumDropped; i++)
        {
            onSpawnCoinOrGem();
        }

        GameDataCenter gdc = GameDataCenter.getInstance();
        int roll = 1;

        // Example: after a reset with a Rush target of 25, the 25th call triggers the roll. A miss
        // still resets the counter, so the next chance waits for a fresh target of 10 to 39.
        if (++gdc.RushSpawnCounter >= GameDataCenter.getInstance().RushNextSpawnCount)
        {
            GameDataCenter.getInstance().RushSpawnCounter = 0;
            GameDataCenter.getInstance().RushNextSpawnCount = Random.Range(10, 40);
            roll = Random.Range(1, 100);
            if (roll < (int)GameDataCenter.D["cons_d_r"])
            {
                instance = spawn("BonusEntity", SceneEngine_Play.getInstance().POWERUP_RUSH, transform.position);
                instance.position = transform.position;
                BonusEntity_Rush bc = instance.gameObject.GetComponent<BonusEntity_Rush>();
                bc.init();
            }
        }

        if (++gdc.MagnetSpawnCounter >= GameDataCenter.getInstance().MagnetNextSpawnCount)
        {
            GameDataCenter.getInstance().MagnetSpawnCounter = 0;
            GameDataCenter.getInstance().MagnetNextSpawnCount = Random.Range(20, 50);
            roll = Random.Range(1, 100);
            if (roll < (int)GameDataCenter.D["cons_d_r"])
            {
                instance = spawn("BonusEntity", SceneEngine_Play.getInstance().POWERUP_MAGNET, transform.position);
                instance.position = transform.position;
                BonusEntity_Magnet bc = instance.gameObject.GetComponent<BonusEntity_Magnet>();
                bc.init();
            }
        }

        if (++gdc.PowerStarSpawnCounter >= GameDataCenter.getInstance().PowerStarNextSpawnCount)
        {
            GameDataCenter.getInstance().PowerStarSpawnCounter = 0;
            GameDataCenter.getInstance().PowerStarNextSpawnCount = Random.Range(30, 60);
            roll = Random.Range(1, 100);
            if (roll < (int)GameDataCenter.D["cons_d_r"])
            {
                instance = spawn("BonusEntity", SceneEngine_Play.getInstance().POWERUP_POWER_STAR, transform.position);
                instance.position = transform.position;
                BonusEntity_PowerStar bc = instance.gameObject.GetComponent<BonusEntity_PowerStar>();
                bc.init();
            }
        }

        if (++gdc.DoubleCoinsSpawnCounter >= GameDataCenter.getInstance().DoubleCoinsNextSpawnCount)
        {
            GameDataCenter.getInstance().DoubleCoinsSpawnCounter = 0;
            GameDataCenter.getInstance().DoubleCoinsNextSpawnCount = Random.Range(10, 40);
            roll = Random.Range(1, 100);
            if (roll < (int)GameDataCenter.D["cons_d_r"])
            {
                instance = spawn("BonusEntity", SceneEngine_Play.getInstance().POWERUP_DOUBLE_COINS, transform.position);
                instance.position = transform.position;
                BonusEntity_DoubleCoins bc = instance.gameObject.GetComponent<BonusEntity_DoubleCoins>();
                bc.init();
            }
        }

        if (++gdc.DoubleScoreSpawnCounter >= GameDataCenter.getInstance().DoubleScoreNextSpawnCount)
        {
            GameDataCenter.getInstance().DoubleScoreSpawnCounter = 0;
            GameDataCenter.getInstance().DoubleScoreNextSpawnCount = Random.Range(20, 50);
            roll = Random.Range(1, 100);
            if (roll < (int)GameDataCenter.D["cons_d_r"])
            {
                instance = spawn("BonusEntity", SceneEngine_Play.getInstance().POWERUP_DOUBLE_SCORE, transform.position);
                instance.position = transform.position;
                BonusEntity_DoubleScore bc = instance.gameObject.GetComponent<BonusEntity_DoubleScore>();
                bc.init();
            }
        }

        if (++gdc.LightningSpawnCounter >= GameDataCenter.getInstance().LightningNextSpawnCount)
        {
            GameDataCenter.getInstance().LightningSpawnCounter = 0;
            GameDataCenter.getInstance().LightningNextSpawnCount = Random.Range(30, 60);
            roll = Random.Range(1, 100);
            if (roll < (int)GameDataCenter.D["cons_d_r"])
            {
                instance = spawn("BonusEntity", SceneEngine_Play.getInstance().POWERUP_LIGHTNING, transform.position);
                instance.position = transform.position;
                BonusEntity_Lightning bc = instance.gameObject.GetComponent<BonusEntity_Lightning>();
                bc.init();
            }
        }

        if (++gdc.FireballSpawnCounter >= GameDataCenter.getInstance().FireballNextSpawnCount)
        {
            GameDataCenter.getInstance().FireballSpawnCounter = 0;
            GameDataCenter.getInstance().FireballNextSpawnCount = Random.Range(30, 60);
            roll = Random.Range(1, 100);
            if (roll < (int)GameDataCenter.D["cons_d_r"])
            {
                instance = spawn("BonusEntity", SceneEngine_Play.getInstance().POWERUP_FIREBALL, transform.position);
                instance.position = transform.position;
                BonusEntity_Fireball bc = instance.gameObject.GetComponent<BonusEntity_Fireball>();
                bc.init();
            }
        }

        // Special and gear drops come last, after all power-up checks.
        onSpawnSpecial();
    }

    /// <summary>
    /// Level range hooks for onInitAttributes. Both return 0 here, so base enemies stay at level 0
    /// until the count table is reached.
    /// </summary>
    protected virtual int startLevel()
    {
        return 0;
    }

    protected virtual int endLevel()
    {
        return 0;
    }

    /// <summary>
    /// Scales the level with how many of this object name have spawned. LV grows linearly from
    /// startLevel toward endLevel across the table count, then jumps to 35. Example with start 0,
    /// end 30 and a table of 10: spawns 1, 5 and 9 give 0, 12 and 24 by integer division, and the
    /// 10th spawn and later give 35. Both dictionaries are indexed by the object name, so a name
    /// missing from either throws.
    /// </summary>
    protected virtual void onInitAttributes()
    {
        SceneEngine_Play spy = SceneEngine_Play.getInstance();
        // Outside the play scene, MAX_HP and EXP keep their inspector values.
        if (spy == null)
        {
            return;
        }

        AttributeManager ac = AttributeManager.getInstance();
        int counter = ++ac.MonsterSpawnCounter[name];
        int tab = spy.MonsterCountTable[name];
        LV = 0;
        if (counter >= tab)
        {
            LV = 35;
        }
        else
        {
            LV = ((counter - 1) * (endLevel() - startLevel()) / tab) + startLevel();
        }

        MAX_HP = ac.getMonsterHP(LV);
        EXP = ac.getMonsterExp(LV);
    }
    /// <summary>
    /// Applies the hit tint for exactly one onUpdate after showDamagedColor, then clears it. It
    /// needs m_renderer, which Start looks up among the named child models.
    /// </summary>
    protected virtual void updateShowingDamagedColor()
    {
        if (m_showingDamagedColor)
        {
            m_showingDamagedColor = false;
            m_renderer.material.SetColor("_TintColor", new Color(1f, 0.8f, 0.8f, 0f));
        }
        else
        {
            m_renderer.material.SetColor("_TintColor", Color.clear);
        }
    }
    /// <summary>
    /// Only the bottom edge retires an enemy; leaving by the sides or the top does not.
    /// </summary>
    protected override bool checkOutOfBounds()
    {
        return transform.position.y < SceneEngine_Playable.CurrentScene.SCREEN_RIGHT_BOTTOM.position.y;
    }
    protected void setBulletAimToPlayer(BulletEnemy sc)
    {
        if (BULLET_AIM_TO_PLAYER)
        {
            sc.setVelocityTo(SceneEngine_Playable.CurrentScene.getCurrentPlayer().position);
        }
    }

    protected void updateBulletSpeed(GameObject bullet)
    {
        BulletEnemy bc = bullet.GetComponent<BulletEnemy>();
        updateBulletSpeed(bc);
    }

    protected void updateBulletSpeed(BulletEnemy sc)
    {
        sc.setSpeed(SceneEngine_Play.getInstance().BossBulletSpeed);
    }

    /// <summary>
    /// Rotates the bullet so that its up axis, or its down axis when that flag is set, points from
    /// the bullet toward the player.
    /// </summary>
    public void setBulletFaceToPlayerOnInit(Transform a)
    {
        if (BULLET_FACE_TO_PLAYER_ON_INIT)
        {
            Vector3 tranA = SceneEngine_Playable.CurrentScene.getCurrentPlayer().position - a.position;
            a.rotation = Quaternion.FromToRotation(
                BULLET_FACE2PLAYER_DOWNWARD_ALIGNMENT ? Vector3.down : Vector3.up, 
                tranA.normalized);
        }
    }

    /// <summary>
    /// A pooled shot takes the first free bullet and reactivates it at the shoot offset; an empty
    /// pool skips both the shot and its sound. Either way, the bullet is initialised before
    /// direction and speed are applied.
    /// </summary>
    public virtual void onShoot()
    {
        Transform instance = null;
        if (USE_BULLET_POOL)
        {
            if (m_bulletPool.Count <= 0)
            {
                return;
            }

            instance = m_bulletPool[0];
            m_bulletPool.RemoveAt(0);
            instance.gameObject.SetActive(true);
            instance.position = transform.position + m_shootOffset;
        }
        else 
        { 
            instance = spawn("EnemyWeapon", BULLET, transform.position + m_shootOffset); 
        }
        BulletEnemy bc = instance.gameObject.GetComponent<BulletEnemy>();
        bc.init();
        updateBulletDirectionAndSpeed(bc);
        AudioPlayer.getInstance().playSFX(SHOOT_SFX);
    }

    /// <summary>
    /// A SCORE of 0 counts as 100, and double score adds the value again, so 100 becomes 200.
    /// </summary>
    protected void doScoreAddition()
    {
        int score = SCORE;
        if (score == 0)
        {
            score = 100;
        }

        if (SceneEngine_Play.getInstance().DoubleScoreEffectTime > 0)
        {
            score += score;
        }

        GameDataCenter.getInstance().Score += score;
    }

    /// <summary>
    /// Checks inclusive bounds against the two screen corner markers. y grows upward, so the
    /// top-left marker holds the larger y.
    /// </summary>
    protected bool isInScreen()
    {
        return transform.position.x >= SceneEngine_Playable.CurrentScene.SCREEN_LEFT_TOP.position.x
            && transform.position.x <= SceneEngine_Playable.CurrentScene.SCREEN_RIGHT_BOTTOM.position.x
            && transform.position.y <= SceneEngine_Playable.CurrentScene.SCREEN_LEFT_TOP.position.y
            && transform.position.y >= SceneEngine_Playable.CurrentScene.SCREEN_RIGHT_BOTTOM.position.y;
    }

    /// <summary>
    /// Applies scene-wide effects to on-screen enemies by comparing a per-enemy stamp with the
    /// scene's last trigger time. Each hit runs showDamagedColor and onGetDamaged before
    /// onDoDamage, so a bar exists first and is then refreshed with the new HP.
    /// </summary>
    protected void updateExtraDamage()
    {
        if (isInScreen())
        {
            SceneEngine_Play spy = SceneEngine_Play.getInstance();
            if (spy == null)
            {
                return;
            }

            if (spy.SuperWeaponEffectTime > 0f)
            {
                // The stamp is pushed one interval past the scene's time and then counts down by
                // deltaTime each frame; the next hit lands once it drops below the scene time
                // again. Example: with a 0.5 interval and a steady scene time, hits come about
                // every 0.5 seconds while the effect lasts.
                if (m_superWeaponLastTime < spy.SuperWeaponLastTime)
                {
                    m_superWeaponLastTime = spy.SuperWeaponLastTime + s_superWeaponDamageInterval;
                    showDamagedColor();
                    onGetDamaged();
                    onDoDamage(s_superWeaponDamage);
                    if (m_hpInst != null)
                    {
                        m_hpInst.setHP(m_curHP, MAX_HP);
                    }
                }
                else
                {
                    m_superWeaponLastTime -= Time.deltaTime;
                }
            }

            // Light scatter hits once per new scene trigger time, with no interval between hits.
            if (spy.LightScatterEffectTime > 0f
                && m_lightScatterLastTime < spy.LightScatterLastTime)
            {
                m_lightScatterLastTime = spy.LightScatterLastTime;
                showDamagedColor();
                onGetDamaged();
                onDoDamage(s_lightScatterDamage);
                if (m_hpInst != null)
                {
                    m_hpInst.setHP(m_curHP, MAX_HP);
                }
            }

            if (spy.LightningEffectTime > 0)
            {
                if (m_lightningLastTime < spy.LightningLastTime)
                {
                    Transform p = spy.getCurrentPlayer();
                    Vector3 dir = p.position - transform.position;
                    // The dot product of a vector with itself is its squared length, so lightning
                    // reaches enemies within 20 units of the player. An enemy out of range keeps
                    // its stamp and is tried again on each frame.
                    if (Vector3.Dot(dir, dir) < 400f)
                    {
                        // Lightning reuses the super-weapon interval to space its own hits.
                        m_lightningLastTime = spy.LightningLastTime + s_superWeaponDamageInterval;
                        showDamagedColor();
                        onGetDamaged();
                        onDoDamage(s_lightningDamage);
                        if (m_hpInst != null)
                        {
                            m_hpInst.setHP(m_curHP, MAX_HP);
                        }
                    }
                }
                else
                {
                    m_lightningLastTime -= Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Per-frame logic, run by Update before the move. Speed is recomputed every frame as
    /// m_initSpeed times the scene's RushFactor, so a change in that factor takes effect at once.
    /// </summary>
    public override void onUpdate()
    {
        base.onUpdate();
        setSpeed(m_initSpeed * SceneEngine_Playable.CurrentScene.RushFactor);
        updateShowingDamagedColor();

        if (checkOutOfBounds())
        {
            // Despawns the HP bar too, which init would otherwise drop.
            clearThisActor();
        }

        // Needs the indicator spawned by init. The shown percentage only eases downward, toward
        // the target over roughly 0.1 seconds, and is truncated for display. Example: 30 of 60 HP
        // gives a target of 50, so the text steps from 100% toward 50%.
        if (SHOW_HP)
        {
            tk2dTextMesh tm = m_hpIndicator.gameObject.GetComponent<tk2dTextMesh>();
            m_destHPPerc = m_curHP * 100f / MAX_HP;
            if (m_curHPPerc > m_destHPPerc)
            {
                m_curHPPerc = Mathf.SmoothDamp(m_curHPPerc, m_destHPPerc, ref m_hpSpeed, 0.1f);
            }
            tm.text = (int)m_curHPPerc + "%";
        }

        updateExtraDamage();

        // Keeps the child bar upright and at its own size. Its rotation is reset, and its scale
        // cancels the parent's: a parent scale of 2 gives the bar 0.5.
        if (m_ownHP)
        {
            m_hpInst.transform.rotation = Quaternion.identity;
            if (Mathf.Abs(transform.localScale.x - 1) > 0.001f)
            {
                Vector3 hpScale = m_hpInst.transform.localScale;
                hpScale.x = 1f / transform.localScale.x;
                hpScale.y = 1f / transform.localScale.y;
                hpScale.z = 1f / transform.localScale.z;
                m_hpInst.transform.localScale = hpScale;
            }
            else
            {
                m_hpInst.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Takes the tint renderer from the first listed model found under the first child, so the
    /// object needs at least one child. The shared damage values are read by the first Start that
    /// finds the interval still near zero and the table loaded.
    /// </summary>
    void Start()
    {
        string[] arrCheck =
        {
            "Bat_white", "Bat_white001", "Bat_pink", "Bat_green", "Bat_blue", "Bat_red",
        };

        Transform root0 = transform.GetChild(0);
        for (int i = 0; i < arrCheck.Length; i++)
        {
            Transform t = root0.Find(arrCheck[i]);
            if (t != null)
            {
                m_renderer = t.gameObject.GetComponent<SkinnedMeshRenderer>();
                break;
            }
        }

        if (s_superWeaponDamageInterval <= Mathf.Epsilon
            && GameDataCenter.D != null)
        {
            // Unboxing needs the stored type, so each value is unboxed as double and then narrowed
            // to float.
            s_superWeaponDamageInterval = (float)(double)GameDataCenter.D["super_w_i"];
            s_superWeaponDamage = (float)(double)GameDataCenter.D["super_w_d"];
            s_lightScatterDamage = (float)(double)GameDataCenter.D["l_scatter_d"];
            s_lightningDamage = (float)(double)GameDataCenter.D["lightning_d"];
        }
    }
    void Update()
    {
        onUpdate();
        transform.position = getNextPos();
    }
}
