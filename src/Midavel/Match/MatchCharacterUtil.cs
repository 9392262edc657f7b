/*
 * Static helpers that the match AI and rules code call to judge characters on the pitch: who is
 * near, who is closest, who blocks a lane, and whether a character can tackle, pass, shoot or
 * sprint. Spatial queries work in two ways: Unity physics overlaps and box casts on the character
 * layer, or plain loops over the character lists of MatchManager.Instance. The physics queries
 * fill the shared PhysicsUtil.colliderBuffer and raycastHitBuffer, so a buffer's length caps how
 * many hits are seen and its contents only hold until the next query into it. Higher-level
 * decisions are built from the lower ones: GetBestPassCharacter gathers candidates with
 * GetCharactersInRange, drops blocked lanes with GetCharactersInDirection, and ranks the rest with
 * GetCharacterPreferenceValue, which in turn uses the closest-character and in-between queries.
 * MatchSideType.ANY widens the side filters to every character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Midavel.Match
{
    public static class MatchCharacterUtil
    {
        private static Func<MatchCharacter, Vector3> GET_POSITION_FROM_CHARACTER = x => x.currentPosition;
        private static Func<MatchCharacter, Vector3> GET_TRANSFORM_POSITION_FROM_CHARACTER = x => x.currentTransform.position;
        private static Func<FieldCharacter, Vector3> GET_TRANSFORM_POSITION_FROM_CHARACTER_FIELD = x => x.currentTransform.position;
        private static Func<MatchCharacter, Vector3> GET_TRANSFORM_POSITION_FROM_CHARACTER_ONLY = x => x.transform.position;

        /// <summary>
        /// Projects the ball's current flight line onto the plane through targetPosition with the
        /// given normal and returns where the two meet. Only the direction of Velocity is used, so
        /// speed does not change the result.
        /// </summary>
        public static Vector3 CalculateBallIntersectionPoint(Ball ball, Vector3 targetPosition, Vector3 normalDirection)
        {
            Transform ballTransform = ball.currentTransform;
            Vector3 ballDirection = ball.Velocity.normalized;
            Plane plane = new Plane(normalDirection, targetPosition);

            Ray ray = new Ray(ballTransform.position, ballDirection);

            float enter = 0f;
            // The bool from Raycast is not checked. In Unity a ray parallel to the plane
            // (including a stationary ball, whose normalized velocity is zero) leaves enter at
            // zero, so the ball's own position comes back. A plane behind the ball gives a
            // negative enter, so the returned point lies behind the ball.
            plane.Raycast(ray, out enter);

            Vector3 intersectionPoint = ballTransform.position + (ballDirection * enter);

            return intersectionPoint;
        }

        /// <summary>
        /// Makes every non-goalie character ignore ball collisions for the given duration; nothing
        /// happens when the match has no current ball.
        /// </summary>
        public static void StartFieldCharactersBallColliderIgnored(float duration)
        {
            MatchManager mgr = MatchManager.Instance;

            if (mgr.HasCurrentBall)
            {
                List<MatchCharacter> characters = mgr.characters;

                for (int i = 0; i < characters.Count; i++)
                {
                    MatchCharacter character = characters[i];

                    // Goalies are skipped so they can still touch the ball during the window.
                    if (character.IsPositionGoalie == false)
                    {
                        character.StartBallCollideIgnored(duration);
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a tackle takes the ball. The order of checks matters: a tackler with
        /// true-trick-tackle enabled wins before any other check, even against an inactive or
        /// invulnerable victim, and a victim with it enabled is settled next without the angle test
        /// or the random roll.
        /// </summary>
        public static bool EvaluateTackleResult(MatchCharacter tackler, MatchCharacter victim)
        {
            if (tackler.isTrueTrickTackleEnabled)
            {
                return true;
            }

            // Against a true-trick victim the tackle only lands when the victim is attackable and
            // not tricking at that moment.
            if (victim.isTrueTrickTackleEnabled)
            {
                return victim.isTricking == false && victim.isAttackable;
            }

            // Hard gates: the victim must be attackable, active and not invulnerable, and the
            // tackler must currently be in a tackle.
            if (victim.isAttackable == false || tackler.isTackling == false || victim.isInactive || victim.isInvulnerable)
            {
                return false;
            }

            // make sure that the victim is within the angle

            Vector3 victimDirection = victim.currentPosition - tackler.currentPosition;
            // Heights are zeroed on both vectors so the cone test is done in the horizontal plane
            // and a jump or height difference does not widen the angle.
            victimDirection.y = 0f;

            Vector3 directionToOpponent = victimDirection.normalized;

            Vector3 tacklerDirection = tackler.currentDirection;
            tacklerDirection.y = 0f;

            float angle = Vector3.Angle(tacklerDirection, victimDirection);
            // Vector3.Angle is unsigned, so this is a cone of 30 degrees either side of the
            // tackler's facing, 60 degrees in all; exactly 30 already fails because the test is
            // >=.
            float maxAngle = 30f;

            if (angle >= maxAngle)
            {
                return false;
            }

            // Worked example with tackle 10 and tricks 10: a moving victim that is tricking gets
            // trickValue 10 × 1.2 × 1.5 × 1.0 = 18 and a total of 28, while a standing victim that
            // is not tricking gets 10 × 1.2 × 0.7 × 0.2 = 1.68 and a total of 11.68. Standing
            // still and not tricking therefore makes the victim far easier to tackle.
            float tackleValue = tackler.Attributes.tackle * 1f;
            float trickValue = victim.Attributes.tricks * 1.2f;
            trickValue *= victim.isTricking == false ? 0.7f : 1.5f;
            trickValue *= victim.isMoving == false ? 0.2f : 1.0f;

            float totalValue = tackleValue + trickValue;

            float randValue = RandomUtil.GetValue(totalValue);

            Debug.LogFormat("Trick/Tackle: {0}/{1}", trickValue, tackleValue);

            // The tackle succeeds when the value from RandomUtil.GetValue for the summed total is
            // above trickValue, so a larger trick value raises the bar the roll must clear, while
            // a higher tackle value only widens the total passed in.
            return randValue > trickValue;
        }

        /// <summary>
        /// Returns whether a ball carrier should hesitate: never while sprinting, while a skill is
        /// active, or once the ball has been held for withinBallHoldTime or longer. Otherwise it
        /// hesitates when an opponent it can detect is within 1 unit.
        /// </summary>
        public static bool EvaluateHesitate(MatchCharacter character, float withinBallHoldTime)
        {
            if (character.isSprintEnabled || character.isSkillActive || character.ballHoldTime >= withinBallHoldTime)
            {
                return false;
            }

            // Uses the variant with no tag pre-filter; the side is checked on
            // MatchCharacter.sideType and visibility through the character's own detection
            // delegate.
            return GetIsCharactersInRange(character, character.currentPosition, 1f,
                character.OpponentSideType, character.CanDetectCharacterDelegate);
        }

        /// <summary>
        /// True when any non-trigger collider on the wall layer overlaps a sphere of the given
        /// radius around the character; it reuses the shared collider buffer, but only the hit
        /// count is read.
        /// </summary>
        public static bool IsNearWall(MatchCharacter character, float distance)
        {
            Collider[] colliders = PhysicsUtil.colliderBuffer;

            int numHits = Physics.OverlapSphereNonAlloc(character.currentPosition, distance, colliders, (int)GameLayerMask.wall,
                QueryTriggerInteraction.Ignore);

            return numHits > 0;
        }

        /// <summary>
        /// A valid tackle target is non-null, on the other side, in a field position and not the
        /// tackler itself.
        /// </summary>
        public static bool CanBeTackled(MatchCharacter tackler, MatchCharacter victim)
        {
            return victim != null && tackler.sideType != victim.sideType && victim.IsPositionField && tackler != victim;
        }

        /// <summary>
        /// Linear scan for the candidate nearest to position among those passing the optional
        /// predicate; it returns null for an empty list or when nothing passes. Because the
        /// comparison is strict, the first of two equally distant characters wins.
        /// </summary>
        public static T GetClosestCharacterToPosition<T>(this Vector3 position, IList<T> characters, Func<MatchCharacter, bool> predicate = null) where T : MatchCharacter
        {
            float distance = float.PositiveInfinity;
            T closestCharacter = null;

            for (int i = 0; i < characters.Count; i++)
            {
                T character = characters[i];
                if (predicate == null || predicate(character))
                {
                    // Distance is measured from transform.position, not currentPosition, so
                    // callers that then read currentPosition may see a slightly different
                    // distance.
                    float d = Vector3.Distance(character.transform.position, position);
                    if (d < distance)
                    {
                        distance = d;
                        closestCharacter = character;
                    }
                }
            }

            return closestCharacter;
        }

        /// <summary>
        /// Same nearest search over every character in MatchManager.Instance.characters, limited to
        /// one side unless sideType is ANY; returns null when no character matches.
        /// </summary>
        public static MatchCharacter GetClosestCharacterToPosition(Vector3 position, MatchSideType sideType = MatchSideType.ANY)
        {
            float distance = float.PositiveInfinity;
            MatchCharacter closestCharacter = null;

            List<MatchCharacter> characters = MatchManager.Instance.characters;

            for (int i = 0; i < characters.Count; i++)
            {
                MatchCharacter character = characters[i];
                if (character.sideType == sideType || sideType == MatchSideType.ANY)
                {
                    float d = Vector3.Distance(character.transform.position, position);
                    if (d < distance)
                    {
                        distance = d;
                        closestCharacter = character;
                    }
                }
            }

            return closestCharacter;
        }

        /// <summary>
        /// Nearest by x coordinate alone: y and z are ignored, so a character far away along z but
        /// level in x counts as closest.
        /// </summary>
        public static T GetClosestCharacterToPositionX<T>(Vector3 position, IList<T> characters, Func<MatchCharacter, bool> predicate = null) where T : MatchCharacter
        {
            float distance = float.PositiveInfinity;
            T closestCharacter = null;

            float x = position.x;

            for (int i = 0; i < characters.Count; i++)
            {
                T character = characters[i];
                if (predicate == null || predicate(character))
                {
                    float cx = character.currentPosition.x;
                    float d = Mathf.Abs(x - cx);

                    if (d < distance)
                    {
                        distance = d;
                        closestCharacter = character;
                    }
                }
            }

            return closestCharacter;
        }

        /// <summary>
        /// Collects the characters whose colliders overlap a sphere around centerPosition,
        /// excluding sourceCharacter, matching sideType and the optional predicate, then orders
        /// them with DistanceComparer around centerPosition. Returns true exactly when the fresh
        /// out list is non-empty, and the list is never null.
        /// </summary>
        public static bool GetCharactersInRange(MatchCharacter sourceCharacter, Vector3 centerPosition, float withinDistance,
            MatchSideType sideType, out List<MatchCharacter> characters, Func<MatchCharacter, bool> predicate = null)
        {
            Collider[] colliders = PhysicsUtil.colliderBuffer;
            
            int numHits = Physics.OverlapSphereNonAlloc(centerPosition, withinDistance, colliders, (int)GameLayerMask.character, QueryTriggerInteraction.Ignore);

            bool result = false;

            // Capacity is the raw hit count, which is an upper bound since hits can be filtered
            // out below.
            characters = new List<MatchCharacter>(numHits);

            for (int i = 0; i < numHits; i++)
            {
                Collider c = colliders[i];

                // The tag test is a cheap filter before the GetComponent lookup; for NONE it
                // rejects every collider, so a NONE query never returns anyone.
                if (IsSideTypeFromTag(c, sideType) == false)
                {
                    continue;
                }

                // Character colliders sit on child objects, so the MatchCharacter is looked up on
                // the collider's parent; a collider with no parent cannot belong to a character.
                Transform t = c.transform.parent;
                
                if (t == null)
                {
                    continue;
                }

                MatchCharacter character = t.GetComponent<MatchCharacter>();
                if (character == null || character == sourceCharacter)
                {
                    continue;
                }

                // With ANY the tag filter lets every tagged collider through, so the component's
                // own sideType decides the side here.
                if (character.sideType == sideType || sideType == MatchSideType.ANY)
                {
                    // predicates
                    if (predicate == null || predicate(character))
                    {
                        characters.Add(character);
                        result = true;
                    }
                }
            }

            if (characters.Count > 0)
            {
                // Sorting is skipped on an empty list; callers such as GetBestPassCharacter depend
                // on this order when they compare positions along a lane or take the last entry.
                DistanceComparer<MatchCharacter> comparer = DistanceComparer<MatchCharacter>.GetInstance(centerPosition, x => x.currentPosition);
                characters.Sort(comparer);
            }

            return result;
        }

        /// <summary>
        /// Early-exit form of GetCharactersInRange: the same tag, parent, self, side and predicate
        /// filters, but it returns at the first match without building or sorting a list.
        /// </summary>
        public static bool IsCharactersInRange(MatchCharacter sourceCharacter, Vector3 centerPosition, float withinDistance,
           MatchSideType sideType, Func<MatchCharacter, bool> predicate = null)
        {
            Collider[] colliders = PhysicsUtil.colliderBuffer;

            int numHits = Physics.OverlapSphereNonAlloc(centerPosition, withinDistance, colliders, (int)GameLayerMask.character, QueryTriggerInteraction.Ignore);

            for (int i = 0; i < numHits; i++)
            {
                Collider c = colliders[i];

                if (IsSideTypeFromTag(c, sideType) == false)
                {
                    continue;
                }

                Transform t = c.transform.parent;
                
                if (t == null)
                {
                    continue;
                }

                MatchCharacter character = t.GetComponent<MatchCharacter>();
                if (character == null || character == sourceCharacter)
                {
                    continue;
                }

                if (character.sideType == sideType || sideType == MatchSideType.ANY)
                {
                    // predicates
                    if (predicate == null || predicate(character))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Like IsCharactersInRange but without the tag pre-filter, so the side is judged only by
        /// the component's sideType; a NONE query can therefore match characters whose sideType is
        /// NONE.
        /// </summary>
        public static bool GetIsCharactersInRange(MatchCharacter sourceCharacter, Vector3 centerPosition, float withinDistance,
           MatchSideType sideType, Func<MatchCharacter, bool> predicate = null)
        {
            Collider[] colliders = PhysicsUtil.colliderBuffer;
            
            int numHits = Physics.OverlapSphereNonAlloc(centerPosition, withinDistance, colliders, (int)GameLayerMask.character, QueryTriggerInteraction.Ignore);

            bool result = false;

            for (int i = 0; i < numHits; i++)
            {
                Collider c = colliders[i];

                Transform t = c.transform.parent;
                
                if (t == null)
                {
                    continue;
                }

                MatchCharacter character = t.GetComponent<MatchCharacter>();
                if (character == null || character == sourceCharacter)
                {
                    continue;
                }

                if (character.sideType == sideType || sideType == MatchSideType.ANY)
                {
                    // predicates
                    if (predicate == null || predicate(character))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Converts each local point into world space through relativeTransform and returns the one
        /// nearest characterPosition. An empty list returns Vector3.zero.
        /// </summary>
        public static Vector3 GetClosestRelativePoint(Vector3 characterPosition, Transform relativeTransform, List<Vector3> localPoints)
        {
            Vector3 closestPosition = Vector3.zero;
            float closestDistance = float.PositiveInfinity;

            Vector3 transformPosition = relativeTransform.position;
            Vector3 transformForward = relativeTransform.forward;

            for (int i = 0; i < localPoints.Count; i++)
            {
                Vector3 localPoint = localPoints[i];

                Vector3 point = relativeTransform.TransformPoint(localPoint);
                
                // Squared distance keeps the same ordering as true distance without a square root.
                float distance = (characterPosition - point).sqrMagnitude;

                if (distance < closestDistance)
                {
                    closestPosition = point;
                    closestDistance = distance;
                }
            }

            return closestPosition;
        }

        /// <summary>
        /// Finds the nearest member of a team to sourceCharacter and reports its distance. On
        /// success the out values hold that character and its distance; otherwise they stay null
        /// and positive infinity and the method returns false.
        /// </summary>
        public static bool GetClosestCharacter(MatchCharacter sourceCharacter, MatchSideType sideType,
            out MatchCharacter closestCharacter, out float closestDistance)
        {
            MatchManager mgr = MatchManager.Instance;

            closestCharacter = null;
            closestDistance = float.PositiveInfinity;

            List<MatchCharacter> opponentCharacters = mgr.GetTeamCharacters(sideType)
                .Where(x => x != sourceCharacter).ToList();

            if (opponentCharacters.Count > 0)
            {
                DistanceComparer<MatchCharacter> comparer = DistanceComparer<MatchCharacter>.GetInstance(sourceCharacter, x => x.currentPosition);
                opponentCharacters.Sort(comparer);

                // The first entry after sorting is taken as the closest, and the distance is
                // measured again from currentPosition for the out value.
                closestCharacter = opponentCharacters[0];
                closestDistance = Vector3.Distance(closestCharacter.currentPosition, sourceCharacter.currentPosition);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Field-character version of GetClosestCharacter, with the comparer centred on the
        /// source's currentPosition; the same out and return rules apply when the team has no other
        /// field characters.
        /// </summary>
        public static bool GetClosestFieldCharacter(MatchCharacter sourceCharacter, MatchSideType sideType, out FieldCharacter closestFieldCharacter,
            out float closestDistance)
        {
            MatchManager mgr = MatchManager.Instance;

            closestFieldCharacter = null;
            closestDistance = float.PositiveInfinity;

            List<FieldCharacter> opponentCharacters = mgr.GetTeamFieldCharacters(sideType)
                .Where(x => x != sourceCharacter).ToList();

            if (opponentCharacters.Count > 0)
            {
                DistanceComparer<FieldCharacter> comparer =
                    DistanceComparer<FieldCharacter>.GetInstance(sourceCharacter.currentPosition, (x) => x.currentPosition);
                opponentCharacters.Sort(comparer);

                closestFieldCharacter = opponentCharacters[0];
                closestDistance = Vector3.Distance(closestFieldCharacter.currentPosition, sourceCharacter.currentPosition);

                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when some character holds the ball, that character is in the goalie position,
        /// and its side matches sideType or sideType is ANY.
        /// </summary>
        public static bool GetIsGoalieHoldingBall(MatchSideType sideType)
        {
            MatchManager matchManager = MatchManager.Instance;

            if (matchManager.CharacterHasBall)
            {
                MatchCharacter ballCharacter = matchManager.BallCharacter;

                if (ballCharacter.IsPositionGoalie)
                {
                    if (sideType == ballCharacter.sideType || sideType == MatchSideType.ANY)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Scores how open targetCharacter is as a pass or carry option, where a larger value is
        /// better. The score starts from the distance to its nearest opponent, capped at
        /// withinDistance, and is multiplied by a factor from how many opponents stand in the lane
        /// to the goal it attacks. For a target other than the source it is also multiplied by a
        /// factor for the pass direction relative to the target side's own goal and by the ability
        /// factors. GetBestPassCharacter compares these scores, including the source's own.
        /// </summary>
        public static float GetCharacterPreferenceValue(MatchCharacter sourceCharacter,
            MatchCharacter targetCharacter, float withinDistance)
        {
            float closestDistance = withinDistance;

            MatchManager matchMgr = MatchManager.Instance;
            
            Vector3 characterPosition = targetCharacter.currentPosition;

            MatchSideType opponentSideType = matchMgr.GetOpponentSideType(targetCharacter.sideType);

            MatchCharacter closestOpponent = GetClosestCharacterToPosition(characterPosition, opponentSideType);
            // With no opponent found the distance stays at withinDistance, the most open value
            // this step can give.
            if (closestOpponent)
            {
                closestDistance = Mathf.Min(Vector3.Distance(closestOpponent.currentPosition, characterPosition), withinDistance);
            }

            // The opposing goalie is fetched so it can be discounted from the lane count for
            // wide-angle positions.
            GoalieCharacter goalie = matchMgr.GetGoalie(targetCharacter.OpponentSideType);

            Transform goalTransform = matchMgr.GetAttackGoal(targetCharacter.sideType).currentTransform;

            List<MatchCharacter> charactersInBetween;

            Vector3 toTargetDirection = goalTransform.position - characterPosition;
            toTargetDirection.y = 0;
            // Measures the angle between the goal's forward and the flattened vector from the goal
            // to the target; a larger angle means the target is further off the goal's centre
            // line.
            float angle = Vector3.Angle(goalTransform.forward, -toTargetDirection);

            // Box cast with half extents of 1 on each axis, from the target toward the goal it
            // attacks, counting only opponents in the way.
            GetInBetweenCharacters(targetCharacter, goalTransform.position, Vector3.one, out charactersInBetween,
                targetCharacter.OpponentSideType);

            // Beyond 20 degrees off the goal's axis the goalie is dropped from the count, so a
            // wide target is not marked down for the keeper alone; only its first occurrence is
            // removed.
            if (angle > 20f)
            {
                for (int i = 0; i < charactersInBetween.Count; i++)
                {
                    MatchCharacter otherCharacter = charactersInBetween[i];

                    if (otherCharacter == goalie)
                    {
                        charactersInBetween.RemoveAt(i);
                        break;
                    }
                }
            }

            float normalizedClosestRange = charactersInBetween.Count;

            // The lane count is passed to FloatExtensions.Normalize with input range 0 to 4 and
            // output range 3 to 0.5, so the count of blockers scales the openness value.
            closestDistance *= FloatExtensions.Normalize(normalizedClosestRange, 0f, 4f, 3f, 0.5f);

            // if it's the same source and target, return the factored distance
            if (sourceCharacter == targetCharacter)
            {
                // Scoring the source itself stops here: the direction and ability factors only
                // apply between two different characters.
                return closestDistance;
            }

            // if the target character is going against opponent's goal, set a slightly lower range for further evaluation

            Transform relativeTransform = matchMgr.GetGoal(targetCharacter.sideType).currentTransform;

            Vector3 toRelativeDiff = targetCharacter.currentPosition - sourceCharacter.currentPosition;
            Vector3 toRelativeDirection = toRelativeDiff.normalized;
            
            // The dot product between the target side's own goal forward and the source-to-target
            // direction runs from -1 to 1 and is passed to Normalize with input range -0.7 to 0.7
            // and output range 0.1 to 1.5, so the direction of the pass scales the score.
            closestDistance *= FloatExtensions.Normalize(Vector3.Dot(relativeTransform.forward, toRelativeDirection), -0.7f, 0.7f, 0.1f, 1.5f);

            MatchCharacterAbilityPickupSettings abilitySettings = matchMgr.matchData.abilitySettings;

            // Ability settings then scale the score: a target with an active skill by
            // abilityPreferenceFactor, and a source with an active skill by
            // noAbilityPreferenceFactor. Both can apply together.
            if (targetCharacter.isSkillActive)
            {
                closestDistance *= abilitySettings.abilityPreferenceFactor;
            }

            if (sourceCharacter.isSkillActive)
            {
                closestDistance *= abilitySettings.noAbilityPreferenceFactor;
            }

            return closestDistance;
        }

        /// <summary>
        /// True when an opponent within withinDistance lies inside withinAngle of the source's
        /// facing and is currently tackling. Colliders are filtered by the opponent tag before the
        /// parent component is read.
        /// </summary>
        public static bool IsNearbyTacklingOpponents(MatchCharacter sourceCharacter, float withinDistance, float withinAngle)
        {
            Collider[] colliders = PhysicsUtil.colliderBuffer;

            int numHits = Physics.OverlapSphereNonAlloc(sourceCharacter.currentPosition, withinDistance, colliders, (int)GameLayerMask.character, QueryTriggerInteraction.Ignore);

            MatchSideType opponentCheckSideType = sourceCharacter.OpponentSideType;

            for (int i = 0; i < numHits; i++)
            {
                Collider collider = colliders[i];

                if (IsSideTypeFromTag(collider, opponentCheckSideType) == false)
                {
                    continue;
                }
                
                Transform t = collider.transform.parent;
                
                if (t == null)
                {
                    continue;
                }
                
                MatchCharacter character = t.GetComponent<MatchCharacter>();
                
                if (character == null && character != sourceCharacter)
                {
                    continue;
                }
                
                Vector3 otherCharacterDirection = character.currentPosition - sourceCharacter.currentPosition;
                // The offset is not flattened, so height differences feed into the angle.
                float angle = Vector3.Angle(sourceCharacter.currentDirection, otherCharacterDirection);

                bool isInAngle = angle < withinAngle;
                
                if (isInAngle && character.isTackling)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when a character of a different side from the source lies within withinDistance and
        /// inside withinAngle of its facing; there is no tag pre-filter, and the side is judged on
        /// the component's sideType.
        /// </summary>
        public static bool IsNearbyOpponents(MatchCharacter sourceCharacter, float withinDistance, float withinAngle)
        {
            Collider[] colliders = PhysicsUtil.colliderBuffer;

            int numHits = Physics.OverlapSphereNonAlloc(sourceCharacter.currentPosition, withinDistance, colliders, (int)GameLayerMask.character, QueryTriggerInteraction.Ignore);

            for (int i = 0; i < numHits; i++)
            {
                Collider collider = colliders[i];

                Transform t = collider.transform.parent;
                
                if (t == null)
                {
                    continue;
                }
                
                MatchCharacter character = t.GetComponent<MatchCharacter>();
                
                if (character == null && character != sourceCharacter)
                {
                    continue;
                }
                
                Vector3 otherCharacterDirection = character.currentPosition - sourceCharacter.currentPosition;
                float angle = Vector3.Angle(sourceCharacter.currentDirection, otherCharacterDirection);

                bool isInAngle = angle < withinAngle;

                // The angle is computed for every hit, but only characters on a different side can
                // end the search.
                if (character.sideType != sourceCharacter.sideType)
                {
                    if (isInAngle)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Decides whether a ball carrier should sprint. It sprints to escape when a detectable
        /// opponent is within threatDistance, and otherwise only when no opponent stands in a box
        /// ahead of it. A null carrier never sprints.
        /// </summary>
        public static bool CharacterWithBallSprint(MatchCharacter sourceCharacter,
            float threatDistance, float forwardCheckDistance)
        {
            if (sourceCharacter == null)
            {
                return false;
            }
            
            MatchSideType opponentSideType = sourceCharacter.OpponentSideType;
            Vector3 characterPosition = sourceCharacter.currentPosition;
            
            // check for any player that is threateningly close
            bool closeThreat =
                IsCharactersInRange(sourceCharacter, characterPosition, threatDistance, opponentSideType, sourceCharacter.CanDetectCharacterDelegate);

            if (closeThreat)
            {
                return true;
            }

            // check if there are no opponents near forward direction
            Vector3 forwardPosition = characterPosition + (sourceCharacter.currentDirection * forwardCheckDistance * 0.5f);
            // OverlapBox takes half extents, so the box is 3 wide, 2 tall and twice
            // forwardCheckDistance deep. Its centre sits half of forwardCheckDistance ahead, so
            // with forwardCheckDistance 4 and a rotation that faces currentDirection it spans from
            // 2 units behind to 6 units ahead.
            Vector3 overlapSize = new Vector3(1.5f, 1f, forwardCheckDistance);

            // Unlike the other queries this OverlapBox call allocates a new array on each call.
            // The forward check applies no detection delegate, so an opponent the carrier could
            // not detect still blocks the sprint.
            Collider[] checkOverlapForward = Physics.OverlapBox(forwardPosition, overlapSize, sourceCharacter.currentRotation,
                (int)GameLayerMask.character, QueryTriggerInteraction.Ignore);

            foreach (Collider c in checkOverlapForward)
            {
                if (IsSideTypeFromTag(c, opponentSideType) == false)
                {
                    continue;
                }

                Transform t = c.transform.parent;
                
                if (t == null)
                {
                    continue;
                }
                
                MatchCharacter character = t.GetComponent<MatchCharacter>();
                
                // Any opponent-tagged collider whose parent has a MatchCharacter counts as a
                // blocker and stops the sprint.
                if (character)
                {
                    // found potential blocker
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Picks a teammate to pass to, or null to keep the ball. Candidates in range and in sight
        /// must have a clear lane. The best is chosen by preference value and must beat both
        /// minOpenValue and the carrier's own value scaled by compareOpenValueRatio. A confused
        /// carrier whose condition says so picks from the opponents instead and takes one without
        /// scoring.
        /// </summary>
        public static MatchCharacter GetBestPassCharacter(MatchCharacter sourceCharacter,
            Vector3 areaCheck, float minPassDistance, float maxPassDistance, float withinAngle = 360f,
            float minOpenValue = 2f, float maxOpenValue = 6f, float compareOpenValueRatio = 0.8f)
        {
            List<MatchCharacter> potentialCharacters;
            MatchCharacter resultCharacter = null;
            MatchSideType passSideType = sourceCharacter.sideType;
            bool passToOppositionGoal = false;
            MatchCharacterConfusedCondition confusedCondition;
            bool confusedResult;

            // if confused and has pass to opponent enabled, add the opponent side type to the side checks
            if (sourceCharacter.IsConfused)
            {
                // Side and mode only switch when the condition can actually be fetched and asks
                // for a pass to the opponent.
                confusedResult = sourceCharacter.GetCondition(out confusedCondition);

                if (confusedResult && confusedCondition.ShouldPassToOpponent)
                {
                    passSideType = sourceCharacter.OpponentSideType;
                    passToOppositionGoal = true;
                }
            }
            
            // find all possible characters we can pass to
            Func<MatchCharacter, bool> characterPredicate = (x) =>
            {
                // Candidates must be active, not goalies, within withinAngle of the carrier's
                // facing and at least minPassDistance away, so very close teammates are never
                // chosen.
                if (x.isInactive)
                {
                    return false;
                }

                if (x.IsPositionGoalie)
                {
                    return false;
                }
                
                // make sure that the character is within our sight
                float angle = Vector3.Angle(sourceCharacter.currentDirection, x.currentPosition - sourceCharacter.currentPosition);

                // Vector3.Angle never exceeds 180, so the default withinAngle of 360 lets every
                // direction through.
                if (angle > withinAngle)
                {
                    return false;
                }

                // make sure that the character is a certain distance away from source, otherwise, it might be a ball hog
                float dist = Vector3.Distance(sourceCharacter.currentPosition, x.currentPosition);

                if (dist < minPassDistance)
                {
                    return false;
                }
                
                return true;
            };
            
            // The sphere radius maxPassDistance is the upper pass range; the results arrive
            // already sorted around the carrier.
            GetCharactersInRange(sourceCharacter, sourceCharacter.currentPosition, maxPassDistance, passSideType,
                out potentialCharacters, predicate: characterPredicate);

            // remove connecting characters in the middle
            for (int i = potentialCharacters.Count - 1; i >= 0; i--)
            {
                // Iterating backwards lets the target be removed from potentialCharacters without
                // skipping the next entry.
                MatchCharacter target = potentialCharacters[i];

                // get pass direction
                Vector3 passDirection = (target.currentPosition - sourceCharacter.currentPosition).normalized;
                Quaternion passRot = Quaternion.LookRotation(passDirection);

                // check if there are any characters in between
                float totalDistance = Vector3.Distance(sourceCharacter.currentPosition, target.currentPosition);
                // Sweeps a box with half extents areaCheck from the carrier along the lane for its
                // full length, collecting characters of either side.
                GetCharactersInDirection(sourceCharacter, sourceCharacter.currentPosition, passDirection, areaCheck, totalDistance,
                    passRot, MatchSideType.ANY, out List<MatchCharacter> closeCharacters);

                // sort by distance
                DistanceComparer<MatchCharacter> comparer =
                    DistanceComparer<MatchCharacter>.GetInstance(sourceCharacter.currentPosition, (x) => x.currentPosition);
                closeCharacters.Sort(comparer);

                int targetIndex = -1;

                // Walking from the far end, entries before the target is reached still have
                // targetIndex at -1 and are kept. Once the target is found, characters on the
                // target's side that lie nearer the carrier are discarded, so they never count as
                // blockers. The lane is then treated as blocked when more than one entry remains,
                // since one entry is expected to be the target itself.
                for (int j = closeCharacters.Count - 1; j >= 0; j--)
                {
                    MatchCharacter otherCharacter = closeCharacters[j];

                    if (otherCharacter == target)
                    {
                        targetIndex = j;
                    }
                    else if (otherCharacter.sideType == target.sideType)
                    {
                        if (j < targetIndex)
                        {
                            // found a teammate that is closer to source than target, so disregard the teammate
                            closeCharacters.Remove(otherCharacter);
                        }
                    }
                }

                // if any characters are close, remove target
                if (closeCharacters.Count > 1)
                {
                    // found other characters in passing direction, so remove target
                    potentialCharacters.Remove(target);
                }
            }
            
            // evaluate to get the best suited character to pass to
            if (potentialCharacters.Count > 0)
            {
                // Normal passing ranks candidates by GetCharacterPreferenceValue, with
                // maxOpenValue as the openness cap.
                if (passToOppositionGoal == false)
                {
                    float openDistance = maxOpenValue;

                    Func<MatchCharacter, float> getPreferenceValue = (x) =>
                        MatchCharacterUtil.GetCharacterPreferenceValue(sourceCharacter, x, openDistance);

                    // The carrier's own score is the bar to beat: passing only happens when a
                    // teammate is clearly more open.
                    float sourcePreferenceValue = getPreferenceValue(sourceCharacter);

                    resultCharacter = potentialCharacters.MaxBy(x => getPreferenceValue(x));

                    float targetPreferenceValue = getPreferenceValue(resultCharacter);

                    // Worked example with ratio 0.8 and the carrier scoring 3: a target at 3.5
                    // gives 2.8, which is not above 3, so the carrier keeps the ball; a target at
                    // 4 gives 3.2 and clears minOpenValue 2, so it is chosen.
                    if (targetPreferenceValue <= minOpenValue || targetPreferenceValue * compareOpenValueRatio <= sourcePreferenceValue)
                    {
                        resultCharacter = null;
                    }
                }
                else
                {
                    // The confused pass skips scoring and takes the last remaining entry in the
                    // order the range query sorted them.
                    resultCharacter = potentialCharacters.LastOrDefault();
                }
            }

            return resultCharacter;
        }

        /// <summary>
        /// Checks whether a lead pass to toCharacter is free of other characters. The lane runs
        /// from 2 units ahead of the passer to 2 units ahead of the receiver along its facing.
        /// </summary>
        public static bool GetIsCharacterClear(MatchCharacter fromCharacter, MatchCharacter toCharacter, Vector3 areaCheck)
        {
            Vector3 source = fromCharacter.currentPosition;
            Vector3 target = toCharacter.currentPosition;

            // Aiming 2 units along the receiver's facing checks the space it is about to run into
            // rather than where it stands.
            target += toCharacter.currentDirection * 2f;

            Vector3 passDirection = (target - source).normalized;

            // Moving the start 2 units along the lane keeps characters right beside the passer
            // from counting as blockers.
            source += passDirection * 2f;

            Quaternion passRot = Quaternion.LookRotation(passDirection);
            float distance = Vector3.Distance(source, target);
            
            GetCharactersInDirection(fromCharacter, source, passDirection, areaCheck, distance,
                passRot, MatchSideType.ANY, out List<MatchCharacter> closeCharacters);

            closeCharacters.Remove(toCharacter);

            return closeCharacters.Count <= 0;
        }
        
        /// <summary>
        /// Box cast with half extents area from center along direction for distance. Hits are kept
        /// when they hold a MatchCharacter other than sourceCharacter on the requested side.
        /// Returns true exactly when the fresh out list is non-empty.
        /// </summary>
        public static bool GetCharactersInDirection(MatchCharacter sourceCharacter, Vector3 center, Vector3 direction, Vector3 area, float distance, Quaternion rotation,
             MatchSideType sideType, out List<MatchCharacter> hitCharacters)
        {
            RaycastHit[] pathResults = PhysicsUtil.raycastHitBuffer;
            int numResultHits = Physics.BoxCastNonAlloc(center, area, direction, pathResults, rotation, distance, (int) GameLayerMask.character,
                QueryTriggerInteraction.Ignore);
            hitCharacters = new List<MatchCharacter>(numResultHits);
    
            for (int i = 0; i < numResultHits; i++)
            {
                // RaycastHit.transform is the hit rigidbody's transform, or the collider's own
                // when it has none, so the component is read there rather than from the collider's
                // parent as the overlap queries do.
                MatchCharacter currentCharacter = pathResults[i].transform.GetComponent<MatchCharacter>();

                if (currentCharacter == null || currentCharacter == sourceCharacter)
                {
                    continue;
                }

                if (currentCharacter.sideType == sideType || sideType == MatchSideType.ANY)
                {
                    hitCharacters.Add(currentCharacter);
                }
            }

            return hitCharacters.Count > 0;
        }
        
        /// <summary>
        /// Non-physics area test over every character in the manager list. It returns those other
        /// than the source that match the side, lie inside the axis-aligned box and pass the
        /// predicate, in a new list that is empty when none do.
        /// </summary>
        public static List<MatchCharacter> GetCharactersWithinArea(MatchCharacter sourceCharacter, MatchSideType sideType, 
            Vector3 areaCenter, Vector3 areaSize, Func<MatchCharacter, bool> predicate = null)
        {
            MatchManager matchMgr = MatchManager.Instance;
            
            List<MatchCharacter> hitCharacters = new List<MatchCharacter>();
            List<MatchCharacter> characters = matchMgr.characters;

            // Bounds takes the full size rather than half extents, and the box is axis-aligned, so
            // the area cannot be rotated.
            Bounds area = new Bounds(areaCenter, areaSize);

            for (int i = 0; i < characters.Count; i++)
            {
                MatchCharacter character = characters[i];

                if (character != sourceCharacter)
                {
                    if (character.sideType == sideType || sideType == MatchSideType.ANY)
                    {
                        if (area.Contains(character.currentPosition))
                        {
                            bool result = predicate == null || predicate(character);
                            
                            if (result)
                            {
                                hitCharacters.Add(character);   
                            }
                        }
                    }
                }
            }

            return hitCharacters;
        }

        /// <summary>
        /// Single-character form of the axis-aligned area test, using currentPosition and the full
        /// size.
        /// </summary>
        public static bool GetIsCharacterWithinArea(MatchCharacter targetCharacter, Vector3 areaCenter,
            Vector3 areaSize)
        {
            Bounds area = new Bounds(areaCenter, areaSize);
            return area.Contains(targetCharacter.currentPosition);
        }

        /// <summary>
        /// Uses the time of closest approach, t = -(c·v)/|v|², where c is the offset to the other
        /// character and v their relative velocity; a positive t means the gap is still shrinking.
        /// Example: the other stands still 10 units ahead along x and this one moves at 1 along x,
        /// so v = (-1,0,0), t = 10 and the result is true; moving at -1 instead gives t = -10 and
        /// false. It does not check how close they end up.
        /// </summary>
        public static bool GetIsMovingTowards(MatchCharacter currentCharacter, MatchCharacter otherCharacter)
        {
            // https://math.stackexchange.com/questions/1312837/find-the-time-it-takes-to-have-two-moving-vectors-at-their-closest-within-a-cert

            // c = r1-r2
            Vector3 c = otherCharacter.currentPosition - currentCharacter.currentPosition;
            
            // v = v1-v2
            Vector3 v1 = currentCharacter.currentVelocity;
            Vector3 v2 = otherCharacter.currentVelocity;
            Vector3 v = v2 - v1;
            
            // m = (v.v)
            float m = v.sqrMagnitude;

            // m should not be zero for division below
            if (m != 0)
            {
                // Equal velocities make m zero, which is filtered out above, so the result is
                // false whenever neither moves relative to the other.
                float t = -Vector3.Dot(c, v) / m;

                if (t > 0)
                {
                    // going opposite directions, so will collide eventually
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts active characters of the given side whose colliders fall inside the sphere.
        /// Nobody is excluded as a source, and a NONE side counts nothing because the tag filter
        /// rejects it.
        /// </summary>
        public static int GetCharactersNearPosition(Vector3 position, float maxDistance, MatchSideType sideType)
        {
            Collider[] colliders = PhysicsUtil.colliderBuffer;

            int numHits = Physics.OverlapSphereNonAlloc(position, maxDistance, colliders, (int)GameLayerMask.character, QueryTriggerInteraction.Ignore);
            int totalNear = 0;
            
            for (int i = 0; i < numHits; i++)
            {
                Collider collider = colliders[i];
                if (IsSideTypeFromTag(collider, sideType) == false)
                {
                    continue;
                }

                Transform t = collider.transform.parent;
                
                if (t == null)
                {
                    continue;
                }
                
                MatchCharacter character = t.GetComponent<MatchCharacter>();
                
                if (character && character.isInactive == false)
                {
                    totalNear++;
                }
            }

            return totalNear;
        }

        /// <summary>
        /// Sweeps a narrow box along direction for maxDistance and reports whether any character of
        /// sideType is hit. The same side is checked twice: by tag and then by the component's
        /// sideType.
        /// </summary>
        public static bool IsCharacterInFacingDirection(MatchCharacter matchCharacter, Vector3 direction,
            float maxDistance, MatchSideType sideType)
        {
            MatchManager matchMgr = MatchManager.Instance;
            MatchSettingData settings = matchMgr.SettingsData;

            float sizeWidth = 0.5f;
            float sizeHeight = 0.5f;

            Vector3 characterPosition = matchCharacter.currentPosition;
            // The box starts halfway along the distance and is lifted by a quarter unit so it sits
            // at body height rather than on the ground.
            Vector3 castCenter = characterPosition + direction * maxDistance * 0.5f;
            castCenter.y += sizeHeight * 0.5f;

            // These are half extents, so the box is 0.5 wide, 0.5 tall and maxDistance deep before
            // it sweeps a further maxDistance.
            Vector3 area = new Vector3(sizeWidth * 0.5f, sizeHeight * 0.5f, maxDistance * 0.5f);
            
            RaycastHit[] hits = PhysicsUtil.raycastHitBuffer;
            // The sweep follows the given direction, while the box is turned by the character's
            // rotation.
            int hitsCount = Physics.BoxCastNonAlloc(castCenter, area, direction, hits,
                matchCharacter.currentRotation, maxDistance, (int)GameLayerMask.character, QueryTriggerInteraction.Ignore);

            for (int i = 0; i < hitsCount; i++)
            {
                RaycastHit hit = hits[i];
                Collider collider = hit.collider;

                if (IsSideTypeFromTag(collider, sideType) == false)
                {
                    continue;
                }

                Transform t = collider.transform.parent;
                
                if (t == null)
                {
                    continue;
                }

                MatchCharacter hitCharacter = t.GetComponent<MatchCharacter>();
                
                if (hitCharacter)
                {
                    if (hitCharacter.sideType == sideType || sideType == MatchSideType.ANY)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Chooses, among points, the one nearest nearPosition that no other ally already covers. A
        /// point is covered when its nearest ally is someone other than the source and stands
        /// within maxDistance. With no usable point it returns the source's own position.
        /// </summary>
        public static Vector3 GetClosestAllyPositionFromPoints<T>(T sourceCharacter,
            List<Vector3> points, List<T> allyCharacters, Vector3 nearPosition, float maxDistance)
            where T : MatchCharacter
        {
            float distanceNpcToPointCutoff = float.PositiveInfinity;
            Vector3 result = Vector3.zero;
            bool shouldEvaluate = false;

            for (int i = 0; i < points.Count; i++)
            {
                Vector3 point = points[i];
                T closestAllyToPoint =
                    GetClosestCharacterToPosition(point, allyCharacters);

                float distance = closestAllyToPoint != null
                    ? Vector3.Distance(closestAllyToPoint.currentPosition, point)
                    : float.PositiveInfinity;

                // The covering ally is removed from the caller's allyCharacters list, so callers
                // must pass a list they can lose entries from. Each ally covers at most one point,
                // and later points are judged against the allies that remain.
                if (closestAllyToPoint != sourceCharacter && distance < maxDistance)
                {
                    // point is too close to the ally transform, so disregard the ally
                    allyCharacters.Remove(closestAllyToPoint);
                }
                else
                {
                    // pick the point that is closest to source
                    float distance2 = Vector3.Distance(nearPosition, point);

                    if (distance2 < distanceNpcToPointCutoff)
                    {
                        shouldEvaluate = true;
                        distanceNpcToPointCutoff = distance2;
                        result = point;
                    }
                }
            }

            // shouldEvaluate is only set when a point was picked, so the fallback also covers an
            // empty points list.
            return shouldEvaluate ? result : sourceCharacter.currentPosition;
        }

        /// <summary>
        /// Hysteresis for starting and stopping: a moving character keeps moving while farther than
        /// nearDistance, but a standing one only starts when farther than the larger of the two
        /// distances. With nearDistance 1 and nearDistanceStill 2, a distance of 1.5 keeps
        /// whichever state the character is already in.
        /// </summary>
        public static bool GetShouldCharacterMove(float distanceToPosition, float nearDistance, float nearDistanceStill,
            bool isMoving)
        {
            // check character conditions on when it should move

            if (isMoving)
            {
                return distanceToPosition > nearDistance;
            }
            else
            {
                return distanceToPosition > Mathf.Max(nearDistanceStill, nearDistance);
            }
        }

        /// <summary>
        /// Only the left and right defender positions count as back positions; every other position
        /// returns false.
        /// </summary>
        public static bool IsCharacterBackPositionType(this MatchCharacter sourceCharacter)
        {
            MatchPositionType positionType = sourceCharacter.positionType;

            switch (positionType)
            {
                case MatchPositionType.RIGHT_DEFENDER:
                case MatchPositionType.LEFT_DEFENDER:
                    return true;
            }
            
            return false;
        }

        /// <summary>
        /// Striker and midfield both count as forward positions here.
        /// </summary>
        public static bool IsCharacterForwardPositionType(this MatchCharacter sourceCharacter)
        {
            MatchPositionType positionType = sourceCharacter.positionType;

            switch (positionType)
            {
                case MatchPositionType.STRIKER:
                case MatchPositionType.MID_FIELD:
                    return true;
            }
            
            return false;
        }

        /// <summary>
        /// A shot is allowed when the goal is within maxShootRange, the shooter stands within
        /// goalAngleLimit of the goal's axis and it faces the goal within characterAngleLimit. It
        /// uses the transform's position and forward rather than currentPosition and
        /// currentDirection.
        /// </summary>
        public static bool GetCanCharacterShoot(MatchCharacter sourceCharacter,
            float maxShootRange, float goalAngleLimit, float characterAngleLimit)
        {
            MatchManager matchMgr = MatchManager.Instance;
            
            Transform transform = sourceCharacter.currentTransform;
            Transform goalTransform = matchMgr.GetAttackGoal(sourceCharacter.sideType).currentTransform;

            float distanceToGoal = Vector3.Distance(transform.position, goalTransform.position);

            Vector3 toGoal = goalTransform.position - transform.position;
            // The goal-relative vector has its y replaced by the goal's height for the goal-angle
            // test, then by the shooter's height for the facing test.
            toGoal.y = goalTransform.position.y;

            float goalAngle = Vector3.Angle(goalTransform.forward, -toGoal);

            toGoal.y = transform.position.y;

            float characterAngle = Vector3.Angle(transform.forward, toGoal);

            return distanceToGoal <= maxShootRange && goalAngle <= goalAngleLimit && characterAngle <= characterAngleLimit;
        }

        /// <summary>
        /// Decides whether a field character should act as the ball attacker. With no ball in play
        /// nobody does. With a loose ball or a goalie holding it, every non-back character does.
        /// When a team-mate holds the ball it depends on position and the coach's offensive
        /// strategy, and when an opponent holds it on position and the defensive strategy.
        /// </summary>
        public static bool ShouldCharacterBeAttacker(AISteeringFieldCharacterBehaviour behaviour)
        {
            FieldCharacter character = behaviour.character as FieldCharacter;
            MatchManager matchMgr = MatchManager.Instance;

            // safeguard that no ball exists
            if (matchMgr.HasCurrentBall == false)
            {
                return false;
            }
            
            bool selectIsBackPositionType = IsCharacterBackPositionType(character);
            bool selectIsMidPositionType = character.positionType == MatchPositionType.MID_FIELD;
            bool selectHasBallPossession = character.hasBall;

            // character with ball from a team
            MatchCharacter ballCharacter = matchMgr.BallCharacter;
            bool characterHasBall = ballCharacter != null;
            
            // goalie with ball
            bool goalieHasBall = MatchCharacterUtil.GetIsGoalieHoldingBall(MatchSideType.ANY);

            bool ballIsMyTeam = characterHasBall && ballCharacter.sideType == character.sideType;
            bool ballIsOpponent = characterHasBall && ballCharacter.sideType == character.OpponentSideType;
            
            MatchCoach coach = behaviour.coach;
            OffensiveCoachStrategyType offensiveType = coach.offenseStrategyType;
            DefensiveCoachStrategyType defensiveType = coach.defenseStrategyType;

            // No carrier means a loose ball, which every non-back character chases.
            if (characterHasBall == false)
            {
                return selectIsBackPositionType == false;
            }
            if (goalieHasBall)
            {
                return selectIsBackPositionType == false;
            }

            if (ballIsMyTeam)
            {
                // back attackers do not become ball attackers, unless their own states instructs them to
                // i.e. if a back position becomes stunned or confused, their state should set them as the ball character
                if (selectIsBackPositionType == false)
                {
                    return true;
                }

                // evaluate certain strategy conditions to see if we want to be the ball attacking character
                switch (offensiveType)
                {
                    // Balanced and protect-the-player let a back attack only when it holds the
                    // ball or belongs to the coach's active formation; all other backs fall
                    // through to false.
                    case OffensiveCoachStrategyType.BALANCED:
                        if (selectHasBallPossession)
                        {
                            return true;
                        }
                        else if (coach.IsCharacterInActiveFormation(character))
                        {
                            return true;
                        }
                        break;
                    case OffensiveCoachStrategyType.PROTECT_THE_PLAYER:
                        if (selectHasBallPossession)
                        {
                            return true;
                        }
                        else if (coach.IsCharacterInActiveFormation(character))
                        {
                            return true;
                        }
                        break;
                        // These two strategies make every back an attacker while the team has the
                        // ball.
                        case OffensiveCoachStrategyType.POSSESSION_BALL:
                            return true;
                        case OffensiveCoachStrategyType.SWITCH_ATTACK:
                            return true;
                    case OffensiveCoachStrategyType.BUDDY:
                        if (selectHasBallPossession)
                        {
                            return true;
                        }
                        else if (coach.BuddyCharacter == character)
                        {
                            return true;
                        }
                        break;
                    case OffensiveCoachStrategyType.DESPERATION:
                        if (selectHasBallPossession)
                        {
                            return true;
                        }
                        break;
                    case OffensiveCoachStrategyType.SPRINT_CONFUSION:
                        if (selectHasBallPossession)
                        {
                            return true;
                        }
                        break;
                }
                    
                // Strategies without a case here, and cases that break, leave backs out of the
                // attack.
                return false;
            }
            else if (ballIsOpponent)
            {
                // back attackers do not become ball attackers, unless their own states instructs them to
                // i.e. if a back position becomes stunned or confused, their state should set them as the ball character
                if (selectIsBackPositionType)
                {
                    return false;
                }
                
                // for extra defense, mid-position characters do not go after the ball
                if (defensiveType == DefensiveCoachStrategyType.EXTRA_DEFENSE)
                {
                    // Extra defense keeps midfielders back as well, so only the remaining non-back
                    // positions chase the opponent's ball.
                    if (selectIsMidPositionType)
                    {
                        return false;
                    }
                }

                return true;
            }

            // Reached when a character holds the ball but is on neither this side nor the opponent
            // side.
            throw new Exception("This should never be reached. Check the conditions above this");
        }
        
        /// <summary>
        /// Lane check toward another character that leaves the target itself out of the result, so
        /// a true return means only other characters are in the way.
        /// </summary>
        public static bool GetInBetweenCharacters(MatchCharacter sourceCharacter, MatchCharacter targetCharacter,
            Vector3 areaCheck, out List<MatchCharacter> hitCharacters, MatchSideType sideType = MatchSideType.ANY)
        {
            GetInBetweenCharacters(sourceCharacter, targetCharacter.currentPosition, areaCheck, out hitCharacters, sideType);
            hitCharacters.Remove(targetCharacter);

            return hitCharacters.Count > 0;
        }

        /// <summary>
        /// Sweeps a box with half extents areaCheck from the source to targetPosition and collects
        /// characters of sideType; the target's own collider can be in the result.
        /// </summary>
        public static bool GetInBetweenCharacters(MatchCharacter sourceCharacter, Vector3 targetPosition, Vector3 areaCheck,
            out List<MatchCharacter> hitCharacters, MatchSideType sideType = MatchSideType.ANY)
        {
            Vector3 source = sourceCharacter.currentPosition;
            Vector3 target = targetPosition;

            float distance = Vector3.Distance(source, target);
            Vector3 direction = (target - source).normalized;
            // When the target sits on the source, the direction is zero and Unity logs a
            // zero-vector warning for LookRotation, which then returns identity.
            Quaternion rotation = Quaternion.LookRotation(direction);
            
            GetCharactersInDirection(sourceCharacter, source, direction, areaCheck, distance,
                rotation, sideType, out hitCharacters);

            return hitCharacters.Count > 0;
        }

        /// <summary>
        /// Judges whether matchCharacter threatens to tackle sourceCharacter. A character already
        /// tackling or with a tackle active always counts, even when inactive. Otherwise it must be
        /// active, allowed to tackle by the manager, moving, and pointing within 30 degrees of the
        /// source.
        /// </summary>
        public static bool IsCharacterActiveTackleThreat(MatchCharacter sourceCharacter, MatchCharacter matchCharacter)
        {
            MatchManager matchMgr = MatchManager.Instance;

            // a character with an active tackle should be evaluated for tackling threat at all times
            if (matchCharacter.isTackleActive || matchCharacter.isTackling) 
            {
                return true;
            }

            // inactive characters shouldn't be considered
            if (matchCharacter.isInactive) 
            {
                return false;
            }
            
            // check if the character is near facing direction
            float maxAngle = 30f;

            // The manager decides tackle eligibility first; only then is heading checked, and a
            // standing character never counts at this stage.
            if (matchMgr.GetCanCharacterTackle(matchCharacter))
            {
                if (matchCharacter.isMoving)
                {
                    float angle = Vector3.Angle(matchCharacter.currentDirection, sourceCharacter.currentPosition - matchCharacter.currentPosition);

                    if (angle < maxAngle)
                    {
                        return true;
                    }   
                }
            }

            return false;
        }

        /// <summary>
        /// A looser test than the active one: any active, non-goalie character that the source can
        /// detect is a potential threat, whatever its heading.
        /// </summary>
        public static bool IsCharacterPotentialTackleThreat(MatchCharacter sourceCharacter, MatchCharacter otherCharacter)
        {
            return otherCharacter.isInactive == false && otherCharacter.IsPositionGoalie == false &&
                   CanDetectCharacter(sourceCharacter, otherCharacter);
        }

        /// <summary>
        /// Character objects are recognised only by the player and opponent tags.
        /// </summary>
        public static bool IsGameObjectCharacter(this GameObject gameObject)
        {
            return gameObject.CompareTag("Player Character") || gameObject.CompareTag("Opponent Character");
        }
        
        /// <summary>
        /// Same tag test as IsGameObjectCharacter, for a component.
        /// </summary>
        public static bool IsComponentCharacter(Component component)
        {
            return component.CompareTag("Player Character") || component.CompareTag("Opponent Character");
        }
        
        /// <summary>
        /// Side-filtered tag test; NONE and any other value fall through to false.
        /// </summary>
        public static bool IsComponentCharacter(Component component, MatchSideType querySide)
        {
            switch (querySide)
            {
                case MatchSideType.ANY:
                    return component.CompareTag("Player Character") ||
                           component.CompareTag("Opponent Character");
                case MatchSideType.PLAYER:
                    return component.CompareTag("Player Character");
                case MatchSideType.OPPOSITION:
                    return component.CompareTag("Opponent Character");
            }

            return false;
        }

        /// <summary>
        /// Unlike IsComponentCharacter, ANY and any unlisted side pass without looking at the tag
        /// at all, so callers must still check that the object is a character.
        /// </summary>
        public static bool IsSideTypeFromTag(GameObject characterObject, MatchSideType sideType)
        {
            switch (sideType)
            {
                case MatchSideType.NONE:
                    return false;
                case MatchSideType.PLAYER:
                    return characterObject.CompareTag("Player Character");
                case MatchSideType.OPPOSITION:
                    return characterObject.CompareTag("Opponent Character");
                default:
                    return true;
            }
        }

        /// <summary>
        /// Collider form of the same rule, used as the cheap pre-filter in the overlap and cast
        /// loops above.
        /// </summary>
        public static bool IsSideTypeFromTag(Collider characterCollider, MatchSideType sideType)
        {
            switch (sideType)
            {
                case MatchSideType.NONE:
                    return false;
                case MatchSideType.PLAYER:
                    return characterCollider.CompareTag("Player Character");
                case MatchSideType.OPPOSITION:
                    return characterCollider.CompareTag("Opponent Character");
                default:
                    return true;
            }
        }

        /// <summary>
        /// Team-mates are always detectable. An opponent with the BOO skill active and its skill
        /// object present is only detectable within the skill's detectionDistance; exactly at that
        /// distance it is still seen. A null character is never detectable.
        /// </summary>
        public static bool CanDetectCharacter(MatchCharacter detectingCharacter, MatchCharacter otherCharacter)
        {
            if (otherCharacter == null)
            {
                return false;
            }

            if (detectingCharacter.sideType != otherCharacter.sideType)
            {
                // handle special cases if the other character has a detect/undetect ability
                bool hasBoo = otherCharacter.IsSkillActive(MatchCharacterAbilityType.BOO);

                if (hasBoo)
                {
                    MatchCharacterAbilityBoo boo = otherCharacter.GetSkill<MatchCharacterAbilityBoo>();
                    if (boo != null)
                    {
                        // if range detection is satisfied, then character can be seen
                        float dist = Vector3.Distance(otherCharacter.currentPosition, detectingCharacter.currentPosition);

                        // The comparison is strict, so a character exactly at detectionDistance is
                        // still seen.
                        if (dist > boo.detectionDistance)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
