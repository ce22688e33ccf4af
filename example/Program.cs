// The start: builds the scene, then runs frames with input read from stdin, a line at a time.
//   mouse move|down|drag|up X Y    the OS mouse, then one frame
//   native move|down|drag|up X Y   an event from the native mouse monitor (window points), then one frame
//   wait SECONDS                   frames at 60 a second
//   show                           every active object with its position, scale and text
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;

Player.SetScreen(1280, 800);
Player.SetNativeWindow(1, 1280, 800);
var scene = Scene.Build();
scene.TextureCell.SetForType("normal", () => Debug.Log("Upload a normal map"), () => Debug.Log("Remove the normal map"), "Normal map");
Player.Frame();

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith('#'))
        continue;
    float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
    Console.WriteLine("> " + line);
    switch (words[0])
    {
        case "mouse":
            Player.SetMouse(new Vector2(Number(2), Number(3)), words[1] == "down" || words[1] == "drag");
            Player.Frame();
            break;
        case "native":
            var kind = Enum.Parse<Player.NativeMouse>(words[1], true);
            Player.PostNativeMouseEvent(kind, Number(2), Number(3));
            Player.Frame();
            break;
        case "wait":
            Player.Wait(Number(1));
            break;
        case "show":
            Console.WriteLine($"  (sound volume {AudioListener.volume})");
            foreach (var go in Player.Objects.Where(g => g.activeInHierarchy))
            {
                string where = go.transform is RectTransform rect ? $"anchored {rect.anchoredPosition}" : $"at {go.transform.position}";
                string text = go.GetComponent<TMP_Text>() is TMP_Text label ? $" text \"{label.text}\"" : "";
                Console.WriteLine($"  {go.name}: {where} scale {go.transform.localScale}{text}");
            }
            break;
        default:
            Console.WriteLine("Unknown command: " + words[0]);
            break;
    }
}
