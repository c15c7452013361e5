using UnityEngine;
using UnityEngine.UI;

//Main code that controls the licenses and allows them to go the game scene. 

public class MenuManager : MonoBehaviour
{
    //Necessary button objects. 
    public Button licenseInfo;
    public Button gameStarter; 

    private int licNo;

    void Start()
    {
        licNo = 0; 
        string checkState = string.Empty; 

        if (PlayerPrefs.HasKey("licNo"))
        {
            licNo = PlayerPrefs.GetInt("licNo");
        }
        else
        {
            // First run stores zero, so other scripts reading the key start from the same count.
            PlayerPrefs.SetInt("licNo", 0);
        }

        //Text will change depending on the number of licenses the player has remaining. 
        if (licNo == 0)
        {
            // With no licences the start button stays disabled and the label opens the store
            // instead.
            gameStarter.interactable = false;
            checkState = " licenses remaining.\n Click here to visit our website to purchase more."; 

            //Lead the player to the website in order to purchase more. 
            licenseInfo.onClick.AddListener(() =>
            {
                Application.OpenURL("http://vendor.example/store"); 
            }); 
        }
        else if (licNo == 1)
        {
            checkState = " licence Remaining."; 
        }
        else
        {
            checkState = " licences Remaining.";
        }

        // Example: a count of 1 shows "You currently have 1 licence Remaining."
        licenseInfo.GetComponentInChildren<Text>().text = "You currently have " + licNo + checkState;
        
    }

    private void Update()
    {
        // Polled every frame, so a count changed by another modal refreshes this label without
        // reloading the menu.
        if (licNo != PlayerPrefs.GetInt("licNo"))
        {
            licNo = PlayerPrefs.GetInt("licNo");

        string checkState = string.Empty;

            if (licNo == 1)
            {
                checkState = " licence Remaining.";
            }
            else
            {
                checkState = " licences Remaining.";
            }

            // Any change in the stored count re-enables the start button.
            gameStarter.interactable = true;

            licenseInfo.GetComponentInChildren<Text>().text = "You currently have " + licNo + checkState;
        }
    }

}
