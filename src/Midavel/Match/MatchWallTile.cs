/*
 * A wall tile whose outline and fill sprites fade; MatchEnvironment pools and places it. Each
 * frame Update checks the targets: a Wall-tagged object, or a character or ball within reach,
 * holds the outline at 0.5. Once nothing holds it, the outline eases toward zero and the tile
 * hands itself to MatchEnvironment.DeactivateWallTile. Alphas are written to each renderer's own
 * material through _TintColor.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Midavel.Match
{

    public class MatchWallTile : MonoBehaviour
    {
        public Transform currentTransform;

        public SpriteRenderer outlineSpriteRenderer;
        public SpriteRenderer fillSpriteRenderer;

        private float targetOutlineAlpha;
        private float outlineAlpha;
        private float shownOutlineAlpha;
        private float fillAlpha;

        private float alphaThreshold = 0.05f;
        private float alphaDeltaThreshold = 0.02f;

        private float passedTime;

        public IntVector3 coordinates;

        public List<GameObject> targets;

        private void Update()
        {
            passedTime += Time.deltaTime;

            // Distances are compared squared, so the 1.25 reach becomes 1.5625.
            float maxTileSqrtMagnitude = 1.25f;
            float stayingOutlineAlpha = 0.5f;
            bool hasTargets = false;
            bool hasRemovedTarget = false;
            bool hasAboveCharacter = false;
            // The loop runs backwards so removals keep indices valid. It stops at the first
            // character or ball still in reach, so targets at lower indices are not checked that
            // frame.
            for (int i = targets.Count - 1; i >= 0; i--)
            {
                GameObject target = targets[i];
                if (target == null)
                {
                    targets.RemoveAt(i);
                } else if (target.CompareTag("Wall"))
                {
                    targetOutlineAlpha = stayingOutlineAlpha;
                }
                else if (MatchCharacterUtil.IsGameObjectCharacter(target) || target.CompareTag("Ball"))
                {
                    hasTargets = true;

                    float distance = (target.transform.position - currentTransform.position).sqrMagnitude;
                    if (distance > maxTileSqrtMagnitude * maxTileSqrtMagnitude)
                    {
                        targets.RemoveAt(i);
                        hasRemovedTarget = true;
                    }
                    else
                    {
                        targetOutlineAlpha = stayingOutlineAlpha;
                        hasAboveCharacter = true;
                        break;
                    }
                    
                }
            }

            // An empty tile starts fading only once 0.5 seconds have passed since Reset. Otherwise
            // targetOutlineAlpha keeps its last value.
            if (targets.Count == 0 && passedTime > 0.5f)
            {
                targetOutlineAlpha = 0f;
            }

            if (hasTargets)
            {
                // When a character or ball has left reach and none was found still close, other
                // tiles drop this tile from their targets, so tiles linked to it can fade too.
                if (hasRemovedTarget && !hasAboveCharacter)
                {
                    MatchEnvironment environment = MatchEnvironment.CurrentEnvironment;
                    environment.RemoveWallTileAsTarget(this);
                }
            }

            // Eases the outline toward its target at rate 5 per second; at 50 fps each frame
            // closes 10% of the gap, so 0.5 heading to 0 becomes 0.45, then 0.405.
            OutlineAlpha = Mathf.Lerp(outlineAlpha, targetOutlineAlpha, Time.deltaTime * 5f);

            // The target must be exactly 0, so a tile that is still held is never deactivated.
            if (targetOutlineAlpha == 0f && outlineAlpha < alphaThreshold)
            {
                MatchEnvironment environment = MatchEnvironment.CurrentEnvironment;
                environment.DeactivateWallTile(this);
            }
        }

        public float OutlineAlpha
        {
            get
            {
                return outlineAlpha;
            }
            set
            {
                // Changes under 0.02 from the last pushed value are stored but not pushed to the
                // material, which avoids writing the material every frame. A slow fade can
                // therefore lag on screen by up to 0.02.
                if (Math.Abs(shownOutlineAlpha - value) < alphaDeltaThreshold)
                {
                    outlineAlpha = value;
                    return;
                }
                outlineAlpha = value;
                shownOutlineAlpha = value;
                // Renderer.material yields this renderer's own material instance, so the tint
                // change affects only this tile.
                Material material = outlineSpriteRenderer.material;
                Color materialColor = material.GetColor("_TintColor");
                materialColor.a = outlineAlpha;
                material.SetColor("_TintColor", materialColor);
                outlineSpriteRenderer.material = material;
            }
        }

        public float FillAlpha
        {
            get
            {
                return fillAlpha;
            }
            set
            {
                // Unlike OutlineAlpha, this compares with the last stored value, so the material
                // changes only on a single step of 0.02 or more; going from 0.30 to 0.31 is stored
                // but not shown.
                if (Math.Abs(fillAlpha - value) < alphaDeltaThreshold)
                {
                    fillAlpha = value;
                    return;
                }
                fillAlpha = value;
                Material material = fillSpriteRenderer.material;
                Color materialColor = material.GetColor("_TintColor");
                materialColor.a = fillAlpha;
                material.SetColor("_TintColor", materialColor);
                fillSpriteRenderer.material = material;
            }
        }

        public void Reset()
        {
            // Clears state for reuse from the pool; setting passedTime to 0 restarts the 0.5
            // second grace in Update.
            passedTime = 0;
            OutlineAlpha = 0;
            FillAlpha = 0;
            coordinates = IntVector3.Zero;
            targets.Clear();
        }

        public void AddTarget(GameObject target)
        {
            if (!targets.Contains(target))
            {
                targets.Add(target);
            }
        }

        public void RemoveTarget(GameObject target)
        {
            if (targets.Contains(target))
            {
                targets.Remove(target);
            }
        }
    }
}
