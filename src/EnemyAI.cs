/*
 * Drives one enemy ship. While hp is positive, the ship steps sideways between walls on a
 * cooldown, descends (a boss instead eases toward a hover height) and fires bursts. Once hp
 * reaches zero, it falls with growing speed. When a floor point meets the Level layer, Land snaps
 * the ship to whole units, turns it into Level terrain and updates the shared DinoGame score,
 * kills and height. Player bullets lower hp when they arrive as triggers, and a dead ship arriving
 * as a trigger ends this ship's hp.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    public bool isBoss;

    public int hp;
    public float size;

    public float height;
    public float speed;

    float movementCooldown;
    bool left;
    public float movementCooldownSet;
    /// <summary>
    /// Only its x is steered: y is overwritten with the current height before each MoveTowards, so
    /// the ship glides horizontally toward it.
    /// </summary>
    Vector2 targetPos;

    int deathHeight;
    public float fallSpeed;
    bool landed;

    public Transform[] wallPoints;
    public Transform[] floorPoints;

    public BoxCollider2D[] colliders;

    public Transform[] bulletPoint;
    int nextBulletPoint;
    public Transform bullet;
    public int burstBullets = 1;
    float cooldown;
    public float cooldownSet;

    public GameObject laser;
    Vector3 laserPos;

    DinoGame manager;

    public Transform fire;
    public Transform smoke;
    public SpriteRenderer[] thrust;

    Shader baseShader;
    float hurtTime;
    SpriteRenderer rend;

    public AudioClip land;
    public AudioClip die;
    public AudioClip shoot;

    void Start()
    {
        manager = GameObject.Find("Main Camera").GetComponent<DinoGame>();
        if (laser)
        {
            laserPos = laser.transform.localPosition;
            laser.transform.parent = null;
        }

        // Keeps the starting hp as size, which later scales landing shake, landing volume and the
        // number of death flames.
        size = hp;
        // Moves height halfway toward 3, so 5 becomes 4 and 1 becomes 2.
        height = Mathf.Lerp(height, 3, 0.5f);
        if (Random.Range(0, 2) < 1)
        {
            left = true;
        }

        targetPos = transform.position;

        // The first sideways step waits twice the normal interval.
        movementCooldown = movementCooldownSet * 2;

        rend = GetComponent<SpriteRenderer>();
        baseShader = rend.material.shader;
    }

    void Update()
    {
        transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1, 1, 1), 7 * Time.deltaTime);

        hurtTime -= 1 * Time.deltaTime;

        // A hit shows the hurt shader until hurtTime runs out, then the ship's own shader again.
        if (hurtTime > 0)
        {
            rend.material.shader = manager.hurtFrame;
        }
        else
        {
            rend.material.shader = baseShader;
        }

        if (hp > 0)
        {
            movementCooldown -= 1 * Time.deltaTime;

            if (movementCooldown < 0)
            {
                // Sideways steps happen only while the ship is more than half a unit above
                // heightMax; below that it keeps its current target x.
                if (transform.position.y > manager.heightMax + 0.5f)
                {
                    if (left)
                    {
                        // While moving left, wallPoints[1] is probed against the Side layer; a hit
                        // flips direction and steps the other way, so the ship bounces between
                        // walls.
                        RaycastHit2D hit = Physics2D.BoxCast(wallPoints[1].position, new Vector2(0.1f, 0.1f), 0f, Vector2.zero, 0f, 1<<LayerMask.NameToLayer("Side"));
                        
                        if (hit)
                        {
                            left = false;
                            targetPos += Vector2.right;
                        }
                        else
                        {
                            targetPos += Vector2.left;
                        }
                    }
                    else
                    {
                        RaycastHit2D hit = Physics2D.BoxCast(wallPoints[0].position, new Vector2 (0.1f, 0.1f), 0f, Vector2.zero, 0f, 1<<LayerMask.NameToLayer("Side"));
                       
                        if (hit)
                        {
                            left = true;
                            targetPos += Vector2.left;
                        }
                        else
                        {
                            targetPos += Vector2.right;
                        }
                    }

                    
                    // Adding rather than resetting carries any overshoot of the countdown into the
                    // next interval.
                    movementCooldown += movementCooldownSet;
                }
            }
            if (isBoss == false)
            {
                transform.position += Vector3.down * speed * 1.05f * Time.deltaTime;
            }
            else
            {
                // Bosses don't sink on their own; each frame they close about 2 * deltaTime of the
                // gap to heightMax + 10.
                transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, manager.heightMax + 10), 2 * Time.deltaTime);
            }

            targetPos.y = transform.position.y;

            transform.position = Vector3.MoveTowards(transform.position, targetPos, 6 * Time.deltaTime);

            // Ships fire only once they are below heightMax + 14.
            if (transform.position.y < manager.heightMax + 14)
            {
                cooldown -= 1 * Time.deltaTime;
                if (cooldown < 0)
                {
                    if (bulletPoint.Length > 0)
                    {
                        // Each burst uses the bullet points in turn and wraps the index, so with
                        // three points and burstBullets 2 the bursts use points 0,1 and then 2,0.
                        for (int i = 0; i < burstBullets; i++)
                        {
                            Instantiate(bullet, bulletPoint[nextBulletPoint].position, Quaternion.identity);

                            nextBulletPoint++;

                            if (nextBulletPoint == bulletPoint.Length)
                            {
                                nextBulletPoint = 0;
                            }
                        }

						DinoGame.PlaySound(shoot ,0.55f);
						// Longer bursts wait proportionally longer: cooldownSet 0.5 with
						// burstBullets 3 waits 1.5 seconds. With no bulletPoint, the cooldown
						// stays negative and nothing fires.
						cooldown = cooldownSet * burstBullets;
                    }
                }
            }

            if (transform.position.y < manager.heightMin - 6)
            {
                // A ship that drops below the bottom bound is landed there only if it has a
                // landing clip.
                if(land)
				{
				hp = 0;
                Land();
				}
            }

            foreach (Transform i in floorPoints)
            {
                // Any floor point within 0.1 units of Level terrain below, including ships that
                // have already landed, grounds the ship at once.
                RaycastHit2D hit = Physics2D.Raycast(i.position, Vector2.down, 0.1f, 1<<LayerMask.NameToLayer("Level"));

                if (hit)
                {
                    if (land)
                    {
                        Instantiate(smoke, i.position, Quaternion.identity);
                    }
                    hp = 0;
                    Land();
                }
            }
        }
        else
        {
            // Dead ships turn off their thrust sprites and drop until a floor point meets Level
            // terrain.
            foreach (SpriteRenderer i in thrust)
            {
                i.enabled = false;
            }
            if (landed == false)
            {
                // Fall speed grows by 6 per second and stops growing at 11 or more, so it can end
                // slightly above 11.
                if (fallSpeed < 11)
                {
                    fallSpeed += 6 * Time.deltaTime;
                }
                transform.position += Vector3.down * fallSpeed * Time.deltaTime;
                foreach (Transform i in floorPoints)
                {
                    RaycastHit2D hit = Physics2D.Raycast(i.position, Vector2.down, 0.1f, 1<<LayerMask.NameToLayer("Level"));

                    if (hit)
                    {
                        // Two smoke puffs appear per touching point, but only for ships with a
                        // landing clip.
                        for (int j = 0; j < 2; j++)
                        {
                            if (land)
                            {
                                Instantiate(smoke, i.position, Quaternion.identity);
                            }
                        }

                        Land();
                    }
                }
            }

            targetPos.y = transform.position.y;

            transform.position = Vector3.MoveTowards(transform.position, targetPos, 5 * Time.deltaTime);
        }

        // The laser keeps its place beside the ship while the ship lives, and goes with it.
        if (laser)
        {
            if (hp > 0)
            {
                laser.transform.position = transform.position + laserPos;
            }
            else
            {
                // The laser is destroyed explicitly because Start detached it from the ship's
                // hierarchy.
                Destroy(laser);
            }
        }
    }

    /// <summary>
    /// Settles the ship onto the grid as terrain and updates score, kills and boss progress. Runs
    /// once per landing, however many floor points touch in the same frame.
    /// </summary>
    void Land()
    {
        if (landed)
        {
            return;
        }

        if (land)
        {
            // Bigger sizes shake harder and play more quietly: size 8 gives shake 0.3 and volume
            // 8/8*0.5+0.25 = 0.75, while size 4 gives 0.2 and 1.25.
            DinoGame.cameraControls.ShakeScreen(0.1f + 0.025f * size);
            DinoGame.PlaySound(land, 8 / size * 0.5f + 0.25f);
            transform.localScale = new Vector3(1.25f, 0.825f, 1);
        }

        landed = true;

        // Snaps to whole units so landed ships line up; the +0.2 biases y upward, so 3.35 becomes
        // 4 instead of 3.
        transform.position = new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y + 0.2f));

        if (manager.gameOver == false)
        {
            manager.kills++;
        }

        // The score is the landing height plus 10 and is raised only when higher; the score text's
        // font size is then set to 19.
        if (transform.position.y + 10 > manager.score && manager.gameOver == false)
        {
            manager.score = Mathf.RoundToInt(transform.position.y + 10);
            manager.fontLerp = 0.05f;
            manager.scoreText.fontSize = 19;
        }

        if (isBoss)
        {
            manager.SetProgress();
        }

		// Becoming Level makes this ship a floor for the Level-layer casts of other ships and
		// bullets.
		gameObject.layer = LayerMask.NameToLayer("Level");
        gameObject.tag = "Untagged";

        if (transform.position.y >= manager.heightMax - 1)
        {
            // Passes how far the ship sits above heightMax, plus 2, to MoveUp: with heightMax 20
            // and y 21, it passes 3.
            manager.MoveUp(Mathf.RoundToInt(transform.position.y - manager.heightMax + 2));
        }

        foreach (BoxCollider2D i in colliders)
        {
            i.isTrigger = false;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only player bullets hurt. Hp can go below zero on further hits, and the hurt flash then
        // no longer starts.
        if (other.tag == "Bullet" && other.GetComponent<Bullet>().isPlayer)
        {
            hp -= 1;
            if (hp >= 0)
            {
                hurtTime = 0.075f;
            }
            DinoGame.PlaySound(die, 0.65f);
            if (other.GetComponent<Bullet>().isLaser)
            {
                // A laser is not destroyed by the hit; its flame appears one unit from the ship's
                // centre toward the laser.
                Instantiate(fire, Vector3.MoveTowards(transform.position, other.transform.position, 1), Quaternion.identity);
            }
            else
            {
                Instantiate(fire, other.transform.position, Quaternion.identity);

                Destroy(other.gameObject);
            }

            // Death flames spawn only on the hit that takes hp to exactly zero.
            if (hp == 0)
            {
                if (other.GetComponent<Bullet>().isLaser == false)
                {
                    // The count is 2 plus half of size, rounded up, e.g. size 5 gives 5 flames.
                    for (int i = 0; i < 2 + size / 2; i++)
                    {
                        Instantiate(fire, other.transform.position + Random.insideUnitSphere / 2, Quaternion.identity);
                    }
                }
                else
                {
                    for (int i = 0; i < 2 + size / 2; i++)
                    {
                        Instantiate(fire, Vector3.MoveTowards(transform.position, other.transform.position, 1), Quaternion.identity);
                    }
                }
            }
        }

        // A dead ship falling into this one kills it, squashes it and fixes its target x to a
        // whole unit. If the falling ship is faster, this ship takes on its fall speed.
        if (other.tag == "Enemy" && other.GetComponent<EnemyAI>().hp < 1)
        {
            DinoGame.PlaySound(die, 0.65f);
            if (hp > 0)
            {
                hp = 0;
                for (int i = 0; i < 3; i++)
                {
                    Instantiate(fire, other.transform.position, Quaternion.identity);
                }
                DinoGame.cameraControls.ShakeScreen(0.1f + 0.025f * size * 0.75f);
                targetPos.x = Mathf.RoundToInt(transform.position.x);
                transform.localScale = new Vector3(1.25f, 0.825f, 1);
            }
            if (other.GetComponent<EnemyAI>().fallSpeed > fallSpeed)
            {
                fallSpeed = other.GetComponent<EnemyAI>().fallSpeed;
            }
        }
    }
}
