// Stand-in for HOTween (Holoville.HOTween), the tween engine src/ calls: each named Vector3 or Color
// field or property moves to its end value over game time, stepped by Engine.Frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core {
	public class TweenDelegate {
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween {
	public class TweenParms {
		internal readonly List<(string name, object end, bool relative)> props = new List<(string, object, bool)>();
		internal float delay;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string name, object end) {
			return Prop(name, end, false);
		}

		public TweenParms Prop(string name, object end, bool relative) {
			props.Add((name, end, relative));
			return this;
		}

		public TweenParms Delay(float seconds) {
			delay = seconds;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) {
			onComplete = callback;
			return this;
		}
	}

	public class HOTween {
		static readonly List<Tweener> tweens = new List<Tweener>();

		public static void To(object target, float duration, TweenParms parms) {
			tweens.Add(new Tweener { target = target, duration = duration, parms = parms });
		}

		/// <summary>
		/// Moves every tween on by time; a tween whose target was destroyed is dropped.
		/// </summary>
		public static void Step(float time) {
			foreach (Tweener tween in tweens.ToArray()) {
				if ((tween.target is UnityEngine.Object && (UnityEngine.Object)tween.target == null) || tween.Move(time)) {
					tweens.Remove(tween);
				}
			}
		}
	}

	class Tweener {
		internal object target;
		internal float duration;
		internal TweenParms parms;
		float elapsed;
		object[] starts;

		/// <summary>
		/// After the delay, moves each property from the value it had then toward its end; true once done.
		/// </summary>
		internal bool Move(float time) {
			elapsed += time;
			if (elapsed < parms.delay) {
				return false;
			}
			if (starts == null) {
				starts = parms.props.Select(p => Get(p.name)).ToArray();
			}
			float t = duration > 0 ? Math.Min(1, (elapsed - parms.delay) / duration) : 1;
			for (int i = 0; i < starts.Length; i++) {
				object end = parms.props[i].relative ? (Vector3)starts[i] + (Vector3)parms.props[i].end : parms.props[i].end;
				object value = end is Vector3 ? Vector3.Lerp((Vector3)starts[i], (Vector3)end, t) : Color.Lerp((Color)starts[i], (Color)end, t);
				Set(parms.props[i].name, value);
			}
			if (t < 1) {
				return false;
			}
			if (parms.onComplete != null) {
				parms.onComplete();
			}
			return true;
		}

		object Get(string name) {
			PropertyInfo property = target.GetType().GetProperty(name);
			return property != null ? property.GetValue(target) : target.GetType().GetField(name).GetValue(target);
		}

		void Set(string name, object value) {
			PropertyInfo property = target.GetType().GetProperty(name);
			if (property != null) {
				property.SetValue(target, value);
			} else {
				target.GetType().GetField(name).SetValue(target, value);
			}
		}
	}
}
