using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NORRATRA.AudioManager;
using TMPro;

/// <summary>
/// Single instance. A duplicate destroys its whole GameObject in Awake.
/// </summary>
public class GameManager : MonoBehaviour
{
    //Get and set instance of game manager.
    public static GameManager Instance {get;set;}

    //cam animation
    public CameraPositioning camAnim;

    //player instances
    public PlayerController player1;
    public PlayerController player2;

    public GameObject map;

    //Text UI
    public GameObject menu;
    public TextMeshProUGUI p1Text;
    public TextMeshProUGUI p2Text;

    public GameObject playingMenu;
    public GameObject tutorialSpawner;

    public TextMeshProUGUI p1Score;
    public TextMeshProUGUI p2Score;

    //End menu
    public GameObject endMenu;
    public TextMeshProUGUI endTitle;
    public TextMeshProUGUI endDesc;

    //Credits
    public GameObject creditsMenu;

    //Death Particles
    public GameObject deathFX;

    private bool isPlaying = false;
    private int[] playerScore = new int[2];
    private bool[] playerReady = new bool[2];

    //End string formats
    private string endTitleString = "P{0} VICTORY!";
    private string endDescString = "P{0} has killed {1}";

    //Make sure end is not read too early
    private bool canRestart = false;

    void Awake()
    {
        //Setup instance
        if(Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);   
        }
    }

    /// <summary>
    /// playerNum is 1-based (1 or 2) to index the two-slot arrays. Once both players are ready,
    /// further calls return early, so the start coroutine runs only once.
    /// </summary>
    public void PlayerReady(int playerNum)
    {
        if(playerReady[0] && playerReady[1])
        {        
            return;
        }
        //Subtract by 1 to use as array index
        playerNum -= 1;
        playerReady[playerNum] = true;
        
        if(playerReady[0])
        {
            p1Text.text = "P1 READY!";
        }

        if(playerReady[1])
        {
            p2Text.text = "P2 READY!"; 
        }

        // The second ready press starts the match with the high sound. The first press plays the
        // plain ready sound.
        if(playerReady[0] && playerReady[1])
        {
            //Set Play high
            AudioManager.Play(AudioClip_Enum.PLAYER_READY_HIGH);

            //Start Game
            StartCoroutine(StartGameCoroutine(1f));

            //Move P2 out of view
            player2.SimulateMoveOutOfScreen();
        }
        else if(playerReady[0] || playerReady[1])
        {
            //Set Player Ready
            AudioManager.Play(AudioClip_Enum.PLAYER_READY);
        }
    }

    /// <summary>
    /// delay is 1 s from the ready screen and 0 on restart. isPlaying only turns true after the 1.8
    /// s camera move, so LoseGame is ignored during the transition.
    /// </summary>
    IEnumerator StartGameCoroutine(float delay)
    {
        p1Text.text = "STARTING...";
        p2Text.text = "STARTING...";
        // Cleared so further key presses while the end menu exits do not restart again. Only
        // EndGameMenuAnimFinish sets it back.
        canRestart = false;

        //Wait for Delay sec
        yield return new WaitForSeconds(delay);
        
        //Start the game
        StartGame();

        //Disable
        menu.SetActive(false);

        //Wait for Cam anim to finish
        yield return new WaitForSeconds(1.8f);
        isPlaying = true;

        player1.StartGame();
        player2.StartGame();

        //Activate playing menu
        playingMenu.SetActive(true);
    }

    IEnumerator DeathCoroutine(int loser)
    {
        PlayerController p = (loser == 1) ? player1 : player2; 
        GameObject d = Instantiate(deathFX.gameObject, p.transform.position, Quaternion.identity);
        // The loser is moved off-screen to (20, 20, 0) rather than destroyed.
        p.transform.position = new Vector3(20, 20, 0);

        yield return new WaitForSeconds(5f);
        Destroy(d);
    }

    /// <summary>
    /// loser and source are player numbers 1 or 2. If source equals loser, the player killed
    /// himself.
    /// </summary>
    public void LoseGame(int loser, int source)
    {
        //No double counting
        if(!isPlaying) return;
        isPlaying = false;

        AudioManager.Play(AudioClip_Enum.GAME_OVER);


        //Stop game running
        player1.StopGame();
        player2.StopGame();

        //Death FX
        StartCoroutine(DeathCoroutine(loser));


        // The winner is the other player: loser 1 gives "P2 VICTORY!".
        endTitle.text = string.Format(endTitleString, (loser != 1) ? "1" : "2"); 
        // For example, source 1 and loser 2 give "P1 has killed P2". Source 2 and loser 2 give "P2
        // has killed himself!".
        endDesc.text = string.Format(endDescString, source, (source != loser ? "P"+loser : "himself!"));

        // The point goes to the winner's slot: loser 2 gives index 0 (P1).
        int i = (loser == 2) ? 0 : 1;
        playerScore[i]++;
        UpdateScoreboard();

        //Clear map of objects
        foreach(Bullet b in FindObjectsOfType<Bullet>()){
            Destroy(b.gameObject);
        }

        foreach(BulletPickup b in FindObjectsOfType<BulletPickup>()){
            Destroy(b.gameObject);
        }

        // The end menu appears 1 s later, after the death effect has started.
        StartCoroutine(EndMenuCoroutine());
    }

    IEnumerator EndMenuCoroutine(){
        yield return new WaitForSeconds(1f);
        endMenu.SetActive(true);
    }

    public void StartGameMenuAnimFinish()
    {

    }

    public void EndGameMenuAnimFinish()
    {
        canRestart = true;
    }

    private void UpdateScoreboard(){
        p1Score.text = playerScore[0].ToString();
        p2Score.text = playerScore[1].ToString();
    }

    private void StartGame(){
        //Move camera from menu to playing field
        camAnim.ToPlayingField();

        //Move the map
        map.SetActive(true);
        
        //Show Glass
        foreach(GlassBehaviour g in FindObjectsOfType<GlassBehaviour>()){
            g.SpawnGlass();
        }

        //Deactivate tutorial spawner
        tutorialSpawner.gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        endMenu.SetActive(false);
        menu.SetActive(true);
        map.SetActive(false);
        playingMenu.SetActive(false);

        //Play BGM
        AudioManager.Play(AudioClip_Enum.BGM);
    }

    // Update is called once per frame
    void Update()
    {
        // Any key restarts, but only after the end menu animation has set canRestart.
        if(endMenu.activeSelf 
            && Input.anyKeyDown
            && canRestart)
        {
            StartCoroutine(StartGameCoroutine(0));

            endMenu.GetComponent<Animator>().SetTrigger("exit");
        }

        // F12 toggles credits only from the main menu or the credits themselves.
        if((creditsMenu.activeSelf || menu.activeSelf)
           && Input.GetKeyDown(KeyCode.F12)){
            creditsMenu.SetActive(!creditsMenu.activeSelf);
        }

        // F5 clears both scores, but only while the playing menu is shown.
        if(playingMenu.activeSelf && Input.GetKeyDown(KeyCode.F5)){
            playerScore[0] = 0;
            playerScore[1] = 0;
            UpdateScoreboard();
        }

        if(Input.GetKeyDown(KeyCode.Escape)){
            Application.Quit();
        }
    }
}
