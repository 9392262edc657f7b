/*
 * Static helpers for a match: splitting a second count into minutes and seconds, testing or
 * clamping a point against the field rectangle read from the MatchManager singleton on each call,
 * filtering out characters the current player's story game has already assigned, and mapping a
 * field position to candidate roles.
 */
using System.Linq;
using UnityEngine;

namespace Midavel.Match
{
    public static class MatchUtil
    {
        /// <summary>
        /// Integer division gives whole minutes and the remainder gives seconds, e.g. 125 gives 2
        /// and 5; a negative time truncates toward zero, so -65 gives -1 and -5.
        /// </summary>
        public static void GetTime(int time, out int mins, out int secs)
        {
            mins = time/60;
            secs = time - (mins * 60);
        }

		/// <summary>
		/// The field is a rectangle centred on the origin, with depth along x and breadth along z.
		/// A positive offset shrinks it inward on every side, y is ignored and edges count as
		/// inside; FieldDepth 40 with offset 2 allows x from -18 to 18.
		/// </summary>
		public static bool GetIsPositionInBounds(this Vector3 position, float offset = 0)
        {
            MatchManager matchManager = MatchManager.Instance;
            
		    float maxDepth = matchManager.FieldDepth/2f;
		    float maxBreadth = matchManager.FieldBreadth/2f;
		    
		    float minX = -maxDepth + offset;
		    float maxX = maxDepth - offset;
		    float minZ = -maxBreadth + offset;
		    float maxZ = maxBreadth - offset;
		    
            if (position.x < minX || position.x > maxX || position.z < minZ || position.z > maxZ)
                return false;
            
            return true;
        }
        
        public static Vector3 GetClosestPositionInBounds(Vector3 position, float offset = 0)
        {
            MatchManager matchManager = MatchManager.Instance;
            
		    float maxDepth = matchManager.FieldDepth/2f;
		    float maxBreadth = matchManager.FieldBreadth/2f;
		    
		    float minX = -maxDepth + offset;
		    float maxX = maxDepth - offset;
		    float minZ = -maxBreadth + offset;
		    float maxZ = maxBreadth - offset;
		    
		    // Clamps x and z into the same inset rectangle and keeps y, so a point already inside
		    // comes back unchanged.
		    return new Vector3
            {
                x = Mathf.Clamp(position.x, minX, maxX),
                y = position.y,
                z = Mathf.Clamp(position.z, minZ, maxZ)
            };
        }

        public static MatchCharacterType[] GetUnAssignedCharacter(MatchCharacterType[] fromCharacters)
        {
            PlayerStoryGameData storyGame = GameData.CurrentPlayer.storyGame;
            // The cast relies on the two enums sharing underlying values; order is kept and a new
            // array is returned.
            return fromCharacters.Where(x => !storyGame.IsAssignedCharacter((PlayerCharacterType)x)).ToArray();
        }
        
        /// <summary>
        /// Each call builds a fresh array, and positions not listed get an empty array rather than
        /// null.
        /// </summary>
        public static MatchCharacterPreferredRoleType[] GetRolesForPosition(MatchPositionType positionType)
        {
            switch (positionType)
            {
                case MatchPositionType.GOALIE:
                    return new MatchCharacterPreferredRoleType[]
                    {
                        MatchCharacterPreferredRoleType.GOALIE, MatchCharacterPreferredRoleType.PLAYMAKER
                    };
                
                case MatchPositionType.LEFT_DEFENDER:
                case MatchPositionType.RIGHT_DEFENDER:
                    return new MatchCharacterPreferredRoleType[]
                    {
                        MatchCharacterPreferredRoleType.STRIKER, MatchCharacterPreferredRoleType.GOALIE, MatchCharacterPreferredRoleType.PLAYMAKER
                    };
                
                case MatchPositionType.STRIKER:
                    return new MatchCharacterPreferredRoleType[]
                    {
                        MatchCharacterPreferredRoleType.STRIKER, MatchCharacterPreferredRoleType.PLAYMAKER
                    };
                
                default:
                    return new MatchCharacterPreferredRoleType[0];
            }
        }
    }
}
