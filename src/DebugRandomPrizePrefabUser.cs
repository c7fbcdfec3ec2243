/*
 * A test harness: an on-screen Start button begins the prize sequence, and Restart reloads the
 * active scene. Start subscribes log messages to the manager's click and prize-show actions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugRandomPrizePrefabUser : MonoBehaviour {
    public C4_RandomPrizeAfterEventPlayMasterManager randomPrizeManager;

    void OnGUI() {
        if (GUI.Button(new Rect(100, 100, 100, 50), "Start")) {            
            randomPrizeManager.StartNow();
        }
        if (GUI.Button(new Rect(600, 100, 100, 50), "Restart")) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    // Use this for initialization
    void Start() {
        // Subscribed before any button press, so the manager's relays find these handlers when the
        // prize events fire.
        randomPrizeManager.ActionOnAnyPrizeButtonClicked += playOnClickPrizeSound;
        randomPrizeManager.ActionOnPrizeShowed += playOnShowPrizeSound;
    }

    void playOnClickPrizeSound() {
        Debug.Log("Play click prize sound");
    }

    void playOnShowPrizeSound() {
        Debug.Log("Play show prize sound");
    }
}
