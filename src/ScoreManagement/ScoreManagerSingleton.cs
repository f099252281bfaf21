/*
 * Runs the game's state loop. Each frame it copies the countDetector's avoided-car count into the
 * Score text and the saved BestScore into the UI, then applies the current state through
 * Time.timeScale. MovePlayer toggles pause via SetGamePause. Once the player reports dead, the
 * state becomes EndGame, which freezes time, shows the end message and buttons, and stores a new
 * best score in PlayerPrefs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/* 
    Idée : incrémenter le score avec le passage de voitures
    instancier les voitures à l'infini, quand elle passe derrière nous, alors on incremente le score
*/
public class ScoreManagerSingleton : MonoBehaviour
{
    //---------------------------Singleton----------------------------------
    public static ScoreManagerSingleton Instance
    {
        // Lazily adds a new component to the object named SpawnGameManager when no instance is
        // set; the private setter is never called in this class.
        get =>
            instance ??
            (instance = GameObject.Find("SpawnGameManager").AddComponent<ScoreManagerSingleton>());
        private set => instance = value;
    }
    private static ScoreManagerSingleton instance;
    //Attribut
    [SerializeField] private GameObject myScore;
    [SerializeField] private GameObject myPlayer;
    [SerializeField] private GameObject countDetector;
    [SerializeField] private GameObject canva;
    
    enum gameState
    {
        PauseGame,
        PlayGame,
        EndGame
    }

    private gameState actualGameState;

    // Start is called before the first frame update
    void Start()
    {
        // Time.timeScale survives scene loads, so a reload after the end screen would otherwise
        // start frozen at 0.
        Time.timeScale = 1;
        myScore = GameObject.Find("Score");
        myPlayer = GameObject.Find("Player");
        countDetector = GameObject.Find("countDetector");
        canva = GameObject.Find("UI");
        canva.transform.Find("EndMessage").gameObject.SetActive(false);
        canva.transform.Find("Button").gameObject.SetActive(false);
        canva.transform.Find("ButtonBackMainMenu").gameObject.SetActive(false);
        actualGameState = gameState.PlayGame;
    }

    // Update is called once per frame
    void Update()
    {
        myScore.GetComponent<TextMeshProUGUI>().text = countDetector.GetComponent<countDetector>().getCarAvoided().ToString();

        canva.transform.Find("BestScore").gameObject.GetComponent<TextMeshProUGUI>().SetText(PlayerPrefs.GetInt("BestScore").ToString());

        // Checked before the switch, so death overrides any pause toggle and the end steps repeat
        // every frame afterwards.
        if (myPlayer.GetComponent<MovePlayer>().getDead())
        {
            actualGameState = gameState.EndGame;
        }

        switch (actualGameState)
        {
            case gameState.PauseGame:
                PauseGame();
                break;
            case gameState.PlayGame:
                UnPauseGame();
                break;
            case gameState.EndGame:
                PauseGame();
                EndGame();
                SaveHighestScore();
                break;
        }
    }

    private void SaveHighestScore()
    {
        
       
        //if high score, rewrite the saved best score

        if (countDetector.GetComponent<countDetector>().getCarAvoided() > PlayerPrefs.GetInt("BestScore"))
        {
            // Written only when the count beats the stored best, which reads as 0 if the key was
            // never saved.
            PlayerPrefs.SetInt("BestScore", countDetector.GetComponent<countDetector>().getCarAvoided());
        } 

        
    }

    private void EndGame()
    {
        canva.transform.Find("EndMessage").gameObject.SetActive(true);
        canva.transform.Find("Button").gameObject.SetActive(true);
        canva.transform.Find("ButtonBackMainMenu").gameObject.SetActive(true);
    }

    private void PauseGame()
    {
        Time.timeScale = 0;
    }

    private void UnPauseGame()
    {
        Time.timeScale = 1;
    }

    public void loadFile()
    {
        
    }

    public void Restart()
    {
        UnPauseGame();
    }

    public void SetGamePause()
    {
        // Any state other than PlayGame, EndGame included, switches to PlayGame here; the dead
        // check in Update puts EndGame back.
        if (actualGameState == gameState.PlayGame)
        {
            actualGameState = gameState.PauseGame;
            return;
        }
        else
        {
            actualGameState = gameState.PlayGame;
            return;
        }
    }
}
