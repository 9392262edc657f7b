using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Midavel;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Base of the tests: a fresh engine, fresh game data and an empty data folder for each test,
	/// with the shipped StreamingAssets beside the build; errors and exceptions logged during the
	/// test are kept.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string dataFolder;
		protected readonly List<string> loggedErrors = new List<string>();

		/// <summary>Clears the game's static data, which lives as long as the program.</summary>
		class FreshGameData : GameData
		{
			public static void Clear()
			{
				instance = null;
			}
		}

		protected GameTest()
		{
			Restart();
			dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Application.persistentDataPath = dataFolder;
			Application.logMessageReceived += OnLogMessage;
		}

		/// <summary>
		/// A fresh start of the program on the same data folder: nothing of an earlier run is left
		/// but the files it wrote.
		/// </summary>
		protected static void Restart()
		{
			EngineLoop.Reset();
			FreshGameData.Clear();
		}

		void OnLogMessage(string condition, string stackTrace, LogType type)
		{
			if (type == LogType.Error || type == LogType.Exception) loggedErrors.Add(condition);
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
		}

		/// <summary>
		/// Starts the game as the player does, from the Loading Scene on the frame loop, until the
		/// content and the player are loaded (the routing to the next scene follows on the next frame).
		/// </summary>
		protected static PlayerData StartGame(ConfigurationData configuration = null)
		{
			Player.LoadingScene.Load(configuration);
			Assert.True(EngineLoop.RunUntil(() => ApplicationController.Instance.isDataLoaded, 600), "start-up did not finish");
			return GameData.CurrentPlayer;
		}

		/// <summary>Starts the game with a new player at the given story level.</summary>
		protected static PlayerData StartNewGame(int startingLevel)
		{
			var configuration = ScriptableObject.CreateInstance<ConfigurationData>();
			configuration.forceCreateNewPlayer = true;
			configuration.startingLevel = startingLevel;
			return StartGame(configuration);
		}

		static GameObject prefabRoot;

		/// <summary>
		/// A stand-in for a scene object or a prefab, which are engine assets: a GameObject with the
		/// component, whose empty GameObject and component fields get blank placeholders, on child
		/// objects; those named *Prefab(s) sit under an inactive root, as prefabs do not run. The
		/// object wakes once its fields are set, as in a loaded scene.
		/// </summary>
		protected static T Build<T>(string name = null, bool asPrefab = false) where T : Component
		{
			var go = new GameObject(name ?? typeof(T).Name, typeof(RectTransform));
			go.SetActive(false);
			T component = go.AddComponent<T>();
			Fill(component, 2);
			if (asPrefab) go.transform.SetParent(PrefabRoot, false);
			go.SetActive(true);
			return component;
		}

		static Transform PrefabRoot
		{
			get
			{
				if (prefabRoot == null)
				{
					prefabRoot = new GameObject("Prefabs");
					prefabRoot.SetActive(false);
				}
				return prefabRoot.transform;
			}
		}

		static void Fill(Component component, int depth)
		{
			for (Type type = component.GetType(); type != null && type.Assembly != typeof(GameObject).Assembly; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || !(field.IsPublic || field.IsDefined(typeof(SerializeField)))) continue;
					object value = field.GetValue(component);
					if (value is UnityEngine.Object o ? (bool)o : value != null) continue;
					object placeholder = Placeholder(field, component.transform, depth);
					if (placeholder != null) field.SetValue(component, placeholder);
				}
			}
		}

		static object Placeholder(FieldInfo field, Transform parent, int depth)
		{
			Type type = field.FieldType;
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (type == typeof(Texture2D)) return new Texture2D(1, 1);
			bool isComponent = typeof(Component).IsAssignableFrom(type);
			if (depth == 0 || type.IsAbstract || !(isComponent || type == typeof(GameObject))) return null;

			var go = new GameObject(field.Name, typeof(RectTransform));
			go.transform.SetParent(field.Name.EndsWith("Prefab") ? PrefabRoot : parent, false);
			if (!isComponent) return go;
			Component placeholder = type == typeof(RectTransform) || type == typeof(Transform) ? go.transform : go.AddComponent(type);
			Fill(placeholder, depth - 1);
			return placeholder;
		}
	}
}
