// The engine stand-in's own class, for the host (example and tests): it steps frames the way Unity's
// player loop does, sends the messages by reflection, takes touches and the back key for the next
// frame, the application pause and quit messages, and resets the scene and clock.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static float fixedTime;

		/// <summary>One frame: time, Start, FixedUpdate and physics at fixed steps, then Update.</summary>
		public static void Step(float seconds)
		{
			Time.Advance(seconds);
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				if (!behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			if (Time.timeScale > 0f)
			{
				fixedTime += Time.deltaTime;
				while (fixedTime >= Time.fixedDeltaTime - 1e-5f)
				{
					fixedTime -= Time.fixedDeltaTime;
					foreach (MonoBehaviour behaviour in Behaviours())
					{
						Call(behaviour, "FixedUpdate");
					}
					Physics2D.Simulate(Time.fixedDeltaTime);
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				Call(behaviour, "Update");
			}
			Input.touches.RemoveAll(touch => touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled);
			for (int i = 0; i < Input.touches.Count; i++)
			{
				Input.touches[i] = new Touch { fingerId = Input.touches[i].fingerId, position = Input.touches[i].position, phase = TouchPhase.Stationary };
			}
			Input.backKey = false;
		}

		/// <summary>A touch of this finger, in screen pixels, for the next frame.</summary>
		public static void Touch(int fingerId, Vector2 screenPoint, TouchPhase phase)
		{
			Input.touches.RemoveAll(touch => touch.fingerId == fingerId);
			Input.touches.Add(new Touch { fingerId = fingerId, position = screenPoint, phase = phase });
		}

		/// <summary>The back key (Escape) for the next frame.</summary>
		public static void PressBack()
		{
			Input.backKey = true;
		}

		public static void ApplicationPause(bool pause)
		{
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				Call(behaviour, "OnApplicationPause", pause);
			}
		}

		public static void ApplicationQuit()
		{
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				Call(behaviour, "OnApplicationQuit");
			}
		}

		/// <summary>Destroys every object (running tweens with them) and sets the clock back to zero.</summary>
		public static void Reset()
		{
			foreach (GameObject gameObject in new List<GameObject>(GameObject.all))
			{
				Object.Destroy(gameObject);
			}
			Time.Reset();
			Physics2D.Reset();
			Input.touches.Clear();
			Input.backKey = false;
			fixedTime = 0f;
			Random.generator = new System.Random(0);
			DG.Tweening.DOTween.defaultTimeScaleIndependent = false;
		}

		/// <summary>Awake, at once, for behaviours that have just become active in the hierarchy.</summary>
		internal static void Wake(GameObject gameObject)
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (Component component in new List<Component>(gameObject.components))
			{
				if (component is MonoBehaviour behaviour && !behaviour.awoken)
				{
					behaviour.awoken = true;
					Invoke(behaviour, "Awake");
				}
			}
			foreach (Transform child in gameObject.transform)
			{
				Wake(child.gameObject);
			}
		}

		/// <summary>Sends a message to the behaviours on the component's object.</summary>
		internal static void Send(Component target, string message, object argument)
		{
			foreach (Component component in new List<Component>(target.gameObject.components))
			{
				if (component is MonoBehaviour behaviour)
				{
					Call(behaviour, message, argument);
				}
			}
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject gameObject in GameObject.all)
			{
				if (gameObject.activeInHierarchy)
				{
					foreach (Component component in gameObject.components)
					{
						if (component is MonoBehaviour behaviour)
						{
							behaviours.Add(behaviour);
						}
					}
				}
			}
			return behaviours;
		}

		private static void Call(MonoBehaviour behaviour, string message, params object[] arguments)
		{
			if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && behaviour.gameObject.components.Contains(behaviour))
			{
				Invoke(behaviour, message, arguments);
			}
		}

		/// <summary>Private messages and those declared in a base class count too.</summary>
		private static void Invoke(MonoBehaviour behaviour, string message, params object[] arguments)
		{
			MethodInfo method;
			Type type = behaviour.GetType();
			if (!methods.TryGetValue((type, message), out method))
			{
				for (Type declaring = type; declaring != typeof(MonoBehaviour) && method == null; declaring = declaring.BaseType)
				{
					method = declaring.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				}
				methods[(type, message)] = method;
			}
			try
			{
				method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : arguments);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
