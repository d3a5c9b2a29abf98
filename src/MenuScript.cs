/*
 * Loads the scene named GameScene when its start handler is invoked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class MenuScript : MonoBehaviour
{
    
    

    public void onStart(){
        SceneManager.LoadScene("GameScene");
    }


    



}
