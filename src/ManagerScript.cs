/*
 * Drives a round: mana accrual, asteroid spawning on a shrinking timer, score and the card deck.
 * Cards move between boomHand (the numBooms slots shown under cardHand), activeCards (the draw
 * pile), discardPile and the cardPool object. refreshCards gathers them all, shuffles and deals a
 * fresh hand; usedCard swaps out the selected slot after a shot. Input, spawning and usedCard
 * pause while playing is false, but mana and the spawn timer keep running.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;



public class ManagerScript : MonoBehaviour
{
    /// <summary>
    /// Index into boomHand, kept in 0..numBooms-1 by the wraparound below.
    /// </summary>
    public int selectedCard;
    public int numBooms = 5;
    public bool playing = true;

    public GameObject[] cards;

    public float manaCount;
    public float manaRate;

    public Text manaText;
    public Text scoreText;
    public Text manaIncreaseText;

    private int score = 0;
    
    public List<GameObject> boomHand;
    public List<GameObject> activeCards;
    public List<GameObject> discardPile;
    public GameObject cardHand;
    public GameObject cardPool;


    public float spawnInterval;
    public float timer;
    public GameObject _asteroidPrefab;
    private float _spawnRadius;
    public GameObject _base;

    public GameObject _deathCanvas;

    System.Random rng;
    // Start is called before the first frame update
    void Start()
    {
        manaRate = 0.5f;
        spawnInterval = 3.0f;
        timer = 0.0f;
        _spawnRadius = 20.0f;
        rng = new System.Random();
    }

    // Update is called once per frame
    void Update()
    {
        if(playing){
            //right arrow
            if(Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D)){
                // Slots turn null once usedCard runs out of cards, so they are skipped; the old
                // selection is dimmed to alpha 0.7 and the new one raised to 1.
                if(boomHand[selectedCard] != null){
                    Image _image = boomHand[selectedCard].gameObject.GetComponent<Image>();
                    Color _color = _image.color;
                    _color.a = 0.7f;
                    _image.color = _color;
                }
                // The selection wraps around the numBooms slots; adding numBooms - 1 below moves one
                // step left without going negative.
                selectedCard = (selectedCard + 1) % numBooms ;
                if(boomHand[selectedCard] != null){
                    Image _image = boomHand[selectedCard].gameObject.GetComponent<Image>();
                    Color _color = _image.color;
                    _color.a = 1.0f;
                    _image.color = _color;
                }
            }
            if(Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A)){
                if(boomHand[selectedCard] != null){
                    Image _image = boomHand[selectedCard].gameObject.GetComponent<Image>();
                    Color _color = _image.color;
                    _color.a = 0.7f;
                    _image.color = _color;
                }
                selectedCard = (selectedCard + numBooms - 1) % numBooms ;
                if(boomHand[selectedCard] != null){
                    Image _image = boomHand[selectedCard].gameObject.GetComponent<Image>();
                    Color _color = _image.color;
                    _color.a = 1.0f;
                    _image.color = _color;
                }
            }
            // Space redeals on demand, and an emptied cardHand redeals on its own; either way
            // refreshCards halves mana.
            if(Input.GetKeyDown(KeyCode.Space) || cardHand.transform.childCount == 0){
                refreshCards();
            }
        }
    }
    
    void FixedUpdate(){
        // Steps assume 60 per second: mana grows by about manaRate per second and is shown
        // floored, so a rate of 0.5 shows one more mana every two seconds.
        manaCount += 0.01666666666f * manaRate;
        manaText.text = "Mana: " + Mathf.Floor(manaCount);

        // Falls by 0.05 per second at that step rate, taking about 50 seconds to go from 3.0 to
        // its 0.5 floor.
        if(spawnInterval > 0.5){
            spawnInterval -= 0.00083333333f;
        }
        timer += 0.01666666666f;
        // The timer keeps counting and resetting while not playing, but only spawns during play.
        if(timer > spawnInterval){
            if(playing){
                spawnAsteroid();
            }
            timer = 0;
        }
    }


    private void spawnAsteroid(){
        // Places the asteroid at a random angle on a circle of radius 20 around the origin; score
        // counts asteroids spawned, not destroyed.
        float angle = 2* Mathf.PI * UnityEngine.Random.value;
        float _x = Mathf.Cos(angle)*_spawnRadius;
        float _z = Mathf.Sin(angle)*_spawnRadius;
        Instantiate(_asteroidPrefab, new Vector3(_x,0,_z), Quaternion.identity);
        score += 1;
        scoreText.text = "Score: " +  score;
    }

    public void refreshCards(){
        manaIncreaseText.text = "Increases: " + manaRate + "/s";
        manaCount /= 2.0f;
        for (int i = 0; i < boomHand.Count; i++)
        {
            if(boomHand[i] != null){
                discardPile.Add(boomHand[i]);
            }
        }
        while(activeCards.Count > 0){
            discardPile.Add(activeCards[0]);
            activeCards.RemoveAt(0);
        }
        boomHand = new List<GameObject>();

        // Fisher-Yates shuffle: each position n, from the end down, swaps with a random index from
        // 0 to n.
        int n = discardPile.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            GameObject value = discardPile[k];
            discardPile[k] = discardPile[n];
            discardPile[n] = value;
        }
        while(discardPile.Count > 0){
            activeCards.Add(discardPile[0]);
            discardPile.RemoveAt(0);
        }
        
        // Needs at least numBooms cards in total, since every deal takes activeCards[0]; slots sit
        // at x = -160 + 80i, so five cards land at -160, -80, 0, 80 and 160.
        for (int i = 0; i < numBooms; i++)
        {
            boomHand.Add(activeCards[0]);
            activeCards[0].gameObject.transform.SetParent(cardHand.gameObject.transform);
            activeCards.RemoveAt(0);
            boomHand[i].gameObject.transform.localPosition = new Vector3(-160 + 80*i, -175, -7.56f);

            Image _image = boomHand[i].gameObject.GetComponent<Image>();
            Color _color = _image.color;
            _color.a = 0.7f;
            _image.color = _color;
        }
        // Undealt cards stay in activeCards as the draw pile, parented under cardPool.
        foreach(GameObject card in activeCards){
            card.gameObject.transform.SetParent(cardPool.gameObject.transform);
        }
    }

    /// <summary>
    /// Sends the spent card to the discard pile and refills its slot from the draw pile, leaving
    /// the slot null once that pile is empty.
    /// </summary>
    public void usedCard(){        
        if(playing){
            discardPile.Add(boomHand[selectedCard]);
            boomHand[selectedCard].transform.SetParent(cardPool.gameObject.transform);
            if(activeCards.Count > 0){
                boomHand[selectedCard] = activeCards[0];
                activeCards[0].gameObject.transform.SetParent(cardHand.gameObject.transform);
                activeCards.RemoveAt(0);
                boomHand[selectedCard].gameObject.transform.localPosition = new Vector3(-160 + 80*selectedCard, -175, -7.56f);
            }else{
                boomHand[selectedCard] = null;
            }
        }
    }

    public void resetScore(){
        score = 0;
    }

    public int getScore(){
        return score;
    }

}
