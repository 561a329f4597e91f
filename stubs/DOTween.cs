// Stand-in for DOTween (DG.Tweening): a small working replacement that moves, scales and turns
// transforms over time, with eases, update and complete callbacks, and delayed calls. A component of
// its own, made when first needed, advances the tweens each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only four eases exist in this stub; DOTween's Ease has many more, such as Linear.
	/// </summary>
	public enum Ease
	{
		OutQuad,
		InQuad,
		OutQuart,
		OutBack
	}

	public class Tween
	{
		internal Transform target;
		internal float duration;
		internal bool independent;
		internal bool killed;
		internal Action<float> apply;
		private float elapsed;
		private Ease ease = Ease.OutQuad;
		private TweenCallback onUpdate;
		private TweenCallback onComplete;

		public Tween SetEase(Ease value)
		{
			ease = value;
			return this;
		}

		public Tween OnUpdate(TweenCallback callback)
		{
			onUpdate = callback;
			return this;
		}

		public Tween OnComplete(TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}

		/// <summary>A tween whose target has been destroyed is dropped, callbacks and all.</summary>
		internal void Advance()
		{
			if (target != null && target.gameObject.destroyed)
			{
				killed = true;
				return;
			}
			elapsed += independent ? Time.unscaledDeltaTime : Time.deltaTime;
			float t = duration <= 0f ? 1f : Mathf.Min(1f, elapsed / duration);
			apply?.Invoke(Evaluate(t));
			onUpdate?.Invoke();
			if (t >= 1f)
			{
				killed = true;
				onComplete?.Invoke();
			}
		}

		private float Evaluate(float t)
		{
			switch (ease)
			{
				case Ease.InQuad: return t * t;
				case Ease.OutQuart: return 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);
				case Ease.OutBack: return 1f + 2.70158f * (t - 1f) * (t - 1f) * (t - 1f) + 1.70158f * (t - 1f) * (t - 1f);
				default: return 1f - (1f - t) * (1f - t);
			}
		}
	}

	public static class DOTween
	{
		/// <summary>Tweens made while this is true run on unscaled time.</summary>
		public static bool defaultTimeScaleIndependent;

		private static TweenRunner runner;

		internal static Tween Add(Transform target, float duration, bool independent, Action<float> apply)
		{
			if (runner == null || runner.gameObject.destroyed)
			{
				runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
			}
			Tween tween = new Tween { target = target, duration = duration, independent = independent, apply = apply };
			runner.tweens.Add(tween);
			return tween;
		}

		internal static void Kill(Transform target)
		{
			if (runner != null)
			{
				runner.tweens.ForEach(tween => tween.killed |= tween.target == target);
			}
		}
	}

	public class TweenRunner : MonoBehaviour
	{
		internal readonly List<Tween> tweens = new List<Tween>();

		private void Update()
		{
			foreach (Tween tween in new List<Tween>(tweens))
			{
				if (!tween.killed)
				{
					tween.Advance();
				}
			}
			tweens.RemoveAll(tween => tween.killed);
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			return DOTween.Add(null, delay, ignoreTimeScale, null).OnComplete(callback);
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>
		/// snapping is ignored here and in DOMoveX, DOMoveY and DOLocalMoveY, unlike DOTween, which
		/// rounds the tweened values to whole numbers when it is true.
		/// </summary>
		public static Tween DOMove(this Transform transform, Vector3 endValue, float duration, bool snapping = false)
		{
			Vector3 start = transform.position;
			return Add(transform, duration, e => transform.position = start + (endValue - start) * e);
		}

		public static Tween DOMoveX(this Transform transform, float endValue, float duration, bool snapping = false)
		{
			float start = transform.position.x;
			return Add(transform, duration, e => transform.position = new Vector3(start + (endValue - start) * e, transform.position.y, transform.position.z));
		}

		public static Tween DOMoveY(this Transform transform, float endValue, float duration, bool snapping = false)
		{
			float start = transform.position.y;
			return Add(transform, duration, e => transform.position = new Vector3(transform.position.x, start + (endValue - start) * e, transform.position.z));
		}

		public static Tween DOLocalMoveY(this Transform transform, float endValue, float duration, bool snapping = false)
		{
			float start = transform.localPosition.y;
			return Add(transform, duration, e => transform.localPosition = new Vector3(transform.localPosition.x, start + (endValue - start) * e, transform.localPosition.z));
		}

		public static Tween DOScale(this Transform transform, Vector3 endValue, float duration)
		{
			Vector3 start = transform.localScale;
			return Add(transform, duration, e => transform.localScale = start + (endValue - start) * e);
		}

		public static Tween DOScale(this Transform transform, float endValue, float duration)
		{
			return transform.DOScale(Vector3.one * endValue, duration);
		}

		public static Tween DORotate(this Transform transform, Vector3 endValue, float duration)
		{
			Vector3 start = transform.eulerAngles;
			return Add(transform, duration, e => transform.eulerAngles = new Vector3(Mathf.LerpAngle(start.x, endValue.x, e),
				Mathf.LerpAngle(start.y, endValue.y, e), Mathf.LerpAngle(start.z, endValue.z, e)));
		}

		/// <summary>
		/// Kills without completing and returns nothing, unlike DOTween's DOKill, which takes a
		/// complete flag and returns the number of tweens killed.
		/// </summary>
		public static void DOKill(this Transform transform)
		{
			DOTween.Kill(transform);
		}

		private static Tween Add(Transform transform, float duration, Action<float> apply)
		{
			return DOTween.Add(transform, duration, DOTween.defaultTimeScaleIndependent, apply);
		}
	}
}
