/*
 * Test ball that is pushed randomly while playing and frozen with a different material during
 * replays. OnReplayStart and OnReplayComplete switch between the two states.
 */
using Midavel;
using UnityEngine;

namespace Test {
  public class TestReplayBallObject : MonoBehaviour {
    public Rigidbody currentRigidbody;
    public Renderer currentRenderer;
    public Material normalMaterial;
    public Material replayMaterial;

    void Start () {
      currentRenderer.material = normalMaterial;
    }

    void Reset () {
      // Fills in both references from this object when the component is reset in the editor.
      currentRigidbody = GetComponent<Rigidbody>();
      currentRenderer = GetComponent<Renderer>();
    }

    void FixedUpdate () {
      // Each physics step adds a push of strength 50 in a random direction.
      currentRigidbody.AddForce(Random.onUnitSphere * 50f);
    }

    void OnReplayStart () {
      // While kinematic, physics and these pushes no longer move the ball.
      currentRigidbody.isKinematic = true;
      currentRenderer.material = replayMaterial;
    }
    void OnReplayComplete () {
      currentRigidbody.isKinematic = false;
      currentRenderer.material = normalMaterial;
    }
  }
}
