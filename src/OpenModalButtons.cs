/*
 * Instantiates the assigned modal object each time this object's Button is clicked.
 */
using UnityEngine.UI;
using UnityEngine;

public class OpenModalButtons : MonoBehaviour {

    public Object modal;
    private Button button { get { return GetComponent<Button>();} }

    void Start () {
        button.onClick.AddListener(() => {   Instantiate(modal);   });
	}
}
