/*
 * Each frame, sets this object's sprite to the tips image for the last input device reported by
 * bInput: the PC gamepad sprite, the PS gamepad sprite, or the keyboard sprite for mouse and for
 * any other device.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ButtonTipsChanger : MonoBehaviour {
	[SerializeField] private Sprite PCGamepadTipsSprite;
	[SerializeField] private Sprite KeyboardTipsSprite;
	[SerializeField] private Sprite PSGamepadTipsSprite;

	private SpriteRenderer spriteRenderer;

	void Start () {
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}

	void Update () {
		if(bInput.LastInputDevice == bInput.InputDevice.Joystick) {
			spriteRenderer.sprite = PCGamepadTipsSprite;
		}
		else if(bInput.LastInputDevice == bInput.InputDevice.PSPadOnPC){
			spriteRenderer.sprite = PSGamepadTipsSprite;
		}
		else if(bInput.LastInputDevice == bInput.InputDevice.Mouse){
			spriteRenderer.sprite = KeyboardTipsSprite;
		}
		else{
			spriteRenderer.sprite = KeyboardTipsSprite;
		}
	}
}
