using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Switches menus by enabling one canvas and disabling the other.
/// </summary>
public class ButtonManager : MonoBehaviour
{
    [SerializeField]private Canvas mainMenuCanva;
    [SerializeField]private Canvas optionCanva;
    // Start is called before the first frame update
    void Start()
    {
        mainMenuCanva.enabled = true;
        optionCanva.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartGame()
    {
        print("push startButton");
        // The scene names must match the scenes in the build.
        SceneManager.LoadScene("SampleScene");
    }

    public void OptionsPush()
    {
        print("push Options");
        mainMenuCanva.enabled = false;
        optionCanva.enabled = true;
    }

    public void QuitGame()
    {
        print("push Quit");
        // Has no effect when running inside the editor.
        Application.Quit();
    }

    public void BackToMainMenuButton()
    {
        mainMenuCanva.enabled = true;
        optionCanva.enabled = false;
    }

    public void ResetTopScore()
    {
        // on remet le meilleur score à 0
        PlayerPrefs.SetInt("BestScore", 0);
    }
}
