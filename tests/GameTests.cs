/*
 * Drives the example game through Program.Command, the same typed commands the console takes, and
 * checks both the returned screen line and the ManagerScript fields behind it. StartGame builds
 * the menu, presses Start and keeps the new ManagerScript in ms. Choose and most tests then read
 * or set ms directly, for instance raising manaCount so that a card can be played at once. The
 * engine classes and the button table keep their state in statics, so the assembly attribute runs
 * the tests one after another. Each test begins with Program.Start, whose scene load empties out
 * the objects left by the test before.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example's scenes and drives them with its typed commands.
public class GameTests
{
    ManagerScript ms;

    string Run(params string[] commands)
    {
        string line = "";
        foreach (string command in commands)
        {
            line = Program.Command(command);
        }
        return line;
    }

    string StartGame()
    {
        Program.Start();
        string line = Run("button Start");
        ms = Object.FindObjectOfType<ManagerScript>();
        return line;
    }

    static string Type(GameObject card)
    {
        return card.GetComponent<CardScript>().card_type;
    }

    static GameObject[] Missiles()
    {
        return GameObject.FindGameObjectsWithTag("Missile");
    }

    // Deals again until the hand holds a card of the type, chooses it and gives mana to play it.
    void Choose(string type)
    {
        while (!ms.boomHand.Any(c => c != null && Type(c) == type))
        {
            Run("key Space");
        }
        while (ms.boomHand[ms.selectedCard] == null || Type(ms.boomHand[ms.selectedCard]) != type)
        {
            Run("key D");
        }
        ms.manaCount = 10;
    }

    [Fact]
    public void MenuStartsTheGameAndWrongCommandsRunNothing()
    {
        Program.Start();
        // Retry may remain in the static table from an earlier test, but the new load destroyed
        // its canvas, so the reply is the same either way.
        Assert.Equal("no Retry button on the screen", Run("button Retry"));
        Assert.StartsWith("GameScene", Run("button Start"));
        float mana = Object.FindObjectOfType<ManagerScript>().manaCount;
        // Q is not a KeyCode value, so no frame runs and mana stays as it was.
        Assert.Equal("unknown command: key Q", Run("key Q"));
        Assert.Equal("no Start button on the screen", Run("button Start"));
        Assert.Equal(mana, Object.FindObjectOfType<ManagerScript>().manaCount);
    }

    [Fact]
    public void FirstFrameDealsFiveAndSpaceDealsAgainForHalfTheMana()
    {
        Assert.Contains("Increases: 0.5/s", StartGame());
        Assert.Equal(5, ms.cardHand.transform.childCount);
        Assert.Single(ms.activeCards);
        ms.manaCount = 4;
        Run("key Space");
        // The expected 2.004 is half of 4 plus one frame's gain of 0.5/60, that is (4 + 0.0083) /
        // 2.
        Assert.Equal(2.004f, ms.manaCount, 3);
        // The six cards are still six distinct ones between the hand and the pool after the deal.
        Assert.Equal(6, ms.boomHand.Concat(ms.activeCards).Distinct().Count());
        Assert.Equal(5, ms.cardHand.transform.childCount);
    }

    [Fact]
    public void SelectionMovesAndWrapsBetweenTheEnds()
    {
        StartGame();
        // D then LeftArrow comes back to the first slot; A from the first wraps to the last, and
        // RightArrow from the last wraps to the first.
        Assert.Equal(" [x] x x x x", Chosen(Run("key D", "key LeftArrow")));
        Assert.Equal(" x x x x [x]", Chosen(Run("key A")));
        Assert.Equal(" [x] x x x x", Chosen(Run("key RightArrow")));
        Assert.Equal(0.7f, ms.boomHand[4].GetComponent<Image>().color.a);
    }

    // The hand's field with each card_type as x.
    static string Chosen(string line)
    {
        // Substring(5) drops "hand:" and keeps the leading space, so "hand: [bomb] single" becomes
        // " [x] x".
        string hand = line.Split(" | ").Single(f => f.StartsWith("hand:")).Substring(5);
        return string.Join(" ", hand.Split(' ').Select(w => w.StartsWith("[") ? "[x]" : w == "" ? "" : "x"));
    }

    [Fact]
    public void ManaGrowsAndAsteroidsSpawnOnTheRingAndHeadForTheBase()
    {
        StartGame();
        int frames = 1;
        // frames starts at 1 because StartGame already ran one frame.
        while (GameObject.FindGameObjectsWithTag("Asteroid").Length == 0)
        {
            Run("wait 1");
            frames++;
        }
        // At 60 frames a second this is just under 3 s, the spawn interval a Retry resets to.
        Assert.InRange(frames, 170, 175);
        Transform asteroid = GameObject.FindGameObjectWithTag("Asteroid").transform;
        Assert.Equal(20, asteroid.position.magnitude, 3);
        string line = Run("wait " + (180 - frames));
        Assert.Contains("Mana: 1 | Score: 1 |", line);
        Vector3 velocity = asteroid.GetComponent<Rigidbody>().velocity;
        Assert.Equal(5 * 20 / 60f, velocity.magnitude, 3);
        // Each frame moves the asteroid by velocity/60, so after n frames its distance is 20 - n *
        // 100/3600; with n = 8 that is about 19.78.
        Assert.Equal(20 - (180 - frames) * 5 * 20 / 3600f, asteroid.position.magnitude, 2);
        Assert.Contains("Score: 2 |", Run("wait 180"));
        Assert.True(ms.spawnInterval < 2.9f);
    }

    [Fact]
    public void AnAsteroidAtTheBaseShowsTheDeathScreenAndRetryResumes()
    {
        StartGame();
        string line = Run("wait 900");
        Assert.False(ms.playing);
        // On the death screen nothing is left flying, the base faces yaw 180 and two new cards are
        // offered.
        Assert.EndsWith("| asteroids: 0 | missiles: 0 | yaw: 180 | new: single triple", line);
        Assert.Equal("Score: " + ms.getScore(), GameObject.Find("DeathScoreText").GetComponent<Text>().text);
        Assert.Equal(new[] { -40f, 40f }, Cards("NewCards").Select(c => c.localPosition.x));
        ms.manaCount = 10;
        Run("click");
        Assert.Empty(Missiles());
        Assert.True(ms.manaCount >= 10);

        // A stray missile and a moved base check that Retry clears the missiles and puts the base
        // back at x 0.
        Object.Instantiate(Object.FindObjectOfType<ShootingScript>()._missilePrefab);
        ms._base.transform.position = new Vector3(1, 0, 0);
        line = Run("button Retry");
        Assert.Equal(0.6f, ms.manaRate);
        Assert.Equal(3, ms.spawnInterval, 2);
        Assert.Equal(0, ms._base.transform.position.x);
        Assert.Equal(8, ms.boomHand.Concat(ms.activeCards).Distinct().Count());
        Assert.Contains("Mana: 0 |", line);
        Assert.EndsWith("| asteroids: 0 | missiles: 0 | yaw: 180", line);
        Assert.Equal(0, ms.getScore());
        Assert.True(ms.playing);

        Assert.EndsWith("| new: triple", Run("wait 900"));
        // A rate already at 1.5 comes back unchanged from Retry, whereas 0.5 became 0.6.
        ms.manaRate = 1.5f;
        Run("button Retry");
        Assert.Equal(1.5f, ms.manaRate);
    }

    static IEnumerable<Transform> Cards(string tag)
    {
        Transform holder = GameObject.FindGameObjectWithTag(tag).transform;
        return Enumerable.Range(0, holder.childCount).Select(holder.GetChild);
    }

    [Fact]
    public void QuitGoesToTheMenuForAFreshGame()
    {
        StartGame();
        Run("wait 900");
        // The menu has no ManagerScript and no Text, so its line is the scene name alone.
        Assert.Equal("MenuScene", Run("button Quit"));
        Assert.Equal("GameScene | Mana: 0 | Score: 0 | Increases: 0.5/s", string.Join(" | ", Run("button Start").Split(" | ").Take(4)));
        Assert.Equal(7, Cards("UnusedCards").Count());
    }

    [Fact]
    public void ASingleShotFollowsTheAimAndItsMissileLeavesTheView()
    {
        StartGame();
        Choose("single");
        // Pixel (700, 300) lies right of the view's centre at mid height, so its ray meets the
        // ground plane on the +x side; at yaw 270 the launcher stands at world x 1.
        Assert.Contains("yaw: 270", Run("mouse 700 300"));
        Assert.Equal(1, GameObject.Find("Launcher").transform.position.x, 3);
        GameObject played = ms.boomHand[ms.selectedCard], next = ms.activeCards[0];
        Run("click");
        Vector3 start = Assert.Single(Missiles()).transform.position;
        // The missile starts 1.5 units along +x, half a unit past the launcher.
        Assert.Equal(1.5f, start.x, 3);
        Assert.Equal(0, start.z, 3);
        Vector3 velocity = Missiles()[0].GetComponent<Rigidbody>().velocity;
        Assert.True(velocity.x > 4 && velocity.z == 0);
        Assert.Equal(9, ms.manaCount);
        Assert.Contains(played, ms.discardPile);
        Assert.Same(next, ms.boomHand[ms.selectedCard]);
        Assert.Contains("missiles: 0", Run("wait 400"));

        Choose("single");
        Run("mouse 401 300", "click");
        Assert.Single(Missiles());
        Assert.Contains("missiles: 0", Run("wait 1"));
    }

    [Fact]
    public void WithTooLittleManaNothingFires()
    {
        StartGame();
        List<GameObject> hand = ms.boomHand.ToList();
        Run("click");
        Assert.Empty(Missiles());
        Assert.Equal(hand, ms.boomHand);
    }

    [Fact]
    public void TripleShotsFireThreeWithExtrasInAnyDirection()
    {
        StartGame();
        Run("mouse 700 300");
        HashSet<GameObject> seen = new HashSet<GameObject>();
        bool spread = false;
        for (int i = 0; i < 20; i++)
        {
            Choose("triple");
            Run("click");
            // seen.Add is true only for missiles not met before, so fired holds just this shot's
            // missiles.
            List<GameObject> fired = Missiles().Where(seen.Add).ToList();
            Assert.Equal(3, fired.Count);
            // At least one of the twenty shots must send a missile with a negative x or z, away
            // from the +x aim.
            spread |= fired.Any(m => m.GetComponent<Rigidbody>().velocity.x < 0 || m.GetComponent<Rigidbody>().velocity.z < 0);
        }
        Assert.True(spread);
    }

    [Fact]
    public void TheBombGrowsDestroysAnAsteroidAndShrinksBack()
    {
        StartGame();
        Choose("bomb");
        Object.Instantiate(ms._asteroidPrefab, new Vector3(3, 0, 0), Quaternion.identity);
        Transform bomb = GameObject.FindGameObjectWithTag("Bomb").transform;
        Run("click", "wait 40");
        Assert.InRange(bomb.localScale.x, 9, 10);
        Assert.Contains("asteroids: 0", Run("wait 1"));
        Assert.True(ms.playing);
        Run("wait 40");
        Assert.InRange(bomb.localScale.x, 0.6f, 1.01f);
    }

    [Fact]
    public void TheWheelFiresEightMissiles()
    {
        StartGame();
        Choose("wheel");
        Run("click");
        Assert.Equal(8, Missiles().Count(m => m.name == "MissileL"));
    }

    [Fact]
    public void ARunOutDeckEmptiesSlotsAndAnEmptyHandIsDealtAgain()
    {
        StartGame();
        ms.manaCount = 50;
        // With the pool down to one card, the first play refills slot 0 and the second leaves it
        // empty.
        Run("click", "click");
        Assert.Null(ms.boomHand[0]);
        Assert.Equal(4, ms.cardHand.transform.childCount);
        for (int i = 1; i < 5; i++)
        {
            Run("key D", "click");
        }
        Assert.Equal(0, ms.cardHand.transform.childCount);
        Run("wait 1");
        // An empty hand is dealt five again on the next frame.
        Assert.Equal(5, ms.cardHand.transform.childCount);
    }
}
