/*
 * Pulses the alpha or size of a set of Images while Enabled is true. It uses the same -1..1
 * wrapping phase and triangle wave as the text tween. Disabling restores full alpha, or the
 * original sizes captured in Start. Game disables the map button's instance when the map is
 * closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITween : MonoBehaviour {

	public enum Type {
			alpha, size
		}
		public Type type;
		public Image[] sprites;

		/// <summary>
		/// Filled in Start only for size mode, and read by FixedUpdate's size branch and by the
		/// restore on disable.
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
												// The phase is reset so re-enabling starts at full
												// opacity.
												alpha = 1;
												foreach (Image image in sprites) {
														Color color = image.color;
														color.a = 1;
														image.color = color;
												}
										}
										break;
								case Type.size:
										if (!value) {
												// Null before Start, so an early disable leaves
												// sizes untouched.
												if (originalSizes != null) {
														for (int i = 0; i < sprites.Length; i++) {
																sprites [i].rectTransform.sizeDelta = originalSizes [i];
														}
												}
										}
										break;
								}				
						
						_enabled = value;
				}
		}
	}

	private float alpha = 0;
	public float speed;

	void Start () {
		if (type == Type.size) {
			originalSizes = new Vector2[sprites.Length];
			for (int i = 0; i < sprites.Length; i++) {
				originalSizes [i] = sprites [i].rectTransform.sizeDelta;
			}
		}
	}

	void FixedUpdate () {

		if (_enabled) {
			alpha += Time.fixedDeltaTime * speed;
			if (alpha > 1) {
					// Wrapping by 2 keeps the phase in -1..1; for example, 1.01 becomes -0.99.
					alpha -= 2;
			}
			float val = Mathf.Clamp01(Mathf.Abs (alpha));
			switch (type) {
			case Type.alpha:			
					foreach (Image image in sprites) {
							Color color = image.color;
							// Unlike the text tween there is no minimum, so alpha fades fully from
							// 1 to 0 and back.
							color.a = val;
							image.color = color;
					}
					break;
			case Type.size:
					// Scale spans 1.25 at val 0 to 0.75 at val 1.
					float scale = 1.25f - val * 0.5f;
					for (int i = 0; i < sprites.Length; i++) {
						sprites [i].rectTransform.sizeDelta = originalSizes [i] * scale;
					}
					break;
			}
		}
	}
}
