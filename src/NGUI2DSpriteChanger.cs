/*
 * Each frame picks the tips sprite that matches the last input device.
 */
using UnityEngine;

[RequireComponent(typeof(UI2DSprite))]
public class NGUI2DSpriteChanger : MonoBehaviour {
	[SerializeField]
	private Sprite PCGamepadTipsSprite = null;
	[SerializeField]
	private Sprite KeyboardTipsSprite = null;
	[SerializeField]
	private Sprite PSGamepadTipsSprite = null;
	[SerializeField]
	private Sprite PCPSGamepadTipsSprite = null;

	UI2DSprite nguiSprite;
	void Start() {
		nguiSprite = gameObject.GetComponent<UI2DSprite>();
		Change();
	}

	void Update() {
		Change();
	}

	/// <summary>
	/// Joystick and PS pad on PC get their own sprites; mouse and every other device fall back to
	/// the keyboard sprite.
	/// </summary>
	private void Change() {
		if (bInput.LastInputDevice == bInput.InputDevice.Joystick) {
			nguiSprite.sprite2D = (Sprite)PCGamepadTipsSprite;
		} else if (bInput.LastInputDevice == bInput.InputDevice.PSPadOnPC) {
			nguiSprite.sprite2D = (Sprite)PCPSGamepadTipsSprite;
		} else if (bInput.LastInputDevice == bInput.InputDevice.Mouse) {
			nguiSprite.sprite2D = (Sprite)KeyboardTipsSprite;
		} else {
			nguiSprite.sprite2D = (Sprite)KeyboardTipsSprite;
		}
	}
}
