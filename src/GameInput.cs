using UnityEngine;

/// <summary>
/// The on-screen joystick: its style and its axes.
/// </summary>
public class GameInput
{
    public enum JoystickerMode
    {
        Floating
    }

    public enum VirtualButton
    {
        Horizontal,
        Vertical
    }

    private static readonly GameInput instance = new GameInput();

    public static GameInput Instance
    {
        get { return instance; }
    }

    public JoystickerMode Joysticker { get; set; }

    /// <summary>
    /// The axis of the button, from -1 to 1.
    /// </summary>
    public float GetButtonRaw(VirtualButton button)
    {
        return Input.GetAxis(button.ToString());
    }
}
