/*
 * Pulses the alpha or size of a set of Text elements while Enabled is true. A phase value moves
 * from -1 to 1 and wraps, and its absolute value gives a triangle wave 1→0→1. Start captures the
 * original sizes for size mode. Disabling restores full alpha, or those original sizes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextTween : MonoBehaviour {

		public enum Type {
			alpha, size
		}
		public Type type;
		[Range (0, 1)]
		public float tweeningMinValue = 0;
		public Text[] texts;
		
		/// <summary>
		/// Captured only in Start and only for size mode. FixedUpdate's size branch depends on it.
		/// </summary>
		private Vector2[] originalSizes;

		private bool _enabled = false;
		public bool Enabled
		{
				get { return _enabled; }
				set {
						if (_enabled != value) {
								switch (type) {
								case Type.alpha:
										if (!value) {
												// The phase is reset to 1 so a later enable starts
												// from full opacity.
												alpha = 1;
												foreach (Text text in texts) {
														Color color = text.color;
														color.a = 1;
														text.color = color;
												}
										}
										break;
								case Type.size:
										if (!value) {
												// Null until Start has run, so disabling earlier
												// skips the size restore.
												if (originalSizes != null) {
														for (int i = 0; i < texts.Length; i++) {
																texts [i].rectTransform.sizeDelta = originalSizes [i];
														}
												}
										}
										break;
								}				
						
						_enabled = value;
				}
		}
	}

	/// <summary>
	/// Phase in the range -1..1. A full pulse takes 2/speed seconds, for example 2 seconds at speed
	/// 1.
	/// </summary>
	private float alpha = 0;
	public float speed;

	void Start () {
		if (type == Type.size) {
			originalSizes = new Vector2[texts.Length];
			for (int i = 0; i < texts.Length; i++) {
				originalSizes [i] = texts [i].rectTransform.sizeDelta;
			}
		}
	}

	void FixedUpdate () {

		if (_enabled) {
			// Example: with a step of 0.02, a phase of 0.99 becomes 1.01 and wraps to -0.99,
			// giving val 0.99; the dimmest point, val 0, occurs at phase 0.
			alpha += Time.fixedDeltaTime * speed;
			if (alpha > 1) {
					alpha -= 2;
			}
			float val = Mathf.Clamp01(Mathf.Abs (alpha));
			switch (type) {
			case Type.alpha:			
					foreach (Text text in texts) {
							Color color = text.color;
							// Maps val onto tweeningMinValue..1; for example, a minimum of 0.3 and
							// val 0.5 give alpha 0.65.
							color.a = tweeningMinValue + val * (1 - tweeningMinValue);
							text.color = color;
					}
					break;
			case Type.size:
					// Scale runs from 1.25 at val 0 down to 0.75 at val 1.
					float scale = 1.25f - val * 0.5f;
					for (int i = 0; i < texts.Length; i++) {
						texts [i].rectTransform.sizeDelta = originalSizes [i] * scale;
					}
					break;
			}
		}
	}
}
