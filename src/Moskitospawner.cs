using UnityEngine;

public class Moskitospawner : MonoBehaviour
{
    public GameObject moskitoPrefab;            // normal mosquito
    public GameObject fatMoskitoPrefab;         // fat mosquito
    public GameObject goldMoskitoPrefab;        // gold variant
    public GameObject ladyBugPrefab;            // ladybug variant
    public Score scoreScript;                   // ref to score

    private float timer;                        // spawn countdown
    public const float moskitoZDepth = 1;       // where sprite should be placed (depth)

    public bool spawnerActive = true;           // spawns new mosquitos while true
    public int maxNumberOfFattys = 5;           // number of special variants
    public int maxNumberOfNormalMoskitos = 15;
    public int maxNumberOfGoldMoskitos = 1;
    public int maxNumberOfLadybugs = 1;
    public int startNumber = 10;                // number of monster for start
    private float timestep = 0.1f;              // spawn timer max value
    public float chance = 0.25f;                // starting spawn chance if monster appear
    public float progressionSpeed = 1.1f;       // in relation to time the more difficult it gets

    private bool buzzFloodLimit;                // Sounds are limited to only show one 
    public static Moskitospawner instance;      // this class is singleton ;)


    private void Start()
    {
        // Start spawns the first mosquitos inside the screen; later spawns from Update come from
        // off-screen.
        for (int i = 0; i < startNumber; i++)
            MakeMoskito(true);

        // Set after the initial spawns; other scripts read instance, so it must exist before a
        // level ends.
        instance = this;
    }

    /// <summary>
    /// Enables the generation of mosquitos of different expressions.
    /// When playing in different sites in the code MakeMoskito is always referenced.
    /// </summary>
    /// <param name="onScreen">true is for inside the screen, false is from outside the figure</param>
    private void MakeMoskito(bool onScreen)
    {
        // The max counts act as weights, not caps: with defaults 5, 1, 15 and 1 out of 22, a fatty
        // is chosen with chance 5/22.
        int maxRandomValue = maxNumberOfFattys + maxNumberOfGoldMoskitos + maxNumberOfLadybugs + maxNumberOfNormalMoskitos;
        int randomValue = Random.Range(0, maxRandomValue);

        GameObject obj;

        if (randomValue < maxNumberOfFattys)
            obj = (GameObject)Instantiate(fatMoskitoPrefab);
        else if (randomValue < maxNumberOfFattys + maxNumberOfGoldMoskitos)
            obj = (GameObject)Instantiate(goldMoskitoPrefab);
        else if (randomValue < maxNumberOfFattys + maxNumberOfGoldMoskitos + maxNumberOfNormalMoskitos)
            obj = (GameObject)Instantiate(moskitoPrefab);
        else
            obj = (GameObject)Instantiate(ladyBugPrefab);

        // initialize starting parameters
        MoskitoBehaviour beh = obj.GetComponent<MoskitoBehaviour>();       

        if (beh != null)
        {
            beh.scoreScript = scoreScript;

            beh.InitSpawnBorders();

            if (onScreen)
                beh.StartOnScreen();
            else
                beh.StartOffScreen();
        }
        else
            Debug.LogError("No MoskitoBehaviour found on object");

        // effects
        if (Data.Config.SFXEnabled && !buzzFloodLimit)
        {
            buzzFloodLimit = true;
            // Uses beh even when the null check above failed, so every prefab needs a
            // MoskitoBehaviour and an AudioSource.
            obj.audio.PlayOneShot(beh.characterBuzz);
        }
    }

    private void Update()
    {
        if (!LevelTimer.paused && spawnerActive)
        {
            timer += Time.deltaTime;

            // Checks every 0.1 seconds regardless of frame rate; a long frame runs several checks
            // at once.
            while (timer >= timestep)
            {
                timer -= timestep;
                if (Random.value < chance)
                {
                    // 50% for buzz sounds on next spawn
                    if (Random.value < 0.5f)
                        buzzFloodLimit = false;

                    MakeMoskito(false);

                    // Chance grows 10 percent per spawn with defaults; once above 1 every 0.1
                    // second step spawns.
                    chance *= progressionSpeed;
                }
            }
        }
    }
}
