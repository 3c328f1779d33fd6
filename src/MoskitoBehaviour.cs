using UnityEngine;

/// <summary>
/// Communicate with moskito movement
/// </summary>
public class MoskitoBehaviour : MonoBehaviour
{
    public enum MoskitoType
    {
        Normal,
        Fatty,
        Gold,
        LadyBug,
    }

    public Transform myTransform;            // for better performance get it once

    public float minimumXSpeed = 5;          // MIN. X SPEED MOVING
    public float maximumXSpeed = 20;         // MAX. X SPEED MOVING
    public float minimumYSpeed = 5;          // MIN. Y SPEED MOVING
    public float maximumYSpeed = 20;         // MAX. Y SPEED MOVING

    public float agilityModifier = 50f;      // AGGILITY AND MANUEVERABLE IN AIR

    // Agility per axis, the random change of where the moskito "wants" to fly
    public float xAgility = 10f;              
    public float yAgility = 8f;
    public Score scoreScript;
    public MoskitoType myType;

    // Fly sounds if mosskitos starts
    public AudioClip[] buzzes;

    // buzz sound played when the moskito is spawned
    public AudioClip characterBuzz;

    // Sounds for hit and soft pillow fell sounds if fly monster beaten
    public AudioClip[] splatsounds;
    public AudioClip noooWrongKill;

    // PackedSprite
    public PackedSprite mySprite;  

    // Position
    private Vector3 movement;
    private float topBorder;      // screen extents are cached on level load to
    private float bottomBorder;   // save performance and make the screen flexible
    private float rightBorder;    // for debugging in unity player screensize changes
    private float leftBorder;

    private Vector3 absScale;    // starting scale


    private float spawnMinXScreenDistance = 0.15f;   // spawn distances outside the screen as a fraction of the screen height
    private float spawnMaxXScreenDistance = 0.25f;
    private float spawnMinYScreenDistance = 0.15f;
    private float spawnMaxYScreenDistance = 0.25f;

    /// <summary> Once converts the spawn distances to pixels using the screen height </summary>
    public void InitSpawnBorders()
    {
        // Multiplies the fractions in place, so calling it twice scales them by the screen height
        // twice; the spawner calls it once per new object.
        spawnMinXScreenDistance *= Screen.height;
        spawnMaxXScreenDistance *= Screen.height;
        spawnMinYScreenDistance *= Screen.height;
        spawnMaxYScreenDistance *= Screen.height;
    }

    private void Start()
    {
        // Random scale between 0.7 and 1.3 of the prefab scale; absScale keeps the result for
        // later facing flips.
        myTransform.localScale *= Random.Range(0.7f, 1.3f);   //scale random size
        absScale = myTransform.localScale;

        // initialize boundaries (requires camera to be orthographic)
        Camera cam = Camera.main;
        Vector3 camPos = cam.transform.position;
        leftBorder = camPos.x - cam.orthographicSize * cam.aspect;
        rightBorder = camPos.x + cam.orthographicSize * cam.aspect;
        topBorder = camPos.y + cam.orthographicSize;
        bottomBorder = camPos.y - cam.orthographicSize;

        // Activate idle/blink animations
        mySprite.SetAnimCompleteDelegate(AnimCompleteHandler);
    }

    // Update is called once per frame
    private void Update()
    {
        if (!LevelTimer.paused)
        {
            // Random steering scaled by deltaTime so drift is frame-rate independent; the clamp
            // below caps each axis speed.
            movement += new Vector3(Random.Range(-xAgility, xAgility), Random.Range(-yAgility, yAgility), 0) *  (agilityModifier * Time.deltaTime);

            movement.x = Mathf.Clamp(movement.x, -maximumXSpeed, maximumXSpeed);
            movement.y = Mathf.Clamp(movement.y, -maximumYSpeed, maximumYSpeed);

            myTransform.position = myTransform.position + (movement * Time.deltaTime);

            LookDirection();

            if (CheckKillborders())
                Destroy(gameObject);
        }
    }

    private void LookDirection()
    {
        //rotate to see in parallel movement path
        if (movement.x > leftRightLookThreshold)
            myTransform.localScale = new Vector3(-absScale.x, absScale.y, absScale.z);
        else  if (movement.x < -leftRightLookThreshold)
            myTransform.localScale = absScale;// absScale already has a scale with x set to -1
    }

    /// <summary>
    /// Check if the object is out of the screen
    /// </summary>
    /// <returns>kill if true</returns>
    public bool CheckKillborders()
    {
        // Multiplying the border by 1.5 extends it outward only when the camera sits at the
        // origin.
        return (myTransform.position.x > rightBorder * 1.5f || myTransform.position.x < leftBorder * 1.5f || myTransform.position.y > topBorder * 1.5f || myTransform.position.y < bottomBorder * 1.5f);
    }

    /// <summary>
    /// unused
    /// </summary>
    private void BumpOffScreenBorders()
    {
        if (myTransform.position.x > rightBorder || myTransform.position.x < leftBorder || myTransform.position.y > topBorder || myTransform.position.y < bottomBorder)
            return;
        //bump at borders to avoid going out of screen
        if (myTransform.position.x + movement.x > rightBorder || myTransform.position.x + movement.x < leftBorder)
            movement.x = movement.x * -0.8f;

        if (myTransform.position.y + movement.y > topBorder || myTransform.position.y + movement.y < bottomBorder)
            movement.y = movement.y * -0.8f;
    }

