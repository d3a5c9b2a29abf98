// The host's part: builds the menu and game scenes in code from the Unity stand-in with the scripts
// of src/, runs frames and takes typed commands, one a line, printing what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

/// <summary>
/// Start must run before Command, since it registers the scene builders and loads the menu. The
/// button table is static and never emptied: entries of a scene left behind stay, but the scene
/// load destroys their objects, so Command refuses them.
/// </summary>
public static class Program
{
    // Each button with the object that shows it and what a click calls.
    static Dictionary<string, (GameObject shownBy, Action click)> buttons = new Dictionary<string, (GameObject, Action)>();

    public static void Main()
    {
        Start();
        string line;
        // ReadLine gives null at the end of input, which ends the program; every other line, blank
        // ones too, gets one reply.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Command(line));
        }
    }

    public static void Start()
    {
        SceneManager.builders["MenuScene"] = BuildMenu;
        SceneManager.builders["GameScene"] = BuildGame;
        // The pointer starts at the middle of the top edge of the 800 by 600 view, which the
        // Camera class turns into a ray towards +z.
        Mouse.current.position.value = new Vector3(400, 600, 0);
        SceneManager.LoadScene("MenuScene");
    }

    static void BuildMenu()
    {
        MenuScript menu = new GameObject("Menu").AddComponent<MenuScript>();
        buttons["Start"] = (menu.gameObject, menu.onStart);
    }

    static void BuildGame()
    {
        // Screen lists Text components in creation order, so making the labels in this order gives
        // the line its Mana, Score, Increases order.
        Text manaText = Label("ManaText"), scoreText = Label("ScoreText"), manaIncreaseText = Label("ManaIncreaseText");
        scoreText.text = "Score: 0";
        GameObject cardHand = new GameObject("CardHand"), cardPool = new GameObject("CardPool");
        GameObject deathCanvas = new GameObject("DeathCanvas");
        // Children of the death canvas are hidden with it and show again only while it is active.
        Label("DeathScoreText").transform.SetParent(deathCanvas.transform);
        new GameObject("NewCards") { tag = "NewCards" }.transform.SetParent(deathCanvas.transform);
        deathCanvas.SetActive(false);
        // Seven cards: a single at cost 1, and two each of triple at 2, bomb at 3 and wheel at 3.
        // The returned list is not kept; the cards stay reachable as children of the tagged
        // holder.
        Deck(new GameObject("UnusedCards") { tag = "UnusedCards" }, "single 1 triple 2 triple 2 bomb 3 bomb 3 wheel 3 wheel 3");

        GameObject baseObject = new GameObject("Base") { tag = "Base" };
        // The base has a collider but no Rigidbody, so physics reports its contacts only with
        // bodies that have one.
        baseObject.AddComponent<SphereCollider>().radius = 1;
        GameObject launcher = new GameObject("Launcher");
        launcher.transform.SetParent(baseObject.transform);
        // One unit behind the base centre locally; turning the base moves it, e.g. to world (1, 0,
        // 0) at yaw 270 and to (0, 0, 1) at yaw 180.
        launcher.transform.localPosition = new Vector3(0, 0, -1);
        GameObject bomb = new GameObject("Bomb") { tag = "Bomb" };
        bomb.AddComponent<SphereCollider>();
        bomb.transform.SetParent(baseObject.transform);
        GameObject mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
        mainCamera.AddComponent<Camera>();
        // Forty units up, the 60 degree view covers about ±30.8 in x and ±23.1 in z of the y = 0
        // plane, so every point within 20 units of the base is in view.
        mainCamera.transform.localPosition = new Vector3(0, 40, 0);

        DeathScript deathScript = Prefab("Death").AddComponent<DeathScript>();
        AsteroidScript asteroid = Body<AsteroidScript>("Asteroid", "Asteroid");
        // Set on the prefab before any copy exists; Instantiate copies field values, so every
        // asteroid copy gets the same death prefab.
        asteroid._deathPrefab = deathScript.gameObject;

        ManagerScript ms = new GameObject("Manager").AddComponent<ManagerScript>();
        ms.manaText = manaText;
        ms.scoreText = scoreText;
        ms.manaIncreaseText = manaIncreaseText;
        ms.cardHand = cardHand;
        ms.cardPool = cardPool;
        ms._base = baseObject;
        ms._deathCanvas = deathCanvas;
        ms._asteroidPrefab = asteroid.gameObject;
        ms.boomHand = new List<GameObject>();
        ms.discardPile = new List<GameObject>();
        ms.activeCards = Deck(cardPool, "single 1 single 1 single 1 triple 2 bomb 3 wheel 3");

        ShootingScript shooter = new GameObject("Shooter").AddComponent<ShootingScript>();
        shooter._base = baseObject;
        shooter._launcher = launcher;
        // Both missile prefabs carry the Missile tag, so the screen's count includes both; only
        // the name tells them apart.
        shooter._missilePrefab = Body<MissileScript>("Missile", "Missile").gameObject;
        shooter._missileLPrefab = Body<MissileScript>("MissileL", "Missile").gameObject;
        shooter.boomHand = cardHand;
        shooter.bomb = bomb;

        buttons["Retry"] = (deathCanvas, deathScript.resetGame);
        buttons["Quit"] = (deathCanvas, deathScript.QuitToMenu);
    }

    static Text Label(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }

    // A prefab is an inactive object.
    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab;
    }

    // A prefab that moves and collides, with its script.
    static T Body<T>(string name, string tag) where T : MonoBehaviour, new()
    {
        GameObject prefab = Prefab(name);
        prefab.tag = tag;
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<SphereCollider>();
        return prefab.AddComponent<T>();
    }

    // Cards given as pairs of card_type and cost, each with a blank Image.
    static List<GameObject> Deck(GameObject holder, string cards)
    {
        List<GameObject> deck = new List<GameObject>();
        string[] words = cards.Split(' ');
        // Words go in pairs; an odd count makes words[i + 1] throw, and a cost that is not a
        // number makes int.Parse throw.
        for (int i = 0; i < words.Length; i += 2)
        {
            GameObject card = new GameObject("Card");
            CardScript cardScript = card.AddComponent<CardScript>();
            cardScript.card_type = words[i];
            cardScript.cost = int.Parse(words[i + 1]);
            // A new Image has alpha 0, so the card is shown unbracketed until a script sets its
            // alpha to 1.
            card.AddComponent<Image>();
            card.transform.SetParent(holder.transform);
            deck.Add(card);
        }
        return deck;
    }

    // Runs one command and at least one frame, or says what is wrong and runs nothing.
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        int frames = 1;
        KeyCode key;
        float x = 0, y = 0;
        // frames stays 1 for every other verb; wait needs a count above zero, so wait 0 or wait -3
        // is an unknown command.
        if (verb == "wait" && words.Length == 2 && int.TryParse(words[1], out frames) && frames > 0)
        {
        }
        else if (verb == "key" && words.Length == 2 && Enum.TryParse(words[1], out key) && Enum.IsDefined(key))
        {
            // Enum.IsDefined turns away numbers such as key 7, which Enum.TryParse accepts. The
            // key counts as down only in the first frame run, since each frame clears keysDown.
            Input.keysDown.Add(key);
        }
        else if (verb == "mouse" && words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y))
        {
            Mouse.current.position.value = new Vector3(x, y, 0);
        }
        else if (verb == "click" && words.Length == 1)
        {
            Input.mouseDown = true;
        }
        else if (verb == "button" && words.Length == 2)
        {
            // A known name is not enough: Start stays in the table after the game loads, but its
            // menu object is then destroyed and no longer active.
            if (!buttons.ContainsKey(words[1]) || !buttons[words[1]].shownBy.activeInHierarchy)
            {
                return "no " + words[1] + " button on the screen";
            }
            buttons[words[1]].click();
        }
        else
        {
            return "unknown command: " + line;
        }
        for (int i = 0; i < frames; i++)
        {
            PlayerLoop.Frame();
        }
        return Screen();
    }

    static string Screen()
    {
        List<string> fields = new List<string> { SceneManager.current };
        fields.AddRange(GameObject.Active().Select(g => g.GetComponent<Text>()).Where(t => t != null).Select(t => t.text));
        ManagerScript ms = UnityEngine.Object.FindObjectOfType<ManagerScript>();
        if (ms != null)
        {
            fields.Add("hand:" + Cards(ms.cardHand));
            fields.Add("asteroids: " + GameObject.FindGameObjectsWithTag("Asteroid").Length);
            fields.Add("missiles: " + GameObject.FindGameObjectsWithTag("Missile").Length);
            fields.Add("yaw: " + Math.Round(ms._base.transform.localEulerAngles.y));
            if (ms._deathCanvas.activeInHierarchy)
            {
                fields.Add("new:" + Cards(GameObject.FindGameObjectWithTag("NewCards")));
            }
        }
        return string.Join(" | ", fields);
    }

    // The card_types from left to right, in brackets where the card's alpha is 1.
    static string Cards(GameObject holder)
    {
        string shown = "";
        // Cards are ordered by local x, not by child order, so the line reads as they are laid
        // out.
        foreach (Transform card in Enumerable.Range(0, holder.transform.childCount).Select(holder.transform.GetChild).OrderBy(c => c.localPosition.x))
        {
            string type = card.GetComponent<CardScript>().card_type;
            // Alpha must equal 1 exactly, so an unselected card at 0.7 shows bare; e.g. three
            // cards with the first selected read " [single] triple bomb".
            shown += card.GetComponent<Image>().color.a == 1 ? " [" + type + "]" : " " + type;
        }
        return shown;
    }
}
