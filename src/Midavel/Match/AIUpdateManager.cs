/*
 * Runs OnUpdate on registered IUpdate objects from one shared scene component rather than from
 * each object. Callers register and unregister through the static Add and Remove, which reach the
 * lazily found or created Instance. Each Update counts the frame and does work only on every
 * (skipFrames + 1)th frame. ALL mode then updates every live entry. BUDGET mode rotates the list,
 * updating entries until the first one comes round again or frameBudget milliseconds have passed.
 * The pause manager switches the component off and on through Pause and Resume.
 */
using System;
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;

namespace Midavel.Match
{
	/// <summary>
	/// Represents an AIUpdateManager.
	/// </summary>
	public class AIUpdateManager : MonoBehaviour, IPauseable
	{

													#region ENUM

		/// <summary>
		/// update all or within a frame budget
		/// </summary>
		public enum UpdateTypes
		{
			NONE,
			ALL,
			BUDGET
		}

													#endregion

													#region FIELD

		private static AIUpdateManager instance;

		public float frameBudget;

		public List<IUpdate> UpdateQueue = new List<IUpdate>();

		public UpdateTypes updateType = UpdateTypes.BUDGET;

		public int skipFrames = 2;

		/// <summary>
		/// Starts at -1 so the first Update raises it to 0, which is never a skip frame.
		/// </summary>
		private int frameIndex = -1;
		private Stopwatch stopwatch = new Stopwatch();
		#endregion

													#region PROPERTY

		/// <summary>
		/// Unity's bool test on instance is false for a destroyed component as well as for null, so
		/// a destroyed manager is looked up or recreated here.
		/// </summary>
		public static AIUpdateManager Instance
		{
			get
			{
				if (!instance)
				{
					instance = CreateInstance();
				}
				return instance;
			}
		}

		private static AIUpdateManager CreateInstance()
		{
			var instance = FindObjectOfType<AIUpdateManager>();
			if (instance)
			{
				return instance;
			}
			var obj = new GameObject("AIUpdateManager", new Type[] { typeof(AIUpdateManager) });
			instance = obj.GetComponent<AIUpdateManager>();
			return instance;
		}

		public bool IsSkipFrame
		{
			// With skipFrames = 2, work happens when frameIndex % 3 == 0, that is on frames 0, 3,
			// 6 and so on; skipFrames = 0 works every frame.
			get { return (frameIndex % (skipFrames + 1)) != 0; }
		}

		public bool HasUpdates
		{
			get { return UpdateQueue.Count > 0; }
		}

		#endregion

													#region METHOD

		/// <summary>
		/// Duplicates are refused with a logged error, so each object gets at most one OnUpdate per
		/// pass.
		/// </summary>
		public static void Add(IUpdate updater)
		{
			var list = Instance;
			if (list.UpdateQueue.Contains(updater) == false)
			{
				Instance.UpdateQueue.Enqueue(updater);
			}
			else
			{
				UnityEngine.Debug.LogError("AI Update already contained", updater.MonoBehaviour);
			}
		}

		/// <summary>
		/// Returns whether the object was registered; removing an unknown object is a harmless
		/// no-op that returns false.
		/// </summary>
		public static bool Remove(IUpdate updater)
		{
			var list = Instance;
			bool contains = list.UpdateQueue.Contains(updater);
			if (contains == true)
			{
				Instance.UpdateQueue.Remove(updater);
			}
			return contains;
		}

		private void Start()
		{
			var matchManager = MatchManager.Instance;
			matchManager.pauseManager.RegisterObject(this);
		}

		private void Update()
		{
			frameIndex++;
			if (HasUpdates == false || IsSkipFrame == true)
			{
				return;
			}

			IUpdate u;
			switch (updateType)
			{
				case UpdateTypes.ALL:
					{
						// Walks backwards so RemoveAt on a destroyed entry does not shift the
						// entries still to be visited.
						for (int i = UpdateQueue.Count - 1; i >= 0; i--)
						{
							u = UpdateQueue[i];
							if (u.MonoBehaviour == null)
							{
								UpdateQueue.RemoveAt(i);
								continue;
							}
							u.OnUpdate();
						}
					}
					break;
				case UpdateTypes.BUDGET:
					{
						bool oneCharacter = true;

						stopwatch.Reset();
						stopwatch.Start();

						IUpdate first = null;
						u = null;
						while (true)
						{
							// Dequeue and Enqueue rotate the list; when the remembered first entry
							// comes back, it is put at index 0 so the next frame starts with it.
							u = UpdateQueue.Dequeue();
							// Invalid entries are not put back, so they drop out of the list; the
							// frame ends early if that empties it.
							if (u.IsInvalid() == true && HasUpdates == false)
							{
								return;
							}

							if (u.IsInvalid() == false)
							{
								if (u == first)
								{
									UpdateQueue.Insert(0, u);
									break;
								}

								u.OnUpdate();

								if (first == null)
								{
									first = u;
								}
								else
								{
									oneCharacter = false;
								}

								// Example with [A,B,C] and enough budget: A, B and C each update,
								// then A is dequeued again, reinserted at the front and the loop
								// stops. If the budget runs out after A, the list is [B,C,A] and B
								// goes first next frame.
								UpdateQueue.Enqueue(u);

								if (oneCharacter == false)
								{
									if (u == first)
									{
										break;
									}
								}

								// Checked only after an update, so at least one valid entry runs
								// per worked frame, even when a single update takes longer than
								// frameBudget.
								if (stopwatch.Elapsed.TotalMilliseconds >= frameBudget)
								{
									break;
								}
							}
						}
						stopwatch.Stop();
					}
					break;
			}
		}

		#region PAUSE

		private void OnDestroy()
		{
			// Checked first so teardown does not reach for MatchManager.Instance when no match
			// manager is available.
			if (MatchManager.IsAvailable == true)
			{
				var matchManager = MatchManager.Instance;
				matchManager.pauseManager.UnregisterObject(this);
			}
		}

		public void Resume()
		{
			// Toggling enabled stops or restarts Unity's calls to Update, so frameIndex also stops
			// counting while paused.
			this.enabled = true;
		}

		public void Pause()
		{
			this.enabled = false;
		}

		#endregion

		#endregion
	}
}
