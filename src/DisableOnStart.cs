/*
 * Hides its own GameObject as soon as it starts.
 */
using UnityEngine;

public class DisableOnStart : MonoBehaviour {
  void Start () {
    gameObject.SetActive(false);
  }
}
