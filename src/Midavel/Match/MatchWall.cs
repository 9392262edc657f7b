/*
 * Forwards wall contacts to the current MatchEnvironment. Both the first contact and every
 * following physics step of a collision go to OnWallCollisionStay, but only for character objects
 * whose MatchCharacter is not inactive and reports IsPositionField. CurrentEnvironment is set in
 * MatchEnvironment.Startup, which has to run before any such contact.
 */
using UnityEngine;

namespace Midavel.Match
{

    public class MatchWall : MonoBehaviour
    {
        public Transform currentTransform;
        public MatchWallType wallType;

        private void OnCollisionEnter(Collision collision)
        {
            OnCollision(collision);
        }

        private void OnCollisionStay(Collision collision)
        {
            OnCollision(collision);
        }

        private void OnCollision(Collision collision)
        {
            GameObject colObject = collision.gameObject;
            if (MatchCharacterUtil.IsGameObjectCharacter(colObject))
            {
                MatchCharacter character = colObject.GetComponent<MatchCharacter>();
                if (character != null && !character.IsInactive && character.IsPositionField) {
                    MatchEnvironment envioronment = MatchEnvironment.CurrentEnvironment;
                    envioronment.OnWallCollisionStay(this, collision, colObject);
                }
            }
        }

    }
}
