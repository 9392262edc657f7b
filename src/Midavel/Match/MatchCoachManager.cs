/*
 * Creates MatchCoach objects from a prefab, places them under a Coaches container and looks them
 * up by team. Instance finds the scene's manager the first time it is needed. A coach's team and
 * side are set right after it is instantiated, before its Start.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class MatchCoachManager : MonoBehaviour
    {
        private static MatchCoachManager instance;
        public MatchCoach CoachPrefab;
        public System.Collections.Generic.List<MatchCoach> coaches = new System.Collections.Generic.List<MatchCoach>();

        /// <summary>
        /// Finds the scene object on first access and caches it; returns null if the scene has
        /// none.
        /// </summary>
        public static MatchCoachManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<MatchCoachManager>();
                }

                return instance;
            }
        }

        public void AddTeamCoach(MatchTeamType team)
        {
            MatchManager matchManager = MatchManager.Instance;
            // The parent comes from TransformUtil.CreateObjectsAt, using the scene container's
            // name and "Coaches".
            Transform coachContainer = TransformUtil.CreateObjectsAt(null, matchManager.sceneContainer.name, "Coaches");

            MatchCoach coach = Instantiate(CoachPrefab);
            coach.name = $"{team} Coach";
            coach.teamType = team;
            coach.sideType = matchManager.GetSideFromTeam(team);
            coach.transform.SetParent(coachContainer);
            coaches.Add(coach);
        }

        /// <summary>
        /// Returns the first coach added for the team, or null if none was added.
        /// </summary>
        public MatchCoach GetTeamCoach(MatchTeamType team)
        {
            for (int i = 0; i < coaches.Count; i++)
            {
                MatchCoach coach = coaches[i];
                if (coach.teamType == team)
                {
                    return coach;
                }
            }

            return null;
        }
    }
}
