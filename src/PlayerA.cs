/*
 * Fires single straight shots from preallocated bullet lists. Start builds list 0 for the current
 * weapon level and, when the next level is in range, list 1 for the power-star level.
 * onPowerStarUpdate picks which list allocateBullet draws from. While shooting is on, a coroutine
 * takes the front bullet of that list every bulletSpawnInterval seconds, places it above the ship
 * and resets its damage and hit state.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class PlayerA : Player
{
    private const int BULLET_POOL_SIZE = 35;
    
    /// <summary>
    /// 子彈縮放比例
    /// </summary>
	private const float BULLET_SCALE = 6.0f;

    public Transform SHOOT_POS = null;
    private Transform BULLET = null;

    private int m_bulletIndex;

    public void onPowerStarUpdate(bool enabled)
    {
        m_bulletIndex = 0;

        // 查詢LV + 1
        int weaponLevelAddition = 1;
        int weaponLevel = Mathf.Max(1, AttributeManager.getInstance().getSkillLevel(m_dataCenter.PlayerType, 0));
        // This uses the same condition Start uses to build list 1, so index 1 is only selected
        // when that list exists.
        if (enabled && (weaponLevel + weaponLevelAddition <= BULLET_POOL_SIZE))
        {
            m_bulletIndex = 1;
        }
    }

    void Awake()
    {
    }
	
    private void initBullets(int weaponLevel, int index)
    {
        SceneEngine_Play scene = SceneEngine_Play.getInstance();
        GameDataCenter dataCenter = GameDataCenter.getInstance();

        // 開始連續子彈射擊
        BULLET = scene.BULLETS[weaponLevel - 1];
        for (int i = 0; i < BULLET.childCount; ++i)
        {
            Transform child = BULLET.GetChild(i);

            string playerTypeString = (dataCenter.PlayerType + 1).ToString();
            // The material key is player type plus one, then "0", then the child name. Example:
            // PlayerType 0 and child "Core" load "10Core".
            string resKeyName = playerTypeString + "0" + child.name;
            child.gameObject.GetComponent<Renderer>().material = (Resources.Load("Models/Bullet/Materials/" + resKeyName) as Material);
        }

        // 使用PathologicalGame管理Bullet物件 (避免多次實例化的忙碌)
        m_bullets[index] = new System.Collections.Generic.List<Transform>();
        for (int i = 0; i < BULLET_POOL_SIZE; ++i)
        {
            Transform spawn = PoolManager.Pools["PlayerWeapon"].Spawn(BULLET);
            // Bullets are spawned once and kept inactive in the list until allocateBullet hands
            // them out.
            spawn.gameObject.SetActive(false);
            m_bullets[index].Add(spawn);

            BulletPlayer bulletPlayer = spawn.gameObject.GetComponent<BulletPlayer>();
            // Each bullet is given a reference to the list it was drawn from.
            bulletPlayer.AffiliatedBulletPool = m_bullets[index];
        }
    }

    void Start()
    {
        m_dataCenter = GameDataCenter.getInstance();
        int weaponLevel = Mathf.Max(1, AttributeManager.getInstance().getSkillLevel(m_dataCenter.PlayerType, 0));

        // Init current weapon level
        initBullets(weaponLevel, 0);

        // Init power star weapon level
        int weaponLevelAddition = 1;/* LV + 1 */
        if (weaponLevel + weaponLevelAddition <= BULLET_POOL_SIZE)
            initBullets(weaponLevel + weaponLevelAddition, 1);
    }

    public override void switchOnShooting()
    {
        // Started by name so that StopCoroutine with the same name can stop it.
        StartCoroutine("bulletSpawner");
    }

    public override void switchOffShooting()
    {
        StopCoroutine("bulletSpawner");
    }

    private IEnumerator bulletSpawner()
    {
        while (true)
        {
            allocateBullet(0, new Vector3(0f, 5f, 0f));

            yield return new WaitForSeconds(bulletSpawnInterval);
        }
    }

    private Transform allocateBullet(int a, Vector3 offset)
    {
        // An empty list skips the shot and returns null.
        if (m_bullets[m_bulletIndex].Count <= 0)
            return null;

        Transform child = m_bullets[m_bulletIndex][0];
        m_bullets[m_bulletIndex].RemoveAt(0);
        child.gameObject.SetActive(true);

        // With the spawner's offset of 5 up, each bullet appears 8 units above the ship.
        offset += Vector3.up * 3.0f;

        child.position = transform.position + offset;
        child.localScale = new Vector3(BULLET_SCALE, BULLET_SCALE, BULLET_SCALE);

        BulletPlayer bulletPlayer = child.gameObject.GetComponent<BulletPlayer>();
        bulletPlayer.setVelocity(Vector3.up);
        bulletPlayer.setSpeed(2.0f);
        bulletPlayer.DAMAGE = AttributeManager.FA(0);
        bulletPlayer.IsHit = false; // Unlock so that bullet may hit again before it's despawned
        return child;
    }
}
