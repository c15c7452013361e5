using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//Handles the script which will check the web server for validation that the user has inputed a valid license code. 

public class RegisterModalFunctions : MonoBehaviour
{
    public Button textLink;
    public InputField codeInput;
    public Button pasteButton;
    public Button submitCode;
    public Button closeButton;
    public Text messagePanel; //This panel appears bellow the input field and can provide a potentially helpful debug if something goes wrong. 

    private string licNumber;
    private string resultsMessage;
    private bool isFine;
    
    void OnEnable()
    {
        //Get the code. 
        textLink.onClick.AddListener(() =>
        {
            Application.OpenURL("http://vendor.example");
        });

        pasteButton.onClick.AddListener(() =>
        {
            codeInput.text = GUIUtility.systemCopyBuffer; 
        });

        closeButton.onClick.AddListener(() =>
        {
            HideDestroy(); 
        });

        submitCode.onClick.AddListener(() =>
        {
            CheckCode(); 
        });
    }

    void HideDestroy()
    {
        gameObject.GetComponent<Canvas>().enabled = false;
        Destroy(gameObject, 1);
    }

    //Checks the input and attempts to acquire the code. 
    void CheckCode()
    {
        licNumber = codeInput.text;

        // Only the exact empty string is rejected here; text of spaces alone still goes to the
        // server.
        if (licNumber == string.Empty)
        {
            messagePanel.color = Color.yellow;
            messagePanel.text = "Please enter a license code above";
        }
        else
        {
            // These buttons stay disabled until WaitForRequest finishes, so a second submit cannot
            // start while a request is pending.
            pasteButton.interactable = false;
            submitCode.interactable = false;
            closeButton.interactable = false;
            messagePanel.color = Color.green;
            messagePanel.text = "Checking code. Please be patient....";

            LicenceChecker(licNumber); 
        }
    }

    public void LicenceChecker(string licenseNumber)
    {
        string url = "http://vendor.example/store/index.php" ;

        //This code makes use of the woocommerce licnese manager addon. This activates the license on the server and returns a code passed back which can be deciphered. 
        WWWForm form = new WWWForm();
        form.AddField("woo_sl_action", "activate");
        form.AddField("licence_key", licenseNumber);
        form.AddField("product_unique_id", "CS-HCS-1");
        form.AddField("domain", "vendor.example");

        // The request starts here; the coroutine only waits for its result.
        WWW w = new WWW(url, form);

        StartCoroutine(WaitForRequest(w));
    }

    IEnumerator WaitForRequest(WWW www)
    {
        // Yielding a WWW resumes the coroutine once the request completes, whether it succeeded or
        // failed.
        yield return www;
        
        if (www.error == null)
        {
            resultsMessage = www.text; //Results are played back and can be parsed. 
            isFine = true; 
        }
        else
        {
            resultsMessage = www.error; 
            isFine = false; 
        }

        // Transport errors are handled first; only a completed response is searched for the error
        // status text.
        if (isFine == false) //Checks the connection actually went through fine. 
        {
            messagePanel.color = Color.red;
            messagePanel.text = "There was a connection error please ensure you are connect to the internet then try again.";  
        }
        else if (resultsMessage.Contains("\"status\":\"error\""))
        {
            messagePanel.color = Color.yellow;
            messagePanel.text = "Sorry this code is not valid. Either it has already been activated or it has been mistyped. Please try again or purchase an additional license.";
        }
        else
        {
            // This raw response is replaced by the congratulations message below.
            messagePanel.text = resultsMessage;

            // The amount comes from the code text itself: "hcma" gives 1, "hcmb" gives 5, anything
            // else 10, checked in that order.
            int boughtNumber = 0; 

            //Simplified code parser for the license numbers picked up by the server. Should work on the server side this is just an extra backup. 
            if (licNumber.Contains("hcma"))
            {
                boughtNumber = 1; 
            }
            else if (licNumber.Contains("hcmb"))
            {
                boughtNumber = 5; 
            }
            else
            {
                boughtNumber = 10; 
            }

            // Adds to the stored count rather than replacing it.
            UpdatePlayerLicenses(boughtNumber); 

            messagePanel.color = Color.white;
            messagePanel.text = "Congratulations you have succesfully registered " + boughtNumber + " new licenses."; 
        }

        //Resets the menu buttons. 
        pasteButton.interactable = true;
        // Buttons are re-enabled on every outcome, success or failure.
        submitCode.interactable = true;
        closeButton.interactable = true;
    }


    //Updates the results in the player preferences. 
    void UpdatePlayerLicenses(int licNumbers)
    {
        // A missing key reads as 0.
        int playerLicenses = PlayerPrefs.GetInt("licNo");
        // Example: 3 stored plus a 5-licence code stores 8.
        int totalBank = licNumbers + playerLicenses; 
        PlayerPrefs.SetInt("licNo", totalBank); 
    }
}
