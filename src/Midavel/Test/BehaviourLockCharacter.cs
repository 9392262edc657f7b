/*
 * A test character that runs one behaviour per frame, picked from named priorities that decay over
 * time. The instance nearest the object named "Target" raises MOVE_TO_TARGET, and the others raise
 * DO_NOTHING. A behaviour that won on priority stays locked in for two seconds. Each instance
 * collects every instance in Awake and sorts them by distance to the target each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Test
{
  public class BehaviourLockCharacter : MonoBehaviour
  {
    public static class BehaviourNames
    {
      public const string MOVE_TO_TARGET = "MoveToTarget";
      public const string DO_NOTHING = "DoNothing";
    }

    public class BehaviourLock
    {
      public string name;
      public float priority;
      public float lastTime;
      
      public BehaviourLock(string name)
      {
        this.name = name;
      }
    }

    private List<BehaviourLock> behaviours = new List<BehaviourLock>();
    private Transform target;
    private List<BehaviourLockCharacter> allyCharacters;

    public float rotateSpeed = 20;
    public float moveSpeed = 5;
    
    public Transform Transform { get; private set; }

    void Awake()
    {
      Transform = transform;
      target = GameObject.Find("Target").transform;
      allyCharacters = FindObjectsOfType<BehaviourLockCharacter>().ToList();
      // The comparer starts with the target's Awake position; Update refreshes it before each
      // sort.
      distanceComparer = new DistanceComparer<BehaviourLockCharacter>(target.position, x => x.Transform.position);
    }

    private DistanceComparer<BehaviourLockCharacter> distanceComparer;

    void Update()
    {
      distanceComparer.targetPosition = target.position;
      allyCharacters.Sort(distanceComparer);
      var closestAllyToTarget = allyCharacters[0];
      
      for (var i = 0; i < behaviours.Count; i++)
      {
        // Each priority decays toward 0 by a fraction of deltaTime * 0.5 per frame. At 60 fps a
        // priority of 1 loses about 0.83% per frame.
        behaviours[i].priority = Mathf.Lerp(behaviours[i].priority, 0, Time.deltaTime * 0.5f);
      }

      if (closestAllyToTarget == this)
      {
        AddBehaviourPriority(BehaviourNames.MOVE_TO_TARGET, 10.0f);
      }
      else
      {
        AddBehaviourPriority(BehaviourNames.DO_NOTHING, 0.5f);
      }

      // Aggregate needs a non-empty list, and behaviours always has an entry here because one
      // AddBehaviourPriority call ran just above.
      var lastTimeBehaviour = behaviours.Aggregate((l, r) => l.lastTime > r.lastTime ? l : r);
      var priorityBehaviour = behaviours.Aggregate((l, r) => l.priority > r.priority ? l : r);

      // This is the lock rule: a behaviour whose lastTime is less than 2 s behind the clock is
      // kept; otherwise the highest priority wins.
      var behaviour = lastTimeBehaviour.lastTime + 2.0f > Time.time ? lastTimeBehaviour : priorityBehaviour;

      switch (behaviour.name)
      {
        case BehaviourNames.DO_NOTHING: HandleDoNothing(); break;
        case BehaviourNames.MOVE_TO_TARGET: HandleMoveToTarget(); break;
      }
      
      // lastTime is stamped only when the running behaviour is also the priority winner. A locked
      // behaviour that has lost on priority therefore stops refreshing and expires 2 s after its
      // last win.
      if (behaviour == priorityBehaviour)
      {
        behaviour.lastTime = Time.time;
      }
    }

    public void AddBehaviourPriority(string name, float priority)
    {
      var item = behaviours.Find(x => x.name == name);
      if (item == null)
      {
        item = new BehaviourLock(name);
        behaviours.Add(item);
      }

      // Priority moves toward 1 with t = priority * deltaTime. At 60 fps a weight of 10 gives t ≈
      // 0.167 and a weight of 0.5 gives t ≈ 0.0083. Mathf.Lerp clamps t, so the value stays
      // between 0 and 1.
      item.priority = Mathf.Lerp(item.priority, 1.0f, priority * Time.deltaTime);
    }

    private void HandleDoNothing()
    {

    }

    private void HandleMoveToTarget()
    {
      var targetVector = target.position - Transform.position;
      var targetDirection = targetVector.normalized;
      var targetRotation = Quaternion.LookRotation(targetDirection, Vector3.up);
      Transform.rotation = Quaternion.RotateTowards(Transform.rotation, targetRotation, rotateSpeed * Time.deltaTime);

      // A positive dot product means the target is in front of the character, so it moves forward
      // only while turning still faces the target's half-space.
      var inRange = Vector3.Dot(Transform.forward, targetDirection);
      if (inRange > 0.0f)
      Transform.Translate(Transform.forward * moveSpeed * Time.deltaTime, Space.World);
    }
  }
}
