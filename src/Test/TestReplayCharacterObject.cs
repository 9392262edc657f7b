/*
 * Test character that walks by setting the Animator's "Movement Z" to 1 and is frozen with a
 * replay material during replays. OnReplayStart and OnReplayComplete switch between the two
 * states.
 */
using Midavel;
using UnityEngine;

namespace Test {
  public class TestReplayCharacterObject : MonoBehaviour {
    public Animator currentAnimator;
    public Renderer currentRenderer;
    public Material normalMaterial;
    public Material replayMaterial;

    void Start () {
      currentAnimator.SetFloat("Movement Z", 1f);
      currentRenderer.material = normalMaterial;
    }

    void Reset () {
      currentAnimator = GetComponent<Animator>();
      // The renderer is taken from children, since the mesh may sit below the Animator object.
      currentRenderer = GetComponentInChildren<Renderer>();
    }

    void OnReplayStart () {
      // Turning the Animator off stops its animation while the replay runs.
      currentAnimator.enabled = false;
      currentRenderer.material = replayMaterial;
    }

    void OnReplayComplete() {
      currentAnimator.enabled = true;
      currentRenderer.material = normalMaterial;
    }
  }
}
