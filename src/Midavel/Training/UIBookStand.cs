/*
 * Shows a training difficulty level on a stand of book images with a fish bowl placed above them.
 * Each level step changes the number of visible books by three and moves the bowl to its own
 * anchored position for that level. The first SetSubjectLevel call places everything immediately.
 * Each later call with a different level builds a jump motion for the bowl, plus drop-in or
 * fly-off motions for the books that change, and hands them to the MotionManager on the same
 * GameObject. bookAmount, addBooks and removeBooks track which books are shown or still animating,
 * so a change during a running animation starts from the already updated count.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Mode;

namespace Midavel.Training
{
	public class UIBookStand : MonoBehaviour {

		public RectTransform fishBowl;
		public Transform[] books;
		public Vector3 easyFishBowlPosition;
		public Vector3 mediumFishBowlPosition;
		public Vector3 hardFishBowlPosition;

		/// <summary>
		/// Resting local positions captured in Awake; drop-in motions always land books here.
		/// </summary>
		private Vector3[] bookPositions;

		private MotionManager motionManager;
		/// <summary>
		/// This initial value is overwritten on the first SetSubjectLevel call, so it never drives
		/// an animation.
		/// </summary>
		private TrainingDifficultyType currentDifficultyLevel = TrainingDifficultyType.HARD;
		
		private int bookAmount;
		private bool firstSet = false;

		private readonly List<GameObject> addBooks = new List<GameObject>(9);
		private readonly List<GameObject> removeBooks = new List<GameObject>(9); 

		private int fishRotationSign = 1;

		void Awake(){
			// Awake counts every book; the first SetSubjectLevel call replaces this with the
			// level's count.
			bookAmount = books.Length;
			bookPositions = new Vector3[bookAmount];
			for (var i = 0; i < bookAmount; i++) {
				bookPositions[i] = books [i].localPosition;
			}
			motionManager = GetComponent<MotionManager> ();
		}

		public void SetSubjectLevel(TrainingDifficultyType subjectLevel){
			if (!firstSet) {
				firstSet = true;
				Vector3 vector3;
				switch (subjectLevel) {
				case TrainingDifficultyType.HARD:
					vector3 = hardFishBowlPosition;
					break;
				case TrainingDifficultyType.MEDIUM:
					vector3 = mediumFishBowlPosition;
					break;
				case TrainingDifficultyType.EASY:
					vector3 = easyFishBowlPosition;
					break;
				default:
					vector3 = fishBowl.anchoredPosition;
					break;
				}
				fishBowl.anchoredPosition = vector3;
				// Shows three books per level step. For example, a level whose integer value is 2
				// activates books 0 to 8 and hides the rest, so the books array must be at least
				// that long.
				var bookAmount = ((int)subjectLevel + 1) * 3;
				for (var i = 0; i < books.Length; i++) {
					var isBookActive = i < bookAmount;
					books[i].gameObject.SetActive(isBookActive);
				}
				this.bookAmount = bookAmount;
				currentDifficultyLevel = subjectLevel;
			} else if (currentDifficultyLevel != subjectLevel) {
				// Three books change per level step. For example, going from value 0 to value 2
				// drops in six books, and the reverse flies six off.
				var levelDifference = (int)subjectLevel - (int)currentDifficultyLevel;
				var bookDifference = levelDifference*3;
				var addBooksMotion = GetAddBooksMotion(bookDifference);
				var fishMotion = GetFishBowlJumpMotion(subjectLevel);
				// Running motions are cleared before the new ones are added, except those the
				// predicate keeps for objects still in addBooks.
				motionManager.RemoveAll(x=> !this.addBooks.Contains(x as GameObject));
				motionManager.Add(fishMotion,true,true);
				for (var i = 0; i < addBooksMotion.Count; i++) {
					motionManager.Add(addBooksMotion[i],true,true);
				}
				currentDifficultyLevel = subjectLevel;
			}
		}

		/// <summary>
		/// Builds a two-step sequence. First the bowl rises to a peak with a cubic ease-out while
		/// tilting. Then, in parallel, it falls to the level's position with a bounce and its
		/// rotation eases back to zero.
		/// </summary>
		private SequenceMotion GetFishBowlJumpMotion(TrainingDifficultyType subjectLevel){
			var sequenceMotion = new SequenceMotion();
			var currentPosition = fishBowl.anchoredPosition;
			Vector2 targetPosition;
			switch (subjectLevel) {
			case TrainingDifficultyType.HARD:
				targetPosition = hardFishBowlPosition;
				break;
			case TrainingDifficultyType.MEDIUM:
				targetPosition = mediumFishBowlPosition;
				break;
			case TrainingDifficultyType.EASY:
				targetPosition = easyFishBowlPosition;
				break;
			default:
				targetPosition = currentPosition;
				break;
			}
			// True when the target is higher than the current position, which gives a larger 300
			// offset instead of 200.
			var downing = currentPosition.y < targetPosition.y;
			var offsetY = downing ? 300 : 200;
			var peakPosition = targetPosition;
			// The peak is the higher of the target and current heights plus the offset, capped at
			// 1150. For example, current 100 and target 400 give offset 300 and a peak of
			// min(max(700, 400), 1150) = 700.
			peakPosition.y = Mathf.Min(Mathf.Max(peakPosition.y + offsetY, currentPosition.y + offsetY),1150);
			float currentRotation = fishBowl.localEulerAngles.z;

			// The tilt direction alternates on every jump; its size comes from
			// RandomUtil.GetRange(5,15).
			fishRotationSign = -fishRotationSign;
			float peakRotation = fishRotationSign*RandomUtil.GetRange(5,15);

			var upDistance = peakPosition.y - currentPosition.y;

			var jumpUpMotion = new AnchoredPositionMotion ();
			jumpUpMotion.SetParameters (peakPosition, fishBowl);
			jumpUpMotion.SetEaseEquation (Cubic.easeOut);
			jumpUpMotion.duration = FloatExtensions.Normalize (upDistance, 0, 700, 0, 0.5f);
			sequenceMotion.Add (jumpUpMotion);
			jumpUpMotion.onUpdate += () => {
				Vector3 rotation = fishBowl.localEulerAngles;
				// The blend factor is the frame time times 50 from a fixed start angle, not the
				// motion's progress. At 60 fps it is about 0.83, and at 20 fps or slower
				// SmoothStep clamps it to 1.
				rotation.z = Mathf.SmoothStep(currentRotation,peakRotation,Time.deltaTime*50);
				fishBowl.localEulerAngles = rotation;
			};

			var downMotion = new GroupMotion ();
			sequenceMotion.Add (downMotion);

			var downDistance = peakPosition.y - targetPosition.y;
			var downDuration = FloatExtensions.Normalize (downDistance, 0, 700, 0, 0.8f);
			var motionDown = new NumberMotion ();
			motionDown.SetParameters (peakPosition.y, targetPosition.y);
			motionDown.SetEaseEquation (Bounce.easeOut);
			motionDown.SetEaseParams (0.1f, 0.2f);
			motionDown.duration = downDuration;
			downMotion.Add (motionDown);

			motionDown.onUpdate += () => {
				Vector2 position = fishBowl.anchoredPosition;
				// Blends the bounced value toward the exact target as Progress grows, so the bowl
				// ends precisely at the target height.
				position.y = Mathf.Lerp (motionDown.currentValue, targetPosition.y, motionDown.Progress);
				fishBowl.anchoredPosition = position;
			};

			var rotationMotion = new RotationMotion ();
			rotationMotion.SetParameters (Vector3.zero, fishBowl.gameObject, true);
			rotationMotion.SetEaseEquation (Quadratic.easeInOut);
			// The bowl's rotation returns to zero within the first 40% of the fall.
			rotationMotion.duration = motionDown.duration * 0.4f;
			downMotion.Add (rotationMotion);

			sequenceMotion.targetObject = fishBowl;

			return sequenceMotion;
		}

		/// <summary>
		/// Positive amounts drop in books starting at index bookAmount and moving upward. Negative
		/// amounts remove books from the top index downward. bookAmount is updated immediately,
		/// before any motion plays, so a call during a running animation uses the new count.
		/// </summary>
		private List<IMotion> GetAddBooksMotion(int amount){
			var motionsList = new List<IMotion>();
			if (amount > 0) {
				for (var i = bookAmount; i < bookAmount + amount; i++) {
					var book = books [i];
					var bookPosition = bookPositions [i];
					var startPosition = bookPosition;
					// Each added book starts 900 units above its resting position.
					startPosition.y += 900;
					book.localPosition = startPosition;

					var motion = new PositionMotion ();
					motion.SetParameters (bookPosition, book.gameObject, true);
					motion.SetEaseEquation (Bounce.easeOut);
					motion.SetEaseParams (0.8f, 0.5f);
					motion.duration = 0.4f;
					// The delay uses the absolute book index, so book 6 waits 0.42 s even when it
					// is the first one added.
					motion.startDelay = i * 0.07f;
					// Restores rotation and full alpha, which a fly-off may have changed, before
					// the book becomes visible.
					motion.onStart += () => {
						book.rotation = Quaternion.identity;
						var bookImage = book.GetComponent<UnityEngine.UI.Image>();
						var bookColor = bookImage.color;
						bookColor.a = 1;
						bookImage.color=bookColor;
						book.gameObject.SetActive (true);
					};
					motion.onComplete += () => {
						addBooks.Remove(book.gameObject);
					};
					addBooks.Add(book.gameObject);
					removeBooks.Remove(book.gameObject);

					motionsList.Add (motion);
				}
			} else if (amount < 0) {
				for (var i = bookAmount-1; i >= bookAmount + amount; i--) {
					var book = books [i];
					var bookPosition = bookPositions [i];

					// A book within 600 units above its rest, or below it, flies off along a
					// curve. A book still high up from a drop-in is simply hidden.
					if(book.localPosition.y < bookPosition.y + 600){
						var group = new GroupMotion();
						// Odd-indexed books fly to the left and even-indexed books to the right.
						var signX = i%2 != 0 ? -1 : 1;
						var path = book.GetComponent<BezierPath>();
						// The path starts at the book's world position and ends 400 to 600 units
						// sideways and 200 to 300 units lower.
						path.startPosition = path.endPosition = book.position;
						float distanceX = RandomUtil.GetRange(400f,600f);
						float distanceY = RandomUtil.GetRange(200f,300f);
						path.tangentStart.x = signX*(distanceX*0.25f);
						path.endPosition.x += signX*distanceX;
						path.endPosition.y -= distanceY;
						path.tangentEnd.y = distanceY*0.3f;
						var motion = new BezierPathMotion();
						motion.SetParameters(book.gameObject,path,0,1);
						motion.duration = 0.3f;
						group.Add(motion);
						var alpha = new AlphaImageMotion();
						var image = book.GetComponent<UnityEngine.UI.Image>();
						alpha.SetParameters(0,image);
						alpha.SetEaseEquation(Quadratic.easeIn);
						alpha.duration = 0.3f;
						group.Add(alpha);
						var rotation = new RotationMotion();
						var rot = RandomUtil.GetRange(-50,-180);
						var eulerAngle = new Vector3(0,0,rot*signX);
						rotation.SetParameters(eulerAngle,book.gameObject,true);
						rotation.SetEaseEquation(Quadratic.easeIn);
						rotation.duration = 0.5f;
						group.Add(rotation);
						group.onComplete += () => {
							book.gameObject.SetActive(false);
							removeBooks.Remove(book.gameObject);
						};
						group.targetObject = book;
						motionsList.Add(group);
					}else{
						// The delay motion only serves to hide the book once it starts.
						var delay = new DelayMotion();
						delay.onStart += () => {
							book.gameObject.SetActive(false);
							removeBooks.Remove(book.gameObject);
						};
						delay.targetObject = book;
						motionsList.Add(delay);
					}
					// A book can be in only one of the two lists at a time; this one moves from
					// addBooks to removeBooks.
					addBooks.Remove(book.gameObject);
					removeBooks.Add(book.gameObject);
				}
			}
			bookAmount += amount;
			return motionsList;
		}
	}
}
