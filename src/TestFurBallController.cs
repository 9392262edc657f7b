/*
 * Moves a character by keyboard while rolling a separate fur ball body. Update reads the axes,
 * turns the character and moves it forward directly. FixedUpdate uses the stored vertical axis to
 * apply torque around the character's right axis.
 */
using UnityEngine;

public class TestFurBallController : MonoBehaviour {
  public float moveSpeed;
  public float rollSpeed;
  public float spinSpeed;

  public ForceMode forceMode;

  public Rigidbody Rigidbody;
  public Transform CharacterTransform;

  float verticalAxis;
  float horizontalAxis;

  void Start () {
    // The ball's spin speed is capped at rollSpeed.
    Rigidbody.maxAngularVelocity = rollSpeed;
  }

  void Update () {
    verticalAxis = Input.GetAxis("Vertical");
    horizontalAxis = Input.GetAxis("Horizontal");

    var eulerAngles = new Vector3();
    // Horizontal input turns the character by spinSpeed degrees per second.
    eulerAngles.y = spinSpeed * horizontalAxis * Time.deltaTime;
    CharacterTransform.eulerAngles += eulerAngles;
    CharacterTransform.position +=
      CharacterTransform.forward * verticalAxis * moveSpeed * Time.deltaTime;
  }

  void FixedUpdate () {
    // The torque axis follows the character's facing, so the ball rolls in the direction it is
    // moving.
    var torque = CharacterTransform.right * rollSpeed * verticalAxis;
    Rigidbody.AddTorque(torque, forceMode);
  }
}
