using UnityEngine;
using UnityEngine.UI;

//Controls the cancel button of the about modal. 

public class AboutModalFunctions : MonoBehaviour
{ 
    public Button cancelButton; 


    private void OnEnable()
    {
        cancelButton.onClick.AddListener(() =>
        {
            HideDestroy(); 
        });
    }

    //Hides the modal and then destroys the instance. 
    private void HideDestroy()
    {
        // Canvas is hidden immediately; the object itself is destroyed one second later.
        gameObject.GetComponent<Canvas>().enabled = false;
        Destroy(gameObject, 1); 
    }
}
