using UnityEngine;
using UnityEngine.UI;

//Controls the cancel button and game quiting function. 

public class QuitModalFunctions : MonoBehaviour
{
    public Button quitButton;
    public Button cancelButton;
    
    private void OnEnable()
    {
        quitButton.onClick.AddListener(() =>
        {
            // Application.Quit has no effect in the editor; it only ends a built player.
            Application.Quit(); 
        });

        cancelButton.onClick.AddListener(() =>
        {
            HideDestroy(); 
        }); 
    }

    //Hides the canvas and then destroys the element. 
    void HideDestroy()
    {
        // Canvas is hidden immediately while the object is destroyed one second later.
        gameObject.GetComponent<Canvas>().enabled = false;
        Destroy(gameObject, 1); 
    }
}
