/*
 * Loads scenes by name, and on any left mouse release outside the scene named Main loads Main
 * again.
 */
using UnityEngine;

public class GAFSceneController : MonoBehaviour {
    public void RunDemoScene(string _SceneName)
    {
        Application.LoadLevel(_SceneName);
    }

    void Update() {
        if (Input.GetMouseButtonUp(0) && Application.loadedLevelName != "Main") {
            Application.LoadLevel("Main");
        }
    }
}
