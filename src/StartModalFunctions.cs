using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//Handles the question which is asked before the assessment test is going be taken. 

public class StartModalFunctions : MonoBehaviour
{
    public Button startButton;
    public Button closeButton;

    private void OnEnable()
    {
        startButton.onClick.AddListener(() =>
        {
            StartGame(); 
        });

        closeButton.onClick.AddListener(() =>
        {
            HideDestroy();
        });
    }

    //Launches the assessment. Also subtracts one license from the players total amount. 
    private void StartGame()
    {
        int playerLicenses = PlayerPrefs.GetInt("licNo");
        // The decrement is saved before the scene loads, so the licence is spent once the
        // assessment starts. Example: 3 becomes 2.
        PlayerPrefs.SetInt("licNo", playerLicenses - 1);
        // Loaded by name, so the scene must be in the build settings under exactly this name.
        SceneManager.LoadScene("Game Page");
    }

    void HideDestroy()
    {
        gameObject.GetComponent<Canvas>().enabled = false;
        Destroy(gameObject, 1);
    }
}
