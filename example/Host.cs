// The host: passes a player's typed commands on to the scene, as the Unity player passes touches,
// and prints the screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Host
{
    /// <summary>
    /// Set once here; Do reads the sticks, canvas, name canvas and camera from it on every command.
    /// </summary>
    readonly Scene scene;
    readonly TextWriter output;
    /// <summary>
    /// Whether each stick is held down. The first move or aim after a release sends OnPointerDown
    /// and later ones send OnDrag; stop and release clear the flag.
    /// </summary>
    bool moving, aiming;

    public Host(Scene scene, TextWriter output)
    {
        this.scene = scene;
        this.output = output;
    }

    /// <summary>Carries out one command line: name, click, move, stop, aim, release, wait or show.</summary>
    public void Do(string line)
    {
        // Splits off only the first word, so the name command keeps its spaces: "name Big Bob"
        // gives ["name", "Big Bob"].
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            // A blank or all-space line trims to "" and does nothing.
            case "":
                break;
            case "name":
                // Only the first input field found gets the text; FirstOrDefault gives null when
                // there is none.
                InputField field = Object.FindObjectsOfType<InputField>().FirstOrDefault();
                if (field == null) output.WriteLine("no name field shown");
                else field.text = rest;
                break;
            case "click":
                // Exactly one button of that name must be found; none, or several with the same
                // name, only prints the message.
                Button[] buttons = Object.FindObjectsOfType<Button>().Where(b => b.name == rest).ToArray();
                if (buttons.Length != 1) output.WriteLine("no button " + rest + " shown");
                else buttons[0].onClick.Invoke();
                break;
            case "move":
                // Press gives false for a hidden stick, so the next move starts with a fresh
                // press.
                moving = Press(scene.moveStick, moving, rest);
                break;
            case "stop":
                moving = Release(scene.moveStick, moving);
                break;
            case "aim":
                aiming = Press(scene.fireStick, aiming, rest);
                break;
            case "release":
                aiming = Release(scene.fireStick, aiming);
                break;
            case "wait":
                // Turns seconds into whole frames: "wait 2" at a deltaTime of 1/60 runs 120
                // frames, and "wait 0.001" rounds to 0. A missing number throws
                // IndexOutOfRangeException and a non-number FormatException, and Do catches
                // neither.
                FrameLoop.Run((int)Math.Round(Number(rest, 0) / Time.deltaTime));
                break;
            case "show":
                Show();
                break;
            default:
                output.WriteLine("unknown command " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Splits on spaces with blanks dropped, so "3  -4" still yields "3" and "-4". The invariant
    /// culture reads "0.5" the same under any locale.
    /// </summary>
    static float Number(string words, int index)
    {
        return float.Parse(words.Split(' ', StringSplitOptions.RemoveEmptyEntries)[index], CultureInfo.InvariantCulture);
    }

    /// <summary>Presses the stick, or drags it if already pressed, toward (X, Y) from its centre.</summary>
    bool Press(MonoBehaviour stick, bool pressed, string xy)
    {
        // A hidden stick gets no event and counts as not pressed.
        if (!stick.gameObject.activeInHierarchy)
        {
            output.WriteLine(stick.name + " not shown");
            return false;
        }
        // The offset is added to the stick's world position, with z dropped. With moveStick at
        // (200, 200), "move 50 0" presses at (250, 200).
        PointerEventData data = new PointerEventData { position = (Vector2)stick.transform.position + new Vector2(Number(xy, 0), Number(xy, 1)) };
        // The stick must implement these handler interfaces, or the cast throws
        // InvalidCastException.
        if (pressed) ((IDragHandler)stick).OnDrag(data);
        else ((IPointerDownHandler)stick).OnPointerDown(data);
        return true;
    }

    bool Release(MonoBehaviour stick, bool pressed)
    {
        // The up event goes to the stick's centre, and only if it was pressed and is still shown.
        // Either way the stick counts as released afterward.
        if (pressed && stick.gameObject.activeInHierarchy)
        {
            ((IPointerUpHandler)stick).OnPointerUp(new PointerEventData { position = stick.transform.position });
        }
        return false;
    }

    /// <summary>Prints each shown text, bar, picture and button of the canvas by name, then what the
    /// camera sees: sprites and name labels with their positions.</summary>
    void Show()
    {
        // Only components under the main canvas count here. Text is checked first. An Image with a
        // sprite prints its rect size and the sprite size. An Image without a sprite is read as a
        // bar, so a fillAmount of 0.5 prints "0.50".
        foreach (Component c in Object.FindObjectsOfType<Component>())
        {
            if (!Under(c.transform, scene.canvas)) continue;
            Text text = c as Text;
            Image image = c as Image;
            RawImage raw = c as RawImage;
            if (text != null) output.WriteLine("text " + c.name + ": " + text.text.Replace("\n", " | "));
            else if (image != null && image.sprite != null) output.WriteLine("image " + c.name + ": " + Size(c) + " of " + image.sprite.rect.width + "x" + image.sprite.rect.height);
            else if (image != null) output.WriteLine("bar " + c.name + ": " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            else if (raw != null && raw.texture != null) output.WriteLine("image " + c.name + ": " + raw.texture.width + "x" + raw.texture.height);
        }
        // Lists every button found, whether or not it is under the canvas.
        output.WriteLine("buttons: " + string.Join(" ", Object.FindObjectsOfType<Button>().Select(b => b.name)));
        Vector3 at = scene.camera.transform.position;
        // The width is taken at a 16:9 aspect: an orthographicSize of 5 gives a half width of
        // 8.89, printed as "17.8 wide".
        float halfHeight = scene.camera.orthographicSize, halfWidth = halfHeight * 16 / 9;
        output.WriteLine("camera at " + (Vector2)at + ", " + (2 * halfWidth).ToString("0.#", CultureInfo.InvariantCulture) + " wide:");
        foreach (Component c in Object.FindObjectsOfType<Component>())
        {
            Vector3 p = c.transform.position;
            // Skips anything outside the camera's rectangle; z is not compared.
            if (Math.Abs(p.x - at.x) > halfWidth || Math.Abs(p.y - at.y) > halfHeight) continue;
            SpriteRenderer sprite = c as SpriteRenderer;
            Text label = c as Text;
            // Sprites count only when enabled and set. Labels count only when non-empty and under
            // the name canvas.
            if (sprite != null && sprite.enabled && sprite.sprite != null) output.WriteLine("  " + sprite.sprite.name + " at " + (Vector2)p);
            else if (label != null && label.text != "" && Under(c.transform, scene.nameCanvas)) output.WriteLine("  label " + label.text + " at " + (Vector2)p);
        }
    }

    static string Size(Component c)
    {
        // The cast throws for a plain Transform. Images built by Scene.Ui always have a
        // RectTransform.
        Vector2 size = ((RectTransform)c.transform).sizeDelta;
        return size.x.ToString("0", CultureInfo.InvariantCulture) + "x" + size.y.ToString("0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Walks up the parents; an object counts as under itself, so Under(root, root) is true.
    /// </summary>
    static bool Under(Transform t, Transform root)
    {
        for (; t != null; t = t.parent)
        {
            if (t == root) return true;
        }
        return false;
    }
}
