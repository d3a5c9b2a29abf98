/*
 * Aims and fires from mouse input each frame. Update casts a ray from the main camera through the
 * cursor, moves this object to the ray's origin and turns the base toward the ray's horizontal
 * direction. On a left click during play it reads the selected card from ManagerScript and fires
 * the matching shot if mana strictly exceeds the cost. It then charges the mana and calls usedCard
 * to replace the card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;


public class ShootingScript : MonoBehaviour
{
    Vector3 posn;
    Camera cam;
    public GameObject _base;
    public GameObject _launcher;
    public GameObject _missilePrefab;
    public GameObject _missileLPrefab;
    private ManagerScript _ms;
    public GameObject boomHand;
    public GameObject bomb;

    void Start()
    {
        cam = Camera.main;
        _ms = FindObjectOfType<ManagerScript>();
    }

    // Update is called once per frame
    void Update()
    {
        posn = Mouse.current.position.ReadValue();
        Ray ray = cam.ScreenPointToRay(posn);
        // GetPoint(0) is the ray's origin on the camera's near plane, so this object follows the
        // cursor in world space.
        posn = ray.GetPoint(0);

        this.transform.position = posn;
        Vector3 dir = ray.direction;
        
        // Atan yields -90..90 degrees; adding 90, plus 180 more for negative x, covers 0..360.
        // Direction (1,0,0) gives 90 and a base rotation of 270; (-1,0,0) gives 270 and a rotation
        // of 90.
        float tempAngle = Mathf.Atan(dir.z/dir.x) * Mathf.Rad2Deg;
        tempAngle += 90;
        if(dir.x < 0){
            tempAngle += 180;
        }
        _base.transform.localEulerAngles = new Vector3(0,360-tempAngle,0);
        


        if(_ms.playing && Input.GetMouseButtonDown(0)){
            //Shoot with active card in deck
            if(_ms.boomHand[_ms.selectedCard] != null){
                
                CardScript toShoot = _ms.boomHand[_ms.selectedCard].gameObject.GetComponent<CardScript>();
                if(toShoot.cost < _ms.manaCount){
                    // An unknown card_type fires nothing, yet the cost is still taken and the card
                    // still used.
                    switch(toShoot.card_type){
                        case "single":
                            SingleShot(dir, tempAngle);
                            break;
                        case "triple":
                            TripleShot(dir, tempAngle);
                            break;
                        case "bomb":
                            BombShot();
                            break;
                        case "wheel":
                            WheelShot();
                            break;
                    }
                    
                    // Flooring after subtraction drops fractional mana: 3.7 mana minus a cost of 2
                    // leaves 1.
                    _ms.manaCount = Mathf.Floor(_ms.manaCount - toShoot.cost);
                    _ms.usedCard();
                }
            }
        }
    }
    
    //Shoot straight
    void SingleShot(Vector3 direction, float angle){
        direction = direction.normalized;
        Vector3 _pos = _launcher.transform.position; 
                
        // The spawn point is the launcher position scaled by 1.5 from the world origin, which
        // moves it outward along that line.
        GameObject _missile = Instantiate(_missilePrefab, _pos * 1.5f, Quaternion.identity);

        // The normalized ray direction is used with y dropped, so horizontal speed is 10 times the
        // direction's horizontal length.
        _missile.GetComponent<Rigidbody>().velocity = new Vector3(direction.x*10, 0, direction.z*10);
    }

    //Shoot one missile straight and two missiles in random directions
    void TripleShot(Vector3 direction, float angle){
        direction = direction.normalized;
        // All three missiles share this spawn point; only the first follows the aim.
        Vector3 _pos = _launcher.transform.position * 1.5f; 
        
        GameObject _missile = Instantiate(_missilePrefab, _pos, Quaternion.identity);

        _missile.GetComponent<Rigidbody>().velocity = new Vector3(direction.x*10, 0, direction.z*10);
        float _randomX = UnityEngine.Random.Range(-1f, 1f);
        float _randomZ = UnityEngine.Random.Range(-1f, 1f);

        _missile = Instantiate(_missilePrefab, _pos, Quaternion.identity);
        // Each component lies in [-1,1], so these extra missiles head in any direction at up to
        // about 7 units per second.
        _missile.GetComponent<Rigidbody>().velocity = new Vector3(_randomX * 5, 0, _randomZ * 5);

        _randomX = UnityEngine.Random.Range(-1f, 1f);
        _randomZ = UnityEngine.Random.Range(-1f, 1f);

        _missile = Instantiate(_missilePrefab, _pos, Quaternion.identity);
        _missile.GetComponent<Rigidbody>().velocity = new Vector3(_randomX * 5, 0, _randomZ * 5);
    }

    //Expand a circle around the base
    void BombShot(){
        // The grow coroutine hands over to a shrink coroutine, and both change the one shared bomb
        // object.
        StartCoroutine(bombExpand());
    }
    IEnumerator bombExpand(){
        // Grows every axis by 0.2 per physics step until x reaches 10, which takes about 45 steps
        // from scale 1.
        while(bomb.transform.localScale.x < 10){
            Vector3 _scale = bomb.transform.localScale;
            bomb.transform.localScale = new Vector3(_scale.x + 0.2f, _scale.y + 0.2f, _scale.z + 0.2f);
            yield return new WaitForFixedUpdate();
        }
        StartCoroutine(bombShrink());
    }

    IEnumerator bombShrink(){
        
        // Shrinks by 0.4 per step until x is at most 1, so from 10 it stops after about 23 steps,
        // near 0.8.
        while(bomb.transform.localScale.x > 1){
            Vector3 _scale = bomb.transform.localScale;
            bomb.transform.localScale = new Vector3(_scale.x - 0.4f, _scale.y - 0.4f, _scale.z - 0.4f);
            yield return new WaitForFixedUpdate();
        }
    }

    //Send 8 missiles in cardinal directions and ordinal directions
    void WheelShot(){
        // Eight missiles start at fixed world points around the origin; the diagonal ones move at
        // about 4.24 units per second, against 4 for the axis ones.
        GameObject _missile = Instantiate(_missileLPrefab, new Vector3(0,0,0.75f), Quaternion.identity);
        _missile.GetComponent<Rigidbody>().velocity = new Vector3(0,0,4);

        _missile = Instantiate(_missileLPrefab, new Vector3(0.5f,0,0.5f), Quaternion.identity);
        _missile.GetComponent<Rigidbody>().velocity = new Vector3(3,0,3);

        _missile = Instantiate(_missileLPrefab, new Vector3(0.75f,0,0), Quaternion.identity);
        _missile.GetComponent<Rigidbody>().velocity = new Vector3(4,0,0);

        _missile = Instantiate(_missileLPrefab, new Vector3(0.5f,0,-0.5f), Quaternion.identity);
        _missile.GetComponent<Rigidbody>().velocity = new Vector3(3,0,-3);

        _missile = Instantiate(_missileLPrefab, new Vector3(0f,0,-0.75f), Quaternion.identity);
        _missile.GetComponent<Rigidbody>().velocity = new Vector3(0,0,-4);

        _missile = Instantiate(_missileLPrefab, new Vector3(-0.5f,0,-0.5f), Quaternion.identity);
        _missile.GetComponent<Rigidbody>().velocity = new Vector3(-3,0,-3);

        _missile = Instantiate(_missileLPrefab, new Vector3(-0.75f,0,0), Quaternion.identity);
        _missile.GetComponent<Rigidbody>().velocity = new Vector3(-4,0,0);

        _missile = Instantiate(_missileLPrefab, new Vector3(-0.5f,0,0.5f), Quaternion.identity);
        _missile.GetComponent<Rigidbody>().velocity = new Vector3(-3,0,3);
    }
}
