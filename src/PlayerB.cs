/*
 * Fires a bullet pattern chosen by the data center's WeaponLevel, from one bullet straight up at
 * level 1 to a five-way spread at level 5; any other level fires nothing. While shooting is on, a
 * coroutine emits the pattern every bulletSpawnInterval seconds. Each bullet is spawned from the
 * PlayerWeapon pool with one of five direction vectors, a speed of 2.0 and the current attack
 * damage.
 */
using UnityEngine;
using System.Collections;

public class PlayerB : Player
{
    private const int BULLET_POOL_SIZE = 35;

    // Inspector Variables
    public Transform PLAYER_BULLET_B;

    /// <summary>
    /// The first pair angles outward more widely than the second pair below.
    /// </summary>
    private Vector3 m_bulletVelocityL = new Vector3(-0.3f, 0.8f, 0f);
    private Vector3 m_bulletVelocityR = new Vector3(0.3f, 0.8f, 0f);
    private Vector3 m_bulletVelocityL2 = new Vector3(-0.1f, 0.9f, 0f);
    private Vector3 m_bulletVelocityR2 = new Vector3(0.1f, 0.9f, 0f);

    void Awake()
    {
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
            switch (m_dataCenter.WeaponLevel)
            {
                case 1:
                    genBulletL1();
                    break;

                case 2:
                    genBulletL2();
                    break;

                case 3:
                    genBulletL3();
                    break;

                case 4:
                    genBulletL4();
                    break;

                case 5:
                    genBulletL5();
                    break;
            }
            yield return new WaitForSeconds(bulletSpawnInterval);
        }
    }

    private Transform allocateBullet(int velocityIndex, Vector3 offset)
    {
        // Velocity index: 0 straight up, 1 and 2 the wide left and right, 3 and 4 the narrow left
        // and right.
        Vector3[] velocities = { Vector3.up, m_bulletVelocityL, m_bulletVelocityR, m_bulletVelocityL2, m_bulletVelocityR2 };
        // Every bullet starts 3 units above the ship plus the pattern's offset.
        Transform child = spawn("PlayerWeapon", PLAYER_BULLET_B, transform.position + offset + Vector3.up * 3.0f);
        BulletPlayer bulletPlayer = child.gameObject.GetComponent<BulletPlayer>();
        bulletPlayer.setVelocity(velocities[velocityIndex]);
        bulletPlayer.setSpeed(2.0f);
        bulletPlayer.DAMAGE = AttributeManager.FA(0);
        bulletPlayer.IsHit = false;
        return child;
    }

    private void genBulletL1()
    {
        allocateBullet(0, Vector3.zero);
    }

    private void genBulletL2()
    {
        // Two parallel straight shots, offset 1.3 to the left and 1.2 to the right.
        allocateBullet(0, Vector3.left * 1.3f);
        allocateBullet(0, Vector3.right * 1.2f);
    }

    private void genBulletL3()
    {
        // One straight shot slightly ahead, flanked by the two narrow diagonals.
        allocateBullet(0, Vector3.up * 0.7f);
        allocateBullet(3, -Vector3.right * 0.75f);
        allocateBullet(4, Vector3.right * 0.75f);
    }

    private void genBulletL4()
    {
        allocateBullet(0, Vector3.left * 1.3f);
        allocateBullet(0, Vector3.right * 1.2f);
        // The level 2 pair plus the two wide diagonals.
        allocateBullet(1, Vector3.left * 1.5f);
        allocateBullet(2, Vector3.right * 1.2f);
    }

    private void genBulletL5()
    {
        // Combines the straight shot with both wide and both narrow diagonals.
        allocateBullet(0, Vector3.up * 0.7f);
        allocateBullet(1, -Vector3.right * 1.0f);
        allocateBullet(2, Vector3.right * 1.0f);
        allocateBullet(3, -Vector3.right * 0.75f);
        allocateBullet(4, Vector3.right * 0.75f);
    }
}
