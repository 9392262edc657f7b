/*
 * Base match arena: holds the walls and a pool of wall tiles that light up where characters touch
 * a wall, and shocks a character that stays against a wall too long. MatchWall reports contacts to
 * OnWallCollisionStay, which keeps per-character contact timers and activates up to a 3-by-3 patch
 * of tiles on a grid of 0.64-unit cells. Update advances the timers, flashes tile fills after 1
 * second and calls OnWallShock after 2. Startup has to run first: it sets CurrentEnvironment and
 * creates the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match
{

    public class MatchEnvironment : MonoBehaviour, IPauseable
    {
        public MatchEnvironmentType environmentType;

        public Vector3 ballStartPosition = new Vector3(0f, 0.5f, 0f);

        public Mode.MotionManager motionManager;
        public BallShooter ballShooter;

        public MatchWallTile WallTilePrefab;

        [NonSerialized]
        public List<MatchWall> walls = new List<MatchWall>();

        private List<MatchWallTile> activeWallTiles = new List<MatchWallTile>();

        private ComponentPool<MatchWallTile> wallTilePool;

        /// <summary>
        /// Grid cell size in world units; x and z both use wallTileWidth, so coordinates are
        /// divided and multiplied by the same 0.64 both ways.
        /// </summary>
        private float wallTileWidth = 0.64f;
        private float wallTileHeight = 0.64f;
        private Vector3 wallTileOffset = default(Vector3);

        /// <summary>
        /// wallShockDurationTime serves twice: as the contact time that triggers a shock and as the
        /// cooldown after one, during which contacts are ignored.
        /// </summary>
        private float wallShockDurationTime = 2f;
        private float wallShockWarningTime = 1f;

        private bool wallShockEnabled = true;

        private bool isWarningShock;
        private float warningPosition;

        private List<MatchCharacterWallCollisionInfo> characterCollisionInfoList = new List<MatchCharacterWallCollisionInfo>();

        private bool hasShocked;
        private float afterShockPassedTime;

        [NonSerialized]
        public AudioPlayer currentAudioPlayer;

        /// <summary>
        /// MatchWall and MatchWallTile reach the environment through this static, which holds
        /// whichever instance last ran Startup and is null before any did.
        /// </summary>
        private static MatchEnvironment currentEnvironment;

        private void Start()
        {
            MatchManager matchManager = MatchManager.Instance;
            matchManager.pauseManager.RegisterObject(this);

            currentAudioPlayer = GetComponent<AudioPlayer>();
        }

        public virtual void Startup()
        {
            ballShooter.OnStart();
            currentEnvironment = this;

            GetComponentsInChildren(walls);

            // Tiles sit half a tile lower than their row's grid height; GetHitPointFromCoordinates
            // adds this offset.
            wallTileOffset.y = -wallTileHeight * 0.5f;

            if (WallTilePrefab != null)
            {
                Transform wallTileParent = TransformUtil.CreateObjectsAt(null, new string[] { MatchManager.Instance.sceneContainer.name, "WallTiles" });
                // New pool instances start invisible, with both alphas at 0, under the WallTiles
                // transform returned by TransformUtil for the scene container.
                Func<MatchWallTile, MatchWallTile> createCallback = (prefab) =>
                {
                    MatchWallTile newInstance = Instantiate(prefab, wallTileParent, false);
                    newInstance.OutlineAlpha = 0f;
                    newInstance.FillAlpha = 0f;
                    return newInstance;
                };
                // Passed to the pool as its acquire callback, it hides the tile and clears its
                // targets, coordinates and alphas through Reset.
                Action<MatchWallTile> acquireCallback = (wallTile) =>
                {
                    wallTile.gameObject.SetActive(false);
                    wallTile.Reset();
                };
                wallTilePool = new ComponentPool<MatchWallTile>(WallTilePrefab, 10, createCallback, acquireCallback);
            }
        }

		private void Update()
		{
            // Cooldown after a shock: hasShocked clears on the first frame where
            // afterShockPassedTime reaches 2, and everything below waits until then.
            if (hasShocked)
            {
                afterShockPassedTime += Time.deltaTime;
                hasShocked = (afterShockPassedTime < wallShockDurationTime);
                return;
            }

            if (characterCollisionInfoList.Count > 0)
            {
                // A character counts as still touching only while some active tile lists it as a
                // target. Otherwise its record is dropped, so its timer restarts from 0 on the
                // next contact.
                for (int i = characterCollisionInfoList.Count - 1; i >= 0; i--)
                {
                    MatchCharacterWallCollisionInfo info = characterCollisionInfoList[i];
                    bool foundTile = false;
                    for (int j = 0; j < activeWallTiles.Count; j++)
                    {
                        if (activeWallTiles[j].targets.Contains(info.characterObject))
                        {
                            foundTile = true;
                            break;
                        }
                    }

                    if (!foundTile)
                    {
                        characterCollisionInfoList.RemoveAt(i);
                        continue;
                    }
                    info.passedTime += Time.deltaTime;
                }

                // A shock fires as soon as any single character has been in contact for over 2
                // seconds.
                if (wallShockEnabled)
                {
                    bool hasHitMax = false;
                    for (int i = 0; i < characterCollisionInfoList.Count; i++)
                    {
                        if (characterCollisionInfoList[i].passedTime > wallShockDurationTime)
                        {
                            hasHitMax = true;
                            break;
                        }
                    }

                    if (hasHitMax)
                    {
                        OnWallShock();
                    } else
                    {
                        isWarningShock = false;
                        for (int i = 0; i < characterCollisionInfoList.Count; i++)
                        {
                            if (characterCollisionInfoList[i].passedTime > wallShockWarningTime)
                            {
                                isWarningShock = true;
                                break;
                            }
                        }

                        float warningAlpha;
                        if (isWarningShock)
                        {
                            warningPosition += Time.deltaTime;
                            float warningSpeed = 30;
                            // Flash alpha is (sin(30 × phase) + 1) / 2, which stays between 0 and
                            // 1 with a period of about 0.21 seconds; at phase 0.1 it is (sin 3 +
                            // 1) / 2 ≈ 0.57.
                            warningAlpha = ((Mathf.Sin(warningPosition * warningSpeed) + 1) * 0.5f);
                        }
                        else
                        {
                            warningPosition = 0;
                            warningAlpha = 0;
                        }

                        for (int i = 0; i < activeWallTiles.Count; i++)
                        {
                            MatchWallTile tile = activeWallTiles[i];
                            // Normalize receives warningAlpha with a source range of 0 to 1 and a
                            // target range of 0 to half the tile's current outline alpha.
                            float warningFill = warningAlpha.Normalize(0, 1, 0, tile.OutlineAlpha * 0.5f);
                            activeWallTiles[i].FillAlpha = warningFill;
                        }
                    }
                }
            }
        }

        private void OnWallShock()
        {
            // The cooldown starts before the checks below, so even an early return blocks new
            // contacts for 2 seconds.
            hasShocked = true;
            afterShockPassedTime = 0;

            if (activeWallTiles == null || wallTilePool == null || characterCollisionInfoList == null)
            {
                return;
            }
            for (int i = activeWallTiles.Count - 1; i >= 0; i--)
            {
                wallTilePool.Add(activeWallTiles[i]);
                activeWallTiles.RemoveAt(i);
            }

            for (int i = 0; i < characterCollisionInfoList.Count; i++)
            {
                MatchCharacterWallCollisionInfo info = characterCollisionInfoList[i];
                if (info == null || info.characterObject == null || info.lastCollision == null)
                {
                    continue;
                }
                MatchCharacter character = info.characterObject.GetComponent<MatchCharacter>();
                // Only enabled, active characters are shocked; a record without a collision or
                // contact points is skipped.
                if (character != null && character.enabled && character.gameObject.activeInHierarchy)
                {
                    ContactPoint[] contactPoints = info.lastCollision.contacts;
                    if (contactPoints == null || contactPoints.Length == 0) {
                        continue;
                    }
                    // The first contact of the last recorded collision places the character: its
                    // point with y forced to 1, facing into the wall along the reversed contact
                    // normal.
                    ContactPoint contactPoint = contactPoints[0];
                    Vector3 characterPosition = contactPoint.point;
                    characterPosition.y = 1f;
                    Quaternion characterRotation = Quaternion.LookRotation(-contactPoint.normal, Vector3.up);
                    
                    character.SetBehaviourShocked(characterPosition, characterRotation);
                    if (character.CanPlayAudio && currentAudioPlayer != null)
                    {
                        // The volume is 0.8 of the character's distance volume, capped at 1; a
                        // distance volume of 0.5 gives 0.4.
                        currentAudioPlayer.PlayAudioOn(character.gameObject, "Electric Sparks", Mathf.Min(1f, character.DistanceAudioVolume * 0.8f), AudioLayerType.SFX, RandomUtil.GetPitch());
                    }
                }
            }
            characterCollisionInfoList.Clear();
        }

        public void OnWallCollisionStay(MatchWall wall, Collision collision, GameObject colObject)
        {
            if (hasShocked)
            {
                return;
            }

            Vector3 collisionPoint = collision.contacts[0].point;
            
            IntVector3 coordinates = GetCoordinatesFromPoint(collisionPoint);

            // Character contacts are always lit on row 2, whatever the contact height, and each
            // one gets a contact record. A repeat contact only replaces lastCollision, so the
            // shock uses the latest collision.
            if (MatchCharacterUtil.IsGameObjectCharacter(colObject))
            {
                coordinates.y = 2;
                MatchCharacterWallCollisionInfo info = null;
                for (int i = 0; i < characterCollisionInfoList.Count; i++)
                {
                    MatchCharacterWallCollisionInfo currentInfo = characterCollisionInfoList[i];
                    if (currentInfo.characterObject.Equals(colObject))
                    {
                        info = currentInfo;
                        break;
                    }
                }
                if (info == null)
                {
                    characterCollisionInfoList.Add(new MatchCharacterWallCollisionInfo(colObject, collision));
                } else
                {
                    info.lastCollision = collision;
                }
            }

            if (!IsValidCoordinate(coordinates))
            {
                return;
            }

            // The centre tile targets the touching object. The neighbours below target the centre
            // tile's GameObject, so DeactivateWallTile on the centre removes it from them.
            MatchWallTile wallTile = ActivateWallTile(coordinates, colObject);
            GameObject newTarget = wallTile.gameObject;

            for (int i = -1; i <= 1; i++)
            {
                for (int j = -1; j <= 1; j++)
                {
                    if (i == 0 && j == 0)
                    {
                        continue;
                    }
                    // Neighbour offsets are one tile width or height away in the centre tile's
                    // local space, so they follow the wall the tile faces. The row is the centre
                    // row plus j, not the converted point's row, and rows below 1 are skipped;
                    // with centre row 2 the neighbours use rows 1 to 3.
                    Vector3 offsetPoint = new Vector3(i * wallTileWidth, j * wallTileHeight, 0f);
                    Vector3 offsetCollisionPoint = wallTile.currentTransform.TransformPoint(offsetPoint);
                    IntVector3 offsetCoordinates = GetCoordinatesFromPoint(offsetCollisionPoint);
                    offsetCoordinates.y = (coordinates.y + (j));
                    if (offsetCoordinates.y >= 1 && IsValidCoordinate(offsetCoordinates))
                    {
                        ActivateWallTile(offsetCoordinates, newTarget);
                    }
                }
            }
        }

        public MatchWallTile ActivateWallTile(IntVector3 coordinates, GameObject target)
        {
            // Only this method adds to activeWallTiles, and it reuses a tile already at the same
            // cell, so a cell has at most one active tile.
            MatchWallTile wallTile = null;

            for (int i = 0; i < activeWallTiles.Count; i++)
            {
                MatchWallTile currentWallTile = activeWallTiles[i];
                if (currentWallTile.coordinates.Equals(coordinates))
                {
                    wallTile = currentWallTile;
                    break;
                }
            }

            if (wallTile == null)
            {
                wallTile = wallTilePool.Next();
                wallTile.coordinates = coordinates;
                activeWallTiles.Add(wallTile);

                // A new tile is placed where the grid ray meets the wall layer. If nothing was
                // hit, the default hit has a zero normal, and the tile then faces along the
                // direction to the target instead.
                RaycastHit hit = GetHitPointFromCoordinates(coordinates);
                wallTile.currentTransform.position = hit.point;
                if (hit.normal.IsZero())
                {
                    Vector3 direction = (target.transform.position - wallTile.currentTransform.position);
                    Vector3 normal = direction.normalized;
                    wallTile.currentTransform.rotation = Quaternion.LookRotation(normal, Vector3.up);
                }
                else
                {
                    wallTile.currentTransform.rotation = Quaternion.LookRotation(hit.normal, Vector3.up);
                }
            }

            bool hasTarget = false;
            for (int i = 0; i < wallTile.targets.Count; i++)
            {
                if (wallTile.targets[i].Equals(target))
                {
                    hasTarget = true;
                    break;
                }
            }

            if (!hasTarget)
            {
                wallTile.targets.Add(target);
            }

            return wallTile;
        }

        public void DeactivateWallTile(MatchWallTile wallTile)
        {
            // Only tiles still in the active list are returned, so a second call for the same tile
            // does nothing. Removing the tile from other tiles' targets lets neighbours linked to
            // it fade.
            if (activeWallTiles.Contains(wallTile))
            {
                activeWallTiles.Remove(wallTile);
                wallTilePool.Add(wallTile);
                RemoveWallTileAsTarget(wallTile);
            }
        }

        public void RemoveWallTileAsTarget(MatchWallTile wallTile)
        {
            GameObject target = wallTile.gameObject;
            for (int i = 0; i < activeWallTiles.Count; i++)
            {
                activeWallTiles[i].RemoveTarget(target);
            }
        }

        private IntVector3 GetCoordinatesFromPoint(Vector3 point)
        {
            // Divides by the cell size and converts to IntVector3, then shifts the row down by 2
            // with a floor of 1: a converted row of 5 becomes 3, and rows 3 and below become 1.
            Vector3 coordinatesPoint = point;
            coordinatesPoint.x /= wallTileWidth;
            coordinatesPoint.y /= wallTileHeight;
            coordinatesPoint.z /= wallTileWidth;
            IntVector3 coordinates = new IntVector3(coordinatesPoint);
            coordinates.y = Mathf.Max(1, (coordinates.y - 2));
            return coordinates;
        }

        private RaycastHit GetHitPointFromCoordinates(IntVector3 coordinates)
        {
            // Turns a cell back into world units plus the half-tile offset: cell (0, 2, 5) gives
            // (0, 1.28, 3.2), then (0, 0.96, 3.2). A ray from (0, 0.96, 0) along that point's
            // direction from the world origin, limited to its squared length and the wall layer,
            // finds the surface. The hit keeps its normal, but its height is replaced by the grid
            // height.
            Vector3 hitPoint = (Vector3)coordinates;
            hitPoint.x *= wallTileWidth;
            hitPoint.y *= wallTileHeight;
            hitPoint.z *= wallTileWidth;
            hitPoint += wallTileOffset;

            Vector3 rayOrigin = new Vector3(0, hitPoint.y, 0);
            Ray hitRay = new Ray(rayOrigin, hitPoint.normalized);
            RaycastHit hit;
            Physics.Raycast(hitRay, out hit, hitPoint.sqrMagnitude, GameLayerMask.wall, QueryTriggerInteraction.Ignore);

            Vector3 correctedHitPoint = hit.point;
            correctedHitPoint.y = hitPoint.y;
            hit.point = correctedHitPoint;
            return hit;
        }

        public MatchWall GetWall(MatchWallType type)
        {
            return walls.Find(x => x.wallType == type);
        }

        /// <summary>
        /// Rows 0 and below are never valid. In rows 1 to 3, cells with |x| equal to 4 and |z| from
        /// 27 to 30 are excluded on every side: (-4, 2, 28) is rejected and (4, 4, 28) is accepted.
        /// Subclasses may override this.
        /// </summary>
        protected virtual bool IsValidCoordinate(IntVector3 coordinate)
        {
            if (coordinate.y <= 0)
            {
                return false;
            }
            if (coordinate.y <= 3)
            {
                coordinate = IntVector3.Abs(coordinate);
                if (coordinate.x == 4 && coordinate.z <= 30 && coordinate.z >= 27)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Contact record for one character; passedTime counts its continuous contact in seconds.
        /// </summary>
        public class MatchCharacterWallCollisionInfo
        {
            public GameObject characterObject;
            public Collision lastCollision;
            public float passedTime;

            public MatchCharacterWallCollisionInfo(GameObject characterObject, Collision lastCollision)
            {
                this.characterObject = characterObject;
                this.lastCollision = lastCollision;
                this.passedTime = 0;
            }
        }

        public virtual void Resume()
        {
        }

        public virtual void Pause()
        {
        }

        /// <summary>
        /// Volume falls off linearly to 0 at 10 units from the camera position minus
        /// cameraOriginPOV's position: a distance of 4 gives 0.6, and 10 or more gives 0.
        /// </summary>
        public float GetDistanceAudioVolume(Vector3 fromPosition)
        {
            MatchManager matchManager = MatchManager.Instance;
            Vector3 forwardPosition = matchManager.cameraTransform.position - matchManager.cameraOriginPOV.position;
            float distance = (Vector3.Distance(forwardPosition, fromPosition));
            return Mathf.Max(0f, 1f - (distance / 10f));
        }

        private void OnDestroy()
        {
            if (MatchManager.IsAvailable)
            {
                MatchManager matchManager = MatchManager.Instance;
                matchManager.pauseManager.UnregisterObject(this);
            }
        }

        public static MatchEnvironment CurrentEnvironment
        {
            get
            {
                return currentEnvironment;
            }
        }

    }

}
