/*
 * Destroys a missile once it leaves the main camera's viewport, where coordinates fall outside
 * 0..1, or slows below 0.3 units per second.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class MissileScript : MonoBehaviour
{

    void Update()
    {
        Vector3 view = Camera.main.WorldToViewportPoint(this.transform.position);

        if(view.x < 0 || view.x > 1 || view.y < 0 || view.y > 1){
            Destroy(this.gameObject);
        }
        if(GetComponent<Rigidbody>().velocity.magnitude < 0.3){
            Destroy(this.gameObject);
        }
    }

    

}
