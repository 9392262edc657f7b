/*
 * Extension methods for GameObjects and Components that set tags and layers, test for and add
 * components, remove components, and destroy children. The recursive setters walk the transform
 * hierarchy depth-first, updating each parent before its children. The flag-based SetTag collects
 * child objects by whether their colliders are triggers. Each removal method takes doImmediately
 * to choose between Unity's deferred Destroy and DestroyImmediate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public static class GameObjectExtensions {
	/// <summary>
	/// These are bit flags, so COLLIDER and TRIGGER combine, and BOTH is exactly their union.
	/// </summary>
	[Flags]
	public enum ChildTagOptions {
		NONE = 0,
		COLLIDER = (1 << 0),
		TRIGGER = (1 << 1),
		BOTH = (COLLIDER | TRIGGER)
	};

	public static void SetTag(this GameObject gameObject, string tag) {
		gameObject.tag = tag;
	}

	public static void SetTagRecursively(this GameObject gameObject, string tag) {
		gameObject.tag = tag;
		foreach (Transform child in gameObject.transform) {
			child.gameObject.SetTagRecursively(tag);
		}
	}

	/// <summary>
	/// The root is always tagged. Children are tagged only if they own a Collider of the selected
	/// kind. GetComponentsInChildren also searches the root itself and, by default, skips inactive
	/// objects. An object with several colliders may be listed more than once, which only sets the
	/// same tag again.
	/// </summary>
	public static void SetTag(this GameObject gameObject, string tag, ChildTagOptions childOptions) {
		gameObject.tag = tag;

		if (childOptions != ChildTagOptions.NONE) {
			List<GameObject> activeTagItems = new List<GameObject>();

			if (EnumExtensions.HasFlag(childOptions, ChildTagOptions.COLLIDER)) {
				activeTagItems.AddRange(
					gameObject.GetComponentsInChildren<Collider>()
						.Where(x => !x.isTrigger)
						.Select(x => x.gameObject)
				);


			}

			if (EnumExtensions.HasFlag(childOptions, ChildTagOptions.TRIGGER)) {
				activeTagItems.AddRange(
					gameObject.GetComponentsInChildren<Collider>()
						.Where(x => x.isTrigger == true)
						.Select(x => x.gameObject)
				);
			}


			foreach (var item in activeTagItems) {
				item.tag = tag;
			}
		}
	}

	public static void SetLayer(this GameObject gameObject, int layer) {
		gameObject.layer = layer;
	}

	public static void SetLayerRecursively(this GameObject gameObject, int layer) {
		gameObject.layer = layer;
		foreach (Transform child in gameObject.transform) {
			child.gameObject.SetLayerRecursively(layer);
		}
	}

	public static bool ContainsComponent<T>(this GameObject gameObject) {
		return (gameObject.GetComponent<T> () != null);
	}

	public static bool ContainsComponent<T>(this Component component) {
		return (component.GetComponent<T> () != null);
	}

	public static T AddComponent<T>(this Component component) where T : Component {
		return component.gameObject.AddComponent<T> ();
	}

	/// <summary>
	/// Returns the existing component of type T if there is one. Otherwise it adds a new one, so
	/// repeated calls never stack duplicates.
	/// </summary>
	public static T AddComponentDistinct<T>(this GameObject gameObject) where T : class {
		T comp = gameObject.GetComponent<T> ();
		if (comp == null)
			comp = gameObject.AddComponent (typeof(T)) as T;

		return comp;
	}

	public static bool ContainsComponentInChildren<T>(this GameObject gameObject) {
		T[] comps = gameObject.GetComponentsInChildren<T> ();
		return (comps.Length > 0);
	}


	/// <summary>
	/// Every component of type T is destroyed except exceptComponent. The comparison uses
	/// UnityEngine.Object's equality operator. If exceptComponent is null, all live components of
	/// that type are removed.
	/// </summary>
	public static void RemoveAllComponents<T> (this GameObject gameObject, MonoBehaviour exceptComponent, bool doImmediately = false) {
		var comps = gameObject.GetComponents<T> ();
		foreach (var comp in comps) {
			var mono = comp as UnityEngine.Object;
			if (mono != exceptComponent) {
				if (doImmediately)
					UnityEngine.Object.DestroyImmediate (mono);
				else
					UnityEngine.Object.Destroy (mono);
			}
		}
	}

	/// <summary>
	/// Only the first component of type T is removed. If there is none, the method just logs the
	/// object's name.
	/// </summary>
	public static void RemoveComponent<T> (this GameObject gameObject, bool doImmediately = false) {
		var comp = gameObject.GetComponent<T> ();
		if (comp != null) {
			if (doImmediately)
				UnityEngine.Object.DestroyImmediate (comp as UnityEngine.Object);
			else
				UnityEngine.Object.Destroy (comp as UnityEngine.Object);
		} else {
			Debug.Log ("Can not remove component from : " + gameObject.name);
		}
	}


	public static void DestroyAllChildren(this GameObject gameObject, bool doImmediately = false) {
		// The loop runs from the last child down. With DestroyImmediate, each child leaves the
		// hierarchy at once and the indices shift, so counting down keeps every remaining index
		// valid.
		for (int i = gameObject.transform.childCount - 1; i >= 0; i--) {
			if (doImmediately)
				UnityEngine.Object.DestroyImmediate (gameObject.transform.GetChild (i).gameObject);
			else 
				UnityEngine.Object.Destroy (gameObject.transform.GetChild (i).gameObject);
		}
	}

}
