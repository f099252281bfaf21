using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverHolder : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Loading by name rebuilds every object in that scene with fresh state.
    /// </summary>
    public void RestartButton(){
        SceneManager.LoadScene("SampleScene");
    }

    public void BackToMainMenuButton(){
        SceneManager.LoadScene("StartScene");
    }
}