    /// <summary>
    /// Activate the respective animation
    /// </summary>
    /// <param name="sprt">the sprite whose animation completed</param>
    private void AnimCompleteHandler(SpriteBase sprt)
    {
        if (Random.value < 0.7f)
            mySprite.PlayAnim("Idle");
        else
            mySprite.PlayAnim("blink");

        // The completion delegate fires once, so it must be set again for the idle and blink cycle
        // to continue.
        mySprite.SetAnimCompleteDelegate(AnimCompleteHandler); // re assign because the delegate is once!
    }

    /// <summary>
    /// random placement for newly created monster
    /// </summary>
    public void StartOnScreen()
    {
        // Int Random.Range excludes Screen.width and Screen.height, so positions fall strictly
        // inside the screen.
        Vector3 screenPos = new Vector3(Random.Range(0, Screen.width), Random.Range(0, Screen.height), 0);
        Vector3 playPos = Camera.main.ScreenToWorldPoint(screenPos);
        playPos.z = Moskitospawner.moskitoZDepth;
        myTransform.position = playPos;

        movement = new Vector3(Random.Range(-maximumXSpeed, maximumXSpeed), Random.Range(-maximumYSpeed, maximumYSpeed), 0);
    }

    /// <summary>
    /// random placement outside the screen
    /// </summary>
    public void StartOffScreen()
    {
        bool startsLeft = Random.value < 0.5f;  // starts on the left or right screen
        bool startsUp = Random.value < 0.5f;    // starts up or down lower

        float startXPos = 0; // start position in screen values
        // x pos
        if (startsLeft)
            startXPos = Random.Range(-spawnMaxXScreenDistance, Screen.width/2);
        else
            startXPos = Random.Range(Screen.width / 2, Screen.width + spawnMaxXScreenDistance);

        // y (avoid starting at the overlapping part left and right)
        float startYPos = 0;
        float tmp; // temporary var
        if(startsUp)
        {
            // When x is already beyond a side edge, y may range to mid-screen; otherwise y must be
            // above or below the screen to stay off-screen.
            tmp = (startXPos < 0 || startXPos > Screen.width) ? Screen.height / 2 : -spawnMinYScreenDistance;

            startYPos = Random.Range(-spawnMaxYScreenDistance, tmp);
        }
        else
        {
            tmp = (startXPos < 0 || startXPos > Screen.width) ? Screen.height / 2 : Screen.height + spawnMinYScreenDistance;

            startYPos = Random.Range(tmp, Screen.height + spawnMaxYScreenDistance);
        }

        // actually start position
        Vector3 screenPos = new Vector3(startXPos, startYPos, 0);
        Vector3 playPos = Camera.main.ScreenToWorldPoint(screenPos);
        playPos.z = Moskitospawner.moskitoZDepth;
        myTransform.position = playPos;

        // and start with some push at momentum in the direction of the screen
        float xMomentum = 0;
        if (startsLeft)
            xMomentum = Random.Range(minimumXSpeed * 1.5f, maximumXSpeed);
        else
            xMomentum = Random.Range(-maximumXSpeed, -minimumXSpeed * 1.5f);

        float yMomentum = 0;
        if (startsUp)
            yMomentum = Random.Range(minimumYSpeed * 1.5f, maximumYSpeed);
        else
            yMomentum = Random.Range(-maximumYSpeed, -minimumYSpeed * 1.5f);

        movement = new Vector3(xMomentum, yMomentum, 0);
    }

    /// <summary>
    /// Tell moskitoscore the points and destroy him
    /// </summary>
    public void Kill()
    {
        if (scoreScript != null)
            scoreScript.MoskitoKilled(this);
        else
            Debug.LogError("Moskito doesnt have a reference to scorescript ...");

        if (myType == MoskitoType.LadyBug)
            Effects.PlaySoundEffect(noooWrongKill, myTransform.position, 1f);

        Effects.MakeSplatEffect(myTransform.position, myType == MoskitoType.LadyBug);

        Destroy(gameObject);
    }

    private float leftRightLookThreshold = 8f;  // different for sprites that can rotate to the sides

    /// <summary>
    /// Push the moskito away from the touch position
    /// </summary>
    /// <param name="touchWorldPos"></param>
    public void Shoo(Vector3 touchWorldPos)
    {
        Vector3 dir = myTransform.position - touchWorldPos;
        // A push between 150 and 300 minus distance; touches farther than the rolled value give no
        // push.
        float shoo = Random.Range(150, 300) - dir.magnitude;
        shoo = shoo > 0 ? shoo : 0;
        // A touch exactly on the mosquito gives a zero direction and therefore no push.
        movement += Vector3.Normalize(dir) * shoo;

        movement.x = Mathf.Clamp(movement.x, -maximumXSpeed, maximumXSpeed);
        movement.y = Mathf.Clamp(movement.y, -maximumYSpeed, maximumYSpeed);
    }
}
