/*
 * Runs the game-over screen and the restart between rounds. Awake collects the cards under the
 * UnusedCards object and fixes how many are offered per death. OnEnable halts play, clears
 * asteroids, shows the score and moves that many unused cards into the NewCards container.
 * resetGame raises the mana rate, returns offered and discarded cards to the card pool, clears
 * missiles, then redeals through ManagerScript.refreshCards and resumes play.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DeathScript : MonoBehaviour
{

    private GameObject _deathCanvas;
    public int _newCardCount;
    private ManagerScript ms;
    public List<GameObject> _unusedCards;
    public GameObject cardList;
    private Text scoreText;
    void Awake()
    {
        ms = FindObjectOfType<ManagerScript>();
        _unusedCards = new List<GameObject>();
        GameObject unusedCardsList = GameObject.FindGameObjectWithTag("UnusedCards");
        for (int i = 0; i < unusedCardsList.transform.childCount; i++)
        {
            _unusedCards.Add(unusedCardsList.transform.GetChild(i).gameObject);
        }
        // Two cards per death while more than five are unused, else one; set once here, so it does
        // not drop as the list shrinks.
        _newCardCount = _unusedCards.Count > 5 ? 2 : 1;
    }

    void OnEnable(){
        ms.playing = false;
        GameObject[] asteroids = GameObject.FindGameObjectsWithTag("Asteroid");

        for (int i = 0; i < asteroids.Length; i++)
         Destroy(asteroids[i]);

        _deathCanvas = ms._deathCanvas;
        _deathCanvas.SetActive(true);
        scoreText = GameObject.Find("DeathScoreText").GetComponent<Text>();
        scoreText.text = "Score: " + ms.getScore();
        cardList = GameObject.FindGameObjectWithTag("NewCards");
        for (int i = 0; i < _newCardCount; i++)
        {
            if(_unusedCards.Count > 0){
                GameObject _card = _unusedCards[0];
                _card.transform.SetParent(cardList.transform);
                // Centres the offered cards 80 apart: with two cards, i=0 gives -40 and i=1 gives
                // 40; a single card sits at 0.
                int _inc = -40 * (_newCardCount-1) + 80 * i;
                _card.transform.localPosition = new Vector3(_inc, 0, 0);
                _card.transform.localScale = Vector3.one;
                _card.transform.localRotation = Quaternion.identity;
                // Taking from the front means no card is offered twice; once the list is empty,
                // later deaths add none.
                _unusedCards.RemoveAt(0);
            }
        }
    }

    public void resetGame(){
        ms = FindObjectOfType<ManagerScript>();
        // Adds 0.1 and rounds to one decimal so float error does not build up: 0.5 becomes 0.6,
        // and the cap below stops it at 1.5.
        ms.manaRate = Mathf.Round(10*(ms.manaRate + 0.1f)) / 10;


        if(ms.manaRate > 1.5f){
            ms.manaRate = 1.5f;
        }
        _deathCanvas = ms._deathCanvas;
        _deathCanvas.SetActive(true);
        cardList = GameObject.FindGameObjectWithTag("NewCards");

        //Reset SpawnInterval
        ms.spawnInterval = 3.0f;
        ms.timer = 0.0f;
  
        //Reset position of shooter
        ms._base.transform.position = new Vector3(0,0,0);


        for(int i = 0; i < cardList.transform.childCount; i++){
            GameObject _card = cardList.transform.GetChild(i).gameObject;
            ms.discardPile.Add(_card);
        }
        foreach(GameObject _card in ms.discardPile){
            _card.transform.SetParent(ms.cardPool.transform);
            _card.transform.localScale = Vector3.one * (0.342302513f);
        }
        GameObject[] missiles = GameObject.FindGameObjectsWithTag("Missile");
        foreach(GameObject _missile in missiles){
            Destroy(_missile);
        }
        ms.refreshCards();
        // Set after refreshCards, which only halves mana, so each new round starts from zero.
        ms.manaCount = 0;
        _deathCanvas.SetActive(false);
        ms.playing = true;
        ms.resetScore();
    }
    
    public void QuitToMenu(){
        SceneManager.LoadScene("MenuScene");
    }

}
