using UnityEngine;

public class EndgameTrophyManager : MonoBehaviour
{
    public GameObject[] trophies;
    // Use this for initialization
    void Start()
    {
        //we want all of these false, to start.
        foreach (GameObject trophy in trophies)
        {
            if(trophy)
                trophy.SetActive(false);
        }
    }

    //this needs to be public. EndgameManager will get a reference to this by name, 
    //weill then iterate through its list of trophiesToDisplay and call displayTrophy on it.
    public void displayTrophy(string s)
    {
        // Matches on GameObject name; only the first match is shown, and null entries are skipped.
        foreach (GameObject trophy in trophies)
        {
            if (trophy && trophy.name == s)
            {
                trophy.SetActive(true);
                return;
            }
        }
		Debug.Log("Tried to show trophy " + s + " but I couldn't find it in the scene.");
    }
}
