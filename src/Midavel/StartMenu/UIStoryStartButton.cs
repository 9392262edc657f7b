/*
 * A default button whose label alternates between STORY and CONTINUE every waitTime seconds. It
 * accumulates frame time in passedTime and resets it at each switch.
 */
using UnityEngine;
using TMPro;
using Midavel.Match;

namespace Midavel.StartMenu {
  public class UIStoryStartButton : UIDefaultButton {

    public int labelIndex = 0;
    public TextMeshProUGUI labelText;
    public float passedTime = 0.0f;
    public float waitTime = 1.0f;


    void Update () {
        passedTime = passedTime + Time.deltaTime;
        if (passedTime >= waitTime) {
          labelIndex++;
          if ((labelIndex % 2) == 0) {
            labelText.text = "STORY";
          } else {
            labelText.text = "CONTINUE";
          }
          passedTime = 0.0f;
        }
    }
  }
}
