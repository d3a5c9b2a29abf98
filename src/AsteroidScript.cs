using UnityEngine;

public class AsteroidScript : MonoBehaviour
{
    private float _speed;
    private Vector3 _startPos;
    private float XVelo;
    private float ZVelo;

    private Rigidbody _rb;
    public GameObject _deathPrefab;
    // Start is called before the first frame update
    void Start()
    {
        _speed = 5.0f;
        _rb = GetComponent<Rigidbody>();
        //get reference so we know which direction to move
        _startPos = transform.position;
        // Velocity points from the spawn position toward the origin; at the spawn radius of 20 the
        // speed is 5 * 20 / 60, about 1.67 units per second.
        XVelo = -_speed * _startPos.x / 60.0f;
        ZVelo = -_speed * _startPos.z / 60.0f ;
        _rb.velocity = new Vector3(XVelo, 0, ZVelo);

    }

    private void OnCollisionEnter(Collision collision)
    {
        // Hitting the base only spawns the death prefab and does not remove this asteroid; that
        // prefab's OnEnable clears every asteroid.
        if(collision.gameObject.tag == "Base"){

            Instantiate(_deathPrefab);
        }
        if(collision.gameObject.tag == "Bomb"){
            Destroy(this.gameObject);
        }
    }


}
