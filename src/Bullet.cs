/*
 * Moves each shot along its speed every frame, with enemy shots using the negated speed. A shot is
 * removed when it leaves the vertical band around the DinoGame heights, or when it touches the
 * Level layer, where it also spawns hitEffect. Laser shots don't move; they are removed once their
 * sprite has a given name.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public bool isPlayer;
    public bool isLaser;
    public Vector3 speed;
    public float spread;
    public Transform hitEffect;
    DinoGame manager;

    void Start()
    {
        manager = GameObject.Find("Main Camera").GetComponent<DinoGame>();

        // Spread tilts the shot sideways and cuts its vertical speed by the same amount: with
        // spread 1 and a roll of 0.4, speed (0,10) becomes (0.4,9.6).
        float curX = Random.Range(-spread, spread);
        speed.x += curX;
        speed.y -= Mathf.Abs(curX);
    }

    void Update()
    {
        if(isLaser == false)
        {
            if (isPlayer)
            {
                transform.position += speed * Time.deltaTime;
            }
            else
            {
                transform.position += -speed * Time.deltaTime;
            }

            if (transform.position.y > manager.heightMax + 15.5f || transform.position.y < manager.heightMin - 6)
            {
                Destroy(gameObject);
            }

            RaycastHit2D hit = Physics2D.CircleCast(transform.position, 0.1f, Vector2.zero, 0f, 1<<LayerMask.NameToLayer("Level"));

            if (hit)
            {
                Instantiate(hitEffect, transform.position, Quaternion.identity);
                Destroy(gameObject);
                return;
            }
        }
        else
        {
            if(GetComponent<SpriteRenderer>().sprite.name == "Laser_Player_2")
            {
                Destroy(gameObject);
            }
        }
    }
}
