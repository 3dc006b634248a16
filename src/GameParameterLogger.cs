/*
 * Copies the player's ToString debug text into a UI Text every frame while a player is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Belravio;

namespace GakeNeko{
  public class GameParameterLogger : MonoBehaviour {

    public Player player;
    public Text logText;

    // Update is called once per frame
    void Update () {
      
      if (player != null) {
        logText.text = player.ToString();
      }
    }
  }
}
